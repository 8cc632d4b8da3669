using UnityEngine;

/// <summary>
/// A range of whole numbers. RandomValue includes both ends, so 0..1 gives 0 or 1.
/// </summary>
[System.Serializable]
public class IntInterval
{
    public int FromValue;
    public int ToValue;

    public int RandomValue()
    {
        return Random.Range(FromValue, ToValue + 1);
    }
}
