using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays units one after another along transform.up from its position, UnitLength apart, and keeps
/// them built BuildDistance ahead of the player projection. Each new unit spawns items, and during
/// a run enemies, at its point.
/// </summary>
public class Tunnel : MonoBehaviour
{
    public GameObject[] UnitPrefabs;
    public float UnitLength = 4f;
    public float HalfWidth = 3f;
    public float BuildDistance = 40f;

    private List<GameObject> _units = new List<GameObject>();
    private int _unitNumber;
    private bool _isBuilding;
    private bool _isGame;

    private ItemCreator _itemCreator;
    private EnemyCreator _enemyCreator;
    private PlayerProjection _playerProjection;

    /// <summary>
    /// The oldest unit's point, or the tunnel's own position while it is empty.
    /// </summary>
    public Vector2 FirstTunnelPoint
    {
        get { return _units.Count > 0 ? _units[0].transform.position : transform.position; }
    }

    private void Awake()
    {
        _itemCreator = GetComponent<ItemCreator>();
        _enemyCreator = GetComponent<EnemyCreator>();
        _playerProjection = FindObjectOfType<PlayerProjection>();
    }

    private void Update()
    {
        while (_isBuilding && Vector2.Dot(_NextPoint() - _playerProjection.PlayerProjectPositionInTunnel, transform.up) < BuildDistance)
        {
            _BuildUnit();
        }
    }

    /// <summary>
    /// Rebuilt from the start with no enemies, for the main menu.
    /// </summary>
    public void InMainMenu()
    {
        _Rebuild(false);
    }

    public void AwakeTunnel()
    {
        _enemyCreator.Initialize();
        _Rebuild(true);
    }

    public void DestroyLastUnit()
    {
        if (_units.Count > 0)
        {
            Destroy(_units[0]);
            _units.RemoveAt(0);
        }
    }

    public void ClearEnemies()
    {
        _enemyCreator.Clear();
    }

    /// <summary>
    /// Destroys every unit and enemy; nothing is built until the next rebuild.
    /// </summary>
    public void ClearTunnel()
    {
        foreach (var unit in _units)
        {
            Destroy(unit);
        }
        _units.Clear();
        _isBuilding = false;
        ClearEnemies();
    }

    private void _Rebuild(bool isGame)
    {
        ClearTunnel();
        _unitNumber = 0;
        _isGame = isGame;
        _isBuilding = true;
    }

    private Vector2 _NextPoint()
    {
        return (Vector2)transform.position + (Vector2)transform.up * (UnitLength * _unitNumber);
    }

    private void _BuildUnit()
    {
        Vector2 point = _NextPoint();
        GameObject unit = Instantiate(UnitPrefabs[Random.Range(0, UnitPrefabs.Length)], point, transform.rotation);
        foreach (var door in unit.GetComponentsInChildren<Door>())
        {
            door.Initialize(HalfWidth * 2f);
        }
        _itemCreator.Compute(point, HalfWidth);
        if (_isGame)
        {
            _enemyCreator.Compute(point, HalfWidth);
        }
        _units.Add(unit);
        _unitNumber++;
    }
}
