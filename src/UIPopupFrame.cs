using UnityEngine;
using DG.Tweening;

/// <summary>
/// UIPopupFrame.
/// </summary>
public class UIPopupFrame : MonoBehaviour
{
	/// <summary>
	/// The popup panel.
	/// </summary>
	public UIPopupPanel	popupPanel;

	/// <summary>
	/// The content label.
	/// </summary>
	public UILabel		contentLabel;

	/// <summary>
	/// The yes frame.
	/// </summary>
	public UIWidget 	yesFrame;
	/// <summary>
	/// The yes label.
	/// </summary>
	public UILabel		yesLabel;

	/// <summary>
	/// The no frame.
	/// </summary>
	public UIWidget		noFrame;
	/// <summary>
	/// The no label.
	/// </summary>
	public UILabel		noLabel;

	/// <summary>
	/// The confirm frame.
	/// </summary>
	public UIWidget		confirmFrame;
	/// <summary>
	/// The confirm label.
	/// </summary>
	public UILabel		confirmLabel;

	/// <summary>
	/// Holds the popup being shown. It is set inside Open's callback and cleared at the start of
	/// TryExit.
	/// </summary>
	public UIPopupBuilder builder {get; private set;}

	/// <summary>
	/// Open the specified thatBuilder.
	/// </summary>
	/// <param name="thatBuilder">That builder.</param>
	public void Open(UIPopupBuilder thatBuilder)
	{
		UIRootPlaying rootPlaying = GetComponentInParent<UIRootPlaying>();
		// The hardware back handler is pushed once per Open. TryExit pops it for every case except
		// eBack.
		rootPlaying.backNav.Push(OnHWBack);

		UIWidget widget = GetComponent<UIWidget>();

		// 세팅..
		widget.alpha = 0.01f;
		// Starts almost transparent with zero horizontal scale, so the frame grows out from a
		// vertical line.
		widget.transform.localScale = new Vector3(0,1,1);

		Sequence 	viewAction = DOTween.Sequence();

		viewAction.AppendCallback(() =>
		{
			builder = thatBuilder;

			// 본문
			contentLabel.text = builder.strContent;

			// 버튼 표시
			NGUITools.SetActive(yesFrame.gameObject,	!string.IsNullOrEmpty(builder.strYes));
			// A button is shown only when its text is non-empty. Create leaves unset keys as
			// empty, which hides that button.
			NGUITools.SetActive(noFrame.gameObject, 	!string.IsNullOrEmpty(builder.strNo));
			NGUITools.SetActive(confirmFrame.gameObject,!string.IsNullOrEmpty(builder.strConfirm));

			yesLabel.text		= builder.strYes;
			noLabel.text		= builder.strNo;
			confirmLabel.text	= builder.strConfirm;

			// The ready callback runs after the labels are filled and before the frame is
			// activated.
			builder.TryInvokeToReady();

			NGUITools.SetActive(gameObject,true);

		    DOTween.To(alpha => widget.alpha = alpha, 0.01f, 1.0f, 0.25f);

			// The scale tween (0.15s, OutBack overshoot) ends before the 0.25s fade.
			DOTween.To(scale => widget.transform.localScale = new Vector3(1 * scale,1,1), 0.01f, 1.0f, 0.15f).SetEase(Ease.OutBack);
		});
	}

	/// <summary>
	/// Tries the exit.
	/// </summary>
	/// <param name="eForm">E form.</param>
	public void TryExit(PopupExitCase eForm)
	{
		// A second exit in the same frame finds the builder already cleared and is ignored.
		if(null == this.builder)
		{
			return;
		}

		//out이 용어가 아닌지라 잠시 처리...
		UIPopupBuilder 	tempBuilder = this.builder;
		// Cleared before any callback, so code run from onComplete sees no current builder.
		this.builder = null;

		// On eBack the handler is assumed to be already removed by the back stack, so it is not
		// popped again.
		if(eForm != PopupExitCase.eBack)
		{
			UIRootPlaying rootPlaying = GetComponentInParent<UIRootPlaying>();
			rootPlaying.backNav.Pop();
		}
		else
		{
			// The completion callback never receives eBack; it reports eClose instead.
			eForm = PopupExitCase.eClose;
		}

		Sequence closeAction = DOTween.Sequence();

		closeAction.AppendCallback(()=>
		{
			// The order is fixed: hide the frame, then report the result, then open the next
			// queued popup. A popup opened by the completion callback is therefore queued behind
			// the current one.
			NGUITools.SetActive(gameObject,false);
		});

		closeAction.AppendCallback(()=>
		{
			tempBuilder.TryInvokeToComplete(eForm);
		});

		closeAction.AppendCallback(()=>
		{
			popupPanel.TryNext();
		});
	}

	/// <summary>
	/// Raises the click yes event.
	/// </summary>
	public void OnClickYes()
	{
		TryExit(PopupExitCase.eYes);
	}

	/// <summary>
	/// Raises the click no event.
	/// </summary>
	public void OnClickNo()
	{
		TryExit(PopupExitCase.eNo);
	}

	/// <summary>
	/// Raises the click close event.
	/// </summary>
	public void OnClickClose()
	{
		TryExit(PopupExitCase.eClose);
	}

	/// <summary>
	/// Raises the click confirm event.
	/// </summary>
	public void OnClickConfirm()
	{
		TryExit(PopupExitCase.eConfirm);
	}

	/// <summary>
	/// Raises the hw back event.
	/// </summary>
	public void OnHWBack()
	{
		TryExit(PopupExitCase.eBack);
	}
}
