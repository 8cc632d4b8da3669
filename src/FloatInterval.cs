/*
 * A float range whose RandomValue comes from UnityEngine's float Random.Range.
 */
using UnityEngine;

[System.Serializable]
public class FloatInterval
{
    public float FromValue;
    public float ToValue;

    public float RandomValue()
    {
        return Random.Range(FromValue, ToValue);
    }
}
