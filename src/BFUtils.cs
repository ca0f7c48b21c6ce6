using UnityEngine;

public static class BFUtils
{
    public static void RemoveAllChildren(GameObject parent)
    {
        foreach (Transform child in parent.transform)
        {
            Object.Destroy(child.gameObject);
        }
    }
}
