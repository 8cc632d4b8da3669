/*
 * Keeps a reference to the scene's HealthManager, looked up once on wake.
 */
using UnityEngine;

public class HealthTrigger : MonoBehaviour
{
    private HealthManager _healthManager;

    private void Awake()
    {
        _healthManager = FindObjectOfType<HealthManager>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
    }
}
