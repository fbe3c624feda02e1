using DG.Tweening;
using UnityEngine;

/// <summary>
/// Input-blocking wall with a reference count: it shows on the first open and hides when the count
/// falls to zero.
/// </summary>
public class UIWallPanel : MonoBehaviour
{
    public UISprite wallSprite;

    private int openCount;
    private bool isInitialized;
    void OnDisable()
    {
        DOTween.Kill(wallSprite, false);
    }

    private void Awake()
    {
        // Starts hidden unless TryOpen was called before Awake.
        if(0 >= openCount)
        {
            NGUITools.SetActive(gameObject, false);
        }
    }

    public void TryOpen()
    {
        ++openCount;
        // Only the first open activates and animates; further opens only raise the count.
        if (0 < openCount 
            && (false == (gameObject.activeSelf)))
        {
            NGUITools.SetActive(gameObject, true);
            AlphaAnim();
        }
    }    

    private void AlphaAnim()
    {
        DOTween.To((alpha) =>
        {
            wallSprite.alpha = alpha;
        }, 0.1f, 0.4f, 2)
        .SetLoops(-1, LoopType.Yoyo)
        .SetId(wallSprite);
    }

    public void TryClose()
    {
        --openCount;
        if(0 >= openCount)
        {
            NGUITools.SetActive(gameObject, false);
            // An extra close clamps the count at zero, so the next open shows the wall again.
            if(0 > openCount)
            {
                openCount = 0;
            }
        }
    }
}
