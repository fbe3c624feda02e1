/*
 * Drives a physics die: Ready caches its rigidbody, base pose and a face checker, RollByPhysics
 * pushes it and then starts a coroutine that waits for it to settle, and TryCheck reads the upward
 * face and raises onResult. Status is a flag set that a roll resets to eRolling alone and a check
 * extends with eResult.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class Dice : MonoBehaviour
{
    public GTypes diceKind { get; private set; }
    /// <summary>
    /// Both events start with an empty handler so raising them works without subscribers; Release
    /// sets them to null, which is why OnResult and OnRoll test for null.
    /// </summary>
    public event Action<Dice> onResult = (a) => { };
    public event Action<Dice> onRoll = (a) => { };
    public Vector3 baseScale { get; private set; }
    public Vector3 basePosition { get; private set; }
    public DiceStatus status { get; private set; }
    public int result { get; private set; }
    public DiceChecker diceChecker { get; private set; }
    public Rigidbody r { get; private set; }
    public AudioClip[] diceSounds;
    private Coroutine checkCoroutine;
    private Tweener rollingTweener;

    public void OnResult()
    {
        if (null != onResult) { onResult(this); }
    }

    public void OnRoll()
    {
        if (null != onRoll) { onRoll(this); }
    }

    public void Release()
    {
        onResult = null;
        onRoll = null;
        GTools.KillTweener(ref rollingTweener);
    }

    void OnDisable()
    {
        GTools.KillTweener(ref rollingTweener);
    }

    /// <summary>
    /// Must run before RollByPhysics, since it fetches the rigidbody that rolling and settling use;
    /// basePosition records wherever the die stands at this moment.
    /// </summary>
    public void Ready(GTypes diceType, Vector3 thatBaseScale)
    {
        diceKind = diceType;
        baseScale = thatBaseScale;
        basePosition = transform.position;
        // Null for a type with no checker; CheckCoroutine and TryCheck then report a result of 0.
        diceChecker = DiceChecker.Create(diceKind);
        if (null != diceChecker) { diceChecker.Ready(this); }
        result = 0;
        r = GetComponent<Rigidbody>();
        r.maxAngularVelocity = 20f;
    }

    public void SetDiceType(GTypes diceType)
    {
        diceKind = diceType;
    }

    public bool Has(DiceStatus thatState)
    {
        return 0 != (status & thatState);
    }

    public void Set(DiceStatus thatStatus)
    {
        status = thatStatus;
    }

    public void Inc(DiceStatus thatState)
    {
        status |= thatState;
    }

    public void Rem(DiceStatus thatState)
    {
        status &= ~thatState;
    }

    public void ChangeSize(float scale)
    {
        // Scale is relative to the value given to Ready, so repeated calls do not compound: a base
        // of 2 with scale 1.5 always gives 3.
        transform.localScale = baseScale * scale;
    }

    IEnumerator CheckCoroutine()
    {
        if(null == diceChecker)
        {
            Inc(DiceStatus.eResult);
            result = 0;
            yield break;
        }
        // Waits, checking once per frame, until both speeds are low: linear speed under about 0.37
        // and angular speed under about 0.55.
        while (0.14f <= r.velocity.sqrMagnitude || 0.3f <= r.angularVelocity.sqrMagnitude)
        {
            yield return null;
        }
        r.Sleep();
        TryCheck();
        checkCoroutine = null;
    }

    public int TryCheck()
    {
        Inc(DiceStatus.eResult);
        result = (null != diceChecker) ? diceChecker.WhichIsUp() : 0;
        OnResult();
        return result;
    }

    public void RollByPhysics(Vector3 force, Vector3 torque, ForceMode forceMode)
    {
        GTools.KillTweener(ref rollingTweener);
        status = DiceStatus.eNone;
        Inc(DiceStatus.eRolling);

        OnRoll();

        // 초기 3배의 힘 적용...
        rollingTweener = DOTween.To( (delta) => {
            r.AddForce(force * delta, forceMode);
            r.AddTorque(torque * delta * 33f, forceMode);
        }, 3.0f, 0.0f, 1.0f);

        rollingTweener.OnComplete(() => {
            if(null != checkCoroutine) { StopCoroutine(checkCoroutine); }
            checkCoroutine = StartCoroutine(CheckCoroutine());
        });
    }

    void OnCollisionEnter(Collision collision)
    {
        if (false == Singleton<GApp>.instance.settingManager.hasSound) { return; }
        if (false == collision.collider.CompareTag(GKeys.TAG_GROUND)) { return; }
        // Only hits on ground-tagged colliders with an impulse magnitude above about 1.41 play a
        // randomly chosen clip.
        if (2.0f >= collision.impulse.sqrMagnitude) { return; }
        Singleton<GApp>.instance.soundManager.Play(transform.position, diceSounds[UnityEngine.Random.Range(0, diceSounds.Length)], 0.8f);
    }
}
