using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the settings list from the data manager's setting elements each time it is enabled, and
/// destroys the built rows when disabled.
/// </summary>
public class UISettingScrollView : MonoBehaviour
{
    public GameObject sliderItem;
    public GameObject seperatorItem;
    public GameObject checkboxItem;
    public GameObject buttonItem;
    public GameObject langItem;
    public GameObject resolutionItem;

    private List<Transform> gridChilds;

    public UIGrid grid { get; private set; }

    /// <summary>
    /// Matches a setting element's prefabPath against the template object names; an unmatched name
    /// returns null.
    /// </summary>
    public GameObject GetItem(string itemName)
    {
        if (itemName == sliderItem.name) return sliderItem;
        else if (itemName == seperatorItem.name) return seperatorItem;
        else if (itemName == checkboxItem.name) return checkboxItem;
        else if (itemName == buttonItem.name) return buttonItem;
        else if (itemName == langItem.name) return langItem;
        else if (itemName == resolutionItem.name) return resolutionItem;
        else return null;
    }

    /// <summary>
    /// Destroying the rows and clearing grid makes the next OnEnable rebuild the list from scratch.
    /// </summary>
    public void OnDisable()
    {
        if (null != gridChilds)
        {
            for(int i = 0; i < gridChilds.Count; ++i)
            {
                Destroy(gridChilds[i].gameObject);
            }
            gridChilds.Clear();

            gridChilds = null;
            grid = null;
        }        
    }

    public void OnEnable()
    {
        var main = Singleton<GApp>.instance;

        // Only builds when grid is null, so a second OnEnable without an OnDisable in between does
        // not add duplicate rows.
        if (null == grid)
        {
            grid = GetComponentInChildren<UIGrid>();

            UISettingLangItem settingLangUI = null;
            UISettingResolutionItem resoloutionUI = null;
            // Consecutive language or resolution elements share one row until its slots are full;
            // then a fresh row is started.
            System.Action<SettingElement> handlerForeachSettingElement = (se) =>
            {
                GameObject item = GetItem(se.prefabPath);
                if (langItem == item)
                {
                    // A new row is needed when none exists yet or when count has reached
                    // slots.Length, e.g. 3 slots take elements 1 to 3 and the 4th starts a second
                    // row.
                    if (null == settingLangUI
                        || (settingLangUI.slots.Length <= settingLangUI.count))
                    {
                        GameObject go = Object.Instantiate(item);
                        NGUITools.SetActive(go, true);
                        
                        settingLangUI = go.GetComponent<UISettingLangItem>();
                        grid.AddChild(settingLangUI.transform);
                        settingLangUI.transform.localScale = Vector3.one;
                        
                        settingLangUI.Ready(se);
                    }
                    else
                    {
                        settingLangUI.Add(se);
                    }
                }
                else if (resolutionItem == item)
                {
                    if (null == resoloutionUI
                        || (resoloutionUI.slots.Length <= resoloutionUI.count))
                    {
                        GameObject go = Object.Instantiate(item);
                        NGUITools.SetActive(go, true);

                        resoloutionUI = go.GetComponent<UISettingResolutionItem>();
                        grid.AddChild(resoloutionUI.transform);
                        resoloutionUI.transform.localScale = Vector3.one;

                        resoloutionUI.Ready(se);
                    }
                    else
                    {
                        resoloutionUI.Add(se);
                    }
                }
                else
                {
                    GameObject go = Object.Instantiate(item);
                    NGUITools.SetActive(go, true);
                    var ui = go.GetComponent<UISettingItem>();
                    ui.Ready(se);

                    grid.AddChild(ui.transform);
                    ui.transform.localScale = Vector3.one;
                }
            };
            main.dataManager.ForeachSettingElements(handlerForeachSettingElement);

            // Captured after all rows are added so OnDisable can destroy exactly these children.
            gridChilds = grid.GetChildList();

            var scrollView = grid.GetComponentInParent<UIScrollView>();
            // Resetting the scroll position before Reposition returns the view to the top of the
            // freshly laid out grid.
            scrollView.ResetPosition();
            grid.Reposition();
        }
    }
}
