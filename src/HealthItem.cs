/*
 * Tracks whether a health icon is shown and fires the matching Show or Hide animator trigger when
 * that changes.
 */
using UnityEngine;

public class HealthItem : MonoBehaviour
{
    private Animator _animator;

    public bool IsActive
    {
        get; private set;
    }

    private void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    public void Show()
    {
        IsActive = true;
        _animator.SetTrigger("Show");
    }

    public void Hide()
    {
        IsActive = false;
        _animator.SetTrigger("Hide");
    }
}
