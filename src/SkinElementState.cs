/// <summary>
/// States of a skin shop entry; SkinElement fires every state except None as an Animator trigger.
/// </summary>
public enum SkinElementState
{
    None,
    InActive,
    Active,
    ForTrade,
    Hide
}
