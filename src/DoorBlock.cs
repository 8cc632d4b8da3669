/*
 * One block of a door. When it is destroyed it spawns particles, plays its destroy animation and
 * deactivates every block of its door.
 */
using UnityEngine;



public class DoorBlock : MonoBehaviour    
{
    private Animator _animator;

    public bool Active { get; private set; }

    private GameObject _destroyParticles;
    private GameObject _destroyParticles2;



    /// <summary>
    /// Blocks start Active. Both particle prefabs are loaded by name from a Resources folder.
    /// </summary>
    private void Awake()
    {
        _animator = GetComponent<Animator>();
        Active = true;
        _destroyParticles = Resources.Load<GameObject>("DoorBlockDestroyParticles");
        _destroyParticles2 = Resources.Load<GameObject>("DoorBlockDestroyParticles2");
    }

    public void Deactivate()
    {
        Active = false;
    }

    /// <summary>
    /// The particle prefabs are rotated -90 degrees about X. DisableAllBlocks also clears this
    /// block's own Active flag. The block must be a child of a Door, or the lookup here returns
    /// null.
    /// </summary>
    public void Destroy()
    {
        Instantiate(_destroyParticles, transform.position, Quaternion.Euler(new Vector3(-90f, 0f, 0f)));
        Instantiate(_destroyParticles2, transform.position, Quaternion.Euler(new Vector3(-90f, 0f, 0f)));
        _animator.SetTrigger("Destroy");
        Door door = GetComponentInParent<Door>();
        door.DisableAllBlocks();
    }
}
