/*
 * Shows language choices as button slots. The first Ready wires each slot's click to OnClickSlot
 * and hides every slot. That Ready and each later Add then fill and show the next slot. A slot
 * whose args match the current language code is clicked at once, and clicking a slot sets the
 * language from its element's args.
 */
using UnityEngine;

[System.Serializable]
public class SettingSlotUI
{
	public UIWidget slotRoot;
	public UILabel	langText;
}

// 첫번째 값에 대한 우물을 판다.
public class UISettingLangItem : UISettingItem
{
	public SettingSlotUI[]	slots;

	/// <summary>
	/// Room for three elements, so Ready plus Add can fill at most three slots.
	/// </summary>
	SettingElement[] settingElements = new SettingElement[3];
	public int count { get; private set;}

	public override void Ready(SettingElement thatSettingElement)
	{
		// Later Ready calls are ignored; further elements come through Add.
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

		if(Singleton<GApp>.instance.dataManager.langCode == settingElements[index].args)
		{
			slots[index].slotRoot.gameObject.SendMessage("OnClick");
		}

		slots[index].langText.text = Singleton<GApp>.instance.dataManager.GetLang(settingElements[index].content);
	}

	public void OnClickSlot(UIWidget widget)
	{
		if(null == widget)
			return;

		for(int i = 0; i < slots.Length; ++i)
		{
			if(slots[i].slotRoot != widget)
				continue;

			Singleton<GApp>.instance.settingManager.TrySetLanguage(settingElements[i].args);
			break;
		}
	}
}
