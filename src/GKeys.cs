using DG.Tweening;
using UnityEngine;

/// <summary>
/// Shared constant keys for scenes, prefab paths, tags, popups, limits and analytics.
/// </summary>
public static class GKeys
{
    /// <summary>
    /// Scene names must match the scene names in the build settings.
    /// </summary>
    public const string SCENE_NAME_BOOTING = "BootingScene";
    public const string SCENE_NAME_PLAYING = "PlayingScene";
    public const string SCENE_NAME_QUITING = "QuitingScene";
    public const string SCENE_NAME_REPLACE = "ReplaceScene";

    /// <summary>
    /// Prefab paths are relative to a Resources folder.
    /// </summary>
    public const string PREFAB_UIROOT_BOOTING = "Prefabs/UIs/Root/UIRootBooting";
    public const string PREFAB_UIROOT_PLAYING = "Prefabs/UIs/Root/UIRootPlaying";
    public const string PREFAB_UIROOT_REPLACE = "Prefabs/UIs/Root/UIRootReplace";

    public const string PREFAB_PLAYING_STAGE = "Prefabs/Play/PlayingStage";

    public const string TAG_GROUND = "Ground";
    public const string TAG_DICE = "Dice";

    /// <summary>
    /// Popup ids are passed to UIPopupBuilder.Create.
    /// </summary>
    public const string POPOP_EXIT_APP_ID = "POPOP_EXIT_APP";
    public const string POPOP_GOTO_MAIN_MENU_ID = "POPOP_GOTO_MAIN_MENU";

    // SCALE
    public const float MAX_DICE_SCALE = 2.5f;
    public const float MIN_DICE_SCALE = 0.2f;

    public const float MAX_DICE_FORCE = 3.5f;
    public const float MIN_DICE_FORCE = 0.1f;

    /// <summary>
    /// The gravity range is 1 to 4 times 9.8, i.e. 9.8 to 39.2.
    /// </summary>
    public const float MAX_GRAVITY = 39.2f;
    public const float MIN_GRAVITY = 9.8f;

    public const int MAX_DICE_COUNT = 200;

    // Google Analytics
    public const string GA_SCREEN_TITLE = "ScreenTitle";
    public const string GA_SCREEN_QUICK_DICE = "ScreenQuickDice";
    public const string GA_SCREEN_PHYSICS_DICE = "ScreenPhysicsDice";
    public const string GA_SCREEN_DICE_TOWER = "ScreenDiceTower";
    public const string GA_SCREEN_SETTING = "ScreenSetting";
    public const string GA_SCREEN_SHOP = "ScreenShop";
    public const string GA_SCREEN_CREDITS = "ScreenCredits";

    public const string GA_CATE_PLAY = "Play";
    public const string GA_ACTION_ROLL = "Roll";

    /// <summary>
    /// Localization key shown as the price once remove_ads has a receipt.
    /// </summary>
    public const string NK_SHOP_GOODS_APPLIED = "SHOP_GOODS_APPLIED";

    public const string URL_GOOGLEPLAY_LINK = "market://details?id=com.belrivan.lostdice";
}
