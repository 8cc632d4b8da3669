using UnityEngine;

/// <summary>
/// The player's point on the tunnel's axis. Its transform is moved there every frame.
/// </summary>
public class PlayerProjection : MonoBehaviour
{
    private Player _player;
    private Tunnel _tunnel;

    public Vector2 PlayerProjectPositionInTunnel
    {
        get
        {
            Vector2 origin = _tunnel.transform.position;
            Vector2 axis = _tunnel.transform.up;
            return origin + axis * Vector2.Dot((Vector2)_player.transform.position - origin, axis);
        }
    }

    private void Awake()
    {
        _player = FindObjectOfType<Player>();
        _tunnel = FindObjectOfType<Tunnel>();
    }

    private void Update()
    {
        transform.position = PlayerProjectPositionInTunnel;
    }
}
