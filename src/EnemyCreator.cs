/*
 * Spawns angry enemies at random positions along a horizontal band, one spawn each time a
 * countdown runs out. The level is split into creation areas that each have their own
 * spawn-interval and speed ranges. Initialize must run before Compute: it fixes the first area,
 * computes each area's end time and seeds the countdown. Every spawned enemy is kept in a list so
 * Clear can remove the survivors.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyCreator : MonoBehaviour
{
    /// <summary>
    /// Serializable, so areas are set up in the Inspector. Id and EndTime are properties, so Unity
    /// does not serialize them, and Initialize fills them in.
    /// </summary>
    [System.Serializable]
    public struct CreationArea
    {
        public float Duration;
        public FloatInterval CalmEnemySpawnInterval;
        public FloatInterval AngryEnemySpawnInterval;
        public FloatInterval CalmEnemySpeedInterval;
        public FloatInterval AngryEnemySpeedInterval;
        public int Id { get; set; }
        public float EndTime { get; set; }
    }

    public CreationArea[] _creationAreas;

    private CalmEnemy[] _calmEnemyPrefabs;
    public AngryEnemy[] AngryEnemyPrefabs;

    private float _calmEnemyValue;
    public bool IsActive { get; private set; }
    private float _angryEnemyValue;
    private float _beginTime;
    private CreationArea _currentCreationArea;

    private List<Enemy> _enemies;

    private Storage _storage;


    private void Awake()
    {
        _calmEnemyPrefabs = Resources.LoadAll<CalmEnemy>("Enemy/CalmEnemy");
        _enemies = new List<Enemy>();
        _storage = FindObjectOfType<Storage>();
    }

    /// <summary>
    /// Needs at least one creation area. EndTime holds cumulative time: durations 10, 20 and 30
    /// give end times 10, 30 and 60. The area is a struct, so _currentCreationArea is a copy taken
    /// before the loop and does not get these Id and EndTime values.
    /// </summary>
    public void Initialize()
    {
        _beginTime = Time.time;
        _enemies = new List<Enemy>();
        float duration = 0f;
        _currentCreationArea = _creationAreas[0];

        for (int i = 0; i < _creationAreas.Length; i++)
        {
        duration += _creationAreas[i].Duration;
        _creationAreas[i].Id = i;
        _creationAreas[i].EndTime = duration;
        }

        _calmEnemyValue = _currentCreationArea.CalmEnemySpawnInterval.RandomValue();
        _angryEnemyValue = _currentCreationArea.AngryEnemySpawnInterval.RandomValue();

        IsActive = true;
    }

    void _SetCurrentCreationArea()
    {
        
    }

    /// <summary>
    /// The countdown drops by 1 for each call, so spawn intervals count Compute calls, not seconds.
    /// </summary>
    public void Compute(Vector2 position, float halfWidth)
    {
        
        _angryEnemyValue--;
       

        

        if (_angryEnemyValue <= 0f)
        {
            Debug.Log (_storage.ActiveEnemyNumber);
            // The upper bound is exclusive, so the prefab index runs from 0 to ActiveEnemyNumber.
            // With 2 bought enemies, prefabs 0, 1 or 2 can appear, so AngryEnemyPrefabs must hold
            // more entries than ActiveEnemyNumber.
            AngryEnemy angryEnemy = Instantiate(AngryEnemyPrefabs[Random.Range(0, _storage.ActiveEnemyNumber +1)]);
            
            float speed = _currentCreationArea.AngryEnemySpeedInterval.RandomValue();
            angryEnemy.Initialize(speed);
            // The x position falls within halfWidth either side of the given position. The y
            // position matches it exactly.
            Vector2 spawnPosition = new Vector2(position.x + Random.Range(-halfWidth, halfWidth), position.y);
            angryEnemy.transform.position = spawnPosition;
            _angryEnemyValue = _currentCreationArea.AngryEnemySpawnInterval.RandomValue();
            _enemies.Add(angryEnemy);
        }
    }

    /// <summary>
    /// Removes enemies whose DestroyEnemy has not run yet. Enemies that are already mid-destruction
    /// are left to finish on their own.
    /// </summary>
    public void Clear()
    {
        foreach (var enemy in _enemies)
        {
            if (!enemy.IsDestroyed)
            {
                enemy._DestroyObject();
            }
        }

        _enemies = new List<Enemy>();
    }
}
