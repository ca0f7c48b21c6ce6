using UnityEngine;

public class BFMonoBehaviour2D : MonoBehaviour
{
    /// <summary>
    /// The mouse in world space, on the z = 0 plane.
    /// </summary>
    public Vector3 GetMousePosition2D()
    {
        var position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        position.z = 0;
        return position;
    }
}
