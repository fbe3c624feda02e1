/*
 * Keeps a die spinning: each random relative turn, easing out over two seconds, starts the next,
 * and destroying the component kills the chain by its id.
 */
using UnityEngine;
using DG.Tweening;
public class DiceRenderTexture : MonoBehaviour
{
    public Dice targetDice;
    Vector3 angle;
    public void Start()
    {
        InfinityRotate();
    }
    public void InfinityRotate()
    {
        targetDice.transform.DORotate(UnityEngine.Random.rotationUniform.eulerAngles.normalized * 360f, 2f).SetRelative(true).SetEase(Ease.OutExpo).OnComplete(InfinityRotate).SetId(this);
    }
    void OnDestroy()
    {
        DOTween.Kill(this);
    }
   
}
