/*
 * The two scenes as the Unity editor would hold them: the objects that the scripts find by name or
 * hold in fields, their wiring, and a Button for each public method that a player reaches. Art that
 * no script loads is a blank sprite; the colour palette is loaded from Resources.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ProgressBar;
using ProgressBar.Utils;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Host.Start registers BuildMain for "main" and BuildDraw for "drawScene". Each builder creates
/// all its objects first and sets the scripts' fields only in its closing block, once every object
/// they point to exists, so a new field belongs in that block.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The drawing scene's drop-downs and their buttons: the pointer over one of them sets
    /// ColoringManager.pointerOverDropdowns.
    /// </summary>
    public static readonly List<GameObject> hoverTargets = new List<GameObject>();

    public static void BuildMain()
    {
        // hoverTargets is static and outlives a scene, so it is emptied first; the main scene adds
        // nothing to it, and Host.Hover then matches no hover target here.
        hoverTargets.Clear();
        new GameObject("Main Camera", typeof(Camera));
        GameObject canvas = Panel("Canvas", null, 0f, 0f, 1f, 1f, typeof(Canvas));
        // GameManager, LessonLoader and TransitionManager share the Canvas object; the listeners
        // below capture these references, so the buttons can be built before the managers' fields
        // are set.
        GameManager gameManager = canvas.AddComponent<GameManager>();
        LessonLoader loader = canvas.AddComponent<LessonLoader>();
        TransitionManager transitions = canvas.AddComponent<TransitionManager>();

        // The second screen's CanvasGroup goes to the loading overlay below as its
        // secondScreenCanvasGroup.
        GameObject first = Panel(Globals.firstScreen, canvas, 0f, 0f, 1f, 1f, typeof(CanvasGroup));
        GameObject second = Panel(Globals.secondScreen, canvas, 0f, 0f, 1f, 1f, typeof(CanvasGroup));
        Image modesHeader = Panel("header", first, 0.2f, 0.8f, 0.8f, 0.95f, typeof(Image)).GetComponent<Image>();
        string[] modes = { "baby", "kid", "toddler" };
        for (int i = 0; i < modes.Length; i++)
        {
            // A lambda over i would share the single loop variable and see 3 after the loop, so
            // every info button would call ShowInfo(3); mode is a fresh copy on each pass, giving
            // 0, 1 and 2.
            int mode = i;
            // Columns are 0.28 wide and 0.31 apart: baby spans x 0.05–0.33, kid 0.36–0.64, toddler
            // 0.67–0.95, and each info button takes the left 0.07 of its column. onClick is null
            // here because the listener needs modeButton, which is unassigned until Button
            // returns.
            GameObject modeButton = Button(modes[i] + "_button", first, 0.05f + i * 0.31f, 0.3f, 0.33f + i * 0.31f, 0.7f, null);
            modeButton.GetComponent<Button>().onClick.AddListener(() => { transitions.SetMode(modeButton); transitions.Transit(second); });
            // Each mode button holds two Text children: "Header" over its top fifth, "description"
            // over its bottom three tenths.
            Label(modeButton, "Header", 0.8f, 1f);
            Label(modeButton, "description", 0f, 0.3f);
            Button(modes[i] + "_info", first, 0.05f + i * 0.31f, 0.2f, 0.12f + i * 0.31f, 0.28f, () => gameManager.ShowInfo(mode));
        }
        Button("more_apps", first, 0.05f, 0.02f, 0.3f, 0.12f, gameManager.OpenDeveloperAccount);
        Button("paid_app", first, 0.7f, 0.02f, 0.95f, 0.12f, gameManager.OpenPaidApp);

        // This is the second object named header in the scene and the info window adds a third;
        // all three reach GameManager by reference.
        Image colorMeHeader = Panel("header", second, 0.2f, 0.88f, 0.8f, 0.98f, typeof(Image)).GetComponent<Image>();
        Image preview = Panel("preview", second, 0.25f, 0.4f, 0.75f, 0.86f, typeof(Image)).GetComponent<Image>();
        // The Mask clips the ScrollRect's content to the gallery area, and Lessons, the content,
        // fills it and lines its children up horizontally.
        GameObject gallery = Panel("Gallery", second, 0.1f, 0.05f, 0.9f, 0.35f, typeof(Image), typeof(Mask), typeof(ScrollRect));
        GameObject lessons = Panel("Lessons", gallery, 0f, 0f, 1f, 1f, typeof(HorizontalLayoutGroup));
        // As wired, left passes 1 and right passes -1 to OnArrowClick.
        Button("arrow_left", second, 0f, 0.1f, 0.08f, 0.3f, () => gameManager.OnArrowClick(1));
        Button("arrow_right", second, 0.92f, 0.1f, 1f, 0.3f, () => gameManager.OnArrowClick(-1));
        GameObject draw = Button("draw", second, 0.8f, 0.4f, 0.95f, 0.5f, transitions.GoToDrawScene);
        Label(draw, "Text", 0f, 1f).AddComponent<LocalizedText>().localizedKey = "UCB2.StartDrawing";
        Button("back", second, 0.02f, 0.88f, 0.12f, 0.98f, () => transitions.Transit(first));
        // The second screen starts inactive; the mode buttons' listener passes it to Transit.
        second.SetActive(false);

        // Starts inactive; the info buttons call ShowInfo with their mode and close_info calls
        // HideInfo.
        GameObject info = Panel("InfoWindow", canvas, 0.2f, 0.2f, 0.8f, 0.8f, typeof(Image));
        Image tooltipHeader = Panel("header", info, 0.1f, 0.8f, 0.9f, 0.95f, typeof(Image)).GetComponent<Image>();
        Label(info, "Text", 0.2f, 0.8f);
        Button("close_info", info, 0.4f, 0.02f, 0.6f, 0.15f, gameManager.HideInfo);
        info.SetActive(false);
        GameObject tooltip = Tooltip(canvas);

        GameObject splash = Panel("SplashScreen", canvas, 0f, 0f, 1f, 1f, typeof(Image));
        SplashScreenScript splashScript = splash.AddComponent<SplashScreenScript>();
        splashScript.firstScreen = first;
        // Disabled before the first frame while the panel itself stays active; in Unity UI later
        // siblings draw on top, so this full-screen panel covers the screens built before it.
        splashScript.enabled = false;
        // This scene has no third screen, so thirdScreenCanvasGroup gets null and the lesson
        // screen's group goes in second place; BuildDraw passes the reverse.
        ProgressBarController progress = ProgressBar(canvas, null, second.GetComponent<CanvasGroup>());

        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        // Under the inactive Prefabs root the template is not active in the hierarchy, so it stays
        // hidden and GameObject.Find, which looks only at active objects, cannot reach it; its
        // zero anchors give it no size of its own.
        GameObject picturePrefab = Panel("picture", prefabs, 0f, 0f, 0f, 0f, typeof(Image), typeof(Button), typeof(LayoutElement), typeof(picture));

        gameManager.paidAppLink = "market://details?id=com.example.coloringbook.paid";
        gameManager.previewImage = preview;
        gameManager.infoWindow = info;
        gameManager.tooltip = tooltip;
        gameManager.allLessonsContainer = lessons;
        // The middle entry is the InfoWindow's header, held in tooltipHeader, so the order is mode
        // screen, info window, lesson screen.
        gameManager.headersToSwitch = new Image[] { modesHeader, tooltipHeader, colorMeHeader };
        // LessonLoader and GameManager share Lessons as their container; maskObj is the clipping
        // Gallery rect.
        loader.lessonsContainer = lessons;
        loader.picturePrefab = picturePrefab;
        loader.progressBar = progress;
        loader.maskObj = gallery.GetComponent<RectTransform>();
        transitions.firstScreen = first;
        transitions.secondScreen = second;
    }

    public static void BuildDraw()
    {
        // Emptied because the static list may still hold an earlier drawing scene's objects, which
        // Host.Hover would otherwise keep matching.
        hoverTargets.Clear();
        // Unlike the main scene's camera, this one is kept: it becomes
        // ColoringManager.secondCamera.
        Camera camera = new GameObject("Main Camera", typeof(Camera)).GetComponent<Camera>();
        GameObject canvas = Panel("Canvas", null, 0f, 0f, 1f, 1f, typeof(Canvas));
        AdMobManager ads = canvas.AddComponent<AdMobManager>();
        GameManager gameManager = canvas.AddComponent<GameManager>();
        GameObject third = Panel(Globals.thirdScreen, canvas, 0f, 0f, 1f, 1f, typeof(CanvasGroup));
        // Host.Hover finds this object by Globals.thirdScreen and sets pointerOverDropdowns on its
        // ColoringManager, so the component must stay on the object of that name.
        ColoringManager coloring = third.AddComponent<ColoringManager>();
        Image header = Panel("header", third, 0.3f, 0.88f, 0.7f, 0.98f, typeof(Image)).GetComponent<Image>();

        GameObject colorField = Panel("ColorField", third, 0.1f, 0.15f, 0.9f, 0.85f, typeof(Image), typeof(Mask), typeof(ScrollRect));
        GameObject scrollable = Panel("Scrollable", colorField, 0f, 0f, 1f, 1f);
        // In Unity UI later siblings draw over earlier ones, so creation order is the stacking
        // order in Scrollable, from colorImage at the bottom to transparentImages on top.
        GameObject colorImage = Panel("colorImage", scrollable, 0f, 0f, 1f, 1f, typeof(Image));
        GameObject parts = Panel("ColorPartsParent", scrollable, 0f, 0f, 1f, 1f);
        GameObject reveal = Panel("revealImage", scrollable, 0f, 0f, 1f, 1f, typeof(Image));
        GameObject underBacking = Panel("underBacking", scrollable, 0f, 0f, 1f, 1f, typeof(Image));
        GameObject template = Panel("template", scrollable, 0f, 0f, 1f, 1f, typeof(Image));
        GameObject transparentImages = Panel("transparentImages", scrollable, 0f, 0f, 1f, 1f);

        // Same anchors as ColorField, so the two fields cover exactly the same area; this one has
        // neither Image nor Mask.
        GameObject colorFieldTwo = Panel("ColorFieldTwo", third, 0.1f, 0.15f, 0.9f, 0.85f, typeof(ScrollRect));
        GameObject scrollableTwo = Panel("Scrollable", colorFieldTwo, 0f, 0f, 1f, 1f);
        GameObject backing = Panel("backing", scrollableTwo, 0f, 0f, 1f, 1f, typeof(Image));
        GameObject colorImageTwo = Panel("colorImageTwo", scrollableTwo, 0f, 0f, 1f, 1f, typeof(Image));
        GameObject masks = Panel("masks", scrollableTwo, 0f, 0f, 1f, 1f);
        GameObject templateTwo = Panel("templateTwo", scrollableTwo, 0f, 0f, 1f, 1f, typeof(Image));

        GameObject bottom = Panel("bottom panel", third, 0f, 0f, 0.85f, 0.13f, typeof(HorizontalLayoutGroup));
        string[] presets = { "color", "color_yellow", "color_green", "color_blue" };
        // Only red comes from a named property, since this host's Color names just red, white,
        // black and clear; colors must be at least as long as presets, or the loop throws
        // IndexOutOfRangeException.
        Color[] colors = { Color.red, new Color(1f, 0.92f, 0.016f), new Color(0f, 1f, 0f), new Color(0f, 0f, 1f) };
        for (int i = 0; i < presets.Length; i++)
        {
            // Frames are 0.12 wide, side by side: 0–0.12, 0.12–0.24, 0.24–0.36 and 0.36–0.48 of
            // the bottom panel, ahead of palette at 0.5.
            GameObject frame = Panel(presets[i] + "_frame", bottom, i * 0.12f, 0f, (i + 1) * 0.12f, 1f, typeof(Image), typeof(LayoutElement));
            Image preset = Button(presets[i], frame, 0.1f, 0.1f, 0.9f, 0.9f, null).GetComponent<Image>();
            preset.color = colors[i];
            // preset is declared in the loop body, so each listener captures its own Image,
            // coloured above, and passes it to ChooseColor.
            preset.GetComponent<Button>().onClick.AddListener(() => coloring.ChooseColor(preset));
        }
        // closePalette in the colour window calls the same PickColorMenuControl.
        GameObject palette = Button("palette", bottom, 0.5f, 0f, 0.62f, 1f, coloring.PickColorMenuControl);
        GameObject switchMode = Button("switchMode", bottom, 0.64f, 0f, 0.76f, 1f, () => coloring.SwitchMode());
        GameObject tool = Button("tool", bottom, 0.78f, 0f, 0.9f, 1f, null);
        // The listener passes the tool object itself, which is only assigned once Button returns,
        // so it is added here rather than through Button's argument; share is wired the same way.
        tool.GetComponent<Button>().onClick.AddListener(() => coloring.DropdownButtonOnClick(tool));
        GameObject toolDropDown = Panel("toolDropDown", third, 0.66f, 0.13f, 0.77f, 0.5f, typeof(Image));
        GameObject toolContent = Panel("content", Panel("viewport", toolDropDown, 0f, 0f, 1f, 1f), 0f, 0f, 1f, 1f);
        string[] toolNames = { "pencil", "eraser", "bucket" };
        for (int i = 0; i < toolNames.Length; i++)
        {
            int choice = i;
            // Entries split the content into thirds from the top: pencil y 2/3–1, eraser 1/3–2/3,
            // bucket 0–1/3, with choice 0, 1 and 2.
            Button(toolNames[i], toolContent, 0f, 1f - (i + 1) / 3f, 1f, 1f - i / 3f, () => coloring.ChangeTool(choice)).AddComponent<LayoutElement>();
        }
        toolDropDown.SetActive(false);

        GameObject width = Button("width", third, 0.87f, 0f, 1f, 0.13f, coloring.ShowSlider);
        GameObject widthDropdown = Panel("widthDropdown", third, 0.87f, 0.13f, 1f, 0.5f);
        widthDropdown.SetActive(false);
        Slider widthSlider = Panel("widthSlider", third, 0.9f, 0.15f, 0.98f, 0.6f, typeof(Slider)).GetComponent<Slider>();
        // Set before the listener exists, so this starting 2 never reaches ChangeSize; later
        // values are truncated by the cast, so 3.6 arrives as 3.
        widthSlider.value = 2f;
        widthSlider.onValueChanged.AddListener(value => coloring.ChangeSize((int)value));
        // Starts inactive; the host's slide command looks only at active objects, so it reports no
        // slider until the slider is active.
        widthSlider.gameObject.SetActive(false);

        GameObject buttons = Panel("buttons", third, 0f, 0.87f, 0.3f, 1f);
        GameObject back = Button("back", buttons, 0f, 0f, 0.25f, 1f, coloring.StartRelease);
        Button("clear", buttons, 0.25f, 0f, 0.5f, 1f, coloring.StartClear);
        Button("save", buttons, 0.5f, 0f, 0.75f, 1f, coloring.StartCaptureScreenshot);
        GameObject share = Button("shareButtonDropdowns", buttons, 0.75f, 0f, 1f, 1f, null);
        share.GetComponent<Button>().onClick.AddListener(() => coloring.DropdownButtonOnClick(share));
        // buttons spans x 0–0.3 and share its last quarter, x 0.225–0.3, so this column lies just
        // under share, y 0.7–0.87 against the bar's 0.87–1.
        GameObject shareButtons = Panel("shareButtons", third, 0.22f, 0.7f, 0.3f, 0.87f);
        Button("share", shareButtons, 0f, 0f, 1f, 1f, coloring.StartShare);
        shareButtons.SetActive(false);

        GameObject arrows = Panel("arrows", third, 0f, 0.4f, 1f, 0.6f);
        // Previous passes false and Next passes true to ChangeLesson.
        GameObject previous = Button("Previous", arrows, 0f, 0f, 0.08f, 1f, () => coloring.ChangeLesson(false));
        GameObject next = Button("Next", arrows, 0.92f, 0f, 1f, 1f, () => coloring.ChangeLesson(true));

        GameObject pickColorWindow = Panel("pickColorWindow", third, 0.2f, 0.15f, 0.8f, 0.85f, typeof(Image));
        Image pickHeader = Panel("header", pickColorWindow, 0.1f, 0.85f, 0.9f, 1f, typeof(Image)).GetComponent<Image>();
        GameObject colorPalette = Panel("colorPalette", pickColorWindow, 0.05f, 0.05f, 0.75f, 0.8f, typeof(Image));
        // If Resources.Load gives null, Whole throws a NullReferenceException on texture.width and
        // the scene build stops.
        colorPalette.GetComponent<Image>().sprite = Whole((Texture2D)Resources.Load("palette", typeof(Texture2D)));
        Panel("currentColor", pickColorWindow, 0.8f, 0.3f, 0.95f, 0.5f, typeof(Image));
        Button("closePalette", pickColorWindow, 0.8f, 0.05f, 0.95f, 0.2f, coloring.PickColorMenuControl);
        pickColorWindow.SetActive(false);

        GameObject tooltip = Tooltip(canvas);
        // This scene's GameManager gets an empty, inactive gallery as allLessonsContainer, where
        // the main scene gives it Lessons.
        GameObject galleryHolder = Panel("gallery", canvas, 0f, 0f, 1f, 1f);
        galleryHolder.SetActive(false);
        ProgressBarController progress = ProgressBar(canvas, third.GetComponent<CanvasGroup>(), null);

        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        GameObject maskPrefab = Panel("mask", prefabs, 0f, 0f, 1f, 1f, typeof(Image), typeof(Mask));
        Panel("DrawContents", maskPrefab, 0f, 0f, 1f, 1f, typeof(Image));

        coloring.progressBar = progress;
        coloring.secondCamera = camera;
        coloring.colorFieldTwo = colorFieldTwo;
        coloring.mainCanvas = canvas.GetComponent<Canvas>();
        coloring.transparentDotsContainer = transparentImages.transform;
        coloring.maskContainer = masks.transform;
        coloring.revealImage = reveal.GetComponent<Image>();
        coloring.template = template.GetComponent<Image>();
        coloring.templateTwo = templateTwo;
        coloring.colorImage = colorImage.GetComponent<RectTransform>();
        coloring.colorImageTwo = colorImageTwo.GetComponent<RectTransform>();
        coloring.gameManager = gameManager;
        coloring.underBacking = underBacking;
        coloring.transparentImagesContainer = transparentImages;
        // Baby lists the lesson arrows and width; kid lists the bottom panel, palette and
        // switchMode; toddler lists kid's three plus tool and width.
        coloring.babyModeObjects = new GameObject[] { previous, next, width };
        coloring.kidModeObjects = new GameObject[] { bottom, palette, switchMode };
        coloring.toddlerModeObjects = new GameObject[] { bottom, palette, switchMode, tool, width };
        coloring.onScreenshotDisableObjects = new GameObject[] { buttons, bottom, arrows, width };
        // Blank 1 x 1 sprites: three tools, as many as the tool entries above, four sizes and two
        // modes.
        coloring.tools = Blanks(3);
        coloring.sizes = Blanks(4);
        coloring.modes = Blanks(2);
        coloring.widthDropdown = widthDropdown;
        coloring.toolDropDown = toolDropDown;
        coloring.maskPrefab = maskPrefab;
        coloring.containerScrollRect = colorField.GetComponent<ScrollRect>();
        coloring.pickColorWindow = pickColorWindow;
        coloring.colorPalette = colorPalette.GetComponent<RectTransform>();
        coloring.backing = backing;
        coloring.objectsToResizeContainers = new GameObject[] { toolContent };
        coloring.widthSlider = widthSlider;
        coloring.shareButtonsContainer = shareButtons;

        ads.bottomPanel = bottom.GetComponent<RectTransform>();
        ads.backing = backing.GetComponent<RectTransform>();
        ads.colorField = colorField.GetComponent<RectTransform>();
        ads.backButton = back.GetComponent<RectTransform>();
        ads.arrowsParent = arrows.GetComponent<RectTransform>();
        ads.colorFieldTwo = colorFieldTwo.GetComponent<RectTransform>();
        ads.colorPalletMenu = pickColorWindow.GetComponent<RectTransform>();
        ads.template = template.GetComponent<RectTransform>();
        ads.header = header.GetComponent<RectTransform>();

        gameManager.headersToSwitch = new Image[] { header, pickHeader };
        gameManager.tooltip = tooltip;
        gameManager.allLessonsContainer = galleryHolder;

        // Filled last, once all six exist. Host.Hover climbs parents from a tapped object to the
        // first ancestor in this list, so tapping pencil, via content and viewport, counts as
        // hovering toolDropDown; for down and move it takes the first active entry, in this order,
        // whose rect holds the point.
        hoverTargets.AddRange(new GameObject[] { tool, toolDropDown, width, widthSlider.gameObject, share, shareButtons });
    }

    /// <summary>
    /// A UI object stretched between anchors given as fractions of its parent.
    /// </summary>
    private static GameObject Panel(string name, GameObject parent, float xMin, float yMin, float xMax, float yMax, params Type[] components)
    {
        GameObject go = new GameObject(name);
        RectTransform rect = go.AddComponent<RectTransform>();
        if (parent != null)
            rect.SetParent(parent.transform, false);
        rect.anchorMin = new Vector2(xMin, yMin);
        rect.anchorMax = new Vector2(xMax, yMax);
        // With sizeDelta and anchoredPosition at zero the edges lie on the anchors: under a
        // 720-wide parent, anchors 0.2 and 0.8 give x 144 to 576, 432 wide.
        rect.sizeDelta = Vector2.zero;
        rect.anchoredPosition = Vector2.zero;
        foreach (Type type in components)
            go.AddComponent(type);
        return go;
    }

    private static GameObject Button(string name, GameObject parent, float xMin, float yMin, float xMax, float yMax, UnityAction onClick)
    {
        GameObject go = Panel(name, parent, xMin, yMin, xMax, yMax, typeof(Image), typeof(Button));
        // A null onClick adds no listener, for callers whose listener needs the returned object.
        if (onClick != null)
            go.GetComponent<Button>().onClick.AddListener(onClick);
        return go;
    }

    private static GameObject Label(GameObject parent, string name, float yMin, float yMax)
    {
        // Full parent width, between the given fractions of its height.
        return Panel(name, parent, 0f, yMin, 1f, yMax, typeof(Text));
    }

    private static GameObject Tooltip(GameObject canvas)
    {
        GameObject tooltip = Panel("tooltip", canvas, 0.3f, 0.75f, 0.7f, 0.85f);
        Label(Panel("background", tooltip, 0f, 0f, 1f, 1f, typeof(Image)), "Text", 0f, 1f);
        tooltip.SetActive(false);
        return tooltip;
    }

    /// <summary>
    /// The loading overlay: a blocking panel, the dialog box "dlg" and the bar with its text.
    /// </summary>
    private static ProgressBarController ProgressBar(GameObject canvas, CanvasGroup thirdScreen, CanvasGroup secondScreen)
    {
        GameObject overlay = Panel("ProgressBar", canvas, 0f, 0f, 1f, 1f, typeof(CanvasGroup));
        GameObject block = Panel("block", overlay, 0f, 0f, 1f, 1f, typeof(Image));
        // dlg sits inside a full-size background panel, added after block.
        GameObject dlg = Panel("dlg", Panel("background", overlay, 0f, 0f, 1f, 1f), 0f, 0f, 1f, 1f, typeof(Image));
        // The bar keeps its own size when the bar's Start shrinks dlg: the fill's width that the
        // first Show records stays the bar's width.
        GameObject bar = Panel("bar", dlg, 0.5f, 0.3f, 0.5f, 0.3f, typeof(Image));
        // Both anchors are the single point (0.5, 0.3), so the size is sizeDelta alone, 460 x 70,
        // set after Panel zeroed it.
        bar.GetComponent<RectTransform>().sizeDelta = new Vector2(460f, 70f);
        GameObject fill = Panel("fill", bar, 0f, 0f, 1f, 1f, typeof(Image));
        Text text = Label(dlg, "Text", 0.5f, 1f).GetComponent<Text>();
        ProgressBarBehaviour behaviour = bar.AddComponent<ProgressBarBehaviour>();
        // These three fields are private, hence SetField; the fill stretches over the whole bar.
        SetField(behaviour, "m_FillRect", fill.GetComponent<RectTransform>());
        SetField(behaviour, "m_AttachedText", text);
        SetField(behaviour, "OnCompleteMethods", new OnCompleteEvent());
        behaviour.ProgressSpeed = 2000;
        ProgressBarController controller = overlay.AddComponent<ProgressBarController>();
        controller.block = block;
        controller.thirdScreenCanvasGroup = thirdScreen;
        controller.secondScreenCanvasGroup = secondScreen;
        return controller;
    }

    /// <summary>
    /// A private [SerializeField] field, set as the scene file sets it.
    /// </summary>
    private static void SetField(object target, string field, object value)
    {
        // GetField with Instance and NonPublic searches the runtime type but returns no private
        // field declared in a base class; a name it cannot find gives null, and SetValue on that
        // throws NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    private static Sprite Whole(Texture2D texture)
    {
        // The rect covers the whole texture and the pivot (0, 0) is its bottom-left corner.
        return Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), Vector2.zero);
    }

    private static Sprite[] Blanks(int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
            sprites[i] = Whole(new Texture2D(1, 1));
        return sprites;
    }
}
