using UnityEngine;

/// <summary>
/// A point dropped by an enemy flies toward the player; one laid on the tunnel waits there. Either
/// is removed once more than _destroyRadius below the player.
/// </summary>
public class UpgradePoint : MonoBehaviour
{
    public float FlySpeed = 20f;

    private bool _isFlying;
    private Player _player;
    private float _destroyRadius = 30f;

    private void Awake()
    {
        _player = FindObjectOfType<Player>();
    }

    public void Initialize(bool isFlying)
    {
        _isFlying = isFlying;
    }

    private void Update()
    {
        if (_isFlying)
        {
            Vector2 toPlayer = _player.transform.position - transform.position;
            transform.position += (Vector3)(toPlayer.normalized * FlySpeed * Time.deltaTime);
        }
        if (transform.position.y - _player.transform.position.y < -_destroyRadius)
        {
            Destroy(gameObject);
        }
    }
}
