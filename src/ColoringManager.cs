/*
 * Runs a picture-coloring screen in three modes picked by the static currentMode. Initiate loads a
 * lesson's picture, color map and outline from Resources and builds that mode's textures. For Kid
 * and Toddler, SliceLesson splits the color map into one texture per large color region, and
 * CreateParts or CreateMasks turn those textures into UI objects. Update then routes pointer input
 * to PixelHide (Baby: writing clear into a white cover), ColorPart (Kid: tinting whole regions) or
 * PixelDraw (Toddler: stamping into the touched region's mask, copied into colorImageTwo on
 * release). Brush state lives in shared fields, and Update uploads edited pixels whenever
 * textureChanged is set.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;
using SmartLocalization;

/// <summary>
/// Sits on a GameObject that also carries a CanvasGroup; Initiate hides it while textures are
/// built, and the Baby branch, CreateParts or CreateMasks make it visible and interactive again.
/// </summary>
public class ColoringManager : MonoBehaviour
{
    /// <summary>
    /// Baby, Kid and Toddler each have their own branch in Initiate, SetAvailableButtons, Update
    /// and Clear.
    /// </summary>
    public enum ColorMode { Baby, Kid, Toddler, SHAPE_SELECTION}
    /// <summary>
    /// Picked by ChangeTool from button indices 0 to 2; only PixelDraw reads it, so the tool choice
    /// matters in Toddler mode alone.
    /// </summary>
    private enum ToolType { pencil, eraser, paintBucket}
    /// <summary>
    /// Picked by ChangeSize; PixelHide and PixelDraw turn it into the brush geometry fields
    /// (squareFigureOffset through colorArraySize) on the first frame of each stroke.
    /// </summary>
    private enum ToolSize { small, medium, big, extraBig}
    /// <summary>
    /// Resource folder prefix; a two-digit lesson id and a file name are appended, so lesson 3
    /// loads from Content/lesson03/img.
    /// </summary>
    private const string PATH = "Content/lesson";
    /// <summary>
    /// Name of the child in each mask that holds the drawable texture; CreateMasks, PixelDraw and
    /// Clear all find it by this name.
    /// </summary>
    private const string DRAWCONTENTS = "DrawContents";

    public ProgressBarController progressBar;

    /// <summary>
    /// While true, Update neither draws nor closes the dropdowns on a click; ChangeTool and the
    /// first-design branch of ChangeSize clear it, and ShowSlider toggles it along with the slider.
    /// </summary>
    public bool pointerOverDropdowns { get; set; }

    public Camera secondCamera;

    public GameObject colorFieldTwo;

    public Canvas mainCanvas;


    public Transform transparentDotsContainer;
    public Transform maskContainer;
    public Transform currentMask;

    public Image revealImage;
    public Image template;
    public GameObject templateTwo;

    public RectTransform colorImage;
    public RectTransform colorImageTwo;

    public GameManager gameManager;

    public GameObject underBacking;

    public GameObject transparentImagesContainer;

    /// <summary>
    /// Zoom factor applied to the Scrollable object; Zoom moves it in steps of scaleFactor and
    /// keeps it between 0.5 and 3.
    /// </summary>
    private float scale = 1;
    private float scaleFactor = 0.1f;

    /// <summary>
    /// Toggled by SwitchMode; while true, Update calls Zoom instead of the mode's drawing method
    /// and the scroll rect is enabled for panning.
    /// </summary>
    private bool ZoomAndDrag = false;

    /// <summary>
    /// Scratch reference reused by Initiate, CreateMasks, Clear and the paint bucket; each new
    /// texture it points to is handed to a sprite, so reassigning it does not take the earlier
    /// texture out of use.
    /// </summary>
    private Texture2D coloredTexture;

    private List<GameObject> dots;
    private List<GameObject> masks;
    private List<GameObject> colorParts;


    private ToolSize toolSize;
    private ToolType toolType;

    /// <summary>
    /// Sprite whose texture the current stroke writes into: the Baby cover, a Toddler mask's
    /// DRAWCONTENTS sprite, or colorImageTwo's sprite for strokes outside every region. Update
    /// applies its texture when textureChanged is set.
    /// </summary>
    private Sprite drawSprite;
    private Rect drawRect;
    private Rect TextureViewRect;

    public GameObject[] babyModeObjects;
    public GameObject[] kidModeObjects;
    public GameObject[] toddlerModeObjects;
    public GameObject[] onScreenshotDisableObjects;

    /// <summary>
    /// Last brush position in texture pixels. An x of -50 means no stroke is active, which makes
    /// the next pressed frame set the brush up; Initiate puts this marker in place for Baby and
    /// Toddler.
    /// </summary>
    private Vector3 previousMousePos;
    private Vector3 currentMousePos;

    private GameObject dot;
    private RectTransform dotRectTransform;

    

    public Sprite[] tools;
    public Sprite[] sizes;
    public Sprite[] modes;

    public GameObject widthDropdown;
    public GameObject toolDropDown;

    /// <summary>
    /// Brush and tint color; ChooseColor copies a swatch's color into it and PickColor sets it from
    /// the palette with alpha forced to 1.
    /// </summary>
    private Color currentColor = Color.red;

    /// <summary>
    /// Static, so Initiate, Update and Clear act on whatever mode is stored at the time they run;
    /// this class only reads it.
    /// </summary>
    public static ColorMode currentMode;

    /// <summary>
    /// Color map taken from the lesson's img_map in Initiate; each flat color in it marks one
    /// region of the picture.
    /// </summary>
    public Texture2D colorMap;

    public GameObject maskPrefab;
    
    public ScrollRect containerScrollRect;
    /// <summary>
    /// Screen-space corners and size of the rect being drawn on; pointer positions are turned into
    /// fractions of this area and then into texture pixels.
    /// </summary>
    private RectTransform drawAreaRect;
    private Vector2 drawAreaMin;
    private Vector2 drawAreaMax;
    private Vector2 drawAreaSize;
    /// <summary>
    /// Scratch values for the pointer-to-pixel mapping, shared by PixelHide, ColorPart, PickColor
    /// and CalculateMousePos.
    /// </summary>
    private float coordX;
    private float coordY;
    private float Xpart;
    private float Ypart;
    private int posX;
    private int posY;
    private Vector2 processedPixel;
    /// <summary>
    /// Color-map color under the start of the latest stroke or tap; PixelDraw uses it to find the
    /// region's mask and to choose which pixels are copied into colorImageTwo.
    /// </summary>
    public Color processedColor;
    /// <summary>
    /// While true, Update sends pointer input to PickColor instead of drawing; PickColorMenuControl
    /// sets it together with the picker window.
    /// </summary>
    public bool pickColor;
    public GameObject pickColorWindow;
    public RectTransform colorPalette;
    /// <summary>
    /// Size of revealImage as laid out before any ResizeRect call; ResizeRect and CreateMasks size
    /// from it, so repeated lesson loads start from the same base.
    /// </summary>
    private Vector2 initialRevealImageSize;
    private Vector3 clickPosition;
    private bool drawingLine;
    /// <summary>
    /// Block of brush pixels handed to SetPixels; it has colorArraySize entries and is filled with
    /// clear, white or currentColor when a stroke starts.
    /// </summary>
    Color[] colorArray;
    Color tempCol;
    /// <summary>
    /// Full-texture fill for the paint bucket, one entry per pixel of the texture being filled.
    /// </summary>
    Color[] paintBucketToolColorArray;

    public GameObject backing;

    /// <summary>
    /// One texture per selected color-map color, filled by SliceLesson and read by CreateParts or
    /// CreateMasks.
    /// </summary>
    Texture2D[] maskTextures;

    /// <summary>
    /// Brush geometry: a square of side squareSide starting squareFigureOffset pixels left of and
    /// below the centre, plus a cross of two bars longFigureLongSide long and longFigureShortSide
    /// thick reaching longFigureOffset from the centre. For small, the 5x5 square gains one pixel
    /// at the middle of each side from the 1x7 and 7x1 bars.
    /// </summary>
    int squareFigureOffset;
    int longFigureOffset;
    int squareSide;

    int longFigureShortSide;
    int longFigureLongSide;

    /// <summary>
    /// Length of colorArray; it equals squareSide squared in every size (25, 81, 196 and 484).
    /// </summary>
    int colorArraySize;

    /// <summary>
    /// Update uploads edits once applyTimer, counted in frames, reaches applyRate times the frame
    /// time. At 60 fps that threshold is about 0.83, so a change is applied on the next frame; at
    /// 20 fps it is 2.5, so uploads happen at most every third frame.
    /// </summary>
    float applyRate = 50f;

    int tempX;
    int tempY;

    

    /// <summary>
    /// Set by every brush write and cleared by Update once the texture has been applied.
    /// </summary>
    private bool textureChanged;
    /// <summary>
    /// True when the current Toddler stroke began on a fully transparent color-map pixel, outside
    /// every region; such strokes draw nothing by hand, and the paint bucket fills the backing
    /// texture instead.
    /// </summary>
    private bool drawingOnBackground;
    private int applyTimer;

    private float currentDistance;
    private float previousDistance;

    // color Part

    private Vector2 colorPaletteMin;
    private Vector2 colorPaletteMax;
    private Vector2 colorPaletteSize;

    /// <summary>
    /// Palette sprite cached in Awake; PickColor samples its texture.
    /// </summary>
    private Sprite colorPalletSprite;

    /// <summary>
    /// Swatch Image currently highlighted; ChooseColor resets its parent's tint before highlighting
    /// the next one, and PickColor recolors it.
    /// </summary>
    private Image chosenColorPreset;

    public GameObject[] objectsToResizeContainers;
    public Slider widthSlider;

    public GameObject shareButtonsContainer;

    private void Awake()
    {
        previousMousePos = new Vector3(50, 50, 50);
        // Cached here, ahead of any PickColor call, which samples this sprite's texture.
        colorPalletSprite = colorPalette.GetComponent<Image>().sprite;
    }
    
    void Start ()
    {
 
        // Captured once, before ResizeRect changes revealImage, so later lesson loads keep sizing
        // from the original layout.
        initialRevealImageSize = new Vector2(revealImage.gameObject.GetComponent<RectTransform>().rect.size.x, revealImage.gameObject.GetComponent<RectTransform>().rect.size.y);
        StartInitiate();
	}

    /// <summary>
    /// Public entry that ChangeLesson also uses to load the next or previous lesson into this same
    /// screen.
    /// </summary>
    public void StartInitiate()
    {
        StartCoroutine(Initiate());
    }

    private IEnumerator Initiate()
    {
        // The screen stays invisible until the mode's setup finishes and sets alpha back to 1.
        GetComponent<CanvasGroup>().alpha = 0;
        // A bar still up from an earlier call is hidden first, so Show starts it afresh.
        if (progressBar.isOn)
        {
            progressBar.Hide();
        }
        progressBar.Show(true, false, string.Empty);
        // Gives the progress bar half a second on screen before the blocking per-pixel loops run.
        yield return new WaitForSeconds(0.5f);
        string lessonID;
        // The test on lessonID minus 1 gives ids up to 9 a leading zero: 9 becomes "09", and 10
        // stays "10".
        if (GameManager.selectedPicture.lessonID - 1 < 9)
        { lessonID = "0" + GameManager.selectedPicture.lessonID; }
        else { lessonID = GameManager.selectedPicture.lessonID.ToString(); }
        // Loads img, img_map and img_trans in turn and wraps each in a sprite with a bottom-left
        // pivot; keeping them on selectedPicture lets Release unload their textures later.
        Texture2D currentLessonTexture = (Texture2D)Resources.Load(PATH + lessonID + "/img" , typeof(Texture2D));
        GameManager.selectedPicture.ColorBabySprite = Sprite.Create(currentLessonTexture, new Rect(0, 0, currentLessonTexture.width, currentLessonTexture.height), Vector2.zero);
        currentLessonTexture = (Texture2D)Resources.Load(PATH + lessonID + "/img_map" , typeof(Texture2D));
        GameManager.selectedPicture.ColorMapSprite = Sprite.Create(currentLessonTexture, new Rect(0, 0, currentLessonTexture.width, currentLessonTexture.height), Vector2.zero);
        currentLessonTexture = (Texture2D)Resources.Load(PATH + lessonID + "/img_trans" , typeof(Texture2D));
        GameManager.selectedPicture.template = Sprite.Create(currentLessonTexture, new Rect(0, 0, currentLessonTexture.width, currentLessonTexture.height), Vector2.zero);

        colorMap = GameManager.selectedPicture.ColorMapSprite.texture;

        // Shows the buttons for currentMode and hides the other modes' groups before the mode
        // branch runs.
        SetAvailableButtons(false);
        switch (currentMode)
        {
            case ColorMode.Baby:
                {
                    // Three stages follow, each raising the bar by one after a frame yield,
                    // matching MaxValue 3.
                    progressBar.Show(false, true, string.Empty);
                    progressBar.MaxValue = 3;
                    template.sprite = GameManager.selectedPicture.template;
                    revealImage.gameObject.SetActive(true);
                    underBacking.SetActive(true);
                    colorImage.gameObject.SetActive(false);
                    transparentImagesContainer.SetActive(false);
                    colorFieldTwo.gameObject.SetActive(false);
                    templateTwo.SetActive(false);

                    template.gameObject.SetActive(true);
                    containerScrollRect.gameObject.SetActive(true);
                    
                    revealImage.sprite = GameManager.selectedPicture.ColorBabySprite;
                    yield return new WaitForEndOfFrame();
                    progressBar.Value++;

                    // Index 3 is extraBig in the first design; in the second design ChangeSize
                    // reads the slider instead.
                    ChangeSize(3);

                    previousMousePos = new Vector3(-50,-50,-50);
                    // Builds the cover: white wherever the colored picture has any alpha, clear
                    // elsewhere. PixelHide later writes clear blocks into this texture along the
                    // pointer's path.
                    coloredTexture = new Texture2D(template.sprite.texture.width, template.sprite.texture.height, TextureFormat.RGBA32, false);
                    for(int y = 0; y < coloredTexture.height; y++)
                    {
                        for(int x = 0; x < coloredTexture.width; x++)
                        {
                            if(revealImage.sprite.texture.GetPixel(x,y).a > 0)
                            {
                                coloredTexture.SetPixel(x, y, Color.white);
                            }
                            else { coloredTexture.SetPixel(x, y, Color.clear); }
                        }
                    }
                    coloredTexture.Apply();

                    yield return new WaitForEndOfFrame();
                    progressBar.Value++;
                    underBacking.GetComponent<Image>().sprite = Sprite.Create(coloredTexture, new Rect(0, 0, coloredTexture.width, coloredTexture.height), Vector2.zero);
                    // ColorField's Image and Mask are switched off so they clip nothing in Baby
                    // mode; the Kid branch switches them back on.
                    GameObject.Find("ColorField").GetComponent<Image>().enabled = false;
                    GameObject.Find("ColorField").GetComponent<Mask>().enabled = false;
                    yield return new WaitForEndOfFrame();
                    progressBar.Value++;
                    progressBar.Hide();

                    yield return new WaitForEndOfFrame();
                    GetComponent<CanvasGroup>().alpha = 1;
                    // Input is allowed only after the cover texture exists, since PixelHide writes
                    // into it.
                    GetComponent<CanvasGroup>().interactable = GetComponent<CanvasGroup>().blocksRaycasts = true;

                    // Scrollable, the cover and the picture are all fitted to the outline's aspect
                    // ratio, so their pixels line up.
                    ResizeRect(containerScrollRect.gameObject.transform.FindChild("Scrollable").gameObject, GameManager.selectedPicture.template.texture);
                    ResizeRect(underBacking, GameManager.selectedPicture.template.texture);
                    ResizeRect(revealImage.gameObject, GameManager.selectedPicture.template.texture);

                    AdMobManager.ADS_RequestBanner();

                    break;
                }
            case ColorMode.Kid:
                {
                    template.sprite = GameManager.selectedPicture.template;

                    revealImage.gameObject.SetActive(false);
                    underBacking.SetActive(false);
                    colorImage.gameObject.SetActive(true);
                    transparentImagesContainer.SetActive(false);
                    colorFieldTwo.gameObject.SetActive(false);
                    templateTwo.SetActive(false);

                    template.gameObject.SetActive(true);
                    containerScrollRect.gameObject.SetActive(true);
                    // Kid mode restarts at red; the ChooseColor call after the switch then
                    // replaces it with the "color" swatch's color.
                    currentColor = Color.red;
                    coloredTexture = null;
                    // A plain white canvas for colorImage, sized like the outline texture.
                    coloredTexture = new Texture2D(template.sprite.texture.width, template.sprite.texture.height, TextureFormat.RGBA32, false);

                    for (int y = 0; y < coloredTexture.height; y++)
                    {
                        for (int x = 0; x < coloredTexture.width; x++)
                        {
                            coloredTexture.SetPixel(x, y, Color.white);
                        }
                    }

                    coloredTexture.Apply();
                    colorImage.GetComponent<Image>().sprite = Sprite.Create(coloredTexture, new Rect(0, 0, coloredTexture.width, coloredTexture.height), Vector2.zero);
                    // In the second design colorImage is tinted fully transparent, so its white
                    // canvas does not show.
                    if (GameManager.projectDesign == GameManager.Design.second)
                    {
                        colorImage.GetComponent<Image>().color = Color.clear;
                    }
                    GameObject.Find("ColorField").GetComponent<Image>().enabled = true;
                    GameObject.Find("ColorField").GetComponent<Mask>().enabled = true;

                    ResizeRect(containerScrollRect.gameObject.transform.FindChild("Scrollable").gameObject, GameManager.selectedPicture.template.texture);
                    // colorImage takes its parent's offsets with the sign flipped.
                    colorImage.GetComponent<RectTransform>().offsetMin = colorImage.transform.parent.GetComponent<RectTransform>().offsetMin * -1;
                    colorImage.GetComponent<RectTransform>().offsetMax = colorImage.transform.parent.GetComponent<RectTransform>().offsetMax * -1;

                    yield return new WaitForEndOfFrame();
                    // Not awaited: CreateParts slices the color map over several frames and makes
                    // the screen visible when it finishes, while Initiate continues below.
                    StartCoroutine(CreateParts());
                    break;
                }
            case ColorMode.Toddler:
                {
                    

                    template.sprite = GameManager.selectedPicture.template;

                    revealImage.gameObject.SetActive(false);
                    underBacking.SetActive(false);
                    colorImage.gameObject.SetActive(false);
                    transparentImagesContainer.SetActive(false);
                    // Toddler uses the second set of objects (colorFieldTwo, templateTwo,
                    // colorImageTwo and backing) and hides the first set.
                    colorFieldTwo.gameObject.SetActive(true);
                    templateTwo.SetActive(true);

                    template.gameObject.SetActive(false);
                    templateTwo.GetComponent<Image>().sprite = GameManager.selectedPicture.template;
                    containerScrollRect.gameObject.SetActive(false);
                    
                    // Starts with size index 2, which is big in the first design, and with the
                    // pencil.
                    ChangeSize(2);
                    ChangeTool(0);

                    previousMousePos = new Vector3(-50, -50, -50);

                    // colorImageTwo's texture becomes the finished picture: white where the color
                    // map has any alpha, clear elsewhere. PixelDraw copies each finished stroke's
                    // region pixels into it.
                    coloredTexture = new Texture2D(template.sprite.texture.width, template.sprite.texture.height, TextureFormat.RGBA32, false);
                    for (int x = 0; x < coloredTexture.width; x++)
                    {
                        for (int y = 0; y < coloredTexture.height; y++)
                        {
                            if (colorMap.GetPixel(x, y).a != 0)
                            {
                                coloredTexture.SetPixel(x, y, Color.white);
                            }
                            else { coloredTexture.SetPixel(x, y, Color.clear); }

                        }
                    }
                    coloredTexture.Apply();
                    colorImageTwo.GetComponent<Image>().sprite = Sprite.Create(coloredTexture, new Rect(0, 0, coloredTexture.width, coloredTexture.height), Vector2.zero);

                    // A second, fully clear texture for backing; the paint bucket fills it when
                    // tapped outside every region.
                    coloredTexture = new Texture2D(template.sprite.texture.width, template.sprite.texture.height, TextureFormat.RGBA32, false);
                    for (int y = 0; y < coloredTexture.height; y++)
                    {
                        for (int x = 0; x < coloredTexture.width; x++)
                        {
                            coloredTexture.SetPixel(x, y, Color.clear);
                        }
                    }
                    coloredTexture.Apply();




                    backing.GetComponent<Image>().sprite = Sprite.Create(coloredTexture, new Rect(0, 0, coloredTexture.width, coloredTexture.height), Vector2.zero);

                    
                    ResizeRect(colorFieldTwo.transform.FindChild("Scrollable").gameObject, GameManager.selectedPicture.template.texture);
                    // backing takes colorImageTwo's parent offsets with the sign flipped, as
                    // colorImage does in Kid mode.
                    backing.GetComponent<RectTransform>().offsetMin = colorImageTwo.transform.parent.GetComponent<RectTransform>().offsetMin * -1;
                    backing.GetComponent<RectTransform>().offsetMax = colorImageTwo.transform.parent.GetComponent<RectTransform>().offsetMax * -1;
                    yield return new WaitForEndOfFrame();

                    // Not awaited either; CreateMasks reveals the screen once every mask exists.
                    StartCoroutine(CreateMasks());

                    break;
                }
        }

        // Drags draw rather than scroll until SwitchMode turns on zoom-and-drag.
        containerScrollRect.enabled = false;
        if (currentMode == ColorMode.Kid || currentMode == ColorMode.Toddler)
        {this.ResizeBottomPanelButtons();
            // chosenColorPreset has to be set before ChooseColor, which first resets the tint of
            // the previous preset's parent.
            chosenColorPreset = GameObject.Find("color").GetComponent<Image>();
            ChooseColor(GameObject.Find("color").GetComponent<Image>());
            if(currentMode == ColorMode.Kid)
            {
                // Pointer positions are later mapped against this rect; in Toddler, colorImageTwo
                // is also given templateTwo's offsets so the two overlap exactly.
                drawAreaRect = template.gameObject.GetComponent<RectTransform>();
            }
            else
            {
                drawAreaRect = templateTwo.gameObject.GetComponent<RectTransform>();
                colorImageTwo.offsetMax = templateTwo.gameObject.GetComponent<RectTransform>().offsetMax;
                colorImageTwo.offsetMin = templateTwo.gameObject.GetComponent<RectTransform>().offsetMin;
            }
            
            
            // Screen-space corners of the draw rect; ColorPart and PixelDraw recompute them on
            // each press because zoom and scrolling move the rect.
            drawAreaMin = Camera.main.WorldToScreenPoint(drawAreaRect.TransformPoint(drawAreaRect.rect.min));
            drawAreaMax = Camera.main.WorldToScreenPoint(drawAreaRect.TransformPoint(drawAreaRect.rect.max));
            drawAreaSize = drawAreaMax - drawAreaMin;
        }

        // Counts entries into a drawing screen; once the count exceeds 4, an interstitial is shown
        // and the count restarts at 0, so starting from 0 every fifth entry shows one.
        AdMobManager.drawModeEnteredCount++;

        if(AdMobManager.drawModeEnteredCount > 4)
        {
            AdMobManager.ADS_ShowInterstitial();
            AdMobManager.drawModeEnteredCount = 0;
        }
    }

    /// <summary>
    /// Kid mode: after SliceLesson, wraps each region texture in a full-size Image under
    /// ColorPartsParent and whitens it, so ColorPart can color a region just by setting
    /// Image.color.
    /// </summary>
    private IEnumerator CreateParts()
    {
        colorParts = new List<GameObject>();
        Resources.UnloadUnusedAssets();

        // Waits for SliceLesson, which fills maskTextures and sets the bar's maximum to twice the
        // region count.
        yield return StartCoroutine(SliceLesson());

        for(int i = 0; i < maskTextures.Length; i ++)
            {

            GameObject lessonPart = new GameObject("lessonPart", typeof(Image));

            lessonPart.transform.SetParent(GameObject.Find("ColorPartsParent").transform);
            lessonPart.transform.localScale = Vector3.one;

            RectTransform lessonRect = lessonPart.GetComponent<RectTransform>();
            // Anchors are stretched to the parent and offsets zeroed, so every part covers the
            // same area and lines up with the outline.
            lessonRect.anchorMax = Vector2.one;
            lessonRect.anchorMin = Vector2.zero;

            lessonRect.localPosition = Vector3.zero;

            lessonRect.offsetMax = Vector2.zero;
            lessonRect.offsetMin = Vector2.zero;

            Image lessonPartImage = lessonPart.GetComponent<Image>();

            Texture2D processedTexture = maskTextures[i];

            // Every pixel with any alpha becomes white in place; since Image.color multiplies the
            // sprite's pixels, the part then shows exactly the tint that ColorPart sets.
            for (int y = 0; y < processedTexture.height; y++)
                {
                    for (int x = 0; x < processedTexture.width; x++)
                    {
                        Color pixel = processedTexture.GetPixel(x, y);
                        if (pixel.a > 0)
                        {
                            processedTexture.SetPixel(x, y, Color.white);
                        }
                    }
                }
            
            

            processedTexture.Apply();
            lessonPartImage.sprite = Sprite.Create(processedTexture, new Rect(0, 0, processedTexture.width, processedTexture.height), Vector2.zero);
            // Second increment per region after SliceLesson's, so the bar ends at its maximum of
            // twice the region count.
            progressBar.IncrementValue();
            
            colorParts.Add(lessonPart);
            // Waits about one frame per part so the progress bar can redraw between them.
            yield return new WaitForSeconds(Time.deltaTime);
        }
        progressBar.Hide();
        GetComponent<CanvasGroup>().alpha = 1;
        GetComponent<CanvasGroup>().interactable = GetComponent<CanvasGroup>().blocksRaycasts = true;
        // The GameManager flag is set only after every part exists.
        GameManager.inThirdScreen = true;
        AdMobManager.ADS_RequestBanner();
    }

    /// <summary>
    /// Loads mask_0, mask_1 and so on from the lesson's masks folder and stops at the first index
    /// that fails to load, so a gap ends the list. Here only ids below 9 get a leading zero: 8
    /// becomes "08", and 9 stays "9".
    /// </summary>
    private UnityEngine.Object[] LoadLessons()
    {
        List<UnityEngine.Object> spriteObjs = new List<UnityEngine.Object>();
        bool loop = true;
        int count = 0;

        string lessonID;
        if (GameManager.selectedPicture.lessonID < 9)
        { lessonID = "0" + GameManager.selectedPicture.lessonID.ToString(); }
        else { lessonID = GameManager.selectedPicture.lessonID.ToString(); }
        while (loop)
        {
            UnityEngine.Object loadObj = Resources.Load(PATH + lessonID + "/masks/mask_" + count.ToString());
            if (loadObj != null)
            {
                spriteObjs.Add(loadObj);
                count++;
            }
            else
            {
                loop = false;
            }
        }
        return spriteObjs.ToArray();
    }

    /// <summary>
    /// Splits colorMap into one texture per frequent color. The first pass counts each exact, fully
    /// opaque color; only colors with more than 500 pixels are kept. The second pass builds, for
    /// each kept color, a texture the size of the map that holds that color where the map matches
    /// and is clear everywhere else.
    /// </summary>
    private IEnumerator SliceLesson()
    {
        
        Dictionary<Color, int> allColors = new Dictionary<Color, int>();
        List<Color> selectedColors = new List<Color>();
        for (int y = 0; y < colorMap.height; y++)
        {
            for (int x = 0; x < colorMap.width; x++)
            {
                Color currentPixel = colorMap.GetPixel(x, y);

                // Only alpha exactly 1 is counted, so partly transparent edge pixels never become
                // a region of their own.
                if (currentPixel.a == 1 && !allColors.ContainsKey(currentPixel))
                {
                    allColors.Add(currentPixel, 1);
                }
                else if (currentPixel.a == 1 && allColors.ContainsKey(currentPixel))
                {
                    allColors[currentPixel] += 1;
                }
            }
        }

        foreach(Color col in allColors.Keys)
        {
            // A color covering 400 pixels is dropped here, so that area gets no part or mask and
            // cannot be colored or drawn into.
            if(allColors[col] > 500)
            {
                selectedColors.Add(col);
            }
        }

        // Resets the bar: one step per region here, and one more per region in CreateParts or
        // CreateMasks.
        progressBar.Value = 0;
        progressBar.MaxValue = selectedColors.Count * 2;
        progressBar.Show(false, false, string.Empty);

        // Texture order follows the dictionary's key order.
        maskTextures = new Texture2D[selectedColors.Count];
        for (int i = 0; i < maskTextures.Length; i++)
        {
            maskTextures[i] = new Texture2D(colorMap.width, colorMap.height, TextureFormat.RGBA32, false);

            for (int y = 0; y < colorMap.height; y++)
            {
                for (int x = 0; x < colorMap.width; x++)
                {
                    Color clr = colorMap.GetPixel(x, y);

                    // A window of ±0.005 on every channel, a little over one 8-bit step either
                    // side, so pixels stored slightly off a region's color still join it.
                    if (clr.r > selectedColors[i].r - 0.005f && clr.r < selectedColors[i].r + 0.005f
                        && clr.g > selectedColors[i].g - 0.005f && clr.g < selectedColors[i].g + 0.005f
                        && clr.b > selectedColors[i].b - 0.005f && clr.b < selectedColors[i].b + 0.005f
                        && clr.a > selectedColors[i].a - 0.005f && clr.a < selectedColors[i].a + 0.005f)
                    {
                        // The region's own selected color is written, not the source pixel;
                        // PixelDraw compares these pixels with the tapped color-map color to find
                        // the region.
                        maskTextures[i].SetPixel(x, y, selectedColors[i]);
                    }
                    else { maskTextures[i].SetPixel(x, y, Color.clear); }
                }

            }
            maskTextures[i].Apply();
            progressBar.IncrementValue();
            // Spreads the slicing over frames, one color per frame, so the bar can update.
            yield return new WaitForSeconds(Time.deltaTime);
        }
    }

    /// <summary>
    /// Toddler mode: for each region texture, instantiates maskPrefab under maskContainer with that
    /// texture as its Image and a new white DRAWCONTENTS child as the surface PixelDraw writes
    /// into. Masks start inactive; PixelDraw shows one only while a stroke runs in its region.
    /// </summary>
    private IEnumerator CreateMasks()
    {
        masks = new List<GameObject>();


        yield return StartCoroutine(SliceLesson());

        yield return null;
        for (int i = 0; i < maskTextures.Length; i++)
        {

            GameObject mask = Instantiate(maskPrefab);

            RectTransform maskRectTransform =mask.GetComponent<RectTransform>();

            Texture2D processedTexture = maskTextures[i];

            mask.GetComponent<Image>().sprite = Sprite.Create(processedTexture, new Rect(0, 0, processedTexture.width, processedTexture.height), Vector2.zero);
            mask.transform.SetParent(maskContainer, false);

            // Sized to the original reveal image first, then offsets zeroed so it stretches over
            // its parent.
            maskRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, this.initialRevealImageSize.x);
            maskRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, this.initialRevealImageSize.y);
            maskRectTransform.offsetMax = Vector2.zero;
            maskRectTransform.offsetMin = Vector2.zero;

            // Each mask gets its own white texture the size of the outline, so a stroke in one
            // region never touches another region's surface.
            coloredTexture = new Texture2D(template.sprite.texture.width, template.sprite.texture.height, TextureFormat.RGBA32, false);

            for (int y = 0; y < coloredTexture.height; y++)
            {
                for (int x = 0; x < coloredTexture.width; x++)
                {
                    coloredTexture.SetPixel(x, y, Color.white);
                }
            }
            coloredTexture.Apply();
            // The prefab's DRAWCONTENTS child is replaced by one stretched to the mask with unit
            // scale; a localScale z of 1 marks it as not drawn on, and PixelDraw sets 2 once it
            // is.
            Destroy(mask.transform.FindChild(DRAWCONTENTS).gameObject);

            GameObject drawContents = new GameObject();
            drawContents.name = DRAWCONTENTS;
            drawContents.transform.SetParent(mask.transform);
            drawContents.AddComponent<RectTransform>().anchorMax = Vector2.one;
            drawContents.GetComponent<RectTransform>().anchorMin = Vector2.zero;
            drawContents.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            drawContents.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            drawContents.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            drawContents.GetComponent<RectTransform>().localScale = Vector3.one;

            drawContents.AddComponent<Image>().sprite = Sprite.Create(coloredTexture, new Rect(0, 0, coloredTexture.width, coloredTexture.height), Vector2.zero);
            masks.Add(mask);
            mask.SetActive(false);
            Resources.UnloadUnusedAssets();
            progressBar.IncrementValue();
            yield return new WaitForSeconds(Time.deltaTime);

        }
        progressBar.Hide();
        GetComponent<CanvasGroup>().alpha = 1;
        GetComponent<CanvasGroup>().interactable = GetComponent<CanvasGroup>().blocksRaycasts = true;
        GameManager.inThirdScreen = true;
        AdMobManager.ADS_RequestBanner();
    }

    /// <summary>
    /// With disableAll true, hides every object in onScreenshotDisableObjects, as CaptureScreenshot
    /// does before rendering. With false, shows them again, shows only the current mode's group and
    /// sizes its square buttons.
    /// </summary>
    private void SetAvailableButtons(bool disableAll = false)
    {
        if (disableAll)
        {
            foreach (GameObject button in onScreenshotDisableObjects)
            {
                button.SetActive(false);
            }
        }
        else
        {
            foreach (GameObject button in onScreenshotDisableObjects)
            {
                button.SetActive(true);
            }
            // Button side is a tenth of the screen width, for example 108 pixels on a screen 1080
            // pixels wide.
            int height = (int)(Screen.width*0.1f);
            switch (currentMode)
            {
                case ColorMode.Baby:
                    {
                        foreach (GameObject obj in toddlerModeObjects)
                        {
                            obj.SetActive(false);
                        }
                        foreach (GameObject obj in kidModeObjects)
                        {
                            obj.SetActive(false);
                        }
                        foreach (GameObject obj in babyModeObjects)
                        {
                            obj.SetActive(true);
                            if (obj.GetComponent<LayoutElement>() != null)
                            {
                                obj.GetComponent<LayoutElement>().preferredHeight = height;
                                obj.GetComponent<LayoutElement>().preferredWidth = height;
                            }
                        }
                        // Previous is hidden on the first lesson of allLessons; GameObject.Find
                        // returns only active objects, so a button already hidden is skipped by
                        // the null check.
                        if (GameManager.selectedPicture.lessonID == GameManager.allLessons[0].lessonID)
                        {
                            if (GameObject.Find("Previous") != null)
                            {
                                GameObject.Find("Previous").SetActive(false);
                            }
                        }
                        // Next is hidden on the last lesson, or when the selected id is at or past
                        // the id of the last unlocked lesson.
                        if (GameManager.selectedPicture.lessonID == GameManager.allLessons[GameManager.allLessons.Count() - 1].lessonID
                            || GameManager.selectedPicture.lessonID >= GameManager.allLessons[GameManager.lastUnlockedLesson].lessonID)
                        {
                            if (GameObject.Find("Next") != null)
                            {
                                GameObject.Find("Next").SetActive(false);
                            }
                        }
                        break;
                    }
                case ColorMode.Kid:
                    {
                        foreach (GameObject obj in toddlerModeObjects)
                        {
                            obj.SetActive(false);
                        }
                        foreach (GameObject obj in babyModeObjects)
                        {
                            obj.SetActive(false);
                        }
                        foreach (GameObject obj in kidModeObjects)
                        {
                            obj.SetActive(true);
                            if (obj.GetComponent<LayoutElement>() != null)
                            {
                                obj.GetComponent<LayoutElement>().preferredHeight = height;
                                obj.GetComponent<LayoutElement>().preferredWidth = height;

                            }
                        }
                        break;
                    }
                case ColorMode.Toddler:
                    {
                        foreach (GameObject obj in kidModeObjects)
                        {
                            obj.SetActive(false);
                        }
                        foreach (GameObject obj in babyModeObjects)
                        {
                            obj.SetActive(false);
                        }
                        foreach (GameObject obj in toddlerModeObjects)
                        {
                            obj.SetActive(true);
                            if (obj.GetComponent<LayoutElement>() != null)
                            {
                                obj.GetComponent<LayoutElement>().preferredHeight = height;
                                obj.GetComponent<LayoutElement>().preferredWidth = height;
                            }
                        }
                        break;
                    }
            }

            ResizeDropdownsAndScrollItems();
        }
    }

    /// <summary>
    /// Gives every LayoutElement under each container a minimum size equal to the rect of that
    /// container's grandparent.
    /// </summary>
    public void ResizeDropdownsAndScrollItems()
    {
        foreach(GameObject container in this.objectsToResizeContainers)
        {
            LayoutElement[] elements = container.GetComponentsInChildren<LayoutElement>();
            foreach(LayoutElement el in elements)
            {
                el.minWidth = container.transform.parent.parent.GetComponent<RectTransform>().rect.width;
                el.minHeight = container.transform.parent.parent.GetComponent<RectTransform>().rect.height;
            }
        }
    }

    private void ResizeBottomPanelButtons()
    {
        // Includes inactive children; each button's preferred width is a fifth of the panel, for
        // example 200 on a panel 1000 wide.
        LayoutElement[] elements = GameObject.Find("bottom panel").GetComponentsInChildren<LayoutElement>(true);
        RectTransform panelRect = GameObject.Find("bottom panel").GetComponent<RectTransform>();
        foreach(LayoutElement element in elements)
        {
            element.preferredWidth = panelRect.rect.width * 0.2f; 
        }
    }

    /// <summary>
    /// Fits target to the texture's aspect ratio, using targetTexture when given and otherwise
    /// target's own sprite texture; square textures leave target unchanged.
    /// </summary>
    private void ResizeRect(GameObject target, Texture2D targetTexture = null)
    {
        Texture2D texture = null;
        if (targetTexture == null)
        {
            texture = target.GetComponent<Image>().sprite.texture;
        }
        else { texture = targetTexture; }
        if(texture == null)
        {
            return;
        }

        // Landscape: width is 90% of the original and height follows the ratio. With an original
        // of 1000x800 and a 2048x1024 texture, width becomes 900 and height 900*1024/2048 = 450.
        if (texture.width > texture.height)
        {
            Debug.Log("width > height");
            float aspectRatio = (float)texture.height / (float)texture.width;
            RectTransform sizeReference = target.gameObject.GetComponent<RectTransform>();
            sizeReference.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, initialRevealImageSize.x * 0.9f);
            sizeReference.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, initialRevealImageSize.y);
            Debug.Log(aspectRatio);
            sizeReference.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, sizeReference.rect.size.x * texture.height / texture.width);
        }
        else if (texture.width < texture.height)
        {
            // Portrait: with the same 1000x800 original and a 1024x2048 texture, aspectRatio is
            // 0.5; width goes from 1000 to 500, and height from 720 to 500/0.5 = 1000.
            Debug.Log("width < height");
            float aspectRatio = (float)texture.width / (float)texture.height;
            RectTransform sizeReference = target.gameObject.GetComponent<RectTransform>();
            sizeReference.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, initialRevealImageSize.x);
            sizeReference.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, initialRevealImageSize.y * 0.9f);
            sizeReference.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, sizeReference.rect.size.x * aspectRatio);
            sizeReference.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, sizeReference.rect.size.x / aspectRatio);
        }
    }

    //RELEASE BUTTON
    public void StartRelease()
    {
        // The teardown runs over several frames, while the banner is hidden and the canvas resized
        // at once.
        StartCoroutine(Release());
        AdMobManager.ADS_HideBanner();
        GameObject.Find("Canvas").GetComponent<AdMobManager>().Resize(false);

    }

    /// <summary>
    /// Tears the screen down: waits for Clear, destroys masks and parts, leaves zoom mode without a
    /// tooltip, resets Scrollable, hides every mode's objects, unloads the lesson's textures and
    /// returns to the main scene.
    /// </summary>
    private IEnumerator Release()
    {
        yield return new WaitForEndOfFrame();
        progressBar.Show(true, true, string.Empty);
        yield return new WaitForSeconds(0.5f);

        yield return StartCoroutine(Clear());
        ClearMasks();
        ClearParts();
        if (ZoomAndDrag)
        {
            SwitchMode(true);
        }

        // Undoes any zoom scale and offsets left by Zoom or scrolling, so the next lesson starts
        // unscaled.
        GameObject.Find("Scrollable").GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        GameObject.Find("Scrollable").GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
        GameObject.Find("Scrollable").GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        colorImage.gameObject.SetActive(false);
        transparentImagesContainer.SetActive(false);
        colorFieldTwo.gameObject.SetActive(false);
        templateTwo.SetActive(false);
        revealImage.gameObject.SetActive(false);
        underBacking.SetActive(false);
        template.gameObject.SetActive(false);

        // Unloads the textures behind the selected picture's sprites, including those Initiate
        // loaded from Resources, before UnloadUnusedAssets sweeps the rest.
        if (GameManager.selectedPicture.previewSprite != null)
        {
            Resources.UnloadAsset(GameManager.selectedPicture.previewSprite.texture);
        }
        if (GameManager.selectedPicture.template != null)
        {
            Resources.UnloadAsset(GameManager.selectedPicture.template.texture);
        }
        if (GameManager.selectedPicture.ColorBabySprite != null)
        {
            Resources.UnloadAsset(GameManager.selectedPicture.ColorBabySprite.texture);
        }
        if(GameManager.selectedPicture.ColorMapSprite != null)
        {
            Resources.UnloadAsset(GameManager.selectedPicture.ColorMapSprite.texture);
        }
        
        Resources.UnloadUnusedAssets();
        yield return new WaitForEndOfFrame();

        progressBar.Hide();

        

        BackToMainScene();
    }


    //******************************** UPDATE *************************************
    private void Update()
    {
        

        // Input is ignored while the progress bar is up, that is during loading, clearing and
        // release.
        if(progressBar.isOn)
        {
            return;
        }
        // applyTimer counts frames since the last upload; see applyRate for the threshold.
        applyTimer++;
        if(textureChanged)
        {
            if(applyTimer >= applyRate * Time.deltaTime)
            {
                // Uploads the CPU-side pixel edits to the GPU in one call, instead of once per
                // brush stamp.
                this.drawSprite.texture.Apply();
                textureChanged = false;
                applyTimer = 0;
            }
        }

        // A press anywhere outside the dropdowns closes them all.
        if (Input.GetMouseButtonDown(0))
        {
            if (!pointerOverDropdowns)
            {
                DropdownButtonOnClick(null);
            }
        }

        // Order of priority: color picking, then zoom-and-drag, then the current mode's drawing
        // method.
        if (pickColor)
        {
            PickColor();
            GameObject.Find("currentColor").GetComponent<Image>().color = currentColor;
        }
        else if (ZoomAndDrag)
        {
            Zoom();
        }
        else if (!pointerOverDropdowns)
        {
            switch (currentMode)
            {
                case ColorMode.Baby:
                    {
                        PixelHide();
                        break;
                    }
                case ColorMode.Kid:
                    {
                        ColorPart();
                        break;
                    }
                case ColorMode.Toddler:
                    {
                        PixelDraw();
                        break;
                    }
            }
        }

        // Escape, which is also the Android back key, goes straight back to the main scene.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BackToMainScene();
        }
    }

    /// <summary>
    /// With a null sender, or when the pointer is not over a dropdown, closes every dropdown, the
    /// slider and the share buttons; otherwise toggles the panel matching the sender's name.
    /// </summary>
    public void DropdownButtonOnClick(GameObject sender)
    {
        if(sender == null || !pointerOverDropdowns)
        {
            toolDropDown.SetActive(false);
            widthDropdown.SetActive(false);
            widthSlider.gameObject.SetActive(false);
            shareButtonsContainer.SetActive(false);
            return;
        }

        if (sender.name == "tool")
        {
            if (!toolDropDown.activeInHierarchy)
            {
                toolDropDown.SetActive(true);
            }
            else  
            {
                toolDropDown.SetActive(false);
            }
        }
        else if (sender.name == "width")
        {
            if (!widthDropdown.activeInHierarchy)
            {
                widthDropdown.SetActive(true);
            }
            else
            {
                widthDropdown.SetActive(false);
            }
        }
        else if(sender.name == "shareButtonDropdowns")
        {
            if(shareButtonsContainer.activeInHierarchy)
            {
                shareButtonsContainer.SetActive(false);
            }
            else { shareButtonsContainer.SetActive(true); }
        }
    }

    /// <summary>
    /// Indices 0, 1 and 2 select pencil, eraser and paint bucket, and the same index picks the tool
    /// button's sprite from tools.
    /// </summary>
    public void ChangeTool(int choice)
    {
        switch (choice)
        {
            case 0:
                {
                    toolType = ToolType.pencil;
                    break;
                }
            case 1:
                {
                    toolType = ToolType.eraser;
                    break;
                }
            case 2:
                {
                    toolType = ToolType.paintBucket;
                    break;
                }
        }
        GameObject.Find("tool").GetComponent<Image>().sprite = tools[choice];
        // Clearing the flag lets Update resume drawing.
        pointerOverDropdowns = false;
        toolDropDown.SetActive(false);
    }

    /// <summary>
    /// Keeps pointerOverDropdowns true while the slider is open, so dragging it does not draw.
    /// </summary>
    public void ShowSlider()
    {
        if (!widthSlider.gameObject.activeInHierarchy)
        {
            widthSlider.gameObject.SetActive(true);
            pointerOverDropdowns = true;
        }
        else
        {
            widthSlider.gameObject.SetActive(false);
            pointerOverDropdowns = false;
        }
    }

    /// <summary>
    /// First design: choice 0 to 3 selects small to extraBig, sets the width button's sprite and
    /// closes the dropdown. Second design ignores choice and truncates the slider value, so 2.7
    /// gives big; values outside 0 to 3 keep the previous size.
    /// </summary>
    public void ChangeSize(int choice)
    {


        if (GameManager.projectDesign == GameManager.Design.first)
        {
            switch (choice)
            {
                case 0:
                    {
                        toolSize = ToolSize.small;
                        break;
                    }
                case 1:
                    {
                        toolSize = ToolSize.medium;
                        break;
                    }
                case 2:
                    {
                        toolSize = ToolSize.big;
                        break;
                    }
                case 3:
                    {
                        toolSize = ToolSize.extraBig;
                        break;
                    }
            }
        GameObject.Find("width").GetComponent<Image>().sprite = sizes[choice];
        this.pointerOverDropdowns = false;
        widthDropdown.SetActive(false);
        }
        else if(GameManager.projectDesign == GameManager.Design.second)
        {
            switch((int)widthSlider.value)
            {
                case 0:
                    {
                        toolSize = ToolSize.small;
                        break;
                    }
                case 1:
                    {
                        toolSize = ToolSize.medium;
                        break;
                    }
                case 2:
                    {
                        toolSize = ToolSize.big;
                        break;
                    }
                case 3:
                    {
                        toolSize = ToolSize.extraBig;
                        break;
                    }
            }
        }
    }


    /// <summary>
    /// Pinch zoom for Kid and Toddler. While two or more touches are down, the scroll rect is
    /// disabled, and each frame in which the finger gap grows or shrinks by more than 20 pixels
    /// moves scale by 0.1, clamped to 0.5–3; for example 2.95 plus 0.1 clamps to 3.
    /// </summary>
    public void Zoom()
    {
        if (currentMode == ColorMode.Baby)
        {
            return;
        }
        Touch[] touches = Input.touches;
        if (touches.Length >= 2)
        {
            containerScrollRect.enabled = false;
            currentDistance = Vector2.Distance(touches[0].position, touches[1].position);
            if (currentDistance > previousDistance && currentDistance - previousDistance > 20)
            {
                scale += scaleFactor;
            }
            else if (currentDistance < previousDistance && previousDistance - currentDistance > 20)
            {
                scale -= scaleFactor;
            }
            scale = Mathf.Max(scale, 0.5f);
            scale = Mathf.Min(scale, 3);
            GameObject.Find("Scrollable").GetComponent<RectTransform>().localScale = new Vector3(scale, scale, 1);
            
            if(currentMode == ColorMode.Kid)
            {
                drawAreaRect = template.GetComponent<RectTransform>();
            }
            else if(currentMode == ColorMode.Toddler)
            {
                drawAreaRect = templateTwo.gameObject.GetComponent<RectTransform>();
            }
            
            // previousDistance survives between pinches, so the first frame of a new pinch is
            // compared with where the last one ended.
            previousDistance = currentDistance;
        }
        else
        {
            // With fewer than two touches, one-finger drags pan through the scroll rect again.
            containerScrollRect.enabled = true;
        }
    }

    /// <summary>
    /// Toggles ZoomAndDrag, enables the current mode's scroll rect in zoom mode and disables it in
    /// draw mode, swaps the switchMode icon (modes[0] for drawing, modes[1] for zoom) and shows a
    /// three-second localized tooltip unless noTooltip is true.
    /// </summary>
    public void SwitchMode(bool noTooltip = false)
    {
        if(ZoomAndDrag)
        {
            if(currentMode == ColorMode.Kid)
            {
                containerScrollRect.enabled = false;
            }
            else if(currentMode == ColorMode.Toddler)
            {
                GameObject.Find("ColorFieldTwo").GetComponent<ScrollRect>().enabled = false;
            }
            GameObject.Find("switchMode").GetComponent<Image>().sprite = modes[0];
            ZoomAndDrag = false;
            if (!noTooltip)
            {
                gameManager.ShowTooltip(LanguageManager.Instance.GetTextValue("UCB2.DrawMode"), 3);
            }
        }
        else
        {
            if (currentMode == ColorMode.Kid)
            {
                containerScrollRect.enabled = true;
            }
            else if (currentMode == ColorMode.Toddler)
            {
                GameObject.Find("ColorFieldTwo").GetComponent<ScrollRect>().enabled = true;
            }
            GameObject.Find("switchMode").GetComponent<Image>().sprite = modes[1];
            ZoomAndDrag = true;
            if (!noTooltip)
            {
                gameManager.ShowTooltip(LanguageManager.Instance.GetTextValue("UCB2.ZoomAndDragMode"), 3);
            }
        }
    }


    /// <summary>
    /// Baby mode rubbing: while pressed, turns the pointer into a texture pixel and writes clear
    /// brush stamps into the cover texture, walking one pixel at a time between frames so fast
    /// moves leave no gaps.
    /// </summary>
    private void PixelHide()
    {
        // Releasing ends the stroke, so the next press starts fresh instead of joining the old
        // position.
        if(Input.GetMouseButtonUp(0))
        {
            if(previousMousePos.x != -50)
            {
                previousMousePos = new Vector3(-50, -50, -50);
            }
        }

        if (Input.GetMouseButtonDown(0))
        {
            // The corners are refreshed on every press because zoom and scrolling may have moved
            // the template.
            drawAreaRect = template.gameObject.GetComponent<RectTransform>();

            drawAreaMin = Camera.main.WorldToScreenPoint(drawAreaRect.TransformPoint(drawAreaRect.rect.min));
            drawAreaMax = Camera.main.WorldToScreenPoint(drawAreaRect.TransformPoint(drawAreaRect.rect.max));
            drawAreaSize = drawAreaMax - drawAreaMin;
        }
        if (Input.GetMouseButton(0))
        {
            
            coordX = Input.mousePosition.x - drawAreaMin.x;
            coordY = Input.mousePosition.y - drawAreaMin.y;
            // 1/(size/coord) equals coord/size: with the area's corner at (100,200), size
            // (800,600) and the pointer at (500,500), both fractions are 0.5, which on a 2048x1536
            // texture gives pixel (1024,768).
            Xpart = 1 / (drawAreaSize.x / coordX);
            Ypart = 1 / (drawAreaSize.y / coordY);
            // Pointer outside the area: nothing is drawn this frame.
            if (Xpart < 0 || Xpart > 1 || Ypart < 0 || Ypart > 1)
            {
                return;
            }
            posX = (int)(template.sprite.texture.width * Xpart);
            posY = (int)(template.sprite.texture.height * Ypart);
            currentMousePos = new Vector2(posX, posY);
            // The brush is set up only on the first pressed frame of a stroke, and only when the
            // pixel lies strictly inside the texture.
            if (posX > 0 && posY > 0 && posX < template.sprite.texture.width && posY < template.sprite.texture.height && previousMousePos.x == -50)
            {
                    
                    switch (toolSize)
                    {
                        case ToolSize.small:
                            {
                                squareFigureOffset = 2;
                                longFigureOffset = 3;
                                    squareSide = 5;

                                longFigureShortSide = 1;
                                longFigureLongSide = 7;

                                colorArraySize = 5 * 5;
                                break;
                            }
                        case ToolSize.medium:
                            {
                                squareFigureOffset = 4;
                                longFigureOffset = 5;
                                    squareSide = (4*2)+1;

                                longFigureShortSide = 1;
                                    longFigureLongSide= (5*2)+1;

                                    colorArraySize = 9 * 9;
                                break;
                            }
                        case ToolSize.big:
                            {
                                squareFigureOffset = 7;
                                longFigureOffset = 9;
                                    squareSide = 7*2;

                                longFigureShortSide = 5;
                                    longFigureLongSide= (8*2)+1;
                                    colorArraySize = 14 * 14;
                                break;
                            }
                        case ToolSize.extraBig:
                            {
                                squareFigureOffset = 11;
                                longFigureOffset = 13;
                                    squareSide = (11*2);

                                longFigureShortSide = 10;
                                    longFigureLongSide= (13*2);
                                    colorArraySize = squareSide * squareSide;
                                break;
                            }
                    }
                        // Clear pixels remove the cover where they are stamped.
                        colorArray = new Color[colorArraySize];
                    for (int i = 0; i < colorArray.Length; i++)
                    {
                        colorArray[i] = Color.clear;
                    }
                    processedColor = colorMap.GetPixel(posX, posY);
                    drawSprite = underBacking.GetComponent<Image>().sprite;

            }
            // A stroke is running and the pointer moved: previousMousePos walks toward the new
            // position one pixel per step, stamping only the square, so a 30-pixel move makes 30
            // stamps.
            if (previousMousePos.x != -50 && currentMousePos != previousMousePos)
            {
                while (previousMousePos != currentMousePos)
                {
                    // If a stamp would leave the texture, the rest of the segment is dropped and
                    // the stroke jumps to the current position.
                    if (BrushCrossesEdge(previousMousePos))
                    {
                        previousMousePos = currentMousePos;
                        return;
                    }
                    tempX = (int)previousMousePos.x;
                    tempY = (int)previousMousePos.y;


                    drawSprite.texture.SetPixels(tempX - squareFigureOffset , tempY - squareFigureOffset , squareSide, squareSide, colorArray);

                    previousMousePos = Vector2.MoveTowards(previousMousePos, currentMousePos, 1);
                    textureChanged = true;  
                }
            }
            else
            {
                // First frame of a stroke, or no movement: one stamp at the current position, the
                // square plus the cross.
                if (BrushCrossesEdge(currentMousePos))
                {
                    previousMousePos = currentMousePos;
                    return;
                }
                tempX = (int)currentMousePos.x;
                tempY = (int)currentMousePos.y;


                drawSprite.texture.SetPixels(tempX - squareFigureOffset , tempY - squareFigureOffset , squareSide, squareSide, colorArray);

                // Cross placement per size: big uses bars 5 thick starting 3 left of the centre,
                // extraBig uses bars 10 thick starting 5 left, and small and medium use 1-pixel
                // bars on the centre lines.
                if (toolSize == ToolSize.big)
                {
                    drawSprite.texture.SetPixels(tempX - 3, tempY - longFigureOffset, longFigureShortSide, longFigureLongSide, colorArray);
                    drawSprite.texture.SetPixels(tempX - longFigureOffset, tempY - 3, longFigureLongSide, longFigureShortSide, colorArray);
                }
                else if(toolSize == ToolSize.extraBig)
                {
                    drawSprite.texture.SetPixels(tempX - 5, tempY - longFigureOffset, longFigureShortSide, longFigureLongSide, colorArray);
                    drawSprite.texture.SetPixels(tempX - longFigureOffset, tempY - 5, longFigureLongSide, longFigureShortSide, colorArray);
                }
                else
                {
                    drawSprite.texture.SetPixels(tempX, tempY - longFigureOffset, longFigureShortSide, longFigureLongSide, colorArray);
                    drawSprite.texture.SetPixels(tempX - longFigureOffset, tempY, longFigureLongSide, longFigureShortSide, colorArray);
                }
                textureChanged = true;
            }

            // Becomes the start of the next frame's segment.
            previousMousePos = currentMousePos;
        }
    }

    

    /// <summary>
    /// Kid mode: on a press inside the template, reads the color map under the pointer and tints
    /// every part whose texture has alpha at that pixel with currentColor. White, black and partly
    /// transparent map pixels do nothing.
    /// </summary>
    private void ColorPart()
    {
        if (Input.GetMouseButtonDown(0))
        {

            drawAreaMin = Camera.main.WorldToScreenPoint(drawAreaRect.TransformPoint(drawAreaRect.rect.min));
            drawAreaMax = Camera.main.WorldToScreenPoint(drawAreaRect.TransformPoint(drawAreaRect.rect.max));
            drawAreaSize = drawAreaMax - drawAreaMin;

            coordX = Input.mousePosition.x - drawAreaMin.x;
            coordY = Input.mousePosition.y - drawAreaMin.y;
            Xpart = 1 / (drawAreaSize.x / coordX);
            Ypart = 1 / (drawAreaSize.y / coordY);
            if (Xpart < 0 || Xpart > 1 || Ypart < 0 || Ypart > 1)
            {
                return;
            }
            posX = (int)(template.sprite.texture.width * Xpart);
            posY = (int)(template.sprite.texture.height * Ypart);

            // The strict comparisons exclude row and column 0 as well as the far edges, as in the
            // other mapping code.
            if (posX > 0 && posY > 0 && posX < template.sprite.texture.width && posY < template.sprite.texture.height)
            {
                processedColor = colorMap.GetPixel(posX, posY);
                if(processedColor == Color.white || processedColor == Color.black || processedColor.a < 1)
                {
                    return;
                }
                foreach (GameObject colorPart in colorParts)
                {
                    if (colorPart.GetComponent<Image>().sprite.texture.GetPixel(posX, posY).a > 0)
                    {

                        colorPart.GetComponent<Image>().color = currentColor;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Limits camera drawing to the normalized rect r while the scene keeps its full-screen
    /// placement: the viewport becomes r and the projection is rescaled so the sub-area maps back
    /// onto its own place.
    /// </summary>
    private void SetScissorRect(Camera cam, Rect r)
    {

        #region Keep r in bounds
        // Clamps r into 0–1: (-0.2, 0.1, 0.5, 0.5) becomes (0, 0.1, 0.3, 0.5), because the width
        // loses the overhang and the right and top edges are cut at 1.
        if (r.x < 0)
        {

            r.width += r.x;

            r.x = 0;

        }



        if (r.y < 0)
        {

            r.height += r.y;

            r.y = 0;

        }



        r.width = Mathf.Min(1 - r.x, r.width);

        r.height = Mathf.Min(1 - r.y, r.height);
        #endregion

        // The unclipped projection is captured with the viewport reset to the whole screen, so the
        // correction builds on the full view.
        cam.rect = new Rect(0, 0, 1, 1);
        cam.ResetProjectionMatrix();
        Matrix4x4 pre = cam.projectionMatrix;
        cam.rect = r;
        // A point at device x = p on the full screen has to land at (p + 1 - 2·r.x)/r.width - 1
        // inside the new viewport; S supplies p/width + 1/width - 1, and T subtracts 2·r.x/width.
        // The same holds for y.
        Matrix4x4 S = Matrix4x4.TRS(new Vector3((1 / r.width) - 1, (1 / r.height) - 1, 0), Quaternion.identity, new Vector3(1 / r.width, 1 / r.height, 1));
        Matrix4x4 T = Matrix4x4.TRS(new Vector3(-r.x * 2 / r.width, -r.y * 2 / r.height, 0), Quaternion.identity, Vector3.one);
        cam.projectionMatrix = T * S * pre;
    }

    private Rect CalculateCameraview(RectTransform origin)
    {
        // 1/(Screen.width/x) equals x/Screen.width, so a left edge at 250 on a screen 1000 pixels
        // wide gives 0.25; the two corners used are the rect's position and its (xMax, yMax).
        float x = 1f / (Screen.width / Camera.main.WorldToScreenPoint(origin.TransformPoint(origin.rect.position)).x);
        float y = 1f / (Screen.height / Camera.main.WorldToScreenPoint(origin.TransformPoint(origin.rect.position)).y);

        float x2 = 1f / (Screen.width / Camera.main.WorldToScreenPoint(origin.TransformPoint(new Vector2(origin.rect.xMax, origin.rect.yMax))).x);
        float y2 = 1f / (Screen.height / Camera.main.WorldToScreenPoint(origin.TransformPoint(new Vector2(origin.rect.xMax, origin.rect.yMax))).y);

        return new Rect(x, y, x2 - x, y2 - y);
    }

    private Vector2 CalculateMousePos(Vector2 drawAreaMin, Vector2 drawAreaSize)
    {
        // Maps the pointer through the drawAreaMin and drawAreaSize fields onto the outline
        // texture; a pointer outside the area yields (0,0), which PixelDraw treats as no hit.
        coordX = Input.mousePosition.x - this.drawAreaMin.x;
        coordY = Input.mousePosition.y - this.drawAreaMin.y;
        Xpart = 1 / (this.drawAreaSize.x / coordX);
        Ypart = 1 / (this.drawAreaSize.y / coordY);
        if (Xpart < 0 || Xpart > 1 || Ypart < 0 || Ypart > 1)
        {
            return new Vector2();
        }
        posX = (int)(template.sprite.texture.width * Xpart);
        posY = (int)(template.sprite.texture.height * Ypart);
        return new Vector2(posX, posY);
    }

    /// <summary>
    /// True when a brush centred at position would reach past the edge of the texture being drawn on.
    /// </summary>
    private bool BrushCrossesEdge(Vector3 position)
    {
        // Tests longFigureOffset, which is larger than squareFigureOffset in every size; with
        // small (offset 3), a centre at x = 2 fails because 2 - 3 < 0.
        return position.x - longFigureOffset < 0 || position.x + longFigureOffset >= drawSprite.texture.width || position.y - longFigureOffset < 0 || position.y + longFigureOffset >= drawSprite.texture.height;
    }

    /// <summary>
    /// Toddler mode drawing. A press inside a region shows that region's mask and stamps brush
    /// blocks into its DRAWCONTENTS texture while the pointer is held; on release the region's
    /// pixels are copied into colorImageTwo and the mask is hidden again. The paint bucket runs the
    /// whole cycle on the press frame.
    /// </summary>
    private void PixelDraw()
    {
        // End of stroke: every pixel whose color-map color lies within 0.005 of processedColor is
        // copied from the drawn texture into colorImageTwo, so paint outside the region's shape is
        // not kept.
        if (Input.GetMouseButtonUp(0))
        {
            if(previousMousePos.x != -50)
            {
                previousMousePos = new Vector3(-50, -50, -50);
                for (int y = 0; y < colorMap.height; y++)
                {
                    for (int x = 0; x < colorMap.width; x++)
                    {
                        Color pixelColor = colorMap.GetPixel(x,y);

                        if (pixelColor.r > processedColor.r - 0.005f && pixelColor.r < processedColor.r + 0.005f
                            && pixelColor.g > processedColor.g - 0.005f && pixelColor.g < processedColor.g + 0.005f
                            && pixelColor.b > processedColor.b - 0.005f && pixelColor.b < processedColor.b + 0.005f
                            && pixelColor.a > processedColor.a - 0.005f && pixelColor.a < processedColor.a + 0.005f
                            && !drawingOnBackground)
                        {
                            colorImageTwo.GetComponent<Image>().sprite.texture.SetPixel(x, y, drawSprite.texture.GetPixel(x,y));
                        }
                    }
                }
                colorImageTwo.GetComponent<Image>().sprite.texture.Apply();
                // A localScale z of 2 marks this surface as drawn on; Clear whitens only surfaces
                // carrying that mark and then resets z to 1.
                if (currentMask != null && currentMask.FindChild(DRAWCONTENTS) != null)
                {
                    currentMask.FindChild(DRAWCONTENTS).GetComponent<RectTransform>().localScale = new Vector3(1, 1, 2);
                    currentMask.gameObject.SetActive(false);
                }
            }
        }
        if (Input.GetMouseButtonDown(0))
        {
            drawAreaRect = templateTwo.GetComponent<RectTransform>();
            drawAreaMin = Camera.main.WorldToScreenPoint(drawAreaRect.TransformPoint(drawAreaRect.rect.min));
            drawAreaMax = Camera.main.WorldToScreenPoint(drawAreaRect.TransformPoint(drawAreaRect.rect.max));
            drawAreaSize = drawAreaMax - drawAreaMin;
        }
        if (Input.GetMouseButton(0))
        {
            currentMousePos = CalculateMousePos(drawAreaMin, drawAreaSize);
            posX = (int)currentMousePos.x;
            posY = (int)currentMousePos.y;
            // (0,0) from CalculateMousePos means the pointer is outside the area.
            if (currentMousePos == Vector3.zero)
            {
                return;
            }
            // The bucket acts on the press frame only; holding the pointer does nothing further.
            if (toolType == ToolType.paintBucket && !Input.GetMouseButtonDown(0))
            {
                return;
            }
            // First pressed frame of a stroke: set the brush size, find the target and fill
            // colorArray.
            if (posX > 0 && posY > 0 && posX < template.sprite.texture.width && posY < template.sprite.texture.height && previousMousePos.x == -50)
            {

                    switch (toolSize)
                    {
                        case ToolSize.small:
                            {
                                squareFigureOffset = 2;
                                longFigureOffset = 3;
                                squareSide = 5;

                                longFigureShortSide = 1;
                                longFigureLongSide = 7;

                                colorArraySize = 5 * 5;
                                break;
                            }
                        case ToolSize.medium:
                            {
                                squareFigureOffset = 4;
                                longFigureOffset = 5;
                                squareSide = (4 * 2) + 1;

                                longFigureShortSide = 1;
                                longFigureLongSide = (5 * 2) + 1;

                                colorArraySize = 9 * 9;
                                break;
                            }
                        case ToolSize.big:
                            {
                                squareFigureOffset = 7;
                                longFigureOffset = 9;
                                squareSide = 7 * 2;

                                longFigureShortSide = 5;
                                longFigureLongSide = (8 * 2) + 1;
                                colorArraySize = 14 * 14;
                                break;
                            }
                        case ToolSize.extraBig:
                            {
                                squareFigureOffset = 11;
                                longFigureOffset = 13;
                                squareSide = (11 * 2);

                                longFigureShortSide = 10;
                                longFigureLongSide = (13 * 2);
                                colorArraySize = squareSide * squareSide;
                                break;
                            }
                    }
                    


                    // A fully transparent map pixel lies outside every region, so the target
                    // becomes colorImageTwo's sprite.
                    processedColor = colorMap.GetPixel(posX, posY);
                    if(processedColor.a == 0)
                    {
                        drawingOnBackground = true;
                        drawSprite = colorImageTwo.GetComponent<Image>().sprite;
                    }
                    else
                    {
                        // Otherwise the first mask whose own pixel at this point equals the map
                        // color is taken as the region; it is shown and its DRAWCONTENTS sprite
                        // becomes the target.
                        foreach (GameObject mask in masks)
                        {
                            if (mask.GetComponent<Image>().sprite.texture.GetPixel(posX, posY) == processedColor)
                            {
                                currentMask = mask.transform;
                                mask.SetActive(true);
                                drawSprite = mask.transform.FindChild(DRAWCONTENTS).GetComponent<Image>().sprite;
                                drawingOnBackground = false;
                                drawAreaMin = Camera.main.WorldToScreenPoint(drawAreaRect.TransformPoint(drawAreaRect.rect.min));
                                drawAreaMax = Camera.main.WorldToScreenPoint(drawAreaRect.TransformPoint(drawAreaRect.rect.max));
                                drawAreaSize = drawAreaMax - drawAreaMin;
                                currentMousePos = CalculateMousePos(drawAreaMin, drawAreaSize);
                            
                        break;
                            }
                        }
                    }
                    colorArray = new Color[colorArraySize];
                    // In the second design the eraser paints clear outside regions and white
                    // inside them; in the first design it paints white. Every other tool uses
                    // currentColor.
                    if (toolType == ToolType.eraser && GameManager.projectDesign == GameManager.Design.second)
                    {
                        if (drawingOnBackground)
                        {
                            for (int i = 0; i < colorArray.Length; i++)
                            {
                                colorArray[i] = Color.clear;
                            }
                        }
                        else
                        {
                            for (int i = 0; i < colorArray.Length; i++)
                            {
                                colorArray[i] = Color.white;
                            }
                        }
                    }
                    else if (toolType == ToolType.eraser && GameManager.projectDesign == GameManager.Design.first)
                    {
                        for (int i = 0; i < colorArray.Length; i++)
                        {
                            colorArray[i] = Color.white;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < colorArray.Length; i++)
                        {
                            colorArray[i] = currentColor;
                        }
                    }
            }

            // Bucket: fills the whole target texture with currentColor and copies the region's
            // pixels into colorImageTwo, or for a tap outside every region fills the backing
            // texture instead. The copy reads pixels set just before, without Apply, which only
            // uploads them to the GPU.
            if(toolType == ToolType.paintBucket)
            {
                // A new texture is created here only on Android and iPhone; only its width and
                // height are read.
                if(Application.platform == RuntimePlatform.Android)
                {
                    coloredTexture = new Texture2D(drawSprite.texture.width, drawSprite.texture.height);
                }
                else if(Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    coloredTexture = new Texture2D(drawSprite.texture.width, drawSprite.texture.height, TextureFormat.RGBA32, false);
                }
                paintBucketToolColorArray = new Color[coloredTexture.width * coloredTexture.height];
                for(int i = 0; i < paintBucketToolColorArray.Length; i ++)
                {
                    paintBucketToolColorArray[i] = currentColor;
                }
                // Comparing against colorImageTwo's sprite tells a tap outside every region from a
                // tap inside one.
                if(drawSprite != colorImageTwo.GetComponent<Image>().sprite)
                {
                    drawSprite.texture.SetPixels(paintBucketToolColorArray);
                }
                else
                {
                    backing.GetComponent<Image>().sprite.texture.SetPixels(paintBucketToolColorArray);
                    backing.GetComponent<Image>().sprite.texture.Apply();
                }
                
                textureChanged = true;


                // Ends the stroke, so the next press sets the brush up again.
                previousMousePos = new Vector3(-50, -50, -50);
                for (int y = 0; y < colorMap.height; y++)
                {
                    for (int x = 0; x < colorMap.width; x++)
                    {
                        tempCol = colorMap.GetPixel(x, y);

                        if (tempCol.r > processedColor.r - 0.005f && tempCol.r < processedColor.r + 0.005f
                            && tempCol.g > processedColor.g - 0.005f && tempCol.g < processedColor.g + 0.005f
                            && tempCol.b > processedColor.b - 0.005f && tempCol.b < processedColor.b + 0.005f
                            && tempCol.a > processedColor.a - 0.005f && tempCol.a < processedColor.a + 0.005f
                            && !drawingOnBackground)
                        {
                            colorImageTwo.GetComponent<Image>().sprite.texture.SetPixel(x, y, drawSprite.texture.GetPixel(x, y));
                        }
                    }
                }
                colorImageTwo.GetComponent<Image>().sprite.texture.Apply();
                
                if (currentMask != null) {
                    currentMask.FindChild(DRAWCONTENTS).GetComponent<RectTransform>().localScale = new Vector3(1, 1, 2);
                    currentMask.gameObject.SetActive(false);
                }

                return;
            }


            // Pencil and eraser strokes outside every region stop here.
            if (drawingOnBackground)
            {
                return;
            }
            if (previousMousePos.x != -50 && currentMousePos != previousMousePos)
            {
                // The same one-pixel walk as in PixelHide, except that each step stamps the cross
                // as well.
                while (previousMousePos != currentMousePos)
                {
                    if (BrushCrossesEdge(previousMousePos))
                    {
                        previousMousePos = currentMousePos;
                        return;
                    }
                    tempX = (int)previousMousePos.x;
                    tempY = (int)previousMousePos.y;

                    // extraBig geometry is set again before stamping, because the single-stamp
                    // branch below swaps these fields to big values and back.
                    if(toolSize == ToolSize.extraBig)
                    {
                        squareFigureOffset = 11;
                        longFigureOffset = 13;
                        squareSide = 22;

                        longFigureShortSide = 10;
                        longFigureLongSide = 26;
                    }

                    drawSprite.texture.SetPixels(tempX - squareFigureOffset , tempY - squareFigureOffset , squareSide, squareSide, colorArray);

                    if (toolSize == ToolSize.big)
                    {
                        drawSprite.texture.SetPixels(tempX - 3, tempY - longFigureOffset, longFigureShortSide, longFigureLongSide, colorArray);
                        drawSprite.texture.SetPixels(tempX - longFigureOffset, tempY - 3, longFigureLongSide, longFigureShortSide, colorArray);
                    }
                    else if (toolSize == ToolSize.extraBig)
                    {
                        drawSprite.texture.SetPixels(tempX - 5, tempY - longFigureOffset, longFigureShortSide, longFigureLongSide, colorArray);
                        drawSprite.texture.SetPixels(tempX - longFigureOffset, tempY - 5, longFigureLongSide, longFigureShortSide, colorArray);
                    }
                    else
                    {
                        drawSprite.texture.SetPixels(tempX, tempY - longFigureOffset, longFigureShortSide, longFigureLongSide, colorArray);
                        drawSprite.texture.SetPixels(tempX - longFigureOffset, tempY, longFigureLongSide, longFigureShortSide, colorArray);
                    }
                   

                    previousMousePos = Vector2.MoveTowards(previousMousePos, currentMousePos, 1);
                    textureChanged = true;
                }
            }
            else
            {
                // First frame of a stroke, or no movement: one stamp at the current position.
                if (BrushCrossesEdge(currentMousePos))
                {
                    previousMousePos = currentMousePos;
                    return;
                }

                if (drawingOnBackground)
                {
                    if (GameManager.selectedPicture.previewSprite.texture.GetPixel((int)currentMousePos.x, (int)currentMousePos.y).a > 0)
                    {
                        previousMousePos = currentMousePos;
                        return;
                    }
                }
                tempX = (int)currentMousePos.x;
                tempY = (int)currentMousePos.y;

                if (toolSize == ToolSize.extraBig)
                {
                    squareFigureOffset = 11;
                    longFigureOffset = 13;
                    squareSide = 22;

                    longFigureShortSide = 10;
                    longFigureLongSide = 26;
                }

                drawSprite.texture.SetPixels(tempX - squareFigureOffset , tempY - squareFigureOffset , squareSide, squareSide, colorArray);

                if (toolSize == ToolSize.big)
                {
                    drawSprite.texture.SetPixels(tempX - 3, tempY - longFigureOffset, longFigureShortSide, longFigureLongSide, colorArray);
                    drawSprite.texture.SetPixels(tempX - longFigureOffset, tempY - 3, longFigureLongSide, longFigureShortSide, colorArray);
                }
                else if (toolSize == ToolSize.extraBig)
                {
                    // With extraBig in a region whose map color is not fully opaque, the cross is
                    // stamped with big dimensions instead when the map has any alpha at one of
                    // three sample points near the centre; the extraBig values are restored
                    // afterwards for the next stamp.
                    if (processedColor.a < 1f &&
                        (colorMap.GetPixel(tempX - 5, tempY - 5).a > 0 ||
                        colorMap.GetPixel(tempX - 5 + longFigureShortSide, tempY - 5 + longFigureLongSide).a > 0 ||
                        colorMap.GetPixel(tempX + longFigureShortSide, tempY + longFigureLongSide).a > 0))
                        {

                            squareFigureOffset = 7;
                            longFigureOffset = 9;
                            squareSide = 14;

                            longFigureShortSide = 5;
                            longFigureLongSide = 17;

                            drawSprite.texture.SetPixels(tempX - 3, tempY - longFigureOffset, longFigureShortSide, longFigureLongSide, colorArray);
                            drawSprite.texture.SetPixels(tempX - longFigureOffset, tempY - 3, longFigureLongSide, longFigureShortSide, colorArray);

                            squareFigureOffset = 11;
                            longFigureOffset = 13;
                            squareSide = 22;

                            longFigureShortSide = 10;
                            longFigureLongSide = 26;
                        }
                        else
                        {
                        drawSprite.texture.SetPixels(tempX - 5, tempY - longFigureOffset, longFigureShortSide, longFigureLongSide, colorArray);
                        drawSprite.texture.SetPixels(tempX - longFigureOffset, tempY - 5, longFigureLongSide, longFigureShortSide, colorArray);
                    }
                }
                else
                {
                    drawSprite.texture.SetPixels(tempX, tempY - longFigureOffset, longFigureShortSide, longFigureLongSide, colorArray);
                    drawSprite.texture.SetPixels(tempX - longFigureOffset, tempY, longFigureLongSide, longFigureShortSide, colorArray);
                }
                textureChanged = true;
            }

            // Becomes the start of the next frame's segment.
            previousMousePos = currentMousePos;
        }
    }

    /// <summary>
    /// Opens or closes the picker window and sets pickColor to match.
    /// </summary>
    public void PickColorMenuControl()
    {
        if (!pickColorWindow.activeInHierarchy)
        {
            pickColorWindow.SetActive(true);
            pickColor = true;
        }
        else
        {
            pickColorWindow.SetActive(false);
            pickColor = false;
        }
    }

    /// <summary>
    /// While pressed, maps the pointer onto the palette image and takes the palette pixel there as
    /// currentColor with alpha forced to 1; transparent palette pixels leave the color unchanged.
    /// Update then shows it on the currentColor object.
    /// </summary>
    private void PickColor()
    {
        if (Input.GetMouseButton(0))
        {
            colorPaletteMin = Camera.main.WorldToScreenPoint(colorPalette.TransformPoint(colorPalette.rect.min));
            colorPaletteMax = Camera.main.WorldToScreenPoint(colorPalette.TransformPoint(colorPalette.rect.max));

            colorPaletteSize = colorPaletteMax - colorPaletteMin;

            coordX = Input.mousePosition.x - colorPaletteMin.x;
            coordY = Input.mousePosition.y - colorPaletteMin.y;
            // The same fraction mapping as the draw area: a pointer a quarter of the way across a
            // palette texture 400 pixels wide samples x = 100.
            Xpart = 1 / (colorPaletteSize.x / coordX);
            Ypart = 1 / (colorPaletteSize.y / coordY);
            if (Xpart < 0 || Xpart > 1 || Ypart < 0 || Ypart > 1)
            {
                return;
            }
            posX = (int)(colorPalletSprite.texture.width * Xpart);
            posY = (int)(colorPalletSprite.texture.height * Ypart);
            if (posX > 0 && posY > 0 && posX < colorPalletSprite.texture.width && posY < colorPalletSprite.texture.height)
            {

                if (colorPalletSprite.texture.GetPixel(posX, posY).a != 0)
                {
                    this.currentColor = colorPalletSprite.texture.GetPixel(posX, posY);
                    this.currentColor = new Color(currentColor.r, currentColor.g, currentColor.b, 1);
                    this.chosenColorPreset.color = currentColor;
                }

            }
        }
    }


    /// <summary>
    /// Creates a dot prefab from Resources at the current position, or at previousMousePos when
    /// loop is true, and adds it to dots: in Baby a transparent dot under transparentDotsContainer,
    /// in Toddler a half-size dot in currentColor inside the active mask.
    /// </summary>
    private void InstantiateDot(bool loop = false)
    {
        switch (currentMode)
        {
            case ColorMode.Baby:
                {
                    dot = Instantiate(Resources.Load("Prefabs/transparentDot")) as GameObject;

                    dotRectTransform = dot.GetComponent<RectTransform>();
                    dot.transform.SetParent(transparentDotsContainer, false);
                    if (loop)
                    {
                        dotRectTransform.position = new Vector3(previousMousePos.x, previousMousePos.y, 0);
                    }
                    else { dotRectTransform.position = new Vector3(currentMousePos.x, currentMousePos.y, 0); }

                    dot.isStatic = true;
                    dots.Add(dot);
                    break;
                }
            case ColorMode.Toddler:
                {
                    dot = Instantiate(Resources.Load("Prefabs/dot")) as GameObject;

                    dotRectTransform = dot.GetComponent<RectTransform>();
                    currentMask.gameObject.SetActive(true);
                    dot.transform.SetParent(currentMask, false);

                    dot.GetComponent<Image>().color = currentColor;

                    dotRectTransform.localScale = new Vector3(0.5f, 0.5f, 0.5f);

                    if (loop)
                    {
                        dotRectTransform.position = new Vector3(previousMousePos.x, previousMousePos.y, 0);
                    }
                    else { dotRectTransform.position = new Vector3(currentMousePos.x, currentMousePos.y, 0); }


                    dot.layer = 8;

                    dot.isStatic = true;
                    dots.Add(dot);
                    break;
                }
        }
    }


    /// <summary>
    /// Finds the selected lesson's index in allLessons by id, selects the neighbouring lesson and
    /// reloads the screen through StartInitiate. In Baby mode, SetAvailableButtons hides Next and
    /// Previous at the ends of the list.
    /// </summary>
    public void ChangeLesson(bool next)
    {
        if(next)
        {
            for(int i = 0; i < GameManager.allLessons.Count(); i ++)
            {
                if(GameManager.selectedPicture.lessonID == GameManager.allLessons[i].lessonID)
                {
                    GameManager.selectedPicture = GameManager.allLessons[i + 1];
                    this.StartInitiate();
                    
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < GameManager.allLessons.Count(); i++)
            {
                if (GameManager.selectedPicture.lessonID == GameManager.allLessons[i].lessonID)
                {
                    GameManager.selectedPicture = GameManager.allLessons[i - 1];
                    this.StartInitiate();
                    break;
                }
            }
        }
    }


    /// <summary>
    /// Leaves zoom mode with a tooltip, takes the swatch's color and moves the highlight: the old
    /// swatch's parent returns to opaque white, and the new one becomes half-transparent white in
    /// the first design or (0.5, 0.5, 1) in the second.
    /// </summary>
    public void ChooseColor(Image color)
    {
        if (ZoomAndDrag)
        {
            SwitchMode(false);
        }
        chosenColorPreset.transform.parent.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        currentColor = color.color;
        if (GameManager.projectDesign == GameManager.Design.first)
        {
            color.transform.parent.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
        }
        else { color.transform.parent.GetComponent<Image>().color = new Color(0.5f, 0.5f, 1, 1); }
        chosenColorPreset = color;

    }

    public void StartShare()
    {
        // The intent "share" opens the Android share sheet, and "save" saves to the gallery.
        StartCoroutine(CaptureScreenshot("share"));
    }

    public void StartCaptureScreenshot()
    {
        StartCoroutine(CaptureScreenshot("save"));
    }

    public void StartSocialShare(string net)
    {
        // Network names other than "save" and "share" take neither Android branch of
        // CaptureScreenshot.
        StartCoroutine(CaptureScreenshot(net));
    }


    /// <summary>
    /// Hides the screenshot-hidden buttons, renders the main camera into a screen-sized render
    /// texture after the frame ends and reads it into an RGB texture. It then saves to the Assets
    /// folder in the editor, or on Android saves to the gallery or opens a share intent through
    /// native classes. Buttons and ad layout are restored at the end.
    /// </summary>
    private IEnumerator CaptureScreenshot(string intent)
    {
        SetAvailableButtons(true);
        GameObject.Find("Canvas").GetComponent<AdMobManager>().Resize(false);
        yield return new WaitForEndOfFrame();
        Texture2D snapShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        RenderTexture snapShotRT = new RenderTexture(Screen.width, Screen.height, 24, RenderTextureFormat.ARGB32);
        // ReadPixels copies from the active render texture, so that texture is set before reading,
        // and both it and the camera's target are cleared afterwards.
        RenderTexture.active = snapShotRT;
        Camera.main.targetTexture = snapShotRT;
        Camera.main.Render();
        snapShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        RenderTexture.active = null;
        Camera.main.targetTexture = null;
        Destroy(snapShotRT);
        // A running count kept in PlayerPrefs makes each saved file name differ; the name joins
        // day, month and count without separators.
        int pictureCount = PlayerPrefs.GetInt("SNAPSHOT_COUNT", 0);
        pictureCount++;
        PlayerPrefs.SetInt("SNAPSHOT_COUNT", pictureCount);
        if (Application.isEditor)
        {
            byte[] val = snapShot.EncodeToJPG(100);

            // Editor only: written as a quality-100 JPEG into the project's Assets folder.
            System.IO.File.WriteAllBytes(Application.dataPath + "/Picture" + System.DateTime.Now.Day.ToString() + System.DateTime.Now.Month.ToString() + pictureCount + ".jpg", val);
            gameManager.ShowTooltip(LanguageManager.Instance.GetTextValue("UCB2.SavedToGallery"), 3.0f);
        }
        if (Application.platform == RuntimePlatform.Android && intent == "save")
        {
            byte[] val = snapShot.EncodeToJPG(100);
            // The native side receives the JPEG as a Base64 string; both calls run on the Android
            // UI thread, with initialisation queued before the save.
            string strVal = Convert.ToBase64String(val);
            int maxSize = 1024;
            int mode = 0;
            int format = 0;

            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject act = jc.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaObject bridge = new AndroidJavaObject("com.androidnative.AN_Bridge");
            act.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                bridge.CallStatic("InitCameraAPI", "Coloring Book", maxSize.ToString(), mode.ToString(), format);
            }));

            act.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                bridge.CallStatic("SaveToGalalry", strVal, "Picture" + System.DateTime.Now.Day.ToString() + System.DateTime.Now.Month.ToString() + pictureCount);
            }));
            gameManager.ShowTooltip(LanguageManager.Instance.GetTextValue("UCB2.SavedToGallery"), 3.0f);
        }
        else if(Application.platform == RuntimePlatform.Android && intent == "share")
        {
            byte[] val = snapShot.EncodeToJPG(100);

            string caption = "Share";
            string message = LanguageManager.Instance.GetTextValue("UCB2.ShareText");
            string subject = "Coloring book";
            string media = Convert.ToBase64String(val);
            bool saveImageToGallery = true;

            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject act = jc.GetStatic<AndroidJavaObject>("currentActivity");

            // Sharing goes through a native social class, with the image as Base64 and
            // saveImageToGallery set to true.
            AndroidJavaObject bridge = new AndroidJavaObject("com.androidnative.features.social.common.SocialGate");
            act.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                bridge.CallStatic("StartShareIntentMedia", caption, message, subject, media, string.Empty, saveImageToGallery);
            }));
            gameManager.ShowTooltip(LanguageManager.Instance.GetTextValue("UCB2.OpeningShareMenu"), 3.0f);
        }
        // Frees the snapshot texture; buttons and ad layout are restored whatever the intent was.
        Destroy(snapShot);
        SetAvailableButtons(false);
        GameObject.Find("Canvas").GetComponent<AdMobManager>().Resize(true);

    }

    public void BackToMainScene()
    {
        TransitionManager.ReturnFromDrawScene();
    }


    //**************************************** CLEAR ***************************************************
    // CLEAR BUTTON
    public void StartClear()
    {
        StartCoroutine(Clear());
    }

    /// <summary>
    /// Resets drawing for the current mode behind the progress bar. Toddler whitens every mask
    /// surface marked with z scale 2 and unmarks it, rebuilds colorImageTwo as white inside the
    /// color map's alpha and clear outside, and clears backing. Kid tints parts white and
    /// colorImage clear, and Baby rebuilds the cover as Initiate did.
    /// </summary>
    private IEnumerator Clear()
    {
        progressBar.Show(true, false, LanguageManager.Instance.GetTextValue("UCB2.CleaningText"));
        yield return new WaitForSeconds(0.5f);
        if(currentMode == ColorMode.Toddler)
        {
            if(masks == null || masks.Count < 1)
            {
                yield break;
            }
            foreach (GameObject mask in masks)
            {
                // Surfaces never drawn on are skipped, which saves a full-texture pass for each of
                // them.
                if(mask.transform.FindChild(DRAWCONTENTS).GetComponent<RectTransform>().localScale.z != 2)
                {
                    continue;
                }
                coloredTexture = mask.transform.FindChild(DRAWCONTENTS).GetComponent<Image>().sprite.texture;

                for (int y = 0; y < coloredTexture.height; y++)
                {
                    for (int x = 0; x < coloredTexture.width; x++)
                    {
                        coloredTexture.SetPixel(x, y, Color.white);
                        
                    }
                }
                coloredTexture.Apply();
                mask.transform.FindChild(DRAWCONTENTS).GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            }



            coloredTexture = colorImageTwo.GetComponent<Image>().sprite.texture;
            // The same rule Initiate used to build this texture.
            for (int x = 0; x < coloredTexture.width; x++)
            {
                for (int y = 0; y < coloredTexture.height; y++)
                {
                    if (colorMap.GetPixel(x, y).a != 0)
                    {
                        coloredTexture.SetPixel(x, y, Color.white);
                    }
                    else { coloredTexture.SetPixel(x, y, Color.clear); }

                }
            }
            coloredTexture.Apply();


            coloredTexture = backing.GetComponent<Image>().sprite.texture;
            for (int y = 0; y < coloredTexture.height; y++)
            {
                for (int x = 0; x < coloredTexture.width; x++)
                {

                    coloredTexture.SetPixel(x, y, Color.clear);
                }
            }
            backing.GetComponent<Image>().sprite.texture.Apply();

            
            Resources.UnloadUnusedAssets();
            progressBar.Hide();
            yield break;
            
        }
        
        if(currentMode == ColorMode.Kid)
        {
            if(colorParts != null)
            {
                foreach (GameObject clr in colorParts)
                {
                    clr.GetComponent<Image>().color = Color.white;
                }
            }
            // colorImage ends up transparent here in both designs.
            colorImage.GetComponent<Image>().color = Color.clear;
        }
        if (currentMode == ColorMode.Baby)
        {
            coloredTexture = underBacking.GetComponent<Image>().sprite.texture;
            for (int y = 0; y < coloredTexture.height; y++)
            {
                for (int x = 0; x < coloredTexture.width; x++)
                {
                    // The same cover rule as in Initiate: white under any alpha of the colored
                    // picture, clear elsewhere.
                    if (revealImage.sprite.texture.GetPixel(x, y).a > 0)
                    {
                        coloredTexture.SetPixel(x, y, Color.white);
                    }
                    else { coloredTexture.SetPixel(x, y, Color.clear); }
                }
            }
            coloredTexture.Apply();
        }

        Resources.UnloadUnusedAssets();
        progressBar.Hide();
    }

    /// <summary>
    /// Destroys every mask GameObject and empties the list; a null or empty list is left as it is.
    /// </summary>
    private void ClearMasks()
    {
        if(masks == null || masks.Count < 1)
        {
            return;
        }
        foreach (GameObject mask in masks)
        {
            Destroy(mask);
        }
        masks.Clear();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Destroys every Kid part GameObject and empties the list; a null or empty list is left as it
    /// is.
    /// </summary>
    private void ClearParts()
    {
        if(colorParts == null || colorParts.Count < 1)
        {
            return;
        }
        foreach (GameObject part in colorParts)
        {
            Destroy(part);
        }
        colorParts.Clear();
        Resources.UnloadUnusedAssets();
    }
}
