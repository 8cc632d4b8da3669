/*
 * Shows a life count: Initialize only sets the number, while UpdateText also fires the animator's
 * Change trigger.
 */
using TMPro;
using UnityEngine;

public class HealthPanel : MonoBehaviour
{
    public TextMeshProUGUI _healthCount;
    public Animator Animator;


    private void Awake()
    {
        
    }

    public void Initialize(int initialValue)
    {
        _healthCount.text = initialValue.ToString();
    }

    public void UpdateText(int value)
    {
        _healthCount.text = value.ToString();
        Animator.SetTrigger("Change");

    }
}
