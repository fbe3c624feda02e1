using UnityEngine;
using UnityEngine.Purchasing;
using VoxelBusters.NativePlugins;

using DG.Tweening;
using System.IO;

/// <summary>
/// Title menu: on each enable it clears any play mode managers, resets back navigation and logs the
/// screen.
/// </summary>
public class UITitlePanel : MonoBehaviour
{
    public UIWidget titleFrame;
    public UILabel titleLabel;

    [Header("Mene Objects")]
    public UIPanel menuPanel;
    public UIScrollView menuScrollView;
    public UIGrid menuGrid;

    public bool isStarted { get; private set; }

    private void OnEnable()
    {
        // The first enable comes before Start, so the intro animation is left to Start; later
        // enables replay it here.
        if(isStarted)
        {
            ViewTitlePanel();
        }

        var main = Singleton<GApp>.instance;
        main.gaManager.LogScreen(GKeys.GA_SCREEN_TITLE);

        UIRootPlaying playingUI = GetComponentInParent<UIRootPlaying>();
        playingUI.topMenuPanel.SetPanelObject(gameObject);

        // Dice HUD and all play managers are released first, so returning from any mode starts
        // clean.
        playingUI.playPanel.ReleaseAllDiceHud();

        main.ReleaseQuickPlayMgr();
        main.ReleaseRealisiticPlayMgr();
        main.ReleaseTowerPlayMgr();

        // At the root, the back key opens the exit popup instead of navigating.
        playingUI.backNav.Reset();
        playingUI.backNav.Push(delegate
        {
            UIPopupBuilder builder = UIPopupBuilder.Create(GKeys.POPOP_EXIT_APP_ID);
            builder.OnComplete(OnExitPopupResult);
            playingUI.popupPanel.TryOpen(builder);
        });

        menuScrollView.ResetPosition();
        menuGrid.Reposition();

        main.SetPlayMode(GTypes.ePlayMenu);
    }

    private void Start()
    {
        isStarted = true;
        ViewTitlePanel();
    }

    /// <summary>
    /// Replays the title and menu fade-ins, staggered by 0.075 seconds: the title at 0.15 and the
    /// menu at 0.225.
    /// </summary>
    public void ViewTitlePanel()
    {
        // Killing earlier tweens by their ids keeps replays from stacking.
        DOTween.Kill(titleFrame, false);
        DOTween.Kill(menuPanel, false);

        float splitDuration = 0.075f;
        int index = 0;
        
        GTools.ViewingActionWithWidget(0.15f + splitDuration * index++, titleFrame, titleLabel).SetId(titleFrame);
        GTools.ViewingActionWithPanel(0.15f + splitDuration * index++, menuPanel, menuGrid).SetId(menuPanel);       

        var main = Singleton<GApp>.instance;
        if(null != main.cachedPlayingStage)
        {
            main.cachedPlayingStage.cameraRig.TryMoveMenuPoint();
        }
    }

    public void OnExitPopupResult(PopupExitCase exitCase)
    {
        // Declining re-pushes the exit popup handler so the back key can open the popup again.
        if((exitCase == PopupExitCase.eClose)
            || (exitCase == PopupExitCase.eNo))
        {
            UIRootPlaying playingUI = GetComponentInParent<UIRootPlaying>();
            playingUI.backNav.Push(() =>
            {
                UIPopupBuilder builder = UIPopupBuilder.Create(GKeys.POPOP_EXIT_APP_ID);
                builder.OnComplete(OnExitPopupResult);
                playingUI.popupPanel.TryOpen(builder);
            });
        }        
        else
        {
            var main = Singleton<GApp>.instance;
            // The analytics session is stopped before switching to the quitting scene.
            main.gaManager.StopSession();

            ReplaceScene newScene = ReplaceScene.Build(GKeys.SCENE_NAME_QUITING);
            newScene.SetFadeInOutDuration(1f, 1f);
            ReplaceScene.TryReplace(newScene);
        }
    }

    /// <summary>
    /// Yes goes back to the title; any other result re-pushes the popup handler on the back stack.
    /// </summary>
    public void GoToMainMenuPopupCallBack(PopupExitCase exitCase)
    {
        UIRootPlaying playingUI = GetComponentInParent<UIRootPlaying>();
        if(exitCase == PopupExitCase.eYes)
        {
            playingUI.backNav.GoToBack();
        }
        else
        {
            playingUI.backNav.Push(() =>
            {
                UIPopupBuilder builder = UIPopupBuilder.Create(GKeys.POPOP_GOTO_MAIN_MENU_ID);
                builder.OnComplete(GoToMainMenuPopupCallBack);
                playingUI.popupPanel.TryOpen(builder);
            });
        }
    }

