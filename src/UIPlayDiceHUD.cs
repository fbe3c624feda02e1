/*
 * Shows a dice's result above that dice in the UI. Ready subscribes to the dice's roll and result
 * events, and each event refreshes visibility and text. LateUpdate keeps the HUD over the dice
 * while the result setting is on.
 */
using UnityEngine;

public class UIPlayDiceHUD : MonoBehaviour {
	public 	UIWidget	hudFrame;
	public 	UILabel		resultLabel;

	public 	Dice	 	dice { get; private set; }

	/// <summary>
	/// Ready must be called before LateUpdate runs while the setting is on, since dice is read
	/// there. The frame starts hidden until an event or a refresh shows it.
	/// </summary>
	public void Ready(Dice thatDice) {
		dice = thatDice;

		dice.onRoll			+= onRoll;
		dice.onResult		+= OnResult;

		NGUITools.SetActive(hudFrame.gameObject, false);
	}

	public bool IsViewalbe() {
		return Singleton<GApp>.instance.settingManager.hasEachResult;
	}

	public void OnChangedHud() {
		if ( TryActiveOrDeactive() ) {
			resultLabel.text = string.Format("{0}", ResultToString());
		}
	}

	public bool TryActiveOrDeactive() {
		if ( false == IsViewalbe() ) {
			NGUITools.SetActive(hudFrame.gameObject, false);
			return false;
		}

		// The HUD is hidden when no text would show, which here only happens while the setting is
		// off.
		if ( string.IsNullOrEmpty(ResultToString()) ) {
			NGUITools.SetActive(hudFrame.gameObject, false);
			return false;
		}

		NGUITools.SetActive(hudFrame.gameObject, true);
		return true;
	}

	/// <summary>
	/// Returns an empty string with the setting off, the result once the dice has the eResult
	/// status, and "?" before that, for example while it is rolling.
	/// </summary>
	public string ResultToString() {
		if ( false == Singleton<GApp>.instance.settingManager.hasEachResult ) {
			return string.Empty;
		}

		if (dice.Has(DiceStatus.eResult)) {
			return string.Format("{0}", dice.result);
		}

		return "?";
	}

	public void onRoll(Dice dice) {
		OnChangedHud();
	}

	public void OnResult(Dice thatDice) {
		OnChangedHud();
	}

	public void LateUpdate() {
		if ( IsViewalbe() ) {
			transform.position = GTools.D3WorldToUIWorld(dice.transform.position);
		}
	}
}
