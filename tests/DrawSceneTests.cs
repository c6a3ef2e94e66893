/*
 * xUnit facts on the drawing screen as a whole: when interstitials show, how the banner moves the
 * layout, pinch zoom and its limits, how pictures fit the colour field, clearing, saving and
 * sharing, and moving between lessons and back to the picture list. Each opens the screen with
 * World.Draw and drives it with World.Run scripts, whose waits let timed steps finish before the
 * asserts. They read static state on AdMobManager and GameManager and look for Appodeal lines in
 * World.Log.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DrawSceneTests
{
    /// <summary>
    /// The zoom is read as the local scale of the Scrollable transform.
    /// </summary>
    private static Vector3 Scale { get { return World.Find<Transform>("Scrollable").localScale; } }

    [Fact]
    public void EveryFifthEntryShowsAnInterstitial()
    {
        World.Draw("kid_button", 1);
        Assert.Equal(1, AdMobManager.drawModeEnteredCount);
        // Each entry raises the count. With the count set to 3, the next entry makes it 4 and
        // shows nothing, and the one after that shows an interstitial and resets the count to 0.
        AdMobManager.drawModeEnteredCount = 3;
        World.Run("tap back", "wait 3", "tap draw", "wait 3");
        Assert.Equal(4, AdMobManager.drawModeEnteredCount);
        Assert.DoesNotContain("Appodeal: shown 1", World.Log.ToString());
        World.Run("tap back", "wait 3", "tap draw", "wait 3");
        Assert.Equal(0, AdMobManager.drawModeEnteredCount);
        Assert.Contains("Appodeal: shown 1", World.Log.ToString());
    }

    [Fact]
    public void TheBannerMovesTheLayoutUpAndBackAndLaterScenesHideIt()
    {
        World.Draw("toddler_button", 1);
        RectTransform bottom = World.Find<RectTransform>("bottom panel");
        Assert.True(AdMobManager.adsLoaded);
        Assert.Contains("Appodeal: shown 4", World.Log.ToString());
        // With the banner loaded, the bottom panel's top offset is 8.5% of the screen height, its
        // bottom padding is 11% cut to an int, and the header sits half a unit above 93%;
        // Resize(false) takes these back to 0, 0 and exactly 93%.
        Assert.Equal(Screen.height * 0.085f, bottom.offsetMax.y, 3);
        Assert.Equal((int)(Screen.height * 0.11f), bottom.GetComponent<HorizontalLayoutGroup>().padding.bottom);
        Assert.Equal(Screen.height * 0.93f + 0.5f, World.Find<Transform>("header").position.y, 3);
        World.Find<AdMobManager>("Canvas").Resize(false);
        Assert.Equal(0f, bottom.offsetMax.y, 3);
        Assert.Equal(0, bottom.GetComponent<HorizontalLayoutGroup>().padding.bottom);
        Assert.Equal(Screen.height * 0.93f, World.Find<Transform>("header").position.y, 3);
        // Leaving by Escape hides the banner, and the hide line is the last line logged.
        World.Run("key Escape", "wait 0.1");
        Assert.False(AdMobManager.adsLoaded);
        Assert.EndsWith("Appodeal: hidden 4\n", World.Log.ToString().Replace("\r", ""));
    }

    [Fact]
    public void ZoomModeScalesWithAPinchWithinLimits()
    {
        World.Draw("kid_button", 1);
        World.Run("tap switchMode");
        Assert.Same(World.Find<ColoringManager>("ThirdScreen").modes[1], World.Find<Image>("switchMode").sprite);
        Assert.Equal("Zoom and drag mode", World.Find<Transform>("background").FindChild("Text").GetComponent<Text>().text);
        // Each pinch gives two touch points as x,y pairs. Their gap goes 200, 300, 320 and the
        // scale ends at 1.2, and narrowing the gap to 100 only brings it down to 1.1, so the scale
        // does not follow the gap in proportion.
        World.Run("pinch 300 500 300 700", "pinch 300 450 300 750", "pinch 300 440 300 760");
        Assert.Equal(1.2f, Scale.x, 4);
        World.Run("pinch 300 600 300 700");
        Assert.Equal(1.1f, Scale.x, 4);
        for (int i = 1; i < 30; i++)
            World.Run("pinch 300 0 300 " + (100 + 30 * i));
        Assert.Equal(3f, Scale.x, 4);
        World.Run("wait 3");
        Assert.Null(GameObject.Find("tooltip"));
        // Tapping a colour returns the screen to drawing mode, so the pinches that follow leave
        // the scale at 3.
        World.Run("tap color_blue", "pinch 300 500 300 700", "pinch 300 100 300 1000");
        Assert.Same(World.Find<ColoringManager>("ThirdScreen").modes[0], World.Find<Image>("switchMode").sprite);
        Assert.Equal("Drawing mode", World.Find<Transform>("background").FindChild("Text").GetComponent<Text>().text);
        Assert.Equal(3f, Scale.x, 4);
    }

    [Fact]
    public void WideAndUprightPicturesLieInsideTheColourField()
    {
        // Lesson 1 gets the pair 240,160 and every other lesson 120,200.
        World.Size = lesson => lesson == 1 ? new[] { 240, 160 } : new[] { 120, 200 };
        World.Draw("kid_button", 1, 2);
        AssertInsideTheField("template");
        World.Run("tap back", "wait 3", "tap picture2", "tap draw", "wait 3");
        AssertInsideTheField("template");
        World.Run("tap back", "wait 3", "tap back", "tap baby_button", "tap draw", "wait 3");
        AssertInsideTheField("revealImage");
        World.Run("tap Previous", "wait 2");
        Assert.Equal(1, GameManager.selectedPicture.lessonID);
        AssertInsideTheField("revealImage");
    }

    private static void AssertInsideTheField(string image)
    {
        // Both corners of the image's rect are carried into world space, and each must lie within
        // the world corners of ColorField.
        RectTransform field = World.Find<RectTransform>("ColorField");
        RectTransform rect = World.Find<RectTransform>(image);
        Vector3 fieldMin = field.TransformPoint(field.rect.min);
        Vector3 fieldMax = field.TransformPoint(field.rect.max);
        foreach (Vector3 corner in new[] { rect.TransformPoint(rect.rect.min), rect.TransformPoint(rect.rect.max) })
        {
            Assert.InRange(corner.x, fieldMin.x, fieldMax.x);
            Assert.InRange(corner.y, fieldMin.y, fieldMax.y);
        }
    }

    [Fact]
    public void BabyModeDoesNotZoom()
    {
        World.Draw("baby_button", 1);
        World.Run("pinch 300 500 300 700", "pinch 300 100 300 1000");
        Assert.Equal(1f, Scale.x);
    }

    [Fact]
    public void ClearPutsEachModesPictureBack()
    {
        World.Draw("baby_button", 1);
        World.Run("down " + World.At("template", 40, 50), "up", "tap clear");
        Assert.Equal("Cleaning...", World.Find<Transform>("dlg").FindChild("Text").GetComponent<Text>().text);
        World.Run("wait 1");
        Assert.Equal(Color.white, World.Texture("underBacking").GetPixel(40, 50));

        World.Draw("kid_button", 1);
        World.Run("down " + World.At("template", 40, 50), "up", "tap clear", "wait 1");
        Assert.All(GameObject.Find("ColorPartsParent").GetComponentsInChildren<Image>(), part => Assert.Equal(Color.white, part.color));

        World.Draw("toddler_button", 1);
        // The first press paints (40,50) red, and the bucket press at (5,5) fills the backing.
        // Clear must then restore the picture to white and clear and the backing to clear.
        World.Run("down " + World.At("templateTwo", 40, 50), "up", "tap tool", "tap bucket", "down " + World.At("templateTwo", 5, 5), "up");
        Assert.Equal(Color.red, World.Texture("colorImageTwo").GetPixel(40, 50));
        World.Run("tap clear", "wait 1");
        Assert.Equal(Color.white, World.Texture("colorImageTwo").GetPixel(40, 50));
        Assert.Equal(Color.clear, World.Texture("colorImageTwo").GetPixel(5, 5));
        Assert.Equal(Color.clear, World.Texture("backing").GetPixel(5, 5));
        // Checks every transform under maskContainer, inactive ones included, and requires that
        // none keeps a local z scale of 2.
        Assert.All(World.Find<ColoringManager>("ThirdScreen").maskContainer.GetComponentsInChildren<Transform>(true), t => Assert.NotEqual(2f, t.localScale.z));
    }

    [Fact]
    public void SaveAndShareWriteABlankJpgAndRestoreTheButtons()
    {
        World.Draw("kid_button", 1);
        // The count is read first, so the asserts hold whatever earlier runs left in PlayerPrefs.
        int before = PlayerPrefs.GetInt("SNAPSHOT_COUNT", 0);
        World.Run("tap save");
        Assert.NotNull(GameObject.Find("buttons"));
        Assert.NotEqual(0f, World.Find<RectTransform>("bottom panel").offsetMax.y);
        Assert.Equal(before + 1, PlayerPrefs.GetInt("SNAPSHOT_COUNT", 0));
        Assert.Equal("Saved to the gallery", World.Find<Transform>("background").FindChild("Text").GetComponent<Text>().text);
        // The name is Picture followed by the day, the month and the new count, none of them
        // padded, under Application.dataPath; the first two bytes, FF D8, are the JPEG
        // start-of-image marker.
        string file = Application.dataPath + "/Picture" + System.DateTime.Now.Day + System.DateTime.Now.Month + (before + 1) + ".jpg";
        Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(file)[0..2]);
        World.Run("tap shareButtonDropdowns", "tap share", "wait 0.1");
        Assert.Equal(before + 2, PlayerPrefs.GetInt("SNAPSHOT_COUNT", 0));
    }

    [Fact]
    public void ChangeLessonPreparesTheNeighbour()
    {
        World.Draw("baby_button", 1, 2, 3);
        World.Run("tap Next", "wait 2");
        Assert.Equal(2, GameManager.selectedPicture.lessonID);
        // Resources.Load returns the object it already holds for a path, so Assert.Same shows that
        // revealImage uses that very texture.
        Assert.Same(Resources.Load("Content/lesson02/img", typeof(Texture2D)), World.Find<Image>("revealImage").sprite.texture);
        World.Run("tap Previous", "wait 2");
        Assert.Equal(1, GameManager.selectedPicture.lessonID);
        Assert.Null(GameObject.Find("Previous"));
    }

    [Fact]
    public void BackAfterNextPreviewsTheReachedLessonAndAnotherCanBeOpened()
    {
        World.Draw("baby_button", 1, 2, 3);
        World.Run("tap Next", "wait 3", "tap back", "wait 3");
        Assert.DoesNotContain("Exception", World.Log.ToString());
        Assert.Same(Resources.Load("Content/lesson02/img", typeof(Texture2D)), World.Find<Image>("preview").sprite.texture);
        World.Run("tap picture3", "tap draw", "wait 3");
        Assert.Equal(3, GameManager.selectedPicture.lessonID);
        Assert.Same(Resources.Load("Content/lesson03/img", typeof(Texture2D)), World.Find<Image>("revealImage").sprite.texture);
    }

    [Fact]
    public void BackReleasesTheDrawingAndReturnsToTheSelectedLesson()
    {
        World.Draw("kid_button", 1, 2);
        picture[] lessons = GameManager.allLessons;
        Image part = GameObject.Find("ColorPartsParent").GetComponentInChildren<Image>();
        Texture2D map = World.Find<ColoringManager>("ThirdScreen").colorMap;
        World.Run("tap back");
        // The exit is spread over time: the banner is hidden at once, after 0.1 s the progress bar
        // is on and ThirdScreen has faded to alpha 0, and after one more second the part Image is
        // gone.
        Assert.Contains("Appodeal: hidden 4", World.Log.ToString());
        World.Run("wait 0.1");
        Assert.True(World.Find<ProgressBarController>("ProgressBar").isOn);
        Assert.Equal(0f, World.Find<CanvasGroup>("ThirdScreen").alpha);
        World.Run("wait 1");
        Assert.False(part);
        // A fresh Load returning a different object shows that the colour map has been dropped
        // from the Resources cache.
        Assert.NotSame(map, Resources.Load("Content/lesson01/img_map", typeof(Texture2D)));
        World.Run("wait 0.1");
        Assert.Same(lessons, GameManager.allLessons);
        Assert.NotNull(GameObject.Find("SecondScreen"));
        Assert.Same(Resources.Load("Content/lesson01/img", typeof(Texture2D)), World.Find<Image>("preview").sprite.texture);
        World.Run("tap picture2");
        Assert.Equal(2, GameManager.selectedPicture.lessonID);
        Assert.Same(Resources.Load("Content/lesson02/img", typeof(Texture2D)), World.Find<Image>("preview").sprite.texture);

        World.Run("tap draw", "wait 3", "key Escape", "wait 0.1");
        Assert.NotNull(GameObject.Find("SecondScreen"));
        Assert.Equal(2, GameManager.selectedPicture.lessonID);
    }
}
