/*
 * Keeps the player's settings and dice inventory in SecurityPlayerPrefs and applies them to the
 * engine. Ready loads the stored values; TryInitializeBySettingID fills a settings control and
 * TrySetBySettingID saves its change, both dispatching by method name through settingHandlers and
 * SendMessage. The slider settings are stored as fractions from 0 to 1 and turned into world
 * values by the Local properties.
 */
using System.Collections.Generic;

using Eppy;

using UnityEngine;

public class GSettingManager : MonoBehaviour
{
	public bool hasSound
	{
		get;
		private set;
	}

	public float diceForce
	{
		get;
		private set;
	}

	/// <summary>
	/// Maps diceForce from 0..1 onto the MIN..MAX range: 0 gives MIN_DICE_FORCE, 1 gives
	/// MAX_DICE_FORCE and the default 0.5 the midpoint. diceLocalScale and diceLocalGravity work
	/// the same way.
	/// </summary>
	public float diceLocalForce
	{
		get
		{
			return GKeys.MIN_DICE_FORCE + ((GKeys.MAX_DICE_FORCE - GKeys.MIN_DICE_FORCE) * diceForce);
		}
	}

	public float diceScale
	{
		get;
		private set;
	}

	public float diceLocalScale
	{
		get
		{
			return GKeys.MIN_DICE_SCALE + ((GKeys.MAX_DICE_SCALE - GKeys.MIN_DICE_SCALE) * diceScale);
		}
	}

	public float diceGravity
	{
		get;
		private set;
	}

	public float diceLocalGravity
	{
		get
		{
			return GKeys.MIN_GRAVITY + ((GKeys.MAX_GRAVITY - GKeys.MIN_GRAVITY) * diceGravity);
		}
	}

	public bool hasTotalResult
	{
		get;
		private set;
	}

	public bool hasEachResult
	{
		get;
		private set;
	}

	public int resolutionIndex
	{
		get;
		private set;
	}

	public bool hasShake
	{
		get;
		private set;
	}

	public bool hasWakeLock
	{
		get;
		private set;
	}

	public bool hasRemoveAds
	{
		get;
		private set;
	}

	public long rejectAdsTime
	{
		get;
		private set;
	}

	/// <summary>
	/// Keys are the dice types from the data manager's dice table, and each count is stored under
	/// the enum's name.
	/// </summary>
	public Dictionary<GTypes, int> diceInventory = new Dictionary<GTypes, int>();
	/// <summary>
	/// Each setting ID maps to the names of its init and set methods; an empty name means that side
	/// has no handler, as for the separator rows.
	/// </summary>
	public Dictionary<string, Tuple<string, string>> settingHandlers = new Dictionary<string, Tuple<string, string>>();

