/*
 * Holds a lesson's number, which picks its resource folder, and its sprites.
 */
using UnityEngine;

public class picture : MonoBehaviour {

    public int lessonID;
    public Sprite ColorBabySprite;
    public Sprite ColorMapSprite;
    public Sprite previewSprite;
    public Sprite template;
}
