using DG.Tweening;
using UnityEngine;

/// <summary>
/// Top bar: owns the hardware back key handler and opens the shop from the current panel.
/// </summary>
public class UITopMenuPanel : MonoBehaviour
{
    private GameObject currentPanelObject;

    public UISprite zenySprite;
    public UISprite zenyBGSprite;
    public UIWidget shopBtnWidget;

    private void Awake()
    {
        var main = Singleton<GApp>.instance;
        main.SetHWBackKeyHandler(OnClickBack);
        // The two icons pulse on endless yoyo loops with this panel as their id; OnDestroy kills them.
        DOTween.To((scale) => { zenyBGSprite.transform.localScale = new Vector3(scale, scale, 1); }, 0.9f, 1.1f, 1.4f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InBack).SetId(this);
        DOTween.To((scale) => { zenySprite.transform.localScale = new Vector3(scale, scale, 1); }, 1.1f, 0.8f, 1.4f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InBack).SetId(this);
    }

    private void OnDestroy()
    {
        DOTween.Kill(this);
    }

    /// <summary>
    /// Panels register themselves here so the shop buttons know which panel to navigate from.
    /// </summary>
    public void SetPanelObject(GameObject go)
    {
        currentPanelObject = go;
    }
    /// <summary>
    /// Both the on-screen back button and the hardware back key go through the back navigation
    /// stack.
    /// </summary>
    public void OnClickBack()
    {
        var playingUI = GetComponentInParent<UIRootPlaying>();
        playingUI.backNav.GoToBack();
    }

    public void OnClickStamina()
    {
        var playingUI = GetComponentInParent<UIRootPlaying>();
        playingUI.backNav.GoToNext(currentPanelObject, playingUI.shopPanel.gameObject);
    }
    public void OnClickZeny()
    {
        var playingUI = GetComponentInParent<UIRootPlaying>();
        playingUI.backNav.GoToNext(currentPanelObject, playingUI.shopPanel.gameObject);
    }

    public void ViewShopButton()
    {
        NGUITools.SetActive(shopBtnWidget.gameObject, true);
    }

    public void HideShopButton()
    {
        NGUITools.SetActive(shopBtnWidget.gameObject, false);
    }
}
