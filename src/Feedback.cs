using UnityEngine;

/// <summary>
/// The effect placed where a piece completes; nothing calls a member of it.
/// </summary>
public class Feedback : MonoBehaviour
{
}
