/*
 * Spawns the inventory's dice near the realistic spawn point, rolls them with a random upward
 * force and torque, and reports their summed result. Ready creates the dice and moves the camera
 * to the realistic view. Roll fires onRolled, pushes every die and restarts the result check.
 * CoCheckResult is static and keeps no state, so DiceTowerManager runs the same polling for its
 * own dice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PhysicalDiceManager : MonoBehaviour
{
    public List<Dice> dices = new List<Dice>();
    public event System.Action<Dice> onAdded = delegate {};
    public event System.Action<Dice> onRemoved = delegate {};
    public event System.Action onRolled = delegate {};
    public event System.Action<int> onResulted = delegate {};

    private Coroutine checkCoroutine;

    public void Ready() {

        // setting 
        foreach (var kv in Singleton<GApp>.instance.settingManager.diceInventory) {
            DiceData dd = Singleton<GApp>.instance.dataManager.GetDiceData (kv.Key);
            for (int i = 0; i < kv.Value; i++) {
                AddDice (dd);
            }
        }



        Singleton<GApp>.instance.cachedPlayingStage.cameraRig.SetPlayPoint (Singleton<GApp>.instance.cachedPlayingStage.cameraRig.CPPRealistic);
    }

    public void AddDice(DiceData diceData) {
        Dice dice = CreateDice (diceData);
        dices.Add (dice);
        onAdded (dice);
    }

    public void RemoveDice(DiceData diceData) {
        for (int i = 0; i < dices.Count; i++) {
            if (dices[i].diceKind != diceData.diceType) {
                continue;
            }
            Dice d = dices[i];
            dices.RemoveAt (i);
            d.gameObject.SetActive (false);
            Destroy (d.gameObject);
            onRemoved (d);
            break;
        }
    }

    public int CountByType(GTypes diceType) {
        int count = 0;
        for (int i = 0; i < dices.Count; i++) {
            if (dices[i].diceKind == diceType) {
                count++;
            }
        }
        return count;
    }

    public Dice CreateDice(DiceData diceData) {
        Vector3 spawn = UnityEngine.Random.insideUnitSphere;
        // The ellipsoid has radii 5, 2 and 10 around the spawn point, so dice spread mostly along
        // z.
        spawn.x *= 5f;
        spawn.y *= 2f;
        spawn.z *= 10f;
        spawn += Singleton<GApp>.instance.cachedPlayingStage.realisticSpawnPoint.position;

        // scale
        float diceScale = Singleton<GApp>.instance.settingManager.diceLocalScale;


        // rotation
        Vector3 rotation = UnityEngine.Random.rotation.eulerAngles;
        // instanciate
        GameObject diceObject = Resources.Load<GameObject>(diceData.prefabPath);
        GameObject diceInst = GameObject.Instantiate(diceObject);
        Vector3 baseScale = diceInst.transform.localScale;

        diceInst.name = diceObject.name;
        diceInst.transform.position = spawn;
        // The prefab's own scale is multiplied by the setting and is also passed to Dice.Ready as
        // the base scale.
        diceInst.transform.localScale = baseScale * diceScale;
        diceInst.transform.Rotate(rotation);
        diceInst.transform.SetParent(this.transform);

        Dice dice = diceInst.GetComponent<Dice>();
        dice.Ready(diceData.diceType, baseScale);
        return dice;
    }


    public void Roll() {
        onRolled ();
        float diceForce = Singleton<GApp>.instance.settingManager.diceLocalForce;
        for (int i = 0; i < dices.Count; i++) {
            // roll
            Dice dice = dices[i];
            // The magnitude is a random factor from diceForce to 1.2 times diceForce, so a setting
            // of 10 scales RandomForce, whose y is 8 to 12, by 10 to 12.
            dice.RollByPhysics(UnityEngine.Random.Range(diceForce, diceForce * 1.2f) * GTools.RandomForce(), GTools.RandomTorque(), ForceMode.Acceleration);
        }

        // Only one result check runs at a time, and a stopped check never calls its callback.
        if (null != checkCoroutine) {
            StopCoroutine (checkCoroutine);
        }
        checkCoroutine = StartCoroutine(CoCheckResult(dices, 2f, (total)=>{
            onResulted (total);
            checkCoroutine = null;
        }));
    }

    public static IEnumerator CoCheckResult(List<Dice> dices, float delayTime, System.Action<int> onComplete) {
    
        // A delay of zero or less skips the first wait.
        if (0f < delayTime) {
            yield return new WaitForSeconds (delayTime);    
        }

        int diceTotalResult = 0;
    
        while (true) {
            bool hasResult = true;
            diceTotalResult = 0;

            for (int i = 0; i < dices.Count; i++) {
                Dice dice = dices[i];

                // Dice still in eNone are left out of both the wait and the sum.
                if (DiceStatus.eNone == dice.status) {
                    continue;
                }
                // A single die without a result ends this pass, and the total is rebuilt from zero
                // on the next pass 0.1 s later.
                if (!dice.Has(DiceStatus.eResult)) {
                    hasResult = false;
                    break;
                }

                // E.g. results 2 and 5, with a third die in eNone, give a total of 7.
                diceTotalResult += dice.result;
            }

            if (!hasResult) {
                yield return new WaitForSeconds (0.1f);    
            } else {
                break;
            }
        }


        // If the list is empty or every die is in eNone, the first pass succeeds and the total is
        // 0.
        if (null != onComplete) {
            onComplete (diceTotalResult);
        }
    }
}
