using UnityEngine;

/// <summary>
/// The coin count of a run: the saved coins at its start plus the upgrade points taken since.
/// SaveCoins writes that total, so saving twice counts nothing twice.
/// </summary>
public class UpgradeManager : MonoBehaviour
{
    private int _coinNumber;

    private LevelBar _levelBar;
    private Storage _storage;

    private void Awake()
    {
        _levelBar = FindObjectOfType<LevelBar>();
        _storage = FindObjectOfType<Storage>();
    }

    public void Initialize()
    {
        _coinNumber = _storage.CoinNumber;
        _levelBar.Initialize(_coinNumber);
    }

    public void TakeUpgradePoint()
    {
        _coinNumber++;
        _levelBar.UpdateValue(_coinNumber);
    }

    public void SaveCoins()
    {
        _storage.CoinNumber = _coinNumber;
    }
}
