/*
 * Names of the three screens; TransitionManager finds the third by name.
 */
using UnityEngine;

public class Globals : MonoBehaviour {

    public const string firstScreen = "FirstScreen";
    public const string secondScreen = "SecondScreen";
    public const string thirdScreen = "ThirdScreen";
}
