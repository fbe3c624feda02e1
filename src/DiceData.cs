/*
 * Holds a die's type, prefab path and name key, each set once through the constructor; DiceBuilder
 * pairs such data with a spawn position, a uniform scale and Euler angles.
 */
using UnityEngine;

[System.Serializable]
public class DiceData 
{
    public DiceData(GTypes thatDiceType, string thatPrefabPath, string thatNameKey) {
        diceType = thatDiceType;
        prefabPath = thatPrefabPath;
        nameKey = thatNameKey;
    }

    public GTypes diceType { get; private set; }
    public string prefabPath { get; private set; }
    public string nameKey { get; private set; }
}

public class DiceBuilder 
{
    public DiceData diceData { get; private set; }
    public Vector3 position { get; private set; }
    public float scale { get; private set; }
    public Vector3 eulerAngles { get; private set; }

    public DiceBuilder() {
    }

    /// <summary>
    /// The object initializer can set the private setters because it runs inside the class, and the
    /// given DiceData reference is stored as is.
    /// </summary>
    public static DiceBuilder Build(DiceData diceData, Vector3 position, float scale, Vector3 eulerAngles) {
        return new DiceBuilder () { 
            diceData = diceData, 
            position = position, 
            scale = scale,
            eulerAngles = eulerAngles,
        };
    }
}