	public void Awake()
	{
		settingHandlers.Add("SETTING_SEPERATOR_RULE", Tuple.Create(string.Empty, string.Empty));
		settingHandlers.Add("SETTING_FORCE", Tuple.Create(GTools.MethodName<UISettingSliderItem>(TryInitForce), GTools.MethodName<UISettingSliderItem>(TrySetForce)));
		settingHandlers.Add("SETTING_DICE_SIZE", Tuple.Create(GTools.MethodName<UISettingSliderItem>(TryInitDiceSize), GTools.MethodName<UISettingSliderItem>(TrySetDiceSize)));
		settingHandlers.Add("SETTING_DICE_GRAVITY", Tuple.Create(GTools.MethodName<UISettingSliderItem>(TryInitDiceGravity), GTools.MethodName<UISettingSliderItem>(TrySetDiceGravity)));
		settingHandlers.Add("SETTING_SHAKE_RULE", Tuple.Create(GTools.MethodName<UISettingCheckboxItem>(TryInitShakeRule), GTools.MethodName<UISettingCheckboxItem>(TrySetShakeRule)));
		settingHandlers.Add("SETTING_DONT_SEE_RESULT", Tuple.Create(GTools.MethodName<UISettingCheckboxItem>(TryInitHideTotalResult), GTools.MethodName<UISettingCheckboxItem>(TrySetHideTotalResult)));
		settingHandlers.Add("SETTING_EACH_RESULT", Tuple.Create(GTools.MethodName<UISettingCheckboxItem>(TryInitEachResult), GTools.MethodName<UISettingCheckboxItem>(TrySetEachResult)));

		settingHandlers.Add("SETTING_SEPERATOR_SOUND", Tuple.Create(string.Empty, string.Empty));
		settingHandlers.Add("SETTING_SOUND", Tuple.Create(GTools.MethodName<UISettingCheckboxItem>(TryInitSound), GTools.MethodName<UISettingCheckboxItem>(TrySetSound)));

		settingHandlers.Add("SETTING_SEPERATOR_LANG", Tuple.Create(string.Empty, string.Empty));

		settingHandlers.Add("SETTING_SEPERATOR_HARDWARE", Tuple.Create(string.Empty, string.Empty));
		settingHandlers.Add("SETTING_WAKELOCK", Tuple.Create(GTools.MethodName<UISettingCheckboxItem>(TryInitWakeLock), GTools.MethodName<UISettingCheckboxItem>(TrySetWakeLock)));

		settingHandlers.Add("SETTING_SEPERATOR_ABOUT", Tuple.Create(string.Empty, string.Empty));
		// Rate app is a button, so only a set handler is given.
		settingHandlers.Add("SETTING_RATE_APP", Tuple.Create(string.Empty, GTools.MethodName<UISettingButtonItem>(TryViewRateApp)));
	}

	// Use this for initialization
	public void Ready()
	{
		// non marketing delete
		if (!SecurityPlayerPrefs.GetBool(SettingKeys.DELETE_2016_02_13, false))
		{
			// SecurityPlayerPrefs.DeleteAll runs only on a Ready that finds the marker flag unset;
			// setting the flag afterwards keeps it from repeating.
			SecurityPlayerPrefs.DeleteAll();
			SecurityPlayerPrefs.SetBool(SettingKeys.DELETE_2016_02_13, true);
		}

		diceForce = SecurityPlayerPrefs.GetFloat(SettingKeys.DICE_FORCE, 0.5f);
		diceScale = SecurityPlayerPrefs.GetFloat(SettingKeys.DICE_SIZE, 0.5f);
		diceGravity = SecurityPlayerPrefs.GetFloat(SettingKeys.DICE_GRAVITY, 0.5f);

		// Applies the stored gravity from Ready rather than waiting for a settings handler; the
		// default 0.5 gives a downward pull halfway between MIN_GRAVITY and MAX_GRAVITY.
		Physics.gravity = new Vector3(0, -diceLocalGravity, 0);

		hasTotalResult = SecurityPlayerPrefs.GetBool(SettingKeys.TOTAL_RESULT, true);
		hasEachResult = SecurityPlayerPrefs.GetBool(SettingKeys.EACH_RESULT, false);

		hasSound = SecurityPlayerPrefs.GetBool(SettingKeys.SOUND, true);

		// -1 is the value when no resolution has been stored.
		resolutionIndex = SecurityPlayerPrefs.GetInt(SettingKeys.RESOLUTION_INDEX, -1);

		hasShake = SecurityPlayerPrefs.GetBool(SettingKeys.SHAKE, false);

		hasWakeLock = SecurityPlayerPrefs.GetBool(SettingKeys.WAKELOCK, false);

		rejectAdsTime = SecurityPlayerPrefs.GetLong("REJECT_ADS_TIME", 0);
		hasRemoveAds = SecurityPlayerPrefs.GetBool("REMOVE_ADS", false);

		foreach (var pair in Singleton<GApp>.instance.dataManager.diceDataPack)
		{
			// The data manager's dice table must already be filled. A D6 defaults to 1 and every
			// other type to 0, so a new player starts with one d6. Ready must run only once, since
			// Add throws on keys already present.
			diceInventory.Add(pair.Key, SecurityPlayerPrefs.GetInt(pair.Key.ToString(), pair.Key == GTypes.eDiceD6 ? 1 : 0));
		}
	}

