/*
 * The host: what the Unity player does for the game. It registers the builders of the scenes
 * "main" and "drawScene", loads "main" on a 720 x 1280 screen, then runs one input command a line
 * from standard input, each for at least one frame:
 *   tap NAME | down X Y | move X Y | up | pinch X1 Y1 X2 Y2 | key Escape | slide NAME VALUE |
 *   wait SECONDS | quit
 * Usage: dotnet run --project host [resources folder]
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    private static GameObject hovered;

    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : null);
        string line;
        while ((line = Console.ReadLine()) != null && Execute(line))
        {
        }
    }

    public static void Start(string resourcesFolder)
    {
        if (resourcesFolder != null)
            Resources.root = resourcesFolder;
        PlayerLoop.Reset();
        Screen.width = 720;
        Screen.height = 1280;
        SceneManager.Register("main", Scenes.BuildMain);
        SceneManager.Register("drawScene", Scenes.BuildDraw);
        SceneManager.LoadScene("main");
        PlayerLoop.RunFrame();
    }

    /// <summary>
    /// Runs one command; false once it is quit.
    /// </summary>
    public static bool Execute(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return true;
        float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : 0f).ToArray();
        int frames = 1;
        switch (words[0])
        {
            case "quit":
                return false;
            case "tap":
                Button button = Control<Button>(words[1]);
                if (button == null)
                    return true;
                Hover(button.gameObject);
                Try(button.onClick.Invoke);
                break;
            case "down":
            case "move":
                Vector2 point = new Vector2(numbers[0], numbers[1]);
                Hover(Scenes.hoverTargets.FirstOrDefault(go => go.activeInHierarchy && Contains(go, point)));
                Input.SetMouse(true, point);
                break;
            case "up":
                Input.SetMouse(false, Input.mousePosition);
                break;
            case "pinch":
                Input.SetTouches(new Touch { position = new Vector2(numbers[0], numbers[1]) }, new Touch { position = new Vector2(numbers[2], numbers[3]) });
                break;
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                break;
            case "slide":
                Slider slider = Control<Slider>(words[1]);
                if (slider == null)
                    return true;
                Hover(slider.gameObject);
                Try(() => slider.value = numbers[1]);
                break;
            case "wait":
                frames = Math.Max(1, (int)Math.Round(numbers[0] / Time.deltaTime));
                break;
            default:
                Console.WriteLine("Unknown command " + words[0]);
                return true;
        }
        for (int i = 0; i < frames; i++)
            PlayerLoop.RunFrame();
        return true;
    }

    /// <summary>
    /// The control of that type on the active object of that name, or null, said.
    /// </summary>
    private static T Control<T>(string name) where T : Component
    {
        GameObject go = GameObject.Find(name);
        T control = go == null ? null : go.GetComponent<T>();
        if (control == null)
            Console.WriteLine("No active " + typeof(T).Name + " " + name);
        return control;
    }

    /// <summary>
    /// As in Unity, an exception from what a control calls is logged and the game goes on.
    /// </summary>
    private static void Try(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    private static bool Contains(GameObject go, Vector2 point)
    {
        RectTransform rect = go.GetComponent<RectTransform>();
        Vector2 min = rect.TransformPoint(rect.rect.min);
        Vector2 max = rect.TransformPoint(rect.rect.max);
        return new Rect(min.x, min.y, max.x - min.x, max.y - min.y).Contains(point);
    }

    /// <summary>
    /// The drawing scene's pointer-exit and pointer-enter triggers on its drop-downs, as the
    /// pointer moves to target: the hover target that it is, or lies in, if any.
    /// </summary>
    private static void Hover(GameObject target)
    {
        while (target != null && !Scenes.hoverTargets.Contains(target))
            target = target.transform.parent == null ? null : target.transform.parent.gameObject;
        GameObject third = GameObject.Find(Globals.thirdScreen);
        if (target == hovered || third == null)
            return;
        if (hovered != null)
            third.GetComponent<ColoringManager>().pointerOverDropdowns = false;
        if (target != null)
            third.GetComponent<ColoringManager>().pointerOverDropdowns = true;
        hovered = target;
    }
}
