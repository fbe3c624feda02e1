/*
 * Loads the game's static tables: a fixed dice table built in Awake, then the language, setting,
 * popup and shop tables read from XML text assets in Resources when Ready runs. Ready must run
 * LoadLanguage first, because LoadLang picks the text column named by langCode. Lookups return
 * null, or for text the key itself, when nothing matches. Each Load method clears its table before
 * refilling, so it can be rerun.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

using UnityEngine;

public class GDataManager : MonoBehaviour
{
	public string langCode
	{
		get;
		private set;
	}

	Dictionary<string, string> langPack = new Dictionary<string, string>();
	List<SettingElement> settingPack = new List<SettingElement>();

	public Dictionary<GTypes, DiceData> diceDataPack = new Dictionary<GTypes, DiceData>();
	public Dictionary<string, PopupData> popupPack = new Dictionary<string, PopupData>();
	public Dictionary<int, ShopData> shopItemPack = new Dictionary<int, ShopData>();

	public List<LanguageItem> languages = new List<LanguageItem>();

	/// <summary>
	/// Other managers read diceDataPack later, for example GSettingManager.Ready seeding the dice
	/// inventory, so this table must be filled before them.
	/// </summary>
	private void Awake()
	{
		diceDataPack.Add(GTypes.eDiceCoin, new DiceData(GTypes.eDiceCoin, "Prefabs/Coin/coin", "NK_D2"));
		diceDataPack.Add(GTypes.eDiceD3, new DiceData(GTypes.eDiceD3, "Prefabs/Dice/d3", "NK_D3"));
		diceDataPack.Add(GTypes.eDiceD4, new DiceData(GTypes.eDiceD4, "Prefabs/Dice/d4", "NK_D4"));
		diceDataPack.Add(GTypes.eDiceD6, new DiceData(GTypes.eDiceD6, "Prefabs/Dice/d6", "NK_D6"));
		diceDataPack.Add(GTypes.eDiceD8, new DiceData(GTypes.eDiceD8, "Prefabs/Dice/d8", "NK_D8"));
		diceDataPack.Add(GTypes.eDiceD10, new DiceData(GTypes.eDiceD10, "Prefabs/Dice/d10", "NK_D10"));
		diceDataPack.Add(GTypes.eDiceD12, new DiceData(GTypes.eDiceD12, "Prefabs/Dice/d12", "NK_D12"));
		diceDataPack.Add(GTypes.eDiceD20, new DiceData(GTypes.eDiceD20, "Prefabs/Dice/d20", "NK_D20"));
		diceDataPack.Add(GTypes.eDiceD90, new DiceData(GTypes.eDiceD90, "Prefabs/Dice/d90", "NK_D90"));
		diceDataPack.Add(GTypes.eDiceD100, new DiceData(GTypes.eDiceD100, "Prefabs/Dice/d100", "NK_D100"));
	}

	/// <summary>
	/// Settles langCode from the stored preference. Example: with nothing stored and the device set
	/// to Korean, the lookup finds index 1 and "KO" is stored; a stored "FR" is not in the list, so
	/// "EN" is stored in its place.
	/// </summary>
	public void LoadLanguage()
	{
		languages.Clear();
		languages.Add(new LanguageItem("EN", SystemLanguage.English));
		languages.Add(new LanguageItem("KO", SystemLanguage.Korean));
		languages.Add(new LanguageItem("JA", SystemLanguage.Japanese));
		languages.Add(new LanguageItem("Zh-Hans", SystemLanguage.ChineseSimplified));
		languages.Add(new LanguageItem("Zh-Hant", SystemLanguage.ChineseTraditional));

		// 있으면 불러오고, 없으면 지원하는 언어 내에서 찾고, 없으면 영어
		langCode = SecurityPlayerPrefs.GetString(SettingKeys.LANGUAGE, string.Empty);
		if (string.IsNullOrEmpty(langCode))
		{
			var idx = languages.FindIndex(item => item.systemLanguage == Application.systemLanguage);
			if (0 > idx || SystemLanguage.Unknown == Application.systemLanguage)
			{
				langCode = "EN";
			}
			else
			{
				langCode = languages[idx].langCode;
			}
			SecurityPlayerPrefs.SetString(SettingKeys.LANGUAGE, langCode);
		}
		else
		{
			// 지원하지 않으면 영어로
			var idx = languages.FindIndex(item => item.langCode == langCode);
			if (0 > idx)
			{
				langCode = "EN";
				SecurityPlayerPrefs.SetString(SettingKeys.LANGUAGE, langCode);
			}
		}
	}

	public void Ready(GApp app)
	{
		LoadLanguage();
		LoadLang();

		LoadSettingXml();

		LoadPopupDataXml();

		LoadShopDataXml();
	}

	public PopupData GetPopupData(string popupID)
	{
		PopupData popupData = null;
		if (popupPack.TryGetValue(popupID, out popupData))
		{
			return popupData;
		}
		return null;
	}

	public DiceData GetDiceData(GTypes diceType)
	{
		DiceData dice = null;
		if (diceDataPack.TryGetValue(diceType, out dice))
		{
			return dice;
		}
		return null;
	}

	/// <summary>
	/// A missing key comes back unchanged, so a text without a translation shows its key rather
	/// than failing.
	/// </summary>
	public string GetLang(string key)
	{
		string value = string.Empty;
		if (langPack.TryGetValue(key, out value))
		{
			return value;
		}
		return key;
	}

	public string TryGetLang(string key)
	{
		string value = string.Empty;
		if (langPack.TryGetValue(key, out value))
		{
			return value;
		}
		return key;
	}

	/// <summary>
	/// Each ITEM's KEY maps to the text of its child element named after langCode, e.g. the KO
	/// element when langCode is "KO"; a repeated KEY makes Add throw.
	/// </summary>
	public void LoadLang()
	{
		langPack.Clear();
		var curLang = langCode;

		XmlNodeList nodeList = GetNodeList("Xml/lang", "LANG/ITEM");
		foreach (XmlNode node in nodeList)
		{
			var key = GTools.InnerText(node, "KEY");
			var val = GTools.InnerText(node, curLang);
			langPack.Add(key, val);
		}
	}


	/// <summary>
	/// Returns false and changes nothing for a code outside languages; otherwise it stores the code
	/// and rebuilds langPack right away.
	/// </summary>
	public bool TryReloadLanguage(string thatLanguageCode)
	{
		var idx = languages.FindIndex(item => item.langCode == thatLanguageCode);
		if (0 > idx)
		{
			return false;
		}

		langCode = languages[idx].langCode;
		SecurityPlayerPrefs.SetString(SettingKeys.LANGUAGE, langCode);

		LoadLang();

		return true;
	}

	public void LoadSettingXml()
	{
		settingPack.Clear();

		XmlNodeList nodeList = GetNodeList("Xml/setting", "SETTING/ITEM");
		foreach (XmlNode node in nodeList)
		{
			var item = new SettingElement();
			item.sid = GTools.InnerText(node, "ID");
			item.prefabPath = GTools.InnerText(node, "PREFAB_PATH");

			item.title = GTools.TryInnerText(node, "TITLE");
			item.content = GTools.TryInnerText(node, "CONTENT");

			item.args = GTools.TryInnerText(node, "ARGS");

			// List order follows the XML, and ForeachSettingElements hands items out in that
			// order.
			settingPack.Add(item);
		}
	}

	public void LoadPopupDataXml()
	{
		popupPack.Clear();

		XmlNodeList nodeList = GetNodeList("Xml/popup", "POPUP/ITEM");
		foreach (XmlNode node in nodeList)
		{
			var item = new PopupData();

			item.id = GTools.InnerText(node, "ID");
			item.contentKey = GTools.TryInnerText(node, "CONTENT");
			item.yesKey = GTools.TryInnerText(node, "YES");
			item.noKey = GTools.TryInnerText(node, "NO");
			item.confirmKey = GTools.TryInnerText(node, "CONFIRM");

			// Popup IDs must be unique; a repeated ID makes Add throw.
			popupPack.Add(item.id, item);
		}
	}

	public void LoadShopDataXml()
	{
		shopItemPack.Clear();

		XmlNodeList nodeList = GetNodeList("Xml/shop", "SHOP/ITEM");
		foreach (XmlNode node in nodeList)
		{
			var id = 0;
			// TryParse leaves id at 0 for missing or non-numeric text, so those rows, and rows
			// with negative IDs, are skipped.
			int.TryParse(GTools.InnerText(node, "ID"), out id);
			if (0 >= id)
			{
				continue;
			}

			var item = new ShopData();
			item.id = id;
			item.itemType = GTypeManager.StringToEnum(GTools.InnerText(node, "TYPE"));
			item.titleKey = GTools.InnerText(node, "TITLE");
			item.contentKey = GTools.TryInnerText(node, "CONTENT");
			item.gameSKU = GTools.TryInnerText(node, "GAME_SKU");
			item.googleSKU = GTools.TryInnerText(node, "GOOGLE_SKU");
			item.appleSKU = GTools.TryInnerText(node, "APPLE_SKU");


			// A failed parse sets the field to 0, so a missing goods ID, quantity or price reads
			// as zero.
			int.TryParse(GTools.TryInnerText(node, "GOODS_ID"), out item.goodsID);
			int.TryParse(GTools.TryInnerText(node, "GOODS_QTY"), out item.goodsQty);

			var payType = GTools.TryInnerText(node, "PAY_TYPE");
			// An empty PAY_TYPE leaves payType at its default instead of passing an empty string
			// to StringToEnum.
			if (!string.IsNullOrEmpty(payType))
			{
				item.payType = GTypeManager.StringToEnum(payType);
			}

			int.TryParse(GTools.TryInnerText(node, "PRICE"), out item.price);

			shopItemPack.Add(id, item);
		}
	}

	public void ForeachSettingElements(System.Action<SettingElement> fn)
	{
		for (int i = 0; i < settingPack.Count; ++i)
		{
			fn(settingPack[i]);
		}
	}

	/// <summary>
	/// assetPath is relative to a Resources folder and has no file extension; selecNode is an XPath
	/// evaluated from the document root, e.g. "SHOP/ITEM" selects every ITEM under the SHOP root.
	/// </summary>
	public XmlNodeList GetNodeList(string assetPath, string selecNode)
	{
		TextAsset asset = Resources.Load<TextAsset>(assetPath);
		if (null == asset)
		{
			return null;
		}

		XmlDocument xmlDocument = new XmlDocument();
		// With no resolver set, loading does not fetch external resources that the XML references.
		xmlDocument.XmlResolver = null;
		// The raw bytes are read through a stream, so the parser detects the text encoding from
		// the bytes themselves.
		using (MemoryStream stream = new MemoryStream(asset.bytes))
		{
			xmlDocument.Load(stream);
		}

		return xmlDocument.SelectNodes(selecNode);
	}

}