	public void TryInitForce(UISettingSliderItem itemUI)
	{
		itemUI.progressBar.value = diceForce;
	}

	public void TrySetForce(UISettingSliderItem itemUI)
	{
		diceForce = itemUI.progressBar.value;
		SecurityPlayerPrefs.SetFloat(SettingKeys.DICE_FORCE, diceForce);
	}

	public void TryInitDiceSize(UISettingSliderItem itemUI)
	{
		itemUI.progressBar.value = diceScale;
	}

	public void TrySetDiceSize(UISettingSliderItem itemUI)
	{
		diceScale = itemUI.progressBar.value;
		SecurityPlayerPrefs.SetFloat(SettingKeys.DICE_SIZE, diceScale);
	}

	public void TryInitDiceGravity(UISettingSliderItem itemUI)
	{
		itemUI.progressBar.value = diceGravity;

		// Gravity is reapplied here as well as on change, so filling the control also syncs
		// Physics.gravity with the stored value.
		Physics.gravity = new Vector3(0, -diceLocalGravity, 0);
	}

	public void TrySetDiceGravity(UISettingSliderItem itemUI)
	{
		diceGravity = itemUI.progressBar.value;
		SecurityPlayerPrefs.SetFloat(SettingKeys.DICE_GRAVITY, diceGravity);

		Physics.gravity = new Vector3(0, -diceLocalGravity, 0);


	}

	public void TryInitShakeRule(UISettingCheckboxItem itemUI)
	{
		itemUI.toggle.value = hasShake;
	}

	public void TrySetShakeRule(UISettingCheckboxItem itemUI)
	{
		hasShake = itemUI.toggle.value;
		SecurityPlayerPrefs.SetBool(SettingKeys.SHAKE, hasShake);
	}

	public void TryInitEachResult(UISettingCheckboxItem itemUI)
	{
		itemUI.toggle.value = hasEachResult;
	}

	public void TrySetEachResult(UISettingCheckboxItem itemUI)
	{
		hasEachResult = itemUI.toggle.value;

		SecurityPlayerPrefs.SetBool(SettingKeys.EACH_RESULT, hasEachResult);

		// Needs a UIRootPlaying above the checkbox; its play panel then redraws the dice HUD for
		// the new choice.
		var uiRootPlaying = itemUI.GetComponentInParent<UIRootPlaying>();
		uiRootPlaying.playPanel.OnChangedDiceHud();
	}

	public void TryInitHideTotalResult(UISettingCheckboxItem itemUI)
	{
		itemUI.toggle.value = hasTotalResult;
	}

	public void TrySetHideTotalResult(UISettingCheckboxItem itemUI)
	{
		hasTotalResult = itemUI.toggle.value;
		SecurityPlayerPrefs.SetBool(SettingKeys.TOTAL_RESULT, hasTotalResult);
	}

	/// <summary>
	/// Does nothing when the code is already active or unknown; otherwise the data manager reloads
	/// its texts and, if a UIRootPlaying exists, its SyncLanguage coroutine runs on this component.
	/// </summary>
	public void TrySetLanguage(string thatLanguageCode)
	{
		if (Singleton<GApp>.instance.dataManager.langCode == thatLanguageCode)
		{
			return;
		}

		if (Singleton<GApp>.instance.dataManager.TryReloadLanguage(thatLanguageCode))
		{
			var uiRootPlaying = GameObject.FindObjectOfType<UIRootPlaying>();
			if (null != uiRootPlaying)
			{
				StartCoroutine(uiRootPlaying.SyncLanguage());
			}
		}
	}

