/// <summary>
/// State of a die: not rolled, rolling, or showing its result.
/// </summary>
public enum DiceStatus
{
    eNone,
    eRolling,
    eResult
}
