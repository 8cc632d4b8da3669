using UnityEngine;

/// <summary>
/// Runs along its direction at Speed in scaled time until it dies. In the main menu it only runs:
/// it takes nothing and no hits.
/// </summary>
public class Player : MonoBehaviour
{
    public float Speed = 8f;

    private Vector2 _direction;
    private bool _isInMainMenu;
    private bool _isDead;

    private Rigidbody2D _body;
    private UpgradeManager _upgradeManager;
    private HealthLoseBomb _healthLoseBomb;
    private HealthManager _healthManager;
    private CameraManager _cameraManager;
    private GameManager _gameManager;

    private void Awake()
    {
        _body = GetComponent<Rigidbody2D>();
        _upgradeManager = GetComponent<UpgradeManager>();
        _healthLoseBomb = GetComponentInChildren<HealthLoseBomb>();
        _healthManager = FindObjectOfType<HealthManager>();
        _cameraManager = FindObjectOfType<CameraManager>();
        _gameManager = FindObjectOfType<GameManager>();
    }

    public void BeginInMainMenu(Vector2 direction, Vector2 position, Vector2 velocity)
    {
        _isInMainMenu = true;
        _Run(direction, position, velocity);
    }

    /// <summary>
    /// Starts a run from the given place with full health and the saved coins.
    /// </summary>
    public void BeginInGame(Vector2 direction, Vector2 position, Vector2 velocity)
    {
        _isInMainMenu = false;
        _healthManager.Initialize();
        _upgradeManager.Initialize();
        _Run(direction, position, velocity);
    }

    private void _Run(Vector2 direction, Vector2 position, Vector2 velocity)
    {
        _isDead = false;
        _direction = direction;
        transform.position = position;
        _body.velocity = velocity + _direction * Speed;
    }

    public void TakeHealth()
    {
        _healthManager.CollectHealth();
    }

    /// <summary>
    /// After the rewarded video: health is reset, the extra wave clears the way and the run goes on.
    /// </summary>
    public void GameOverAfterContinue()
    {
        _healthManager.Initialize();
        _healthLoseBomb.ActivateExtra();
        _isDead = false;
        _body.velocity = _direction * Speed;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (_isInMainMenu || _isDead)
        {
            return;
        }

        switch (collision.tag)
        {
            case "Item":
                collision.GetComponent<Item>().Take();
                break;
            case "UpgradePoint":
                _upgradeManager.TakeUpgradePoint();
                Destroy(collision.gameObject);
                break;
            case "Enemy":
                if (!collision.gameObject.GetComponentInParent<Enemy>().IsDestroyed)
                {
                    _Hit();
                }
                break;
            case "Spike":
                _Hit();
                break;
            case "DoorBlock":
                DoorBlock doorBlock = collision.GetComponent<DoorBlock>();
                if (doorBlock.Active)
                {
                    doorBlock.Destroy();
                }
                break;
        }
    }

    /// <summary>
    /// The last health stops the player and ends the run; otherwise the power wave goes off and the
    /// camera lags behind until it is over.
    /// </summary>
    private void _Hit()
    {
        if (_healthManager.LoseHealth())
        {
            _isDead = true;
            _body.velocity = Vector2.zero;
            _gameManager.GameOver();
        }
        else
        {
            _healthLoseBomb.Activate();
            _cameraManager.SetRageDampValue();
            Invoke("_SetNormDampValue", _healthLoseBomb.SpreadColliderTime);
        }
    }

    private void _SetNormDampValue()
    {
        _cameraManager.SetNormDampValue();
    }
}
