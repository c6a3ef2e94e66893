/*
 * Enabled by LessonLoader after loading; a mouse press or touch swaps it for the first screen.
 */
using UnityEngine;

public class SplashScreenScript : MonoBehaviour
{

    public GameObject firstScreen;
    

    // Update is called once per frame
    void Update()
    {
        
        if (Input.GetMouseButton(0))
        {
            
            firstScreen.SetActive(true);
            gameObject.SetActive(false);
        }
    }
}
