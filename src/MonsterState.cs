/// <summary>
/// Monster states IDLE through DEAD, plus a trailing NONE value.
/// </summary>
public enum MonsterState
{
    IDLE,
    CHASING,
    ATTACK,
    HITSTUN,
    DEAD,
    NONE
}
