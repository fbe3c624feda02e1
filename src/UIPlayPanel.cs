using System.Collections.Generic;
using UnityEngine;

using DG.Tweening;

/// <summary>
/// UIPlayPanel.
/// </summary>
public class UIPlayPanel : MonoBehaviour
{
	/// <summary>
	/// Menu frame; ViewPlayPanel animates it in first and uses it as its DOTween id.
	/// </summary>
	public UIWidget		diceMenuFrame;

	/// <summary>
	/// Play frame; animated in one step after diceMenuFrame and uses it as its DOTween id.
	/// </summary>
	public UIWidget		playFrame;

	int count;
	//============================================================
	// 보드게임에 대한 결과값을 나타내는프레임
	//============================================================
	/// <summary>
	/// The main result frame.
	/// </summary>
	public UIWidget 				mainResultFrame;

	/// <summary>
	/// The main result label.
	/// </summary>
	public UILabel 					mainResultLabel;
	//============================================================
	// 주사위 HUD
	//============================================================
	/// <summary>
	/// The prefab dice hud.
	/// </summary>
	public GameObject	prefabDiceHud;

	/// <summary>
	/// The dice hud frame.
	/// </summary>
	public UIWidget		diceHudFrame;

	/// <summary>
	/// HUDs keyed by the dice GameObject's instance ID, so each dice has at most one HUD; adding
	/// the same dice twice throws on Add.
	/// </summary>
	Dictionary<int, UIPlayDiceHUD> diceHudPack = new Dictionary<int, UIPlayDiceHUD>();

	//============================================================
	/// <summary>
	/// Gets a value indicating whether this <see cref="T:UIPlayPanel"/> is started.
	/// </summary>
	/// <value><c>true</c> if is started; otherwise, <c>false</c>.</value>
	public bool isStarted
	{
		// Set only in Start, so OnEnable replays the view animation only on re-enables after the
		// first Start; Start covers the first showing.
		get; private set;
	}

	/// <summary>
	/// The seq result frame.
	/// </summary>
	Sequence 	seqResultFrame;

	/// <summary>
	/// Whether the last frame's acceleration was above the shake threshold.
	/// </summary>
	bool	isShaking;

	/// <summary>
	/// The on roll.
	/// </summary>
	System.Action	onRoll;

