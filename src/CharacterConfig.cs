/*
 * Color set shared by characters: the resting color, the validated color and the warning flash.
 */
using UnityEngine;

public class CharacterConfig : ScriptableObject
{
    public Color colorDefault;
    public Color colorValidated;
    public Color colorNotValidated;
}
