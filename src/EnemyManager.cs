/*
 * Builds the shop list of enemy entries from prefabs and restores its state from Storage. Entries
 * before the for-trade index are InActive, the entry at that index is ForTrade, and later ones are
 * Hide. A purchase takes coins, saves the new counts to Storage and moves the for-trade mark one
 * entry forward.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class EnemyManager : MonoBehaviour
{
    public TextMeshProUGUI CoinNumberText;

    public List<EnemyElement> SkinPrefabs;

    private List<EnemyElement> _enemyElements;

    private int _activeEnemyNumber;
    private int _forTradeElementNumber;
    private int _coinNumber;

    private Storage _storage;

    private void Awake()
    {
        _storage = FindObjectOfType<Storage>();
    }

    /// <summary>
    /// Rebuilds the whole list each call. The for-trade index is one past the stored count: with
    /// ActiveEnemyNumber 1, entries 0 and 1 are InActive, entry 2 is ForTrade, and entry 3 onward
    /// is Hide. If the index is beyond the list, no entry becomes ForTrade.
    /// </summary>
    public void Initialize()
    {
        Clear();
        _activeEnemyNumber = _storage.ActiveEnemyNumber;
        _forTradeElementNumber = _activeEnemyNumber + 1;
        _coinNumber = _storage.CoinNumber;
        CoinNumberText.text = _coinNumber.ToString();

        _enemyElements = new List<EnemyElement>();
        int i = 0;
        foreach (var enemyPrefab in SkinPrefabs)
        {
            EnemyElement enemyElement = Instantiate(enemyPrefab, transform);
            enemyElement.Initialize(i);
            // Entries stay inactive until the second loop. Each one is reactivated just before
            // SetState, so its Animator is running when the trigger fires.
            enemyElement.gameObject.SetActive(false);
            _enemyElements.Add(enemyElement);
            i++;
        }

        SkinElementState state = SkinElementState.InActive;
        i = 0;

        foreach (var enemyElement in _enemyElements)
        {
            state = SkinElementState.InActive;
            enemyElement.gameObject.SetActive(true);

            if (i == _forTradeElementNumber)
            {
                state = SkinElementState.ForTrade;
            }
            else if (i > _forTradeElementNumber)
            {
                state = SkinElementState.Hide;
            }

            enemyElement.SetState(state);
            i++;
        }
    }

    /// <summary>
    /// Destroys the previous entries. Initialize then replaces the list.
    /// </summary>
    private void Clear()
    {
        if (_enemyElements == null || _enemyElements.Count == 0)
        {
            return;
        }

        foreach (var enemyElement in _enemyElements)
        {
            Destroy(enemyElement.gameObject);
        }
    }

    /// <summary>
    /// The price is read from the clicked entry, but the entry changed is the one at
    /// _forTradeElementNumber. These match because only a ForTrade entry forwards clicks. On the
    /// last entry the index stops advancing, so that entry stays InActive and nothing is ForTrade
    /// afterwards.
    /// </summary>
    public void BuyEnemy(EnemyElement enemy)
    {
        if (_coinNumber >= enemy.EnemyPrice)
        {
            AudioManager.AudioManager.m_instance.PlaySFX("BuySkin");
            _coinNumber -= enemy.EnemyPrice;         
            _enemyElements[_forTradeElementNumber].SetState(SkinElementState.InActive);
            _activeEnemyNumber++;
            _storage.ActiveEnemyNumber = _activeEnemyNumber;
            if (_forTradeElementNumber + 1 < _enemyElements.Count)
            {
                _forTradeElementNumber += 1;
                _enemyElements[_forTradeElementNumber].SetState(SkinElementState.ForTrade);
            }
            _storage.CoinNumber = _coinNumber;
            CoinNumberText.text = _coinNumber.ToString();
        }
        else
        {
            AudioManager.AudioManager.m_instance.PlaySFX("DenySkin");
        }
    }
}
