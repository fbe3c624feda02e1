/// <summary>
/// Holds constant string keys whose names cover dice types, roll force, size, gravity, result
/// display, language, sound, resolution, shake, wake lock and ads. Referring to these constants
/// instead of literals keeps every use of a key spelled the same; changing a value changes which
/// key that constant denotes.
/// </summary>
public class SettingKeys
{
    public const string DICE_COIN = "DiceCoin";
    public const string DICE_D3 = "DiceD3";
    public const string DICE_D4 = "DiceD4";
    public const string DICE_D6 = "DiceD6";
    public const string DICE_D8 = "DiceD8";
    public const string DICE_D10 = "DiceD10";
    public const string DICE_D12 = "DiceD12";
    public const string DICE_D20 = "DiceD20";
    public const string DICE_D90 = "DiceD90";
    public const string DICE_D100 = "DiceD100";
    public const string DICE_FORCE = "DiceForce";
    public const string DICE_SIZE = "DiceSize";
    public const string DICE_GRAVITY = "DiceGravity";

    public const string TOTAL_RESULT = "TotalResult";
    public const string EACH_RESULT = "EachResult";

    public const string LANGUAGE = "Language";
    public const string SOUND = "HasSound";
    public const string RESOLUTION_INDEX = "ResolutionIndex";
    public const string SHAKE = "HasShake";
    public const string WAKELOCK = "HasWakeLock";

    public const string REJECT_ADS_TIME = "REJECT_ADS_TIME";
    public const string REMOVE_ADS = "REMOVE_ADS";
    
    public const string DELETE_2015_07_05 = "DELETE_2015_07_05";
    public const string DELETE_2016_02_13 = "DELETE_2016_02_13";
}
