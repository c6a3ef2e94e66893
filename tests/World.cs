/*
 * Test helper: a Resources folder with lessons made in code, the host started on it, and the game's
 * static state as a fresh process has it.
 */
using System;
using System.IO;
using UnityEngine;

public static class World
{
    public const int Width = 200;
    public const int Height = 100;
    public static readonly Color Red = new Color(1f, 0f, 0f, 1f);
    public static readonly Color Green = new Color(0f, 1f, 0f, 1f);
    public static readonly Color Blue = new Color(0f, 0f, 1f, 1f);
    public static readonly Color Yellow = new Color(1f, 1f, 0f, 1f);
    public static readonly Color PaletteColor = new Color(200 / 255f, 100 / 255f, 50 / 255f, 1f);

    public static string Folder { get; private set; }

    /// <summary>
    /// The colour map of the lessons that Start makes; a test may swap it before Start.
    /// </summary>
    public static Func<int, int, Color> Map = MapColor;
    /// <summary>
    /// The width and height of each lesson that Start makes; a test may swap it before Start.
    /// </summary>
    public static Func<int, int[]> Size = DefaultSize;
    public static StringWriter Log { get; private set; }

    /// <summary>
    /// The colour map: a transparent margin, then red, green and blue regions of 4800 pixels each,
    /// a white line of 320 between red and green and a yellow square of 100 inside green.
    /// </summary>
    public static Color MapColor(int x, int y)
    {
        if (x < 10 || x >= 190 || y < 10 || y >= 90)
            return Color.clear;
        if (x >= 68 && x < 72)
            return Color.white;
        if (x >= 95 && x < 105 && y >= 45 && y < 55)
            return Yellow;
        return x < 70 ? Red : x < 130 ? Green : Blue;
    }

    private static int[] DefaultSize(int lesson)
    {
        return new[] { Width, Height };
    }

    public static void Start(params int[] lessonNumbers)
    {
        Folder = Path.Combine(Path.GetTempPath(), "coloring-" + Guid.NewGuid().ToString("N"), "Assets", "Resources");
        string shipped = Path.Combine(AppContext.BaseDirectory, "../../../../Assets/Resources");
        Directory.CreateDirectory(Path.Combine(Folder, "Localization/en"));
        File.Copy(Path.Combine(shipped, "Language.en.txt"), Path.Combine(Folder, "Language.en.txt"));
        foreach (string header in Directory.GetFiles(Path.Combine(shipped, "Localization/en")))
            File.Copy(header, Path.Combine(Folder, "Localization/en", Path.GetFileName(header)));
        Save("palette", 40, 40, (x, y) => x < 20 ? PaletteColor : Color.clear);
        foreach (int lesson in lessonNumbers)
        {
            string path = "Content/lesson" + lesson.ToString("00") + "/";
            Directory.CreateDirectory(Path.Combine(Folder, path));
            int[] size = Size(lesson);
            Save(path + "img_ico", size[0], size[1], Map);
            Save(path + "img", size[0], size[1], Map);
            Save(path + "img_map", size[0], size[1], Map);
            Save(path + "img_trans", size[0], size[1], (x, y) => Map(x, y) == Color.clear ? Color.clear : new Color(0f, 0f, 0f, 0.1f));
        }
        Map = MapColor;
        Size = DefaultSize;
        GameManager.allLessons = null;
        GameManager.selectedPicture = null;
        GameManager.inThirdScreen = false;
        TransitionManager.returnedFromDrawScene = false;
        AdMobManager.drawModeEnteredCount = 0;
        AdMobManager.adsLoaded = false;
        ColoringManager.currentMode = ColoringManager.ColorMode.Baby;
        typeof(SmartLocalization.LanguageManager).GetField("instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
        Log = new StringWriter();
        Console.SetOut(Log);
        Host.Start(Folder);
    }

    private static void Save(string path, int width, int height, Func<int, int, Color> color)
    {
        Texture2D texture = new Texture2D(width, height);
        for (int y = 0; y < height; y++)
            for (int x = 0; x < width; x++)
                texture.SetPixel(x, y, color(x, y));
        File.WriteAllBytes(Path.Combine(Folder, path + ".png"), texture.EncodeToPNG());
    }

    public static void Run(params string[] commands)
    {
        foreach (string command in commands)
            Host.Execute(command);
    }

    public static T Find<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    public static Texture2D Texture(string image)
    {
        return Find<UnityEngine.UI.Image>(image).sprite.texture;
    }

    /// <summary>
    /// The screen point over texture pixel (x, y) of the named image, as a host command's
    /// coordinates.
    /// </summary>
    public static string At(string image, int x, int y, int width = Width, int height = Height)
    {
        RectTransform rect = Find<RectTransform>(image);
        Vector3 min = rect.TransformPoint(rect.rect.min);
        Vector3 max = rect.TransformPoint(rect.rect.max);
        float sx = min.x + (x + 0.5f) * (max.x - min.x) / width;
        float sy = min.y + (y + 0.5f) * (max.y - min.y) / height;
        return sx.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + sy.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Starts on the given lessons, leaves the splash, picks a mode and opens the drawing.
    /// </summary>
    public static void Draw(string modeButton, params int[] lessonNumbers)
    {
        Start(lessonNumbers);
        Run("wait 2", "down 5 5", "up", "tap " + modeButton, "tap draw", "wait 3");
    }
}
