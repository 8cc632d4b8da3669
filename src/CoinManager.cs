/*
 * Counts the coins collected this session, shows the count on a TextMeshPro label, and plays that
 * label's "Take" animation on each pickup.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CoinManager : MonoBehaviour
{
    public TextMeshProUGUI CoinCounter;

    private int _coinNumber;
    private Animator _coinCounterAnimator;

    private void Awake()
    {
        // The label object needs an Animator for TakeCoin's trigger. The count starts at zero each
        // time this component wakes.
        _coinCounterAnimator = CoinCounter.GetComponent<Animator>();
        _coinNumber = 0;
        CoinCounter.text = _coinNumber.ToString();
    }

    public void TakeCoin()
    {
        _coinNumber+=1;
        CoinCounter.text = _coinNumber.ToString();
        _coinCounterAnimator.SetTrigger("Take");
    }
}
