using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shop entry for one player skin. Each state fires the Animator trigger of the same name. A click
/// buys a ForTrade skin and wears an InActive one.
/// </summary>
public class SkinElement : MonoBehaviour
{
    public TextMeshProUGUI PriceText;
    public int SkinPrice = 10;

    public int Id { get; private set; }
    private SkinElementState _state;

    private Animator _animator;
    private SkinManager _skinManager;

    private void Awake()
    {
        _animator = GetComponent<Animator>();
        GetComponent<Button>().onClick.AddListener(ProcessClick);
        // Needs a SkinManager on an ancestor. SkinManager instantiates elements under itself.
        _skinManager = GetComponentInParent<SkinManager>();
    }

    public void Initialize(int id)
    {
        _state = SkinElementState.None;
        Id = id;
        PriceText.text = SkinPrice.ToString();
    }

    public void SetState(SkinElementState newState)
    {
        _state = newState;
        if (_state != SkinElementState.None)
        {
            _animator.SetTrigger(_state.ToString());
        }
    }

    private void ProcessClick()
    {
        switch (_state)
        {
            case SkinElementState.InActive:
                _skinManager.WearSkin(this);
                break;
            case SkinElementState.ForTrade:
                _skinManager.BuySkin(this);
                break;
        }
    }
}
