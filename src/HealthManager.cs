/*
 * Counts lives for a run: Initialize resets them to 1, CollectHealth adds one, and LoseHealth
 * removes one. Every change is pushed to HealthPanel.
 */
using UnityEngine;

public class HealthManager : MonoBehaviour
{
    
    private HealthPanel _healthPanel;

    private int _initialHealth;
    private int _currentHealth;

    private void Awake()
    {
        _healthPanel = FindObjectOfType<HealthPanel>();
    }

    public void Initialize()
    {
        _initialHealth = 1;
        _currentHealth = _initialHealth;
        _healthPanel.UpdateText(_currentHealth);
    }

    public void CollectHealth()
    {
        _currentHealth += 1;
        _healthPanel.UpdateText(_currentHealth);
    }

    /// <summary>
    /// Returns true once the count is 0 or less. Example: start at 1 and collect once to reach 2;
    /// the next loss returns false at 1 and the one after returns true at 0.
    /// </summary>
    public bool LoseHealth()
    {
        bool isDestroyed = false;
        _currentHealth -= 1;
        _healthPanel.UpdateText(_currentHealth);
        if (_currentHealth <= 0)
        {
            isDestroyed = true;
        }
        return isDestroyed;
    }

}
