/*
 * Shows the stage's dice as a horizontal 2D list and keeps the 3D dice in step with it. On first
 * enable it creates one UIDiceItem per stage dice. Each LateUpdate it turns the scroll offset into
 * a rate, shifts the 3D dice parent by that rate, and grabs the visible item closest to the panel
 * center, reporting it through onCenter.
 */
using UnityEngine;
using System;
using DG.Tweening;
using System.Collections.Generic;

public class UIDiceScrollView : MonoBehaviour {
	UIScrollView 	scrollView;
	UIGrid 			grid;
	public GameObject item;

	List<UIDiceItem> gridChild 	= new List<UIDiceItem>();
	
	/// <summary>
	/// The two rates start far apart, so the first selection after enabling is never skipped by the
	/// movement threshold.
	/// </summary>
	float preRate = float.MinValue, curRate = float.MaxValue;
	
	public event Action<UIDiceItem> onCenter = (a) => {};

	void OnEnable() {
		// A null grid marks that the list hasn't been built yet, so the items are created only
		// once per component.
		if ( null == grid ) {
			scrollView 		= GetComponent<UIScrollView>();
			grid 			= GetComponentInChildren<UIGrid>();

			var diceItems 	= Singleton<GApp>.instance.cachedPlayingStage.diceItems;

			for ( int i = 0; i < diceItems.Count; ++i ) {
				GameObject ins 			= diceItems[i];
				Dice 	   diceComponent = ins.GetComponent<Dice>();

				var newItem 			= GameObject.Instantiate(item);
				var diceItemUI 			= newItem.GetComponent<UIDiceItem>();

				diceItemUI.Ready(i, diceComponent.transform, Singleton<GApp>.instance.dataManager.GetDiceData(diceComponent.diceKind));

				// setting
				newItem.name 			= item.name + string.Empty + (i + 1); 

				// scrap
				grid.AddChild(newItem.transform);
				// The scale is reset after the item is parented to the grid.
				newItem.transform.localScale = Vector3.one;

				gridChild.Add(diceItemUI);
			}
		}

		Singleton<GApp>.instance.cachedPlayingStage.ViewDiceItems();
	}

	private void OnDisable() {
		preRate = float.MinValue;
		curRate = float.MaxValue;

		// The app object may be gone first when the app quits.
		if ( Singleton<GApp>.isQuitting ) return;
		Singleton<GApp>.instance.cachedPlayingStage.HideDiceItems();
	}

	void LateUpdate() {
		curRate 	= scrollView.panel.clipOffset.x / (scrollView.bounds.max.x + scrollView.bounds.min.x);

		UpdateDice3DItemPosition();
		SelectCenterDice3DItem();
	}
	
	public void UpdateDice3DItemPosition() {
		var playingStage 	= Singleton<GApp>.instance.cachedPlayingStage;
		// At least one stage dice is required. The parent moves left by curRate times the
		// first-to-last spread: with a rate of 0.5 and a spread of 10 it is offset by −5 on x.
		var start			= playingStage.diceItems[0];
		var end 			= playingStage.diceItems[playingStage.diceItems.Count - 1];
		var distance 		= Vector3.Distance(start.transform.position, end.transform.position);

		playingStage.trDiceItemParent.localPosition = playingStage.trDiceOffset.position + new Vector3(-curRate * distance, 0, 0);
	}

	public void SelectCenterDice3DItem() {
		// The selection is redone only once the rate has moved half an item's share: with 5 items
		// the threshold is 1/10 = 0.1.
		float wp = 1f / ( gridChild.Count * 2 );
		float dd = Vector2.Distance(new Vector2(preRate, 0), new Vector2(curRate, 0));
		if (wp > dd) return;
		
		Vector3[] scrcorners = scrollView.panel.worldCorners;
		Vector3 vcenter = (scrcorners[2] + scrcorners[0]) * 0.5f;
		
		var minIndex 	= -1;
		var grabIndex 	= -1;
		var minDist 	= float.MaxValue;

		for ( int i = 0; i < gridChild.Count; ++i ) {
			var diceItemUI = gridChild[i];

			// 보이지 않는 것들은 무시한다.
			if ( false == diceItemUI.sprite.isVisible ) {
				continue;
			}

			if ( gridChild[i].isGrabbed ) {
				grabIndex = i;
			}

			float di = Vector2.Distance((Vector2)diceItemUI.transform.position, (Vector2)vcenter);
			if ( minDist <= di ) {
				continue;
			}

			minDist 	= di;
			minIndex 	= i;
		}

		// Every item is updated, and the nearest one is grabbed while all the others relax. With
		// no visible item, minIndex stays −1 and every item relaxes.
		for ( int i = 0; i < gridChild.Count; ++i ) {
			gridChild[i].TryGrabOrRelax(i == minIndex);
		}

		if ( 0 <= minIndex && null != onCenter )
			onCenter(gridChild[minIndex]);

		// When the nearest item is the one already grabbed, preRate is kept, so later frames keep
		// measuring from the older rate.
		if ( grabIndex != minIndex )
			preRate = curRate;

	}
}
