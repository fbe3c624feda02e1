/*
 * Keeps a stack of undo actions for UI panel navigation. GoToNext switches panels and pushes an
 * action that switches them back, and GoToBack pops and runs the newest action. Both paths request
 * an interstitial ad.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIBackNavigation : MonoBehaviour {
	private List<Action> backActions = new List<Action>();

	public void Reset() {
		backActions.Clear();
	}

	public void Push (Action backAction) {
		backActions.Add(backAction);
	}

	public void Pop () {
		// The list must not be empty: RemoveAt(-1) throws.
		backActions.RemoveAt( backActions.Count - 1 );
	}

	public void GoToNext(GameObject goCurrent, GameObject goNext, Action backAction = null) {
		Singleton<GApp>.instance.adsManager.ShowInterstitialAuto();

		// Navigating to the panel that is already current is treated as a back step.
		if ( goCurrent == goNext ) {
			GoToBack();
			return;
		}

		NGUITools.SetActive(goCurrent, false);
		NGUITools.SetActive(goNext,  true);

		backActions.Add( () => {
			NGUITools.SetActive(goNext, false);
			NGUITools.SetActive(goCurrent,  true);
		});

		// The extra action is pushed after the panel restore, so the first GoToBack runs only
		// backAction and a second GoToBack swaps the panels back.
		if ( backAction != null ) {
			backActions.Add(backAction);
		}
	}

	public void GoToBack() {
		// With nothing to undo, the call returns before any ad is requested.
		if ( 0 >= backActions.Count ) {
			return;
		}

		Singleton<GApp>.instance.adsManager.ShowInterstitialAuto();

		var lastIndex = backActions.Count - 1;
		var lastAction = backActions[lastIndex];
		// The entry is removed before it is invoked, so an action that pushes new entries doesn't
		// remove itself by mistake.
		backActions.RemoveAt(lastIndex);

		lastAction.Invoke();
	}
}
