/// <summary>
/// Carries the text and callbacks for one popup. Create looks up popup data by id and fills the
/// content and button texts from localized strings, and the setters override them in a chain.
/// UIPopupFrame shows a button only when its text is non-empty, calls TryInvokeToReady before the
/// popup appears, and calls TryInvokeToComplete with the PopupExitCase when it closes; a hardware
/// back arrives there as eClose. eNone is -1, so eYes starts at 0.
/// </summary>
public enum PopupExitCase
{
	eNone = -1,

	eYes,
	eNo,
	eConfirm,
	eClose,
	eBack
}

public class UIPopupBuilder
{
	public string 	id {get; private set;}
	public string	strContent {get; private set;}
	public string	strYes {get; private set;}
	public string	strNo {get; private set;}
	public string 	strConfirm {get; private set;}


	/// <summary>
	/// These default to empty actions, but OnReady and OnComplete can still store null, so the
	/// TryInvoke methods check before calling.
	/// </summary>
	System.Action			onReady		= ()=>{};
	System.Action<PopupExitCase>onComplete	= (PopupExitCase a)=>{};

	/// <summary>
	/// Create the specified id.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public static UIPopupBuilder Create(string id)
	{
		// Returns null when no popup data exists for the id, so callers must check before
		// chaining.
		PopupData data = Singleton<GApp>.instance.dataManager.GetPopupData(id);
		if(null == data)
		{
			return null;
		}

		UIPopupBuilder builder = new UIPopupBuilder();

		builder.id = id;

		// 값 초기화.
		builder.strContent	= string.Empty;
		builder.strYes		= string.Empty;
		builder.strNo		= string.Empty;
		builder.strConfirm	= string.Empty;

		// A missing key leaves its text empty, which hides that button.
		if(!string.IsNullOrEmpty(data.contentKey))	builder.strContent	= Singleton<GApp>.instance.dataManager.GetLang(data.contentKey);
		if(!string.IsNullOrEmpty(data.yesKey))		builder.strYes		= Singleton<GApp>.instance.dataManager.GetLang(data.yesKey);
		if(!string.IsNullOrEmpty(data.noKey))		builder.strNo		= Singleton<GApp>.instance.dataManager.GetLang(data.noKey);
		if(!string.IsNullOrEmpty(data.confirmKey))	builder.strConfirm 	= Singleton<GApp>.instance.dataManager.GetLang(data.confirmKey);

		return builder;
	}
		
	/// <summary>
	/// Sets the content.
	/// </summary>
	/// <returns>The content.</returns>
	/// <param name="thatContent">That content.</param>
	public UIPopupBuilder SetContent(string thatContent)
	{
		// Each setter replaces the localized text with the given literal and returns this for
		// chaining.
		strContent = thatContent;
		return this;
	}

	public UIPopupBuilder SetYes(string thatYes)
	{
		strYes = thatYes;
		return this;
	}

	public UIPopupBuilder SetNo(string thatNo)
	{
		strNo = thatNo;
		return this;
	}

	public UIPopupBuilder SetConfirm(string thatConfirm)
	{
		strConfirm = thatConfirm;
		return this;
	}

	public UIPopupBuilder OnComplete(System.Action<PopupExitCase> callback)
	{
		onComplete = callback;
		return this;
	}

	public UIPopupBuilder OnReady(System.Action callback)
	{
		onReady = callback;
		return this;
	}

	public void TryInvokeToComplete(PopupExitCase exitCase)
	{
		if(null != onComplete)
		{
			onComplete(exitCase);
		}
	}

	public void TryInvokeToReady()
	{
		if(null != onReady)
		{
			onReady();
		}
	}

}
