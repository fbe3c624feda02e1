using System;
using System.Collections.Generic;

using UnityEngine;
using DG.Tweening;

/// <summary>
/// UIPopupPanel.
/// </summary>
public class UIPopupPanel : MonoBehaviour
{
	/// <summary>
	/// The popup frame.
	/// </summary>
	public UIPopupFrame	popupFrame;

	/// <summary>
	/// Gets a value indicating whether this <see cref="UIPopupPanel"/> is open.
	/// </summary>
	/// <value><c>true</c> if is open; otherwise, <c>false</c>.</value>
	public bool isOpend {get; private set;}

	/// <summary>
	/// FIFO queue of popups that arrived while one was open.
	/// </summary>
	List<UIPopupBuilder> builderList = new List<UIPopupBuilder>();

	/// <summary>
	/// Tries the open.
	/// </summary>
	/// <param name="builder">Builder.</param>
	public void TryOpen(UIPopupBuilder builder)
	{
		// Only the first request opens the wall, blur and frame; later requests wait in
		// builderList until TryNext.
		if(!isOpend)
		{
			isOpend = true;
			UIRootPlaying rootPlaying = GetComponentInParent<UIRootPlaying>();
			rootPlaying.wallPanel.TryOpen();

			Sequence popupAction = DOTween.Sequence();

			// 오픈중일때
			if(popupFrame.gameObject.activeSelf)
			{
				// Deactivates a frame left active so that Open starts again from its initial
				// state.
				popupAction.AppendCallback(()=>
				{
					NGUITools.SetActive(popupFrame.gameObject, false);
				});
			}



			popupAction.AppendCallback(()=>
			{
				NGUITools.SetActive(this.gameObject,true);
			});

			popupAction.AppendCallback(()=>
			{
				popupFrame.Open(builder);
			});

			if(null != Singleton<GApp>.instance.cachedPlayingStage)
			{
				Singleton<GApp>.instance.cachedPlayingStage.cameraRig.BeginBlur();
			}
		}
		else
		{
			builderList.Add(builder);
		}
	}

	/// <summary>
	/// Tries the next.
	/// </summary>
	public void TryNext()
	{
		if(0<builderList.Count)
		{
			UIPopupBuilder builder = builderList[0];
			builderList.RemoveAt(0);

			// Reuses the open frame, so the wall and blur stay on between queued popups.
			popupFrame.Open(builder);
		}
		else
		{
			Sequence popupAction = DOTween.Sequence();

			popupAction.AppendCallback(()=>
			{
				// A TryOpen before this runs was only queued: show it instead of closing.
				if(0<builderList.Count)
				{
					TryNext();
					return;
				}

				UIRootPlaying rootPlaying = GetComponentInParent<UIRootPlaying>();
				rootPlaying.wallPanel.TryClose();

				isOpend = false;

				NGUITools.SetActive(this.gameObject,false);

				if(null != Singleton<GApp>.instance.cachedPlayingStage)
				{
					Singleton<GApp>.instance.cachedPlayingStage.cameraRig.EndBlur();
				}
			});
		}
	}
}
