/*
 * Shows resolution choices as button slots, set up the same way as the language slots. Each
 * element's args string is mapped to an index by GetResolutionIndex. The slot whose index equals
 * the setting manager's current resolution index is clicked at once, and clicking a slot stores
 * that slot's index.
 */
using UnityEngine;

// 첫번째 값에 대한 우물을 판다.
public class UISettingResolutionItem : UISettingItem
{
	public SettingSlotUI[]	slots;

	SettingElement[] settingElements = new SettingElement[3];
	public int count { get; private set;}

	public override void Ready(SettingElement thatSettingElement)
	{
		// Only the first Ready wires the buttons and hides the slots; later elements arrive
		// through Add.
		if(0<count)
			return;

		for(int i = 0; i < slots.Length; ++i)
		{
			UIWidget slot = slots[i].slotRoot;
			UIButton button = slot.GetComponent<UIButton>();

			button.onClick.Add(new EventDelegate(()=>
			{
				OnClickSlot(slot);
			}));
			NGUITools.SetActive(slot.gameObject, false);
		}

		settingElements[count] = thatSettingElement;
		SettingSlot(count);
		count++;
	}

	public void Add(SettingElement thatSettingElement)
	{
		settingElements[count] = thatSettingElement;
		SettingSlot(count);
		count++;
	}

	void SettingSlot(int index)
	{
		NGUITools.SetActive(slots[index].slotRoot.gameObject, true);

		// For example, an element whose args convert to eResolutionMedium gives 1 and is clicked
		// if the current index is 1.
		int resolutionIndex = GetResolutionIndex(settingElements[index].args);
		if(resolutionIndex == Singleton<GApp>.instance.settingManager.resolutionIndex)
		{
			slots[index].slotRoot.gameObject.SendMessage("OnClick");
		}

		slots[index].langText.text = Singleton<GApp>.instance.dataManager.GetLang(settingElements[index].content);
	}

	public void OnClickSlot(UIWidget widget)
	{
		// A widget that matches no slot changes nothing.
		if(null == widget)
			return;

		for(int i = 0; i < slots.Length; ++i)
		{
			if(slots[i].slotRoot != widget)
				continue;

			int resolutionIndex = GetResolutionIndex(settingElements[i].args);
			Singleton<GApp>.instance.settingManager.SetResolutionIndex(resolutionIndex);
			break;
		}
	}

	/// <summary>
	/// Gets the index of the resolution.
	/// </summary>
	/// <returns>The resolution index.</returns>
	/// <param name="gtypestring">Gtypestring.</param>
	public static int GetResolutionIndex(string gtypestring)
	{
		// Starts at 0, so any type other than the three resolutions also yields 0, the same as
		// eResolutionHigh.
		int resolutionIndex = 0;

		GTypes resolutionGType = GTypeManager.StringToEnum(gtypestring);

		switch(resolutionGType)
		{
		case GTypes.eResolutionHigh:
			resolutionIndex = 0;
			break;

		case GTypes.eResolutionMedium:
			resolutionIndex = 1;
			break;

		case GTypes.eResolutionLow:
			resolutionIndex = 2;
			break;
		}
		return resolutionIndex;
	}
}
