/*
 * Controls the dice menu panel. The scroll view reports the centered dice item through OnCenter,
 * which updates the labels and remembers that item. Add and subtract buttons change its count, and
 * holding a button repeats the change. The owner supplies the add, remove and count handlers, and
 * each change is written to the saved inventory. Enabling the panel switches the camera to the
 * dice view, and disabling it after Start asks the camera to go back to the play point.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class UIDiceMenuPanel : MonoBehaviour {
	public	UIWidget 		diceTopHudFrame;
	public	UILabel			diceKindLabel;
	public 	UILabel			diceNameLabel;
	public 	UILabel			diceQtyLabel;

	public	UIWidget		addFrame;
	public	UILabel 		addLabel;
	
	public	UIWidget		subFrame;
	public	UILabel 		subLabel;

	public	UIDiceScrollView	diceScrollView;
	public	UIDiceItem			lastDiceItemUI { get; private set; }

	/// <summary>
	/// These three handlers must be set before AddDice or SubDice runs, because they are invoked
	/// without a null check.
	/// </summary>
	Action<DiceData> 	onAddDice;
	Action<DiceData> 	onRemoveDice;
	Func<GTypes, int> 	onCountDice;

	/// <summary>
	/// At most one hold-to-repeat coroutine runs at a time, and every press or release stops the
	/// previous one first.
	/// </summary>
	Coroutine 	pressCoroutine;
	/// <summary>
	/// Start runs after the first OnEnable, so this flag makes the first enable skip ViewMenuPanel
	/// and leave it to Start. Later enables call it directly.
	/// </summary>
	bool 		isStarted;

	public void SetHandlerAddDice(Action<DiceData> callback) { 
		onAddDice = callback;
	}

	public void SetHandlerRemoveDice(Action<DiceData> callback) {
		onRemoveDice = callback;
	}

	public void SetHandlerCountDice(Func<GTypes, int> callback) {
		onCountDice = callback;
	}

	private void OnEnable() {
		// This subscription is paired with the unsubscription in OnDisable, so repeated enabling
		// doesn't add the handler twice.
		diceScrollView.onCenter += OnCenter;

		if ( null != Singleton<GApp>.instance.cachedPlayingStage ) {
			Singleton<GApp>.instance.cachedPlayingStage.cameraRig.ViewDiceMene();
		}

		UIRootPlaying controller = GetComponentInParent<UIRootPlaying>();
		controller.topMenuPanel.SetPanelObject(this.gameObject);

		if ( isStarted ) {
			ViewMenuPanel();
		}
	}

	void Start() {
		isStarted = true;

		ViewMenuPanel();
	}

	void ViewMenuPanel() {
		// The tweens are tagged with their frames through SetId, so killing by frame removes any
		// animation still running from an earlier view.
		DOTween.Kill(addFrame, false);
		DOTween.Kill(subFrame, false);

		var diff = 0.075f;
		var i = 0;
		// The frames show with staggered delays: add at 0.15 s and subtract at 0.225 s.
		GTools.ViewingActionWithWidget(0.15f + diff * i++, addFrame, addLabel).SetId(addFrame);
		GTools.ViewingActionWithWidget(0.15f + diff * i++, subFrame, subLabel).SetId(subFrame);
	}

	void OnDisable() {
		diceScrollView.onCenter -= OnCenter;

		if ( isStarted ) {
			Singleton<GApp>.SafeInvoke(()=> {
				if ( null != Singleton<GApp>.instance.cachedPlayingStage ) {
					Singleton<GApp>.instance.cachedPlayingStage.cameraRig.TryMovePlayPoint();
				}
			});
		}

		StopPressCoroutine();
	}

	public void StopPressCoroutine() {
		if ( null != pressCoroutine ) {
			StopCoroutine(pressCoroutine);
			pressCoroutine = null;
		}
	}

	/// <summary>
	/// The first step is applied immediately. The delay then shrinks by 0.3× after each step with a
	/// floor of 0.06 s, giving waits of 1.0, 0.3, 0.09, 0.06, 0.06 s and so on. The loop ends once
	/// no item is centered or dir is 0, and otherwise runs until it is stopped.
	/// </summary>
	public IEnumerator PressCoroutine(int dir) {
		float delayTime = 1.0f;

		while (true) {
			if ( null == lastDiceItemUI ) {
				break;
			}

			if ( 0 == dir ) {
				break;
			}

			if ( 0 < dir ) {
				AddDice(lastDiceItemUI);
			} else {
				SubDice(lastDiceItemUI);
			}

			yield return new WaitForSeconds(delayTime);

			delayTime *= 0.3f;
			if ( 0.06f > delayTime ) {
				delayTime = 0.06f;
			}
		}

		yield return null;
	}

	void OnCenter(UIDiceItem diceItemUI) {
		// Shows the 1-based position among all stage dice: index 2 of 5 dice displays "3/5".
		diceKindLabel.text 	= string.Format("{0}/{1}", (diceItemUI.index + 1), Singleton<GApp>.instance.cachedPlayingStage.diceItems.Count);
		diceNameLabel.text 	= diceItemUI.GetDiceName();
		diceQtyLabel.text 	= string.Format("x {0}", Singleton<GApp>.instance.settingManager.CountDiceInInventory(diceItemUI.diceData.diceType));
		// This item becomes the target of the add and subtract buttons and of hold-repeat.
		lastDiceItemUI		= diceItemUI;
	}

	public void AddDice(UIDiceItem diceItemUI) {
		Singleton<GApp>.instance.adsManager.ShowInterstitialAuto();

		onAddDice(diceItemUI.diceData);
		// The count is read back from the handler after the change instead of being computed here.
		// That value is saved and shown.
		var diceCount = onCountDice(diceItemUI.diceData.diceType);

		Singleton<GApp>.instance.settingManager.UpdateDiceInventory(diceItemUI.diceData.diceType, diceCount);

		diceQtyLabel.text 	= string.Format("x {0}", diceCount);
	}

	public void SubDice(UIDiceItem diceItemUI) {
		Singleton<GApp>.instance.adsManager.ShowInterstitialAuto();

		onRemoveDice(diceItemUI.diceData);
		var diceCount = onCountDice(diceItemUI.diceData.diceType);

		Singleton<GApp>.instance.settingManager.UpdateDiceInventory(diceItemUI.diceData.diceType, diceCount);

		diceQtyLabel.text 	= string.Format("x {0}", diceCount);
	}

	/** for unity editor */
	public void OnPressAdd() {
		StopPressCoroutine();
		pressCoroutine = StartCoroutine(PressCoroutine(1));
	}

	public void OnReleaseAdd() {
		StopPressCoroutine();
	}

	public void OnPressSub() {
		StopPressCoroutine();
		pressCoroutine = StartCoroutine(PressCoroutine(-1));
	}

	public void OnReleaseSub() {
		StopPressCoroutine();
	}
}