    /// <summary>
    /// Each dice mode creates its manager, wires the dice menu and play panel to it, then navigates
    /// and logs the screen.
    /// </summary>
    public void OnClickMenu(UIMenuItem menuItemUI)
    {
        UIRootPlaying playingUI = GetComponentInParent<UIRootPlaying>();
        if (GTypes.eMenuQuickDice == menuItemUI.menuType)
        {
            var main = Singleton<GApp>.instance;
            main.CreateQuickPlayMgr();
            main.SetPlayMode(GTypes.ePlayQuickDice);

            playingUI.diceMenuPanel.SetHandlerAddDice(main.quickDiceMgr.AddDice);
            playingUI.diceMenuPanel.SetHandlerRemoveDice(main.quickDiceMgr.RemoveDice);
            playingUI.diceMenuPanel.SetHandlerCountDice(main.quickDiceMgr.CountByType);

            playingUI.playPanel.SetHandlerRoll(main.quickDiceMgr.Roll);
            // These += subscriptions are not removed here; OnEnable releases the managers when
            // returning to the title.
            main.quickDiceMgr.onRolled += playingUI.playPanel.TryHideTotalResultFrame;
            main.quickDiceMgr.onResulted += playingUI.playPanel.TryViewTotalResultFrame;
            main.quickDiceMgr.onAdded += playingUI.playPanel.OnAddedDice;
            main.quickDiceMgr.onRemoved += playingUI.playPanel.OnRemovedDice;
            main.quickDiceMgr.Ready();

            // The back key in a play mode asks for confirmation before going to the main menu.
            playingUI.backNav.GoToNext(gameObject, playingUI.playPanel.gameObject, () =>
            {
                UIPopupBuilder builder = UIPopupBuilder.Create(GKeys.POPOP_GOTO_MAIN_MENU_ID);
                builder.OnComplete(GoToMainMenuPopupCallBack);
                playingUI.popupPanel.TryOpen(builder);
            });

            main.gaManager.LogScreen(GKeys.GA_SCREEN_QUICK_DICE);
        }
        else if (GTypes.eMenuPhysicalDice == menuItemUI.menuType)
        {
            var main = Singleton<GApp>.instance;
            main.CreateRealisticPlayMgr();
            // This passes the menu value eMenuPhysicalDice as the play mode, unlike the quick
            // branch, which passes ePlayQuickDice.
            main.SetPlayMode(GTypes.eMenuPhysicalDice);

            playingUI.diceMenuPanel.SetHandlerAddDice(main.physicalDiceMgr.AddDice);
            playingUI.diceMenuPanel.SetHandlerRemoveDice(main.physicalDiceMgr.RemoveDice);
            playingUI.diceMenuPanel.SetHandlerCountDice(main.physicalDiceMgr.CountByType);

            playingUI.playPanel.SetHandlerRoll(main.physicalDiceMgr.Roll);
            main.physicalDiceMgr.onRolled += playingUI.playPanel.TryHideTotalResultFrame;
            main.physicalDiceMgr.onResulted += playingUI.playPanel.TryViewTotalResultFrame;
            main.physicalDiceMgr.onAdded += playingUI.playPanel.OnAddedDice;
            main.physicalDiceMgr.onRemoved += playingUI.playPanel.OnRemovedDice;
            main.physicalDiceMgr.Ready();

            playingUI.backNav.GoToNext(gameObject, playingUI.playPanel.gameObject, () =>
            {
                UIPopupBuilder builder = UIPopupBuilder.Create(GKeys.POPOP_GOTO_MAIN_MENU_ID);
                builder.OnComplete(GoToMainMenuPopupCallBack);
                playingUI.popupPanel.TryOpen(builder);
            });
            
            main.gaManager.LogScreen(GKeys.GA_SCREEN_PHYSICS_DICE);
        }
        else if (GTypes.eMenuDiceTower == menuItemUI.menuType)
        {
            var main = Singleton<GApp>.instance;
            main.CreateTowerPlayMgr();
            main.SetPlayMode(GTypes.eMenuDiceTower);

            playingUI.diceMenuPanel.SetHandlerAddDice(main.diceTowerMgr.AddDice);
            playingUI.diceMenuPanel.SetHandlerRemoveDice(main.diceTowerMgr.RemoveDice);
            playingUI.diceMenuPanel.SetHandlerCountDice(main.diceTowerMgr.CountByType);

            playingUI.playPanel.SetHandlerRoll(main.diceTowerMgr.Roll);
            main.diceTowerMgr.onRolled += playingUI.playPanel.TryHideTotalResultFrame;
            main.diceTowerMgr.onResulted += playingUI.playPanel.TryViewTotalResultFrame;
            main.diceTowerMgr.onAdded += playingUI.playPanel.OnAddedDice;
            main.diceTowerMgr.onRemoved += playingUI.playPanel.OnRemovedDice;
            main.diceTowerMgr.Ready();

            playingUI.backNav.GoToNext(gameObject, playingUI.playPanel.gameObject, () =>
            {
                UIPopupBuilder builder = UIPopupBuilder.Create(GKeys.POPOP_GOTO_MAIN_MENU_ID);
                builder.OnComplete(GoToMainMenuPopupCallBack);
                playingUI.popupPanel.TryOpen(builder);
            });

            main.gaManager.LogScreen(GKeys.GA_SCREEN_DICE_TOWER);
        }
        else if(GTypes.eMenuShop == menuItemUI.menuType)
        {
            playingUI.backNav.GoToNext(gameObject, playingUI.shopPanel.gameObject);
            var main = Singleton<GApp>.instance;
            main.gaManager.LogScreen(GKeys.GA_SCREEN_SHOP);
        }
        else if(GTypes.eMenuSetting == menuItemUI.menuType)
        {
            playingUI.backNav.GoToNext(gameObject, playingUI.settingPanel.gameObject);
            var main = Singleton<GApp>.instance;
            main.gaManager.LogScreen(GKeys.GA_SCREEN_SETTING);
        }
        else if (GTypes.eMenuCredits == menuItemUI.menuType)
        {
            playingUI.backNav.GoToNext(gameObject, playingUI.creditsPanel.gameObject);
            var main = Singleton<GApp>.instance;
            main.gaManager.LogScreen(GKeys.GA_SCREEN_CREDITS);
        }
    }

    public void OnClickRateIt()
    {
        var main = Singleton<GApp>.instance;
        main.TryOpenRateIt();
    }
}
