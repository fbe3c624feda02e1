using UnityEngine;

public class MoodSphere : MonoBehaviour
{
    /// <summary>
    /// Both colors can be set in the inspector; the selected one is drawn when the object is
    /// picked.
    /// </summary>
    public Color color = new Color(0.5f, 0.9f, 1.0f, 0.35f);
    public Color selectedColor = new Color(0.5f, 0.9f, 1.0f, 0.75f);

    //Draw a sphere at the transform's position
    void OnDrawGizmos()
    {
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.color = color;
        // Radius 0.5 makes a unit-diameter sphere before the transform's scale.
        Gizmos.DrawSphere(Vector3.zero, 0.5f);
    }

    void OnDrawGizmosSelected()
    {
        //Draw a sphere in the selected color at the transform's position
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.color = selectedColor;
        Gizmos.DrawSphere(Vector3.zero, 0.5f);
    }
}
