/*
 * Holds the stage's spawn points, its camera rig, the animated dice tower and a row of display
 * copies of every dice type. Ready must run before ViewDiceTower because it records the piston's
 * start position. It also builds the display dice once and leaves both the tower and the row
 * hidden. Every tower tween is tagged with the tower object, so HideDiceTower can stop them
 * together.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class PlayingStage : MonoBehaviour
{
    public Transform[] fastSpawnPoints;
    public Transform realisticSpawnPoint;
    public Transform towerSpawnPoint;

    public CameraRig cameraRig { get; private set; }

    public GameObject goTower;
    public Transform[] towerRevolvingObjects;
    public Transform towerPiston;
    private Vector3 basePistionPosition;
    public List<GameObject> diceItems { get; private set; }
    public Transform trDiceOffset;
    public Transform trDiceItemParent;


    public PlayingStage() {
    }

    public void Ready() {
        basePistionPosition = towerPiston.position;

        if (null == cameraRig) {
            cameraRig = GetComponentInChildren<CameraRig>();    
        }

        if (null == diceItems) {
            diceItems = new List<GameObject> ();

            int index = 0;
            foreach (var kv in Singleton<GApp>.instance.dataManager.diceDataPack) {
                GameObject o = Resources.Load<GameObject>(kv.Value.prefabPath);
                GameObject inst = GameObject.Instantiate(o);
                inst.transform.SetParent(trDiceItemParent);
                // index takes the list count after each add, so the copies sit at x = 0, 4, 8 and
                // so on under the parent.
                inst.transform.localPosition = new Vector3(index * 4f, 0f, 0f);

                diceItems.Add(inst);
                index = diceItems.Count;

                Dice dice = inst.GetComponent<Dice>();
                dice.SetDiceType(kv.Key);
                // Physics, collision and the Dice script are switched off, so the copies stay
                // still as display models.
                dice.GetComponent<Rigidbody>().isKinematic = true;
                dice.GetComponent<Rigidbody>().useGravity = false;
                dice.GetComponent<Collider>().enabled = false;
                dice.enabled = false;
            }
        }

        HideDiceTower();
        HideDiceItems();
    }

    public void ViewDiceTower() {
        goTower.SetActive(true);
        for (int i = 0; i < towerRevolvingObjects.Length; i++) {
            int revolvingSign = -1;
            // Objects right of the first one in x spin the positive way about z; the first and any
            // at or left of it spin the negative way.
            if (towerRevolvingObjects[0].position.x < towerRevolvingObjects[i].position.x) {
                revolvingSign = 1;
            }
            // Each object turns a random 270 to 540 degrees in each one-second loop, adding to its
            // rotation on every repeat without end.
            towerRevolvingObjects[i].DORotate(new Vector3(0,0,180f * (1f + UnityEngine.Random.value) * 1.5f * revolvingSign), 1f).SetRelative(true).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental).SetId(goTower);
        }

        // Resetting first makes the yoyo run between the base position and 8.64 units further
        // along z every 0.8 s.
        towerPiston.position = basePistionPosition;
        towerPiston.DOMoveZ(basePistionPosition.z + 8.64f, 0.8f, false).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo).SetId(goTower);
    }

    public void HideDiceTower() {
        goTower.SetActive (false);
        DOTween.Kill (goTower);
    }


    public void ViewDiceItems() {
        trDiceItemParent.gameObject.SetActive (true);
    }

    public void HideDiceItems() {
        trDiceItemParent.gameObject.SetActive (false);
    }
}
