using UnityEngine;

/// <summary>
/// Editor-only marker: a unit cube following the transform, drawn more opaque when selected.
/// </summary>
public class MoodBox : MonoBehaviour
{
    //Draw a semitransparent cube at the transform's position
    void OnDrawGizmos()
    {
        // With this matrix the unit cube takes the transform's position, rotation and scale.
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.color = new Color(0.5f, 0.9f, 1.0f, 0.35f);
        Gizmos.DrawCube(Vector3.zero, Vector3.one);
    }

    void OnDrawGizmosSelected()
    {
        //Draw a more opaque cube at the transform's position
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.color = new Color(0.5f, 0.9f, 1.0f, 0.75f);
        Gizmos.DrawCube(Vector3.zero, Vector3.one);
    }
}
