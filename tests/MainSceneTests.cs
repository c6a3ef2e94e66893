/*
 * These tests drive the main scene through the World helper. Each test first calls World.Start
 * with lesson numbers, which builds a fresh Resources folder, resets the game's static state and
 * sends console output to World.Log. It then feeds host commands through World.Run: waits, pointer
 * down and up, taps on named objects, and keys. Finally it checks objects looked up by name, along
 * with GameManager and ColoringManager statics.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainSceneTests
{
    /// <summary>
    /// Looked up again on every access, so after each World.Start it returns the GameManager of the
    /// newly started scene.
    /// </summary>
    private static GameManager Game { get { return World.Find<GameManager>("Canvas"); } }

    [Fact]
    public void StartUpLoadsEveryLessonAndAdvancesOneStepEach()
    {
        World.Start(1, 2, 3);
        ProgressBarController progress = World.Find<ProgressBarController>("ProgressBar");
        List<float> seen = new List<float>();
        // Sixty waits of 0.02 cover 1.2 seconds of loading.
        for (int frame = 0; frame < 60; frame++)
        {
            World.Run("wait 0.02");
            // Only changes are recorded, so seen ends up as the ordered sequence of distinct
            // progress values rather than one entry per frame.
            if (seen.Count == 0 || seen[seen.Count - 1] != progress.Value)
                seen.Add(progress.Value);
        }
        // The FloatComparer allows a 0.01 difference, so fractions such as 200/30 match the stored
        // floats.
        Assert.Equal(new float[] { 0f, 200f / 30, 300f / 30, 400f / 30, 100f }, seen.ToArray(), new FloatComparer());
        Assert.False(progress.isOn);
        Assert.Equal(new[] { 1, 2, 3 }, GameManager.allLessons.Select(p => p.lessonID));
        Assert.Equal(new[] { "picture1", "picture2", "picture3" }, Game.allLessonsContainer.GetComponentsInChildren<picture>(true).Select(p => p.name));
        Assert.Equal(1, GameManager.selectedPicture.lessonID);
        Assert.Same(Resources.Load("Content/lesson01/img", typeof(Texture2D)), Game.previewImage.sprite.texture);
        Assert.True(World.Find<SplashScreenScript>("SplashScreen").enabled);
    }

    [Fact]
    public void AGapInTheLessonNumbersEndsTheList()
    {
        // Lesson 3 is missing, so loading stops after lessons 1 and 2 and lesson 4 is never
        // listed.
        World.Start(1, 2, 4);
        World.Run("wait 2");
        Assert.Equal(2, GameManager.allLessons.Length);
        Assert.Equal(1, GameManager.lastUnlockedLesson);
    }

    [Fact]
    public void APressLeavesTheSplashForTheFirstScreen()
    {
        World.Start(1);
        World.Run("wait 2");
        Assert.NotNull(GameObject.Find("SplashScreen"));
        // A press and release at the screen centre is enough to leave the splash; the other tests
        // press at 5 5 for the same step.
        World.Run("down " + Screen.width / 2 + " " + Screen.height / 2, "up");
        Assert.Null(GameObject.Find("SplashScreen"));
        Assert.NotNull(GameObject.Find("FirstScreen"));
    }

    [Fact]
    public void TextsAndHeadersComeFromTheLanguageFile()
    {
        World.Start(1);
        World.Run("wait 2", "down 5 5", "up");
        Assert.Equal("Baby", World.Find<Transform>("baby_button").FindChild("Header").GetComponent<Text>().text);
        Assert.Equal("Tap a part to fill it", World.Find<Transform>("kid_button").FindChild("description").GetComponent<Text>().text);
        // Header sprites come from the Localization/en images that World.Start copies from the
        // shipped Resources.
        Assert.All(Game.headersToSwitch, header => Assert.Equal(64, header.sprite.texture.width));
        World.Run("tap baby_button");
        Assert.Equal("Colour it!", World.Find<Transform>("draw").FindChild("Text").GetComponent<Text>().text);
    }

    [Fact]
    public void TheSystemLanguageIsUsedOnlyWhenItHasAFile()
    {
        CultureInfo before = CultureInfo.CurrentUICulture;
        try
        {
            // No Language.fr.txt exists in the folder, so the English texts remain.
            CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
            World.Start(1);
            World.Run("wait 2");
            Assert.Equal("Baby", World.Find<Transform>("baby_button").FindChild("Header").GetComponent<Text>().text);

            CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
            World.Start(1);
            // The German file is written after World.Start, because Start picks a new folder.
            // Host.Start is then called directly on the same folder so that the file is read.
            File.WriteAllText(Path.Combine(World.Folder, "Language.de.txt"), "UCB2.BabyButtonHeader=Kleinkind\nUCB2.StartDrawing=Malen");
            Host.Start(World.Folder);
            World.Run("wait 0.1");
            Assert.Equal("Kleinkind", World.Find<Transform>("baby_button").FindChild("Header").GetComponent<Text>().text);
        }
        finally
        {
            // CurrentUICulture is shared by the whole process, so it is restored even when an
            // assertion fails.
            CultureInfo.CurrentUICulture = before;
        }
    }

    [Fact]
    public void ModeButtonsSetTheModeAndEscapeGoesBackOnce()
    {
        World.Start(1);
        World.Run("wait 2", "down 5 5", "up", "tap toddler_button");
        Assert.Equal(ColoringManager.ColorMode.Toddler, ColoringManager.currentMode);
        Assert.NotNull(GameObject.Find("SecondScreen"));
        Assert.Null(GameObject.Find("FirstScreen"));
        World.Run("key Escape");
        Assert.NotNull(GameObject.Find("FirstScreen"));
        Assert.Null(GameObject.Find("SecondScreen"));
        // From the first screen, a later Escape does not go back any further.
        World.Run("wait 1", "key Escape");
        Assert.NotNull(GameObject.Find("FirstScreen"));
    }

    [Fact]
    public void InfoWindowShowsTheModeDescription()
    {
        World.Start(1);
        World.Run("wait 2", "down 5 5", "up", "tap kid_info");
        Assert.Equal("Choose a colour and tap a part of the picture to fill it.", World.Find<Transform>("InfoWindow").FindChild("Text").GetComponent<Text>().text);
        World.Run("tap close_info");
        Assert.Null(GameObject.Find("InfoWindow"));
    }

    [Fact]
    public void GalleryButtonsSelectTheirLessonAndArrowsScrollWithinRange()
    {
        World.Start(1, 2, 3, 4, 5, 6, 7, 8, 9, 10);
        // The lesson numbers are padded to two digits in the paths, so picture10 maps to
        // Content/lesson10.
        World.Run("wait 2", "down 5 5", "up", "tap kid_button", "tap picture10");
        Assert.Equal(10, GameManager.allLessons.Length);
        Assert.Equal(10, GameManager.selectedPicture.lessonID);
        Assert.Same(Resources.Load("Content/lesson10/img", typeof(Texture2D)), Game.previewImage.sprite.texture);
        World.Run("tap picture2");
        Assert.Same(Resources.Load("Content/lesson02/img", typeof(Texture2D)), Game.previewImage.sprite.texture);

        ScrollRect scroll = World.Find<ScrollRect>("Gallery");
        // At the left end, a left arrow keeps the position at 0.
        World.Run("tap arrow_left");
        Assert.Equal(0f, scroll.horizontalNormalizedPosition);
        // Two right taps reach 0.1, so each tap moves by 0.05.
        World.Run("tap arrow_right", "tap arrow_right");
        Assert.Equal(0.1f, scroll.horizontalNormalizedPosition, 5);
        // From 0.98, one more step would pass 1, so the position is held at 1.
        scroll.horizontalNormalizedPosition = 0.98f;
        World.Run("tap arrow_right");
        Assert.Equal(1f, scroll.horizontalNormalizedPosition);
    }

    [Fact]
    public void StoreLinksOpenOrThrowWithoutALink()
    {
        World.Start(1);
        // The company name is set before the tap; the developer link carries it with the space
        // escaped as %20.
        Application.companyName = "Happy Kids";
        World.Run("wait 2", "down 5 5", "up", "tap more_apps", "tap paid_app");
        Assert.Contains("OpenURL market://developer?id=Happy%20Kids", World.Log.ToString());
        Assert.Contains("OpenURL market://details?id=com.example.coloringbook.paid", World.Log.ToString());
        // With no link, the exception shows up in the captured log instead of failing the test.
        Game.paidAppLink = null;
        World.Run("tap paid_app");
        Assert.Contains("Exception: No link to a paid application.", World.Log.ToString());
    }

    [Fact]
    public void ProgressOverlayCountsStepsShowsPercentAndHidesTheScreenBehind()
    {
        World.Start(1);
        World.Run("wait 2");
        // Right after loading, the fill is as wide as the bar.
        Assert.Equal(World.Find<RectTransform>("bar").rect.width, World.Find<RectTransform>("fill").rect.width, 3);
        World.Run("down 5 5", "up", "tap kid_button");
        ProgressBarController progress = World.Find<ProgressBarController>("ProgressBar");
        CanvasGroup second = World.Find<CanvasGroup>("SecondScreen");
        progress.Show(false, true);
        Assert.Equal(0f, second.alpha);
        // With MaxValue 4, one increment is 1 of 4 steps, giving 25 percent; Value 3 then gives
        // 75, and the label reads the percentage.
        progress.MaxValue = 4;
        progress.IncrementValue();
        Assert.Equal(25f, progress.Value);
        progress.Value = 3;
        World.Run("wait 0.5");
        Assert.Equal(75f, progress.Value);
        Assert.Equal("Loading 75 %", World.Find<Transform>("dlg").FindChild("Text").GetComponent<Text>().text);
        // Values are clamped in steps: 9 gives 100 and -2 gives 0.
        progress.Value = 9;
        Assert.Equal(100f, progress.Value);
        progress.Value = -2;
        Assert.Equal(0f, progress.Value);

        // Shown this way, increments leave the value at 0, the given text replaces the percentage
        // and the dialog image is disabled.
        progress.Show(true, false, "Please wait");
        progress.IncrementValue();
        Assert.Equal(0f, progress.Value);
        Assert.Equal("Please wait", World.Find<Transform>("dlg").FindChild("Text").GetComponent<Text>().text);
        Assert.False(World.Find<Image>("dlg").enabled);
        // Hiding brings the screen behind back to full alpha.
        progress.Hide();
        Assert.False(progress.isOn);
        Assert.Equal(1f, second.alpha);
    }

    private class FloatComparer : IEqualityComparer<float>
    {
        /// <summary>
        /// Equality within 0.01 absorbs rounding in values such as 200/30.
        /// </summary>
        public bool Equals(float a, float b) { return System.Math.Abs(a - b) < 0.01f; }
        /// <summary>
        /// Every value gets the same hash, so matching falls to Equals and near-equal floats are
        /// never split by their hashes.
        /// </summary>
        public int GetHashCode(float value) { return 0; }
    }
}
