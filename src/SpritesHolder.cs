/*
 * Holds three sprite arrays filled in the Unity inspector.
 */
using UnityEngine;

public class SpritesHolder : MonoBehaviour {

    public Sprite[] backgrounds;
    public Sprite[] comdoms;
    public Sprite[] rewards;

}
