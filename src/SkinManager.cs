/*
 * Initialize destroys any earlier elements, reads the owned, worn and coin values from Storage,
 * then instantiates one element per prefab under this object with its index and state. Element
 * clicks call BuySkin or WearSkin, which update the local counters and write Storage at once.
 * Initialize must run before either, since _skinElements stays null until it does.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Builds the player shop. Skins owned are InActive and the worn one Active; the one after the last
/// owned is ForTrade and the rest are hidden.
/// </summary>
public class SkinManager : MonoBehaviour
{
    public TextMeshProUGUI CoinNumberText;

    public List<SkinElement> SkinPrefabs;

    private List<SkinElement> _skinElements;

    private int _activeSkinNumber;
    private int _forTradeElementNumber;
    private int _coinNumber;

    private Storage _storage;
    private PlayerManager _playerManager;

    private void Awake()
    {
        _storage = FindObjectOfType<Storage>();
        _playerManager = FindObjectOfType<PlayerManager>();
    }

    public void Initialize()
    {
        foreach (var skinElement in _skinElements ?? new List<SkinElement>())
        {
            Destroy(skinElement.gameObject);
        }
        _activeSkinNumber = _storage.ActiveSkinNumber;
        // Only the skin right after the last one bought can be bought.
        _forTradeElementNumber = _activeSkinNumber + 1;
        _coinNumber = _storage.CoinNumber;
        CoinNumberText.text = _coinNumber.ToString();

        _skinElements = new List<SkinElement>();
        for (int i = 0; i < SkinPrefabs.Count; i++)
        {
            SkinElement skinElement = Instantiate(SkinPrefabs[i], transform);
            skinElement.Initialize(i);
            skinElement.SetState(_GetState(i));
            _skinElements.Add(skinElement);
        }
    }

    /// <summary>
    /// With ActiveSkinNumber 1, CurrentSkin 0 and three prefabs: skin 0 is Active, skin 1 (1 &lt;=
    /// 1) is InActive, and skin 2 (equal to 2) is ForTrade.
    /// </summary>
    private SkinElementState _GetState(int i)
    {
        if (i == _storage.CurrentSkin)
        {
            return SkinElementState.Active;
        }
        if (i <= _activeSkinNumber)
        {
            return SkinElementState.InActive;
        }
        return i == _forTradeElementNumber ? SkinElementState.ForTrade : SkinElementState.Hide;
    }

    public void BuySkin(SkinElement skin)
    {
        // Coins equal to the price are enough.
        if (_coinNumber >= skin.SkinPrice)
        {
            AudioManager.AudioManager.m_instance.PlaySFX("BuySkin");
            _coinNumber -= skin.SkinPrice;
            skin.SetState(SkinElementState.InActive);
            _activeSkinNumber++;
            _storage.ActiveSkinNumber = _activeSkinNumber;
            // No further element becomes ForTrade after the last one; with three skins, buying
            // skin 2 gives 3 < 3, which is false.
            if (_forTradeElementNumber + 1 < _skinElements.Count)
            {
                _forTradeElementNumber += 1;
                _skinElements[_forTradeElementNumber].SetState(SkinElementState.ForTrade);
            }
            _storage.CoinNumber = _coinNumber;
            CoinNumberText.text = _coinNumber.ToString();
        }
        else
        {
            AudioManager.AudioManager.m_instance.PlaySFX("DenySkin");
        }
    }

    public void WearSkin(SkinElement skin)
    {
        // CurrentSkin must be a valid index into _skinElements, since the old worn element is
        // found by it.
        _skinElements[_storage.CurrentSkin].SetState(SkinElementState.InActive);
        skin.SetState(SkinElementState.Active);
        _storage.CurrentSkin = skin.Id;
        _playerManager.Initialize();
    }
}
