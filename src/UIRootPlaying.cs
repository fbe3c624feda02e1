using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIRootPlaying : MonoBehaviour
{
	//============================================================
	/// <summary>
	/// Gets the title panel.
	/// </summary>
	/// <value>The title panel.</value>
	public UITitlePanel				titlePanel{ get; private set;}

	/// <summary>
	/// Gets the top menu panel.
	/// </summary>
	/// <value>The top menu panel.</value>
	public UITopMenuPanel			topMenuPanel	{ get; private set;}

	/// <summary>
	/// Gets the dice menu panel.
	/// </summary>
	/// <value>The dice menu panel.</value>
	public UIDiceMenuPanel			diceMenuPanel	{ get; private set;}

	/// <summary>
	/// Gets the setting panel.
	/// </summary>
	/// <value>The setting panel.</value>
	public UISettingPanel			settingPanel	{ get; private set;}

	/// <summary>
	/// Gets the play panel.
	/// </summary>
	/// <value>The play panel.</value>
	public UIPlayPanel				playPanel		{ get; private set;}

	/// <summary>
	/// Gets the shop panel.
	/// </summary>
	/// <value>The shop panel.</value>
	public UIShopPanel				shopPanel		{ get; private set;}

	/// <summary>
	/// Gets the credits panel.
	/// </summary>
	/// <value>The credits panel.</value>
	public UICreditsPanel			creditsPanel	{ get; private set;}
	//============================================================

	/// <summary>
	/// Gets the wall panel.
	/// </summary>
	/// <value>The wall panel.</value>
	public UIWallPanel				wallPanel		{ get; private set;}

	/// <summary>
	/// Gets the popup panel.
	/// </summary>
	/// <value>The popup panel.</value>
	public UIPopupPanel				popupPanel		{ get; private set;}
	//============================================================

	/// <summary>
	/// Gets the back nav.
	/// </summary>
	/// <value>The back nav.</value>
	public UIBackNavigation			backNav			{ get; private set;}

	/// <summary>
	/// Ready this instance.
	/// </summary>
	public void Ready()
	{
		// Lookups include every child panel. Each panel must exist, since the SetActive calls
		// below dereference them.
		titlePanel 		= GTools.GetComponentInChildren<UITitlePanel>(this.gameObject);
		topMenuPanel	= GTools.GetComponentInChildren<UITopMenuPanel>(this.gameObject);
		diceMenuPanel 	= GTools.GetComponentInChildren<UIDiceMenuPanel>(this.gameObject);
		settingPanel 	= GTools.GetComponentInChildren<UISettingPanel>(this.gameObject);
		playPanel 		= GTools.GetComponentInChildren<UIPlayPanel>(this.gameObject);
		shopPanel 		= GTools.GetComponentInChildren<UIShopPanel>(this.gameObject);
		creditsPanel 	= GTools.GetComponentInChildren<UICreditsPanel>(this.gameObject);

		wallPanel 		= GTools.GetComponentInChildren<UIWallPanel>(this.gameObject);
		popupPanel 		= GTools.GetComponentInChildren<UIPopupPanel>(this.gameObject);

		backNav 		= GTools.GetComponentInChildren<UIBackNavigation>(this.gameObject);

		// Start state: only the title is visible. The top menu, wall panel and back navigation
		// keep their scene state.
		NGUITools.SetActive(titlePanel.gameObject,true);
		NGUITools.SetActive(diceMenuPanel.gameObject,false);
		NGUITools.SetActive(settingPanel.gameObject,false);
		NGUITools.SetActive(playPanel.gameObject,false);
		NGUITools.SetActive(shopPanel.gameObject,false);
		NGUITools.SetActive(creditsPanel.gameObject,false);
		NGUITools.SetActive(popupPanel.gameObject,false);
	}

	/// <summary>
	/// Syncs the language.
	/// </summary>
	/// <returns>The language.</returns>
	public IEnumerator SyncLanguage()
	{
		// true includes inactive labels, so hidden panels are translated too.
		UILabel[] labels = GetComponentsInChildren<UILabel>(true);

		for(int i = 0; i < labels.Length; ++i)
		{
			// The label's GameObject name is the language key. When TryGetLang returns the key
			// unchanged, the text in the scene is kept.
			string word = Singleton<GApp>.instance.dataManager.TryGetLang(labels[i].name);

			if(labels[i].name != word)
				labels[i].text = word;
		}

		//Ui를 꺼야함.
		if(NGUITools.GetActive(settingPanel.gameObject))
		{
			NGUITools.SetActive(settingPanel.gameObject, false);
			// Off for one frame, then on again, so the settings panel's disable and enable logic
			// runs again with the new language.
			yield return null;

			NGUITools.SetActive(settingPanel.gameObject, true);
		}
	}
}
