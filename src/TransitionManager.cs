/*
 * Switches between three screen objects, deactivating the current one before activating the
 * target. Escape leads from the second screen to the first, or asks the third screen's
 * ColoringManager to start its release, then ignores back presses for half a second.
 * ReturnFromDrawScene sets a static flag before the main scene loads; GameManager.Start reads it
 * to rebuild click handlers, and the first Update here opens the second screen and clears it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class TransitionManager : MonoBehaviour
{
    public GameObject firstScreen;
    public GameObject secondScreen;
    public GameObject thirdScreen;

    private CanvasGroup firstScreenCG;
    private CanvasGroup secondScreenCG;
    private CanvasGroup thirdScreenCG;
    
    private GameObject currentScreen;
    private bool recentlyTransitted;
    private GameManager gameManager;

    public ColoringManager coloringManager;
    public static bool returnedFromDrawScene = false;
    // Use this for initialization
    void Start()
    {
        firstScreenCG = firstScreen.GetComponent<CanvasGroup>();
        secondScreenCG = secondScreen.GetComponent<CanvasGroup>();
        currentScreen = firstScreen;
        gameManager = GameObject.Find("Canvas").GetComponent<GameManager>();
    }

    public void Transit(GameObject target)
    {
        // The progress bar is left as it is when coming back from the draw scene.
        if(!TransitionManager.returnedFromDrawScene)
            GameObject.Find("ProgressBar").GetComponent<ProgressBarController>().Reset();

        currentScreen.SetActive(false);

        currentScreen = target;

        currentScreen.SetActive(true);

        // Entering the second screen reloads the preview for selectedPicture.
        if(target == secondScreen)
            gameManager.ViewSelected(GameManager.selectedPicture);  
    }

    public void GoToDrawScene()
    {        
            SceneManager.LoadScene("drawScene");
    }

    void Update()
    {        
        if(Input.GetKeyDown(KeyCode.Escape) && !recentlyTransitted)
        {
            if (currentScreen == firstScreen)
                return;            

            if(currentScreen == secondScreen)
            {
                Transit(firstScreen);
            }

            if(currentScreen == thirdScreen)
            {
                GameObject.Find(Globals.thirdScreen).GetComponent<ColoringManager>().StartRelease();                
            }

            // Blocks further back presses until Wait clears the flag half a second later.
            recentlyTransitted = true;            
            StartCoroutine(Wait());
        }

        if(returnedFromDrawScene)
        {
            Transit(secondScreen);
            if(GameManager.projectDesign == GameManager.Design.first)                              
                GameObject.Find("SplashScreen").SetActive(false);
            returnedFromDrawScene = false;
        }
    }

    /// <summary>
    /// Костыль
    /// </summary>
    IEnumerator Wait()
    {
        yield return new WaitForSeconds(.5f);
        recentlyTransitted = false;
    }

    /// <summary>
    /// Button names map to colouring modes; an unknown name leaves the mode unchanged.
    /// </summary>
    public void SetMode(GameObject sender)
    {
        switch(sender.transform.name)
        {
            case "baby_button":
                ColoringManager.currentMode = ColoringManager.ColorMode.Baby;
                break;
            case "kid_button":
                ColoringManager.currentMode = ColoringManager.ColorMode.Kid;
                break;
            case "toddler_button":
                ColoringManager.currentMode = ColoringManager.ColorMode.Toddler;
                break;
        }
    }

    public static void ReturnFromDrawScene()
    {
        SceneManager.LoadScene("main");
        // LoadScene finishes in a later frame, so these statics are already set when the new
        // scene's scripts start.
        GameManager.inThirdScreen = false;
        returnedFromDrawScene = true;
    }
}
