/*
 * Scales a menu entry's label by its distance from the scroll panel's clip center and enables its
 * button only when it is close. The menu type is parsed from menuKey in Awake, and the parent
 * scroll view and grid are found in Start.
 */
using UnityEngine;

public class UIMenuItem : MonoBehaviour {
	public	string		menuKey = string.Empty;
	public	UILabel		menuLabel;
	public	UISprite	bgSprite;

	UIScrollView scrollView;
	UIGrid grid;
	UIButton button;

	float lastDistance;
	public GTypes menuType { get; private set; }

	private void Awake() {
		menuType = GTypeManager.StringToEnum(menuKey);
	}

	private void Start () {
		scrollView 		= NGUITools.FindInParents<UIScrollView>(this.gameObject); 
		grid			= NGUITools.FindInParents<UIGrid>(this.gameObject); 
		button 			= GetComponent<UIButton>();
	}

	public void LateUpdate () {
		float distance = Vector3.Distance(
			scrollView.panel.clipOffset + new Vector2(scrollView.panel.baseClipRegion.x, scrollView.panel.baseClipRegion.y)
			, transform.localPosition);

		// The scale falls linearly from 1 at distance 0 to 0 at 1.4 cell heights, with a floor of
		// 0.15. With a cell height of 100 it exceeds 0.8 only within 28 units, and at 70 it is
		// 0.5.
		float normalizedScale = 1.0f - Mathf.InverseLerp(0, grid.cellHeight * 1.4f, distance);

		if ( normalizedScale < 0.15f ) {
			normalizedScale = 0.15f;
		}

		menuLabel.transform.localScale = Vector3.one * normalizedScale;

		if ( normalizedScale > 0.8f ) {
			// The state is checked before it is written, so enabled is only set when it actually
			// changes.
			if ( !button.enabled ) {
				button.enabled = true;
			}
		} else {
			if ( button.enabled ) {
				button.enabled = false;
			}
		}
	}
}