	/// <summary>
	/// Sets the handler roll.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void SetHandlerRoll(System.Action callback)
	{
		// Replaces any earlier handler; OnClickThrowBtn calls it without a null check, so this
		// must be set before a roll is triggered.
		onRoll = callback;
	}


	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		// The result frame starts hidden; TryViewTotalResultFrame uses activeSelf as its "already
		// showing" flag.
		NGUITools.SetActive(mainResultFrame.gameObject, false);
	}

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	void OnEnable()
	{
		if(isStarted)
		{
			ViewPlayPanel();
		}

		UIRootPlaying rootPlaying = GetComponentInParent<UIRootPlaying>();
		// Registers this panel with the top menu each time it is shown.
		rootPlaying.topMenuPanel.SetPanelObject(gameObject);
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		isStarted = true;
		// Runs the first showing here; OnEnable skips it until isStarted is true.
		ViewPlayPanel();
	}

	/// <summary>
	/// Views the play panel.
	/// </summary>
	void ViewPlayPanel()
	{
		// Kills any running tweens by target id first, so a re-enable does not stack a second
		// animation on the same frames.
		DOTween.Kill(this.diceMenuFrame, false);
		DOTween.Kill(this.playFrame, false);

		float playDelay = 0.075f;
		int count = 0;

		// Staggered delays: count 0 gives 0.15s for the menu frame, count 1 gives 0.15 + 0.075 =
		// 0.225s for the play frame.
		GTools.ViewingActionWithWidget(0.15f + (playDelay * count++), this.diceMenuFrame).SetId(this.diceMenuFrame);
		GTools.ViewingActionWithWidget(0.15f + (playDelay * count++), this.playFrame).SetId(this.playFrame);

		// The stage may not be loaded yet; the camera is moved only when one is cached.
		if(null != Singleton<GApp>.instance.cachedPlayingStage)
		{
			Singleton<GApp>.instance.cachedPlayingStage.cameraRig.TryMovePlayPoint();
		}
	}

	/// <summary>
	/// Raises the click throw button event.
	/// </summary>
	public void OnClickThrowBtn()
	{
		// The ad request always follows the roll callback, and runs even when the roll comes from
		// a shake.
		onRoll();
		// 광고 출력
		Singleton<GApp>.instance.adsManager.ShowInterstitialAuto();
	}
	/// <summary>
	/// Raises the click dice menu event.
	/// </summary>
	public void OnClickDiceMenu()
	{
		// 주사위 메뉴!
		UIRootPlaying rootPlaying = GetComponentInParent<UIRootPlaying>();

		rootPlaying.backNav.GoToNext(this.gameObject, rootPlaying.diceMenuPanel.gameObject);
	}

	/// <summary>
	/// Tries the hide total result frame.
	/// </summary>
	public void TryHideTotalResultFrame()
	{
		// Nothing to close when the frame is already hidden.
		if(false == mainResultFrame.gameObject.activeSelf)
		{
			return;
		}

		// Stops a show tween still running so the close animation does not fight it.
		GTools.KillTweener(ref seqResultFrame);

		seqResultFrame = GTools.ClosingActionWithWidget(0,mainResultFrame,mainResultLabel);
		seqResultFrame.OnComplete(() =>
			{
				// Deactivation waits for the close animation, so activeSelf stays true until the
				// frame is fully gone.
				NGUITools.SetActive(mainResultFrame.gameObject,false);
			});
	}

	/// <summary>
	/// Tries the view total result frame.
	/// </summary>
	/// <param name="totalResult">Total result.</param>
	public void TryViewTotalResultFrame(int totalResult)
	{
		// While the frame is shown, a new total neither replaces the label nor logs an event; it
		// must be hidden first.
		if(this.mainResultFrame.gameObject.activeSelf)
		{
			return;
		}

		// The user setting can turn off the total display; in that case nothing is shown or
		// logged.
		if(!Singleton<GApp>.instance.settingManager.hasTotalResult)
		{
			return;
		}

		GTools.KillTweener(ref seqResultFrame);

		this.mainResultLabel.text = string.Format("{0}",totalResult);
		NGUITools.SetActive(this.mainResultFrame.gameObject,true);

		// Keeps the sequence so a later hide or show can kill it.
		seqResultFrame = GTools.ViewingActionWithWidget(0.0f,this.mainResultFrame,this.mainResultLabel);

		switch(Singleton<GApp>.instance.playMode)
		{
			case GTypes.ePlayQuickDice:
				break;
			case GTypes.ePlayPhysicsDice:
				break;
			case GTypes.ePlayDiceTower:
				break;
		}

		// 보유 주사위 얻기...
		int	numOfDice = Singleton<GApp>.instance.settingManager.CountDiceInInventory();

		// 보유 주사위 리포트
		Singleton<GApp>.instance.gaManager.LogEvent(Singleton<GApp>.instance.playMode.ToString(), GKeys.GA_ACTION_ROLL, numOfDice.ToString(), totalResult);
		Singleton<GApp>.instance.achiveManager.AchieveRollingDice(numOfDice, totalResult);
	}

	/// <summary>
	/// Raises the click A dview event.
	/// </summary>
	public void OnClickADView()
	{
		if(null != Singleton<GApp>.instance.cachedPlayingStage)
		{
			Singleton<GApp>.instance.cachedPlayingStage.cameraRig.TryMovePlayPoint();
		}
	}



	/// <summary>
	/// 주사위를 추가할때.
	/// 이벤트 메시지를 던걸 잡아 옴...
	/// </summary>
	/// <param name="thatDice">That dice.</param>
	public void OnAddedDice(Dice thatDice)
	{
		UIPlayDiceHUD playDiceHud = NGUITools.AddChild(diceHudFrame.gameObject, prefabDiceHud).GetComponent<UIPlayDiceHUD>();
		playDiceHud.Ready(thatDice);
		// Dictionary.Add throws if this dice already has a HUD.
		diceHudPack.Add(thatDice.gameObject.GetInstanceID(), playDiceHud);
	}

	/// <summary>
	/// Raises the removed dice event.
	/// </summary>
	/// <param name="thatDice">That dice.</param>
	public void OnRemovedDice(Dice thatDice)
	{
		UIPlayDiceHUD desiredHud = null;

		// Removing a dice with no HUD does nothing.
		if(diceHudPack.TryGetValue(thatDice.gameObject.GetInstanceID(), out desiredHud))
		{
			GameObject.Destroy(desiredHud.gameObject);
			diceHudPack.Remove(thatDice.gameObject.GetInstanceID());
		}
	}

	/// <summary>
	/// Releases all dice hud.
	/// </summary>
	public void ReleaseAllDiceHud()
	{
		//몽땅 날리자..
		if( 0 < diceHudPack.Keys.Count)
		{
			// Keys are copied to an array first, because removing entries while enumerating Keys
			// directly would invalidate the enumerator.
			int[] deletion = new int[diceHudPack.Keys.Count];
			diceHudPack.Keys.CopyTo(deletion,0);

			for(int i = 0; i < deletion.Length; ++i)
			{
				UIPlayDiceHUD hud = diceHudPack[deletion[i]];
				NGUITools.Destroy(hud.gameObject);
				diceHudPack.Remove(deletion[i]);
			}

			diceHudPack.Clear();
		}

	}

	/// <summary>
	/// Raises the changed dice hud event.
	/// </summary>
	public void OnChangedDiceHud()
	{
		foreach(KeyValuePair<int, UIPlayDiceHUD> pair in diceHudPack)
		{
			pair.Value.OnChangedHud();
		}
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	public void Update()
	{
		// Shake-to-roll is checked every frame while the setting is on.
		if(Singleton<GApp>.instance.settingManager.hasShake)
		{
			// The squared threshold 3 means an acceleration magnitude above about 1.73 g. Only the
			// first frame above it calls OnClickThrowBtn, so one shake rolls once.
			if(Input.acceleration.sqrMagnitude > 3)
			{
				if(!isShaking)
				{
					OnClickThrowBtn();
				}
				isShaking = true;
			}
			else
			{
				isShaking = false;
			}
		}
	}
}
