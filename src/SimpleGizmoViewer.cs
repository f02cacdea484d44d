using UnityEngine;

public class SimpleGizmoViewer : MonoBehaviour
{
    // The color of the debug object.
    public Color color = Color.blue; 
    /// <summary>
    /// Draws only while selected.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Gizmos.color = color;
        // Draw in selection, so it isn't covered up by the icon.
        Gizmos.DrawSphere(transform.position, 1);
    }
}
