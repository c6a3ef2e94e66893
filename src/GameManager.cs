/*
 * Runs the main menu and the gallery. Awake switches to the system language when it is supported
 * and starts the ad network once per process. Start then applies localised texts and header
 * sprites, and re-attaches pictures already held in the static allLessons array, which keeps its
 * value across scene loads. ViewSelected loads a lesson's full image into the preview and records
 * it in selectedPicture, which TransitionManager reuses when it opens the second screen.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using SmartLocalization;
using System;

public class GameManager : MonoBehaviour
{
    public string appsflyerID;
    public string appodealKey;
    public string devAccLink;
    public string paidAppLink;
    /// <summary>
    /// LessonLoader sets this to the index of the last loaded lesson.
    /// </summary>
    public static int lastUnlockedLesson;
    public Image previewImage;
    /// <summary>
    /// Zero means not yet measured, so ViewSelected records the preview's rect size on its first
    /// call only.
    /// </summary>
    private Vector2 initialPreviewImageSize = Vector2.zero;
    public GameObject infoWindow;
    public GameObject tooltip;
    /// <summary>
    /// LessonLoader fills this and trims it to the loaded count. A non-null first entry tells
    /// LessonLoader and Start that loading has already happened.
    /// </summary>
    public static picture[] allLessons;
    public static string appodeal_key = null;
    public static Design projectDesign;
    public GameObject allLessonsContainer;

    /// <summary>
    /// The lesson now in the preview. ViewSelected unloads its texture before loading the next one.
    /// </summary>
    public static picture selectedPicture;
    /// <summary>
    /// ProgressBarController reads this to choose which screen's canvas group to hide, and
    /// ReturnFromDrawScene clears it.
    /// </summary>
    public static bool inThirdScreen;

    /// <summary>
    /// Being static, this flag means the ad network is started once per process, even though Awake
    /// runs on every load of the scene.
    /// </summary>
    private static bool inited;

    /// <summary>
    /// In the "main" scene three headers are set, at indexes 0 to 2. Other scenes set only the
    /// first two.
    /// </summary>
    public Image[] headersToSwitch; //0 - header1, 1 - header2

    void Awake()
    {
        if (SceneManager.GetActiveScene() == SceneManager.GetSceneByName("main"))
            appodeal_key = appodealKey;

        projectDesign = Design.second; 

        LanguageManager languageManager = LanguageManager.Instance;

        // An empty code means the system language is not supported, so the current language stays.
        string systemLanguage = languageManager.GetSupportedSystemLanguageCode();
        if (systemLanguage != string.Empty)
        {
            languageManager.ChangeLanguage(systemLanguage);
        }

        Inits();
    }

    void Inits()
    {
        // On later loads the banner is hidden instead of the ad network being started again.
        if (inited)
        {
            AdMobManager.ADS_HideBanner();
            return;
        }
                
        // Disable/enable location permissions check. Can be set from Unity.
        AppodealAds.Unity.Api.Appodeal.disableLocationPermissionCheck();

        // Optional methods
        AppodealAds.Unity.Api.Appodeal.initialize(appodealKey, 5);
        inited = true;
    }

    // Use this for initialization
    void Start()
    {
        SwitchLanguage();
        // This runs only after an earlier LessonLoader pass has filled the array. On the first
        // load, LessonLoader builds the pictures itself.
        if (allLessons != null)
            if (allLessons[0] != null)
            {
                foreach (picture p in allLessons)
                {

                    p.transform.SetParent(allLessonsContainer.transform);
                    p.transform.position = new Vector3(p.transform.position.x, p.transform.position.y, 0);
                    // After the draw scene, old click handlers are dropped and rebuilt so each
                    // button calls ViewSelected on this object. AddListener only appends, so
                    // RemoveAllListeners must come first.
                    if (TransitionManager.returnedFromDrawScene)
                    {
                        p.gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
                        GetComponent<LessonLoader>().AddListener(p.gameObject.GetComponent<Button>(), p);
                    }
                }
            }               
    }

    /// <summary>
    /// The mode buttons are found by object name, so these names must match the scene and SetMode
    /// in TransitionManager.
    /// </summary>
    void SwitchLanguage()
    {
        if (SceneManager.GetActiveScene() == SceneManager.GetSceneByName("main"))
        {
            GameObject.Find("baby_button").transform.FindChild("Header").GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("UCB2.BabyButtonHeader");
            GameObject.Find("baby_button").transform.FindChild("description").GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("UCB2.BabyButtonDescription");

            GameObject.Find("kid_button").transform.FindChild("Header").GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("UCB2.KidButtonHeader");
            GameObject.Find("kid_button").transform.FindChild("description").GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("UCB2.KidButtonDescription");

            GameObject.Find("toddler_button").transform.FindChild("Header").GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("UCB2.ToddlerButtonHeader");
            GameObject.Find("toddler_button").transform.FindChild("description").GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("UCB2.ToddlerButtonDescription");

            Texture2D headerTexture = (Texture2D)LanguageManager.Instance.GetTexture("UCB2.ModesHeader");            
            // Each sprite covers the whole texture, with its pivot at the bottom-left corner.
            headersToSwitch[0].sprite = Sprite.Create(headerTexture, new Rect(0, 0, headerTexture.width, headerTexture.height), Vector2.zero);

            headerTexture = (Texture2D)LanguageManager.Instance.GetTexture("UCB2.ToolTipHeader");
            headersToSwitch[1].sprite = Sprite.Create(headerTexture, new Rect(0, 0, headerTexture.width, headerTexture.height), Vector2.zero);

            headerTexture = (Texture2D)LanguageManager.Instance.GetTexture("UCB2.ColorMeHeader");
            headersToSwitch[2].sprite = Sprite.Create(headerTexture, new Rect(0, 0, headerTexture.width, headerTexture.height), Vector2.zero);
        }
        else
        {
            Texture2D headerTexture = (Texture2D)LanguageManager.Instance.GetTexture("UCB2.ColorMeHeader");
            headersToSwitch[0].sprite = Sprite.Create(headerTexture, new Rect(0, 0, headerTexture.width, headerTexture.height), Vector2.zero);
            
            headerTexture = (Texture2D)LanguageManager.Instance.GetTexture("UCB2.PickColorHeader");
            headersToSwitch[1].sprite = Sprite.Create(headerTexture, new Rect(0, 0, headerTexture.width, headerTexture.height), Vector2.zero);
        }
    }

    /// <summary>
    /// mode 0 is baby, 1 is kid and 2 is toddler. Any other value opens the window with whatever
    /// text it already had.
    /// </summary>
    public void ShowInfo(int mode)
    {
        infoWindow.SetActive(true);
        Text infoText = infoWindow.transform.FindChild("Text").GetComponent<Text>();

        switch (mode)
        {
            case 0:
                infoText.text = LanguageManager.Instance.GetTextValue("UCB2.BabyModeDescription");
                break;
            case 1:
                infoText.text = LanguageManager.Instance.GetTextValue("UCB2.KidModeDescription");
                break;
            case 2:
                infoText.text = LanguageManager.Instance.GetTextValue("UCB2.ToddlerModeDescription");
                break;
        }
    }

    public void HideInfo()
    {
        infoWindow.SetActive(false);
    }

    public void ShowTooltip(string message, float time = 3)
    {
        tooltip.SetActive(true);
        tooltip.transform.FindChild("background").FindChild("Text").GetComponent<Text>().text = message;
        StartCoroutine(TooltipShutdown(time));
    }

    IEnumerator TooltipShutdown(float timer)
    {
        yield return new WaitForSeconds(timer);
        tooltip.SetActive(false);
    }

    public enum Design
    {
        first,
        second
    }

    public void ViewSelected(picture sender)
    {
        // The previous preview texture is released first, and UnloadUnusedAssets then frees
        // anything left unreferenced.
        if (selectedPicture != null && selectedPicture.previewSprite != null)
            Resources.UnloadAsset(selectedPicture.previewSprite.texture);

        selectedPicture = null;
        Resources.UnloadUnusedAssets();

        string lessonID;
        // Lessons 1 to 9 get a leading zero to match the folder names: lesson 5 loads
        // Content/lesson05/img and lesson 12 loads Content/lesson12/img.
        if ((sender.lessonID-1) < 9) lessonID = "0" + sender.lessonID; else lessonID = sender.lessonID.ToString();

        // This is the full-size image. Gallery icons come from img_ico in the same folder.
        Texture2D currentLessonTexture = (Texture2D)Resources.Load("Content/lesson" + lessonID + "/img", typeof(Texture2D));
        sender.previewSprite = Sprite.Create(currentLessonTexture, new Rect(0, 0, currentLessonTexture.width, currentLessonTexture.height), Vector2.zero);

        previewImage.sprite = sender.previewSprite;

        selectedPicture = sender;

        if(initialPreviewImageSize == Vector2.zero)
            initialPreviewImageSize = new Vector2(previewImage.gameObject.GetComponent<RectTransform>().rect.size.x, previewImage.gameObject.GetComponent<RectTransform>().rect.size.y);
    }

    /// <summary>
    /// Each click moves by half of one lesson's share of the scroll range. With 20 lessons at
    /// position 0.5, direction 1 gives 0.5 - 0.5/20 = 0.475, and the result is clamped to 0..1.
    /// </summary>
    public void OnArrowClick(int direction)
    {
        float currentPosition = allLessonsContainer.transform.parent.GetComponent<ScrollRect>().horizontalNormalizedPosition;
        currentPosition -= 0.5f / allLessons.Length * direction;

        if (currentPosition < 0) currentPosition = 0;
        if (currentPosition > 1) currentPosition = 1;

        GetComponentInChildren<ScrollRect>().horizontalNormalizedPosition = currentPosition;
    }

    public void OpenDeveloperAccount()
    {
        string link = string.Empty;

        // Spaces in the company name are escaped, so a name "A B" is sent as A%20B.
        link = "market://developer?id=" + Application.companyName.Replace(" ", "%20");

        Application.OpenURL(link);
    }

    public void OpenPaidApp()
    {
        // A link that is null or shorter than three characters throws instead of opening.
        if (paidAppLink == null || paidAppLink.Length < 3)
            throw new System.Exception("No link to a paid application.");

        Application.OpenURL(paidAppLink);
    }

    public bool lockLessons;
}
