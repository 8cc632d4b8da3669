/*
 * Schedules pickups along the tunnel. Each item kind has a countdown drawn from its interval, and
 * every Compute call lowers all four by one. A kind whose countdown reaches exactly 0 is spawned
 * and given a fresh draw.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemCreator : MonoBehaviour
{
    public IntInterval CoinSpawnInterval;
    public IntInterval HealthSpawnInterval;
    public IntInterval SpeedSpawnInterval;
    public IntInterval UpgradePointSpawnInterval;

    /// <summary>
    /// Prefab keys: 0 speed, 1 health, 2 coin, 3 upgrade point.
    /// </summary>
    private Dictionary<int, GameObject> _itemPrefabs;

    private int _coinValue;
    private int _healthValue;
    private int _speedValue;
    private int _upgradePointValue;

    private void Awake()
    {
        _itemPrefabs = new Dictionary<int, GameObject>()
        {
            { 0, Resources.Load<GameObject>("Items/ItemSpeed") },
            { 1, Resources.Load<GameObject>("Items/ItemHealth") },
            { 2, Resources.Load<GameObject>("Items/ItemCoin") },
            { 3, Resources.Load<GameObject>("UpgradePoint") },

        };

        _coinValue = CoinSpawnInterval.RandomValue();
        _healthValue = HealthSpawnInterval.RandomValue();
        _speedValue = SpeedSpawnInterval.RandomValue();
        _upgradePointValue = UpgradePointSpawnInterval.RandomValue();
    }

    /// <summary>
    /// Each spawn sits at position.y, with x chosen at random within halfWidth of position.x.
    /// Example: a coin countdown drawn as 3 spawns a coin on the third call. The test is for
    /// exactly 0, so a draw of 0 or less keeps falling and that kind is not spawned again.
    /// </summary>
    public void Compute(Vector2 position, float halfWidth)
    {
        _coinValue -= 1;
        if (_coinValue == 0)
        {
            GameObject item = Instantiate(_itemPrefabs[2]);
            Vector2 spawnPosition = new Vector2(position.x + Random.Range(-halfWidth, halfWidth), position.y);
            item.transform.position = spawnPosition;
            _coinValue = CoinSpawnInterval.RandomValue();
        }

        _healthValue -= 1;
        if (_healthValue == 0)
        {
            GameObject item = Instantiate(_itemPrefabs[1]);
            Vector2 spawnPosition = new Vector2(position.x + Random.Range(-halfWidth, halfWidth), position.y);
            item.transform.position = spawnPosition;
            _healthValue = HealthSpawnInterval.RandomValue();
        }

        _speedValue -= 1;
        if (_speedValue == 0)
        {
            GameObject item = Instantiate(_itemPrefabs[0]);
            Vector2 spawnPosition = new Vector2(position.x + Random.Range(-halfWidth, halfWidth), position.y);
            item.transform.position = spawnPosition;
            _speedValue = SpeedSpawnInterval.RandomValue();
        }

        _upgradePointValue--;
        if (_upgradePointValue == 0)
        {
            GameObject item = Instantiate(_itemPrefabs[3]);
            Vector2 spawnPosition = new Vector2(position.x + Random.Range(-halfWidth, halfWidth), position.y);
            item.transform.position = spawnPosition;
            _upgradePointValue = UpgradePointSpawnInterval.RandomValue();
        }

    }
}
