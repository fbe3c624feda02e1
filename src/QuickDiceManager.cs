/*
 * Builds and rolls a set of dice. Ready reads the dice inventory and creates that many dice of
 * each kind through AddDice, which spawns each one with CreateDice, stores it in dices and raises
 * onAdded. Roll replaces any running tween sequence with one that spins every die and tosses it up
 * and back down in parallel. When that sequence ends, CheckResult adds up each die's TryCheck
 * score and raises onResulted. The events start with empty handlers, so they can be raised with no
 * subscribers.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class QuickDiceManager : MonoBehaviour
{
    // add & remove & start
    public event System.Action<Dice> onAdded = (New) => { };
    public event System.Action<Dice> onRemoved = (Dice) => { };
    public event System.Action onRolled = () => { };
    public event System.Action<int> onResulted = (Result) => { };
    /// <summary>
    /// The roll sequence currently running. Roll kills it before building a new one, and OnDisable
    /// kills it when the component turns off.
    /// </summary>
    Sequence seqRoll;

    public List<Dice> dices = new List<Dice>();

    void OnDisable()
    {
        GTools.KillTweener(ref seqRoll);
    }

    public void Ready()
    {
        // initialize dices
        foreach (var item in GApp.instance.settingManager.diceInventory)
        {
            // item.Key selects the dice data, and item.Value is how many dice of that kind to
            // create.
            var diceData = GApp.instance.dataManager.GetDiceData(item.Key);
            for (int i = 0; i < item.Value; ++i)
            {
                AddDice(diceData);
            }
        }

        // prepare stage before start
        GApp.instance.cachedPlayingStage.cameraRig.SetPlayPoint(GApp.instance.cachedPlayingStage.cameraRig.CPPRealistic);
    }



    public void AddDice(DiceData diceData)
    {
        var newDice = CreateDice(diceData);
        dices.Add(newDice);

        if (onAdded != null) onAdded.Invoke(newDice);
    }

    public void RemoveDice(DiceData diceData)
    {
        // loop
        for (int i = 0; i < dices.Count; ++i)
        {
            // Only the first die of a matching kind is removed. The break below stops the loop
            // right after RemoveAt has shifted the later indices.
            if (dices[i].diceKind != diceData.diceType) continue;

            var target = dices[i];

            // remove from lists
            dices.RemoveAt(i);

            // destruct object
            target.gameObject.SetActive(false);
            // Deactivating first hides the die at once, because Destroy takes effect only later in
            // the frame.
            Destroy(target.gameObject);

            // call non return event
            if (onRemoved != null) onRemoved.Invoke(target);

            // break-point
            break;
        }
    }

    public int CountByType(GTypes diceType)
    {
        int counter = 0;

        // count
        for (int i = 0; i < dices.Count; ++i)
        {
            if (dices[i].diceKind == diceType) ++counter;
        }

        return counter;
    }

    public Dice CreateDice(DiceData diceData)
    {
        // determine spawn point
        var step = (float)dices.Count / GApp.instance.cachedPlayingStage.fastSpawnPoints.Length;
        int selectedLocation = 0;

        // close to stages index
        for (int i = 0; i < GApp.instance.cachedPlayingStage.fastSpawnPoints.Length; ++i)
        {
            // The first point whose child count is at most step is chosen, and index 0 is used if
            // none qualifies. Example: step 3.5 with child counts [4, 2] skips point 0 and picks
            // point 1.
            if (step < GApp.instance.cachedPlayingStage.fastSpawnPoints[i].childCount) continue;

            // selected
            selectedLocation = i;
            break;
        }


        // determine location with checking sphere
        var diceLayerMask = 1 << LayerMask.NameToLayer("Dice");
        var spawnPoint = GApp.instance.cachedPlayingStage.fastSpawnPoints[selectedLocation];
        var spawnPos = spawnPoint.position;

        // find empty space around
        for (int trial = 0; trial < spawnPoint.childCount; ++trial)
        {
            // try 
            if (Physics.CheckSphere(spawnPos, 0.05f, diceLayerMask))
            {
                // An occupied spot moves the candidate 3.5 units up. The loop tries as many times
                // as the point has children, so a point with no children uses its base position
                // unchecked, and the last raised position is used even if it is occupied.
                spawnPos += Vector3.up * (2f + 1.5f);

                continue;
            }

            // selected
            break;
        }

        // for debug
        var curGeneration = dices.Count / GApp.instance.cachedPlayingStage.fastSpawnPoints.Length;
        var localRatioFactor = GApp.instance.settingManager.diceLocalScale;
        var newRotation = Random.rotation.eulerAngles;

        // create indistinctly
        var diceResource = Resources.Load<GameObject>(diceData.prefabPath);
        var newDiceObj = GameObject.Instantiate(diceResource);
        // The prefab's own scale is kept here, multiplied by the configured factor, and passed to
        // Dice.Ready.
        var cachedScale = newDiceObj.transform.localScale;


        // change name and transform
        newDiceObj.name = diceResource.name;
        newDiceObj.transform.position = spawnPos;
        newDiceObj.transform.localScale = cachedScale * localRatioFactor;
        newDiceObj.transform.Rotate(newRotation);
        // Parenting keeps the world transform just set. It also raises this point's childCount,
        // which shifts where later dice are placed.
        newDiceObj.transform.SetParent(spawnPoint);

        var newDice = newDiceObj.GetComponent<Dice>();

        newDice.Ready(diceData.diceType, cachedScale);
        // Until rolled, the die is kinematic and gravity-free, and its collider is a trigger, so
        // it stays where it spawned.
        newDice.r.isKinematic = true;
        newDice.r.useGravity = false;
        newDice.GetComponent<Collider>().enabled = true;
        newDice.GetComponent<Collider>().isTrigger = true;

        return newDice;
    }

    public void Roll()
    {
        // re-activate seq
        GTools.KillTweener(ref seqRoll);
        seqRoll = DOTween.Sequence();

        // imposition
        seqRoll.AppendInterval(0.010f);


        // launch
        for (int i = 0; i < dices.Count; ++i)
        {
            var curDice = dices[i];
            curDice.Set(DiceStatus.eRolling);
            curDice.OnRoll();
            // Every roll restarts from basePosition. The move tween below lifts the die 9 units in
            // 0.4 s and yoyos back, 0.8 s in all, while the spin lasts 0.78 s.
            curDice.transform.position = curDice.basePosition;

            // additional difference considering overlap
            var upperPosition = curDice.basePosition + Vector3.up * 9f;


            // a rotation
            var randomRotation = Random.rotation;
            var curR = randomRotation.eulerAngles;

            // squality value
            var prevAccumForDeltaDifference = 0f;
            // A linear value runs from 0 to 2000 over 0.78 s, and each update turns the die about
            // the random axis curR by the increase since the last update, 2000 degrees in total.
            // For example, updates at 100 then 130 turn it 30 degrees. On completion the die snaps
            // to the random rotation itself.
            seqRoll.Join(DOTween.To((delta) =>
            {
                var curValue = delta - prevAccumForDeltaDifference;

                // append rotation
                curDice.transform.Rotate(curR, curValue);

                prevAccumForDeltaDifference = delta;
            }, 0f, 2000f, 0.780f)
            .OnComplete(() => curDice.transform.rotation = Quaternion.Euler(curR))
            .SetEase(Ease.Linear));


            // a move
            seqRoll.Join(curDice.transform.DOMove(upperPosition, 0.40f)
            .SetEase(Ease.OutSine)
            .SetLoops(2, LoopType.Yoyo));

        }

        // complete callback for result
        seqRoll.OnComplete(CheckResult);

        // call dispatch
        if (onRolled != null) onRolled.Invoke();
    }

    void CheckResult()
    {
        // Runs only as the sequence's completion callback, after every spin and toss has finished.
        var result = 0;

        for (int i = 0; i < dices.Count; ++i)
        {
            var curDice = dices[i];
            var score = curDice.TryCheck();

            // check valid
            result += score;
        }

        // call dispatch
        if (onResulted != null) onResulted.Invoke(result);
    }
}
