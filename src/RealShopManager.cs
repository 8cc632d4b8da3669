using TMPro;
using UnityEngine;

/// <summary>
/// The real-money shop's screen. It shows the saved coins; nothing is sold here.
/// </summary>
public class RealShopManager : MonoBehaviour
{
    public TextMeshProUGUI CoinNumberText;

    private Storage _storage;

    private void Awake()
    {
        _storage = FindObjectOfType<Storage>();
    }

    public void Initialize()
    {
        CoinNumberText.text = _storage.CoinNumber.ToString();
    }
}
