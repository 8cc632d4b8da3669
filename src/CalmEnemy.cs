/// <summary>
/// Adds nothing to Enemy; Scene registers its prefab under "Enemy/CalmEnemy".
/// </summary>
public class CalmEnemy : Enemy
{
}
