/*
 * Serializable popup record: an id plus text keys for the message and the yes, no and confirm
 * buttons.
 */
using UnityEngine;

[System.Serializable]
public class PopupData 
{
    public string id = string.Empty;
    public string contentKey = string.Empty;
    public string yesKey = string.Empty;
    public string noKey = string.Empty;
    public string confirmKey = string.Empty;
}
