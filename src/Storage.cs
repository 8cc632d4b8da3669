using UnityEngine;

/// <summary>
/// Saved progress, kept in PlayerPrefs so it survives a restart. Each write is saved at once.
/// </summary>
public class Storage : MonoBehaviour
{
    /// <summary>
    /// Best score.
    /// </summary>
    public int Score
    {
        get { return PlayerPrefs.GetInt("Score"); }
        set { _Save("Score", value); }
    }

    public int CoinNumber
    {
        get { return PlayerPrefs.GetInt("CoinNumber"); }
        set { _Save("CoinNumber", value); }
    }

    /// <summary>
    /// Index of the last enemy type bought; 0 before any purchase.
    /// </summary>
    public int ActiveEnemyNumber
    {
        get { return PlayerPrefs.GetInt("ActiveEnemyNumber"); }
        set { _Save("ActiveEnemyNumber", value); }
    }

    /// <summary>
    /// Index of the last skin bought; skin 0 is owned from the start.
    /// </summary>
    public int ActiveSkinNumber
    {
        get { return PlayerPrefs.GetInt("ActiveSkinNumber"); }
        set { _Save("ActiveSkinNumber", value); }
    }

    /// <summary>
    /// Index of the skin worn.
    /// </summary>
    public int CurrentSkin
    {
        get { return PlayerPrefs.GetInt("CurrentSkin"); }
        set { _Save("CurrentSkin", value); }
    }

    public int RatedCount
    {
        get { return PlayerPrefs.GetInt("RatedCount"); }
        set { _Save("RatedCount", value); }
    }

    public bool IsRated
    {
        get { return PlayerPrefs.GetInt("IsRated") == 1; }
        set { _Save("IsRated", value ? 1 : 0); }
    }

    private void _Save(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }
}
