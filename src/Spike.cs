/*
 * Destroy fires the Animator's "Destroy" trigger, then destroys the spike's GameObject.
 */
using UnityEngine;

public class Spike : MonoBehaviour
{
    private Animator _animator;

    private void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    public void Destroy()
    {
        _animator.SetTrigger("Destroy");
        Destroy(gameObject);
    }
}
