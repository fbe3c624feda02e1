/*
 * Composes the app's managers under one singleton object. Initialize runs once: it creates or
 * reuses each manager as a child component, starts Play Games sign-in and a purchase-receipt
 * check, and picks a screen quality level. The class also dispatches the hardware back key to one
 * replaceable handler, switches between the three dice-play managers, and animates released dice
 * into a vortex before destroying them. Several methods read cachedPlayingStage, so a stage must
 * be cached before dice are released or the tower is hidden.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.Purchasing;

public class GApp : Singleton<GApp>
{
    public bool isInitialized { get; private set; }
    public GDataManager dataManager { get; private set; }
    public GSaveManager saveManager { get; private set; }
    public GSettingManager settingManager { get; private set; }
    public GAchiveManager achiveManager { get; private set; }
    public GAdsManager adsManager { get; private set; }
    public GBillingManager2 billingManager2 { get; private set; }
    public GGaManager gaManager { get; private set; }
    public GSoundManager soundManager { get; private set; }
    public QuickDiceManager quickDiceMgr { get; private set; }
    public PhysicalDiceManager physicalDiceMgr { get; private set; }
    public DiceTowerManager diceTowerMgr { get; private set; }
    public PlayingStage cachedPlayingStage { get; private set; }
    public GTypes playMode { get; private set; }

    /// <summary>
    /// Managers are created in a fixed order. The setting manager must exist before the resolution
    /// block below. CheckNonConsumableItem uses adsManager, which is created later in this method;
    /// that coroutine yields one frame first, so adsManager is set by the time it reads it.
    /// </summary>
    public void Initialize()
    {
        if (isInitialized)
            return;

        if (null == dataManager)
        {
            dataManager = MakeSingleComponent<GDataManager>(this.transform);
            dataManager.Ready(this);
        }

        if (null == saveManager)
        {
            saveManager = MakeSingleComponent<GSaveManager>(this.transform);
            saveManager.Ready();
        }

        if (null == settingManager)
        {
            settingManager = MakeSingleComponent<GSettingManager>(this.transform);
            settingManager.Ready();
        }

        if (null == billingManager2)
        {
            billingManager2 = MakeSingleComponent<GBillingManager2>(this.transform);
            billingManager2.Ready();
            StartCoroutine(CheckNonConsumableItem());
        }

        if (null == soundManager)
        {
            soundManager = MakeSingleComponent<GSoundManager>(this.transform);
        }

        if (null == adsManager)
        {
            adsManager = MakeSingleComponent<GAdsManager>(this.transform);
            adsManager.Ready();
        }

        if (null == gaManager)
        {
            gaManager = MakeSingleComponent<GGaManager>(this.transform);
            gaManager.Ready();
        }

        if (null == achiveManager)
        {
            achiveManager = MakeSingleComponent<GAchiveManager>(this.transform);
            InitGPGS();
            RequestGPGS(success => { });
        }

        //Init QualitySettings
        ScreenHelper.Init();
        int idx = settingManager.resolutionIndex;
        // Only an index outside 0..2 is replaced. The new index is the lower of the CPU and memory
        // levels, and it is saved. Example: if the CPU level casts to 2 and memory to 1, idx
        // becomes 1.
        if (0 > settingManager.resolutionIndex || 2 < settingManager.resolutionIndex)
        {
            ScreenHelper.LevelType cpuType = ScreenHelper.GetCpuQuality();
            ScreenHelper.LevelType memType = ScreenHelper.GetMemoryQuality();
            idx = Mathf.Min((int)cpuType, (int)memType);
            settingManager.SetResolutionIndex(idx);
        }

        ScreenHelper.SetResolution((ScreenHelper.LevelType)idx);

        isInitialized = true;
    }

    /// <summary>
    /// Reuses the first T found on this object or its children, including inactive ones. Otherwise
    /// it creates a new GameObject named after T, parents it, and adds T. Repeated calls therefore
    /// return the same component.
    /// </summary>
    private T MakeSingleComponent<T>(Transform parent) where T : MonoBehaviour
    {
        T[] comp = GetComponentsInChildren<T>(true);
        if (null != comp && 0 < comp.Length)
            return comp[0];

        GameObject compObj = new GameObject();

        compObj.name = typeof(T).Name;
        compObj.transform.localPosition = Vector3.zero;
        compObj.transform.localRotation = Quaternion.identity;
        compObj.transform.localScale = Vector3.one;

        if (null != parent)
            compObj.transform.SetParent(parent);

        return compObj.AddComponent<T>();
    }

    void Awake()
    {
    }

    public void SetCachedPlayingStage(PlayingStage thatPlayingStage)
    {
        cachedPlayingStage = thatPlayingStage;
    }

    public void InitGPGS()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();
    }

    /// <summary>
    /// If the user is already signed in, the callback runs synchronously with true.
    /// </summary>
    public void RequestGPGS(System.Action<bool> authAction)
    {
        if (false == Social.localUser.authenticated)
        {
            Social.localUser.Authenticate(authAction);
        }
        else
        {
            authAction(true);
        }
    }

    void LateUpdate()
    {
        CheckHWKey();
    }

    private Action onHWBack;

    /// <summary>
    /// Holds a single handler, so setting a new one replaces the previous one. Callers can use
    /// GetHWBackKeyHandler to save the old one and restore it later.
    /// </summary>
    public void SetHWBackKeyHandler(Action callback)
    {
        onHWBack = callback;
    }

    public Action GetHWBackKeyHandler()
    {
        return onHWBack;
    }

    public void OnBack()
    {
        if (null != onHWBack)
            onHWBack();
    }

    private void CheckHWKey()
    {
        //버튼을 누르면
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnBack();
        }
        else if (Input.GetKeyDown(KeyCode.Menu))
        {
        }
    }

    /// <summary>
    /// Empties the caller's list. The dice are not destroyed at once: each one is destroyed when
    /// its tween completes, after about 2 s.
    /// </summary>
    public void ReleaseDices(List<Dice> dices)
    {
        // Needs SetCachedPlayingStage to have been called. The target point is 12 units below the
        // stage's realistic spawn point.
        Vector3 goToPosition = cachedPlayingStage.realisticSpawnPoint.position - Vector3.up * 12.0f;
        int i = 0;
        dices.ForEach(dice =>
        {
            dice.Release();
            dice.transform.SetParent(null);

            // Physics and the collider are turned off, so only the tween moves the dice and they
            // do not hit each other on the way.
            dice.r.isKinematic = true;
            dice.r.useGravity = false;

            dice.GetComponent<Collider>().enabled = false;

            Vector3 a = (goToPosition - dice.transform.position).normalized;
            Vector3 b = (UnityEngine.Random.insideUnitSphere.normalized - dice.transform.position.normalized);
            Vector3 axis = Vector3.Cross(a, b).normalized;

            float distance = Vector3.Distance(goToPosition, dice.transform.position);
            float prev = 1.0f;

            // Staggers the dice. The third die (i = 2) takes 2.06 s.
            float duration = (2.0f + (i++ * 0.03f));

            DG.Tweening.Sequence sequence = DG.Tweening.DOTween.Sequence();
            sequence.Append(DG.Tweening.DOTween.To((delta) =>
            {
                // The tween runs from 1 to 0, so d is negative and adds up to -1 over the whole
                // run. The die therefore turns 3.5 full turns around the target. Because of the
                // minus sign it moves toward the target, by a total distance equal to its starting
                // distance.
                float d = delta - prev;
                prev = delta;
                dice.transform.RotateAround(goToPosition, axis, 360 * d * 3.5f);
                Vector3 nextDirection = (goToPosition - dice.transform.position);
                dice.transform.position -= nextDirection.normalized * (distance * d);
            }, 1f, 0f, duration)
                .SetEase(DG.Tweening.Ease.InOutSine)
            );

            // Passes ChangeSize values from the die's current scale ratio down to 0.2, over the
            // same duration.
            sequence.Join(DG.Tweening.DOTween.To(dice.ChangeSize, dice.transform.localScale.x / dice.baseScale.x, 0.2f, duration)
                .SetEase(DG.Tweening.Ease.InOutSine)
            );

            sequence.OnComplete(() =>
            {
                dice.gameObject.SetActive(false);
                GameObject.Destroy(dice.gameObject);
            });
        });

        dices.Clear();

        System.GC.Collect();
    }

    public void CreateQuickPlayMgr()
    {
        quickDiceMgr = MakeSingleComponent<QuickDiceManager>(this.transform);
    }

    public void CreateRealisticPlayMgr()
    {
        physicalDiceMgr = MakeSingleComponent<PhysicalDiceManager>(this.transform);
    }

    public void CreateTowerPlayMgr()
    {
        diceTowerMgr = MakeSingleComponent<DiceTowerManager>(this.transform);
    }

    /// <summary>
    /// The three release methods copy the dice before clearing the manager's list and destroying
    /// its object. The copies are then animated by ReleaseDices.
    /// </summary>
    public void ReleaseQuickPlayMgr()
    {
        if (null != quickDiceMgr)
        {
            var removeList = new List<Dice>();
            removeList.AddRange(quickDiceMgr.dices);
            quickDiceMgr.dices.Clear();
            UnityEngine.Object.Destroy(quickDiceMgr.gameObject);
            quickDiceMgr = null;

            ReleaseDices(removeList);
        }
    }

    public void ReleaseRealisiticPlayMgr()
    {
        if (null != physicalDiceMgr)
        {
            var removeList = new List<Dice>();
            removeList.AddRange(physicalDiceMgr.dices);
            physicalDiceMgr.dices.Clear();
            UnityEngine.Object.Destroy(physicalDiceMgr.gameObject);
            physicalDiceMgr = null;

            ReleaseDices(removeList);
        }
    }

    public void ReleaseTowerPlayMgr()
    {
        if (null != diceTowerMgr)
        {
            // Only the tower mode hides the stage's dice tower first.
            cachedPlayingStage.HideDiceTower();

            var removeList = new List<Dice>();
            removeList.AddRange(diceTowerMgr.dices);
            diceTowerMgr.dices.Clear();

            UnityEngine.Object.Destroy(diceTowerMgr.gameObject);
            diceTowerMgr = null;

            ReleaseDices(removeList);
        }
    }

    public void SetPlayMode(GTypes thatPlayMode)
    {
        playMode = thatPlayMode;
    }
    /// <summary>
    /// Polls every 0.7 s until billing is initialized and the remove_ads product is found. It then
    /// brings the saved flag in line with the receipt and stops. If the receipt and the flag
    /// already agree, neither branch stops the loop, and polling continues.
    /// </summary>
    public IEnumerator CheckNonConsumableItem()
    {
        yield return null;

        while (true)
        {
            if (Singleton<GApp>.instance.billingManager2.IsInitialized())
            {
                var product = Singleton<GApp>.instance.billingManager2.GetProductByID("remove_ads");
                if (null != product)
                {
                    if (product.hasReceipt && false == Singleton<GApp>.instance.settingManager.hasRemoveAds)
                    {
                        Singleton<GApp>.instance.settingManager.SetRemoveAds(true);
                        Singleton<GApp>.instance.adsManager.RemoveAds();
                        yield break;
                    }
                    else if (false == product.hasReceipt && Singleton<GApp>.instance.settingManager.hasRemoveAds)
                    {
                        // A flag without a receipt is cleared, and the banner loop is restarted.
                        Singleton<GApp>.instance.settingManager.SetRemoveAds(false);
                        Singleton<GApp>.instance.adsManager.ShowBandBannerAuto();
                        yield break;
                    }
                }
            }

            yield return new WaitForSeconds(0.7f);
        }
    }

    public void TryOpenRateIt()
    {
        Application.OpenURL(GKeys.URL_GOOGLEPLAY_LINK);
    }
}
