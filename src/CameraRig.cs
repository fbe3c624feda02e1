/*
 * Moves the main camera between preset transforms with one-second position and rotation tweens,
 * and fades a blur image effect in and out. Blur requests are counted in blurCount, so BeginBlur
 * and EndBlur must be called in pairs; only the step from zero to one request, and back to zero,
 * starts a fade.
 */
using DG.Tweening;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class CameraRig : MonoBehaviour
{
    public Camera mainCamera;
    public BlurOptimized blur;

    public Transform[] CPPMenus;
    public Transform CPPRealistic;
    public Transform CPPTower;
    public Transform cinemaPoint;
    public Transform diceUIPoint;

    /// <summary>
    /// Set by SetPlayPoint and read by TryMovePlayPoint, which does nothing while this is null.
    /// </summary>
    public Transform currentCPP { get; private set; }

    private int indexMenuCamera;
    private int blurCount;

    private void Awake()
    {
        blur.enabled = false;
    }

    public void SetPlayPoint(Transform t)
    {
        this.currentCPP = t;
    }

    public void BeginBlur()
    {
        // Only the first request starts the fade-in; every request counts.
        if (blurCount == 0)
        {
            // Blur tweens use the blur component as their id, so this kill stops a fade-out still
            // running from EndBlur before fading back in.
            blur.DOKill(false);
            blur.enabled = true;
            blur.blurSize = 0f;
            blur.blurIterations = 1;
            DOTween.To((blurSize)=>{ blur.blurSize = blurSize; }, 0f, 5f, 0.5f)
                .SetEase(Ease.InBack)
                .SetId(blur);
        }
        blurCount++;
    }

    public void EndBlur()
    {
        blurCount--;
        if (blurCount == 0)
        {
            blur.DOKill(false);
            DOTween.To((blurSize)=>{ blur.blurSize = blurSize; }, 5f, 0f, 0.5f)
                .SetEase(Ease.InBack)
                .SetId(blur)
                .OnComplete(()=> { blur.enabled = false; });
        }
    }

    public void TryMoveMenuPoint()
    {
        // Post-increment cycles the menu points: with three entries, successive calls use 0, 1, 2,
        // 0.
        Transform t = CPPMenus[indexMenuCamera++ % CPPMenus.Length];
        mainCamera.transform.DOMove(t.position, 1f);
        mainCamera.transform.DORotate(t.eulerAngles, 1f);
    }

    public void TryMovePlayPoint()
    {
        if (null != currentCPP)
        {
            mainCamera.transform.DOMove(currentCPP.position, 1f);
            mainCamera.transform.DORotate(currentCPP.eulerAngles, 1f);
        }
    }

    public void TryMoveCinemaPoint()
    {
        mainCamera.transform.DOMove(cinemaPoint.position, 1f);
        mainCamera.transform.DORotate(cinemaPoint.eulerAngles, 1f);
    }

    public void ViewDiceMene()
    {
        mainCamera.transform.DOMove(diceUIPoint.position, 1f);
        mainCamera.transform.DORotate(diceUIPoint.eulerAngles, 1f);
    }
}
