/*
 * Base behaviour for an enemy that can be destroyed with effects and rewards. DestroyEnemy plays a
 * random death sound, spawns three particle effects and zero or more upgrade points, sets
 * IsDestroyed and triggers the "Destroy" animation. It does not remove the GameObject.
 * _DestroyObject does that separately, and EnemyCreator.Clear calls it for enemies that are still
 * alive. Subclasses such as AngryEnemy reach the Animator, Rigidbody2D and Player through the
 * protected fields that Awake fills.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public bool IsDestroyed { get; private set; }

    private IntInterval _numberOfUpgradePoints;

    protected Animator _animator;
    protected Rigidbody2D _body;
    private GameObject _destroyParticles;
    private GameObject _destroyParticles2;
    private GameObject _destroyParticles3;
    protected Player _player;
    protected float _destroyRadius = 30f;
 
    private UpgradePoint _upgradePointPrefab;


    /// <summary>
    /// The upgrade-point count range is fixed here at 0 to 1, and RandomValue later picks from it.
    /// All prefabs load by name from Resources, and the Player is looked up once per enemy.
    /// </summary>
    private void Awake()
    {
        _animator = GetComponent<Animator>();
        _body = GetComponent<Rigidbody2D>();
        _destroyParticles = Resources.Load<GameObject>("EnemyDestroyParticles");
        _destroyParticles2 = Resources.Load<GameObject>("EnemyDestroyParticles2");
        _destroyParticles3 = Resources.Load<GameObject>("EnemyDestroyParticles3");
        _player = FindObjectOfType<Player>();
        _numberOfUpgradePoints = new IntInterval();
        _numberOfUpgradePoints.FromValue = 0;
        _numberOfUpgradePoints.ToValue = 1;
        _upgradePointPrefab = Resources.Load<UpgradePoint>("UpgradePoint");
    }

    /// <summary>
    /// Virtual so subclasses can change how an enemy dies. Random.Range with ints excludes the
    /// upper bound, so k is 1 to 5 and the sound played is one of "EnemyDie1" to "EnemyDie5".
    /// </summary>
    public virtual void DestroyEnemy()
    {
      
        int k = Random.Range(1, 6);
      AudioManager.AudioManager.m_instance.PlaySFX("EnemyDie"+k);

        Instantiate(_destroyParticles, transform.position, Quaternion.identity);
        Instantiate(_destroyParticles2, transform.position, Quaternion.identity);
        Instantiate(_destroyParticles3, transform.position, Quaternion.identity);

        int numberOfUpgradePoints = _numberOfUpgradePoints.RandomValue();
        for(int i = 0; i <numberOfUpgradePoints; i++)
        {
            UpgradePoint upgradePoint = Instantiate(_upgradePointPrefab, transform.position, Quaternion.identity);
            upgradePoint.Initialize(true);
        }

        // Set before the animation plays, so Clear skips this enemy even though its GameObject
        // still exists.
        IsDestroyed = true;
        _animator.SetTrigger("Destroy");
    }

    /// <summary>
    /// Public and flagged as destroyed before removal. Clear relies on both to avoid a second
    /// removal.
    /// </summary>
    public void _DestroyObject()
    {
        IsDestroyed = true;
        Destroy(gameObject);
    }
}
