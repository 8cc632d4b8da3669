/*
 * Creates a short shock wave around its object. Activation enlarges a trigger circle, slows time
 * through GameSpeedManager and spawns two particle effects. Update then grows the circle until it
 * switches off. Enemies touched by the circle are destroyed and award experience, and spikes are
 * destroyed too. Activate and ActivateExtra differ only in how far the circle grows.
 */
using UnityEngine;

public class HealthLoseBomb : MonoBehaviour
{
    public float RadiusRage = 5f;
    public float SpreadTime = 0.5f;
    public float SpreadColliderTime = 0.5f;

    /// <summary>
    /// Update checks _isActive first, so only one growth mode runs at a time; Deactivate clears
    /// both.
    /// </summary>
    private bool _isActive;
    private bool _isActiveExtra;

    private CircleCollider2D _collider;
    private float _activationTime;

    private ExperienceManager _experienceManager;
    private GameSpeedManager _speedManager;

    private ParticleSystem _particles1;
    private ParticleSystem _particles2;

    private void Awake()
    {
        _collider = GetComponent<CircleCollider2D>();
        _experienceManager = FindObjectOfType<ExperienceManager>();
        _speedManager = FindObjectOfType<GameSpeedManager>();
        _particles1 = Resources.Load<ParticleSystem>("HealthBombParticles1");
        _particles2 = Resources.Load<ParticleSystem>("HealthBombParticles2");
    }

    public void Activate()
    {
        AudioManager.AudioManager.m_instance.PlaySFX("PowerWave");

        _collider.enabled = true;
        _collider.radius = RadiusRage;
        _activationTime = Time.time;

        _speedManager.ActivateRage();

        Instantiate(_particles1, transform.position, Quaternion.identity);
        Instantiate(_particles2, transform.position, Quaternion.identity);
        _isActive = true;
    }

    public void ActivateExtra()
    {
        AudioManager.AudioManager.m_instance.PlaySFX("PowerWave");

        _collider.enabled = true;
        _collider.radius = RadiusRage;
        _activationTime = Time.time;

        _speedManager.ActivateRage();

        Instantiate(_particles1, transform.position, Quaternion.identity);
        Instantiate(_particles2, transform.position, Quaternion.identity);
        _isActiveExtra = true;
    }

    public void Deactivate()
    {
        _isActive = false;
        _isActiveExtra = false;
        _collider.enabled = false;
    }

    private void Update()
    {
        if (_isActive)
        {
            // Time.time follows the time scale, so while ActivateRage has slowed time the wave
            // takes longer in real time.
            float dTime = Time.time - _activationTime;
            float radius = Mathf.Lerp(5f, RadiusRage, dTime / SpreadColliderTime);
            _collider.radius = radius;
            // Ends once the elapsed time is within 0.05 of SpreadColliderTime or past it, so a long
            // frame cannot skip the end. With 0.5, that is from 0.45 on.
            if (dTime >= SpreadColliderTime - 0.05f)
            {
                Deactivate();
            }
        } else if (_isActiveExtra)
        {
            float dTime = Time.time - _activationTime;
            // The extra wave grows toward 100 times RadiusRage. Example with defaults 5 and 0.5:
            // at dTime 0.25 the radius is Lerp(5, 500, 0.5) = 252.5.
            float radius = Mathf.Lerp(5f, RadiusRage*100, dTime / SpreadColliderTime);
            _collider.radius = radius;
            if (dTime >= SpreadColliderTime - 0.05f)
            {
                Deactivate();
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Enemy")
        {
            Enemy enemy = collision.gameObject.GetComponentInParent<Enemy>();
            // An enemy already marked destroyed is skipped, so it cannot award experience twice.
            if (!enemy.IsDestroyed)
            {
                _experienceManager.IncreaseExpPerEnemy();
                enemy.DestroyEnemy();
            }
        } else if (collision.tag == "Spike")
        {
            Spike spike = collision.gameObject.GetComponent<Spike>();
            spike.Destroy();
        }
    }
}
