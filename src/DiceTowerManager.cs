/*
 * Spawns the dice owned in the settings inventory above the tower spawn point and keeps them in a
 * list. Roll moves each die back to its base position and hands it to the physics call. Every add,
 * removal, roll and result is announced through an event. Ready must run first: it shows the
 * tower, creates the dice and points the camera at the tower. The final sum comes from
 * PhysicalDiceManager.CoCheckResult, run as a coroutine on this component.
 */
using UnityEngine;
using System.Collections.Generic;

public class DiceTowerManager : MonoBehaviour
{
    public List<Dice> dices = new List<Dice>();
    /// <summary>
    /// Events start with an empty delegate, so they can be invoked without a null check.
    /// </summary>
    public event System.Action<Dice> onAdded = delegate {};
    public event System.Action<Dice> onRemoved = delegate {};
    public event System.Action onRolled = delegate {};
    public event System.Action<int> onResulted = delegate {};

    private Coroutine checkCoroutine;

  
    public void Ready() {
        // setting
        Singleton<GApp>.instance.cachedPlayingStage.ViewDiceTower ();
        // Each inventory entry maps a dice type key to a count, so a count of 3 creates three
        // separate dice of that type.
        foreach (var kv in Singleton<GApp>.instance.settingManager.diceInventory) {


            DiceData dd = Singleton<GApp>.instance.dataManager.GetDiceData (kv.Key);
            for (int i = 0; i < kv.Value; i++) {
                AddDice (dd);
            }
        }

        Singleton<GApp>.instance.cachedPlayingStage.cameraRig.SetPlayPoint (Singleton<GApp>.instance.cachedPlayingStage.cameraRig.CPPTower);
    }
    public void AddDice(DiceData diceData) {
        Dice dice = CreateDice (diceData);
        dices.Add (dice);
        onAdded (dice);
    }

    /// <summary>
    /// Removes only the first die of the matching type; if none matches, nothing is removed and no
    /// event fires.
    /// </summary>
    public void RemoveDice(DiceData diceData) {
        for (int i = 0; i < dices.Count; i++) {
            if (dices[i].diceKind != diceData.diceType) {
                continue;
            }
            Dice d = dices[i];
            dices.RemoveAt (i);
            // Destroy takes effect at the end of the frame, so deactivating first hides the die at
            // once.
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
        // A random point in the unit sphere is stretched into an ellipsoid with radii 7, 5 and 2,
        // then moved to the tower spawn point.
        Vector3 spawn = UnityEngine.Random.insideUnitSphere;

        spawn.x *= 7f;
        spawn.y *= 5f;
        spawn.z *= 2f;


        spawn += Singleton<GApp>.instance.cachedPlayingStage.towerSpawnPoint.position;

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
        diceInst.transform.localScale = baseScale * diceScale;
        diceInst.transform.Rotate(rotation);
        diceInst.transform.SetParent(this.transform);


        Dice dice = diceInst.GetComponent<Dice>();
        dice.Ready(diceData.diceType, baseScale);
        return dice;
    }

    public void Roll() {
        onRolled ();

        // Every die is reset to its base position before any of them is rolled.
        for (int i = 0; i < dices.Count; i++) {
            Dice tdice = dices[i];
            tdice.transform.position = tdice.basePosition;
        }
        for (int i = 0; i < dices.Count; i++) {
            // roll
            Dice dice = dices[i];
            // Both force and torque are zero here, unlike the realistic mode's random push.
            dice.RollByPhysics(Vector3.zero, Vector3.zero, ForceMode.Impulse);
        }

        // 주사위 확인 
        if (null != checkCoroutine) {
            // Only one result check runs at a time, and a stopped check never calls its callback,
            // so only the latest roll reports a total.
            StopCoroutine (checkCoroutine);
        }

        checkCoroutine = StartCoroutine(PhysicalDiceManager.CoCheckResult(dices, 2f, (total)=>{
            onResulted (total);
            checkCoroutine = null;
        }));
    }
}