	public void TryInitSound(UISettingCheckboxItem itemUI)
	{
		itemUI.toggle.value = hasSound;
	}

	public void TrySetSound(UISettingCheckboxItem itemUI)
	{
		hasSound = itemUI.toggle.value;
		SecurityPlayerPrefs.SetBool(SettingKeys.SOUND, hasSound);
	}


	public void TryInitWakeLock(UISettingCheckboxItem itemUI)
	{
		itemUI.toggle.value = hasWakeLock;
		if (hasWakeLock)
		{
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}
		else
		{
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}
	}

	public void TrySetWakeLock(UISettingCheckboxItem itemUI)
	{
		hasWakeLock = itemUI.toggle.value;
		SecurityPlayerPrefs.SetBool(SettingKeys.WAKELOCK, hasWakeLock);

		if (hasWakeLock)
		{
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}
		else
		{
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}
	}

	public void TryViewRateApp(UISettingButtonItem itemUI)
	{
		Application.OpenURL(GKeys.URL_GOOGLEPLAY_LINK);
	}

	public int CountDiceInInventory(GTypes diceType)
	{
		// Throws for a type with no entry, i.e. one missing from the dice table when Ready ran.
		return diceInventory[diceType];
	}

	/// <summary>
	/// Sums the counts of all types; with only the default inventory this returns 1.
	/// </summary>
	public int CountDiceInInventory()
	{
		int count = 0;
		foreach (var number in diceInventory.Values)
		{
			count += number;
		}
		return count;
	}

	/// <summary>
	/// Adds a new entry when the type has none; the count is saved under the type's name, where
	/// Ready reads it back.
	/// </summary>
	public void UpdateDiceInventory(GTypes diceType, int count)
	{
		diceInventory[diceType] = count;
		SecurityPlayerPrefs.SetInt(diceType.ToString(), diceInventory[diceType]);
	}

	public void SetRejectAdsTime(long rejectedTime)
	{
		rejectAdsTime = rejectedTime;

		SecurityPlayerPrefs.SetLong("REJECT_ADS_TIME", rejectedTime);
	}

	/// <summary>
	/// True until the current timestamp passes rejectAdsTime, so SetRejectAdsTime with a future
	/// value keeps this true until then, and the default 0 reads as false for any positive current
	/// timestamp.
	/// </summary>
	public bool HasRejectAdsTime()
	{
		return 0 <= (rejectAdsTime - GTools.GetUnixTimeStampUtc());
	}

	public void TryInitializeBySettingID(string sid, object o)
	{
		Tuple<string, string> tuple = null;
		if (settingHandlers.TryGetValue(sid, out tuple))
		{
			if (string.Empty != tuple.Item1)
			{
				// SendMessage calls the named method on the components of this GameObject, passing
				// o, so o must be the control type that handler takes, e.g. a UISettingSliderItem
				// for SETTING_FORCE.
				SendMessage(tuple.Item1, o);
			}
		}
	}

	public void TrySetBySettingID(string sid, object o)
	{
		Tuple<string, string> tuple = null;
		if (settingHandlers.TryGetValue(sid, out tuple))
		{
			if (string.Empty != tuple.Item2)
			{
				SendMessage(tuple.Item2, o);
			}
		}
	}

	public void SetRemoveAds(bool thatHasRemoveAds)
	{
		hasRemoveAds = thatHasRemoveAds;
		SecurityPlayerPrefs.SetBool("REMOVE_ADS", hasRemoveAds);
		// Unlike the other setters, this one saves to storage immediately.
		SecurityPlayerPrefs.Save();
	}

	public void SetResolutionIndex(int index)
	{
		resolutionIndex = index;
		// The index is cast straight to ScreenHelper.LevelType, so it must match that enum's
		// values.
		ScreenHelper.SetResolution((ScreenHelper.LevelType)index);
		SecurityPlayerPrefs.SetInt(SettingKeys.RESOLUTION_INDEX, resolutionIndex);
	}
}
