/*
 * Pickup in the tunnel: Take applies its effect by type, spawns the matching particles and plays
 * the Destroy animation before removal. Update removes items left far below the player.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
    [System.Serializable]
    public enum ItemType
    {
        None,
        Speed,
        Coin,
        Health
    }

    public ItemType Type;

    private Animator _animator;
    private GameObject _destroyParticles;

    private Player _player;
    private CoinManager _coinManager;

    private float _destroyRadius = 30f;

    /// <summary>
    /// Particles are chosen from Type when the object wakes, so Type must already be set on the
    /// prefab.
    /// </summary>
    private void Awake()
    {
        _animator = GetComponent<Animator>();
        _player = FindObjectOfType<Player>();
        _coinManager = FindObjectOfType<CoinManager>();
        switch (Type)
        {
            case ItemType.Coin:
                _destroyParticles = Resources.Load<GameObject>("TakeCoinParticles");
                break;
            case ItemType.Speed:
                _destroyParticles = Resources.Load<GameObject>("TakeSpeedParticles");
                break;
            case ItemType.Health:
                _destroyParticles = Resources.Load<GameObject>("TakeHealthParticles");
                break;
        }
    }

    public void Take()
    {
        // Coins go to CoinManager and health goes to the player; a Speed item has no effect here
        // beyond the particles and the destroy animation.
        switch (Type)
        {
            case ItemType.Coin:
                _coinManager.TakeCoin();
                break;
            case ItemType.Speed:
                break;
            case ItemType.Health:
                _player.TakeHealth();
                break;
        }

        Instantiate(_destroyParticles, transform.position, Quaternion.Euler(-90f, 0f, 0f));
        _animator.SetTrigger("Destroy");
        Invoke("_DestroyObject", _animator.GetCurrentAnimatorClipInfo(0).Length);
    }

    private void Update()
    {
        // Example: with the player at y 100, an item at y 69 is 31 below it, past the 30-unit
        // radius, and is destroyed.
        if (transform.position.y - _player.transform.position.y < - _destroyRadius)
        {
            _DestroyObject();
        }
    }

    private void _DestroyObject()
    {
        Destroy(gameObject);
    }
}
