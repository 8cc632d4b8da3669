using UnityEngine;

/// <summary>
/// Heads for the player at its speed, and removes itself once far below the player.
/// </summary>
public class AngryEnemy : Enemy
{
    private float _speed;

    public void Initialize(float speed)
    {
        _speed = speed;
    }

    private void FixedUpdate()
    {
        Vector2 toPlayer = _player.transform.position - transform.position;
        _body.velocity = toPlayer.normalized * _speed;
    }

    private void Update()
    {
        if (transform.position.y - _player.transform.position.y < -_destroyRadius)
        {
            _DestroyObject();
        }
    }
}
