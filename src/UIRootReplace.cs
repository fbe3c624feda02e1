/*
 * Sets the loading panel's alpha so a caller can drive a fade.
 */
using UnityEngine;

public class UIRootReplace : MonoBehaviour
{
	public UIPanel loadingPanel;

	public void SetFadeValue(float v)
	{
		loadingPanel.alpha = v;
	}
}
