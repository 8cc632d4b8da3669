/*
 * One purchasable enemy entry in a shop list. Its state is mirrored to Animator triggers, and a
 * click is forwarded to the parent EnemyManager only while the entry is ForTrade.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class EnemyElement : MonoBehaviour
{   
    public TextMeshProUGUI PriceText;
    public int EnemyPrice  = 10;
   

    public int Id { get; private set; }
    /// <summary>
    /// The state starts as None from Initialize and changes only through SetState.
    /// </summary>
    private SkinElementState _state;

    private Animator _animator;
    private Button _button;
    private EnemyManager _enemyManager;

    /// <summary>
    /// The manager is looked up in the parents, so the element must be created under an
    /// EnemyManager, as EnemyManager.Initialize does.
    /// </summary>
    private void Awake()
    {
        _animator = GetComponent<Animator>();
        _button = GetComponent<Button>();
        _button.onClick.AddListener(ProcessClick);
        _enemyManager = GetComponentInParent<EnemyManager>();
    }

    /// <summary>
    /// Sets None without firing any trigger, so the Animator stays in its default state until the
    /// manager calls SetState.
    /// </summary>
    public void Initialize(int id)
    {
        _state = SkinElementState.None;
        this.Id = id;
        PriceText.text = EnemyPrice.ToString();
    }

    /// <summary>
    /// Each state fires an Animator trigger of the same name. None stores the state and fires
    /// nothing.
    /// </summary>
    public void SetState(SkinElementState newState)
    {
        _state = newState;

        switch (_state)
        {
            case SkinElementState.InActive:
                _InActive();
                break;
            case SkinElementState.Active:
                _Active();
                break;
            case SkinElementState.ForTrade:
                _ForTrade();
                break;
            case SkinElementState.Hide:
                _Hide();
                break;
            case SkinElementState.None:
                break;
        }
    }

    /// <summary>
    /// Clicks in any state other than ForTrade are ignored.
    /// </summary>
    private void ProcessClick()
    {
        switch (_state)
        {
            case SkinElementState.InActive:
                break;
            case SkinElementState.ForTrade:
                _BuyEnemy();
                break;
        }
    }

    private void _BuyEnemy()
    {
        _enemyManager.BuyEnemy(this);
    }
    private void _Hide()
    {
        _animator.SetTrigger("Hide");
    }

    private void _ForTrade()
    {
        _animator.SetTrigger("ForTrade");
    }

    private void _Active()
    {
        _animator.SetTrigger("Active");
    }

    private void _InActive()
    {
        _animator.SetTrigger("InActive");
    }
}
