/*
 * Displays a count on the level bar: Initialize stores the number and shows it, and every
 * UpdateValue call sets the text and spawns UI particles under UpgradePointUI, including the call
 * made by Initialize.
 */
using TMPro;
using UnityEngine;

public class LevelBar : MonoBehaviour
{
    public RectTransform UpgradePointUI;
    public Animator Animator;
    public TextMeshProUGUI CoinNumberText;

    private ParticleSystem _takeParticlesUI;

    private int _coinNumber;

    private void Awake()
    {
        _takeParticlesUI = Resources.Load<ParticleSystem>("TakeParticlesUI");
    }

    public void Initialize(int coinNumber)
    {
        _coinNumber = coinNumber;
        UpdateValue(coinNumber);
    }

    public void UpdateValue(int value)
    {
        CoinNumberText.text = value.ToString();
        Instantiate(_takeParticlesUI, UpgradePointUI.transform);
    }

}
