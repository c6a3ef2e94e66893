/*
 * xUnit facts that open the drawing screen in one mode with World.Draw, given a mode button name
 * and lesson numbers, drive it with World.Run scripts of taps, presses, moves, slides and waits,
 * and then check the result pixel by pixel. Press points come from World.At with an image name and
 * a pixel of that image, and the asserts read the same pixel coordinates back from textures found
 * by name or compare the colours of Image components. Setting World.Map before Draw gives each map
 * pixel a colour of the test's own.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ColoringTests
{
    [Fact]
    public void BabyModeRubsTheCoverAwayAlongTheStroke()
    {
        World.Draw("baby_button", 1, 2, 3);
        Texture2D cover = World.Texture("underBacking");
        Assert.Equal(Color.white, cover.GetPixel(40, 50));
        Assert.Equal(Color.clear, cover.GetPixel(5, 5));
        // The stroke runs along row 50 from x 30 to x 60. The cover is cleared along it and up to
        // 6 pixels around its end, so (60,56) is transparent while (60,57) stays white, and it is
        // untouched at x 80, past the end.
        World.Run("down " + World.At("template", 30, 50), "move " + World.At("template", 60, 50), "up");
        Assert.Equal(0f, cover.GetPixel(30, 50).a);
        Assert.Equal(0f, cover.GetPixel(45, 50).a);
        Assert.Equal(0f, cover.GetPixel(60, 56).a);
        Assert.Equal(Color.white, cover.GetPixel(60, 57));
        Assert.Equal(Color.white, cover.GetPixel(80, 50));
        // With three lessons and the first one open only Next shows; one Next brings Previous, and
        // a second Next, on the last lesson, removes Next.
        Assert.Null(GameObject.Find("Previous"));
        Assert.NotNull(GameObject.Find("Next"));
        World.Run("tap Next", "wait 2");
        Assert.NotNull(GameObject.Find("Previous"));
        World.Run("tap Next", "wait 2");
        Assert.Null(GameObject.Find("Next"));
    }

    [Fact]
    public void BabyModeWithOneLessonHidesBothArrows()
    {
        World.Draw("baby_button", 1);
        Assert.Null(GameObject.Find("Previous"));
        Assert.Null(GameObject.Find("Next"));
    }

    [Fact]
    public void TheSliderSetsTheBrushAndAPressLandsOnTheMatchingPixel()
    {
        World.Draw("baby_button", 1);
        // Slider value 0 gives the smallest brush: a press at (50,20) clears x 50 to 53 on that
        // row but not x 54, and leaves (53,21) white. The slider is gone after the press.
        World.Run("tap width", "slide widthSlider 0", "down " + World.At("template", 50, 20), "up");
        Texture2D cover = World.Texture("underBacking");
        Assert.Equal(0f, cover.GetPixel(50, 20).a);
        Assert.Equal(0f, cover.GetPixel(53, 20).a);
        Assert.Equal(Color.white, cover.GetPixel(54, 20));
        Assert.Equal(Color.white, cover.GetPixel(53, 21));
        Assert.Null(GameObject.Find("widthSlider"));
    }

    [Fact]
    public void KidModeFillsThePartUnderATap()
    {
        World.Draw("kid_button", 1);
        Image[] parts = GameObject.Find("ColorPartsParent").GetComponentsInChildren<Image>();
        Assert.Equal(3, parts.Length);
        Assert.Equal(6, World.Find<ProgressBarController>("ProgressBar").MaxValue);
        World.Run("tap color_green", "down " + World.At("template", 150, 30), "up");
        // Only the third part, under (150,30), turns green; the blue presses at (69,50), (100,50)
        // and (5,5) leave every part as it was.
        Assert.Equal(new[] { Color.white, Color.white, World.Green }, parts.Select(p => p.color));
        World.Run("tap color_blue", "down " + World.At("template", 69, 50), "up", "down " + World.At("template", 100, 50), "up", "down " + World.At("template", 5, 5), "up");
        Assert.Equal(new[] { Color.white, Color.white, World.Green }, parts.Select(p => p.color));
    }

    [Fact]
    public void SlicingTakesColoursWithinTolerance()
    {
        // (20,20) is 1/255 away from pure red and (20,30) 3/255 away; every other pixel keeps
        // World.MapColor.
        World.Map = (x, y) => x == 20 && y == 20 ? new Color(254 / 255f, 0f, 0f) : x == 20 && y == 30 ? new Color(252 / 255f, 0f, 0f) : World.MapColor(x, y);
        World.Draw("kid_button", 1);
        Texture2D red = GameObject.Find("ColorPartsParent").GetComponentsInChildren<Image>()[0].sprite.texture;
        // The first part's texture takes in (20,20) along with the rest of its colour but leaves
        // (20,30) transparent, so a difference of 1 step is within tolerance and one of 3 is not.
        Assert.Equal(Color.white, red.GetPixel(30, 50));
        Assert.Equal(Color.white, red.GetPixel(20, 20));
        Assert.Equal(0f, red.GetPixel(20, 30).a);
    }

    [Fact]
    public void ToddlerModePaintsOnlyInsideTheRegionWhereTheStrokeStarts()
    {
        World.Draw("toddler_button", 1);
        Texture2D picture = World.Texture("colorImageTwo");
        // The stroke starts at (40,50) and ends at (66,50); both ends turn blue while (69,50) and
        // (72,50), further along the row, stay white.
        World.Run("tap color_blue", "down " + World.At("templateTwo", 40, 50), "move " + World.At("templateTwo", 66, 50), "up");
        Assert.Equal(World.Blue, picture.GetPixel(40, 50));
        Assert.Equal(World.Blue, picture.GetPixel(66, 50));
        Assert.Equal(Color.white, picture.GetPixel(69, 50));
        Assert.Equal(Color.white, picture.GetPixel(72, 50));
        Assert.Equal(Color.white, picture.GetPixel(40, 60));

        // The eraser press whitens (50,50) and leaves (66,50) blue.
        World.Run("tap tool", "tap eraser", "down " + World.At("templateTwo", 50, 50), "up");
        Assert.Equal(Color.white, picture.GetPixel(50, 50));
        Assert.Equal(World.Blue, picture.GetPixel(66, 50));

        // The bucket press at (100,30) turns (75,15) and (128,85) blue while (100,50) and (150,50)
        // stay white.
        World.Run("tap tool", "tap bucket", "down " + World.At("templateTwo", 100, 30), "up");
        Assert.Equal(World.Blue, picture.GetPixel(75, 15));
        Assert.Equal(World.Blue, picture.GetPixel(128, 85));
        Assert.Equal(Color.white, picture.GetPixel(100, 50));
        Assert.Equal(Color.white, picture.GetPixel(150, 50));

        // A stroke that begins at (5,5) paints the backing texture and not the picture, even where
        // it passes (40,60).
        World.Run("down " + World.At("templateTwo", 5, 5), "move " + World.At("templateTwo", 40, 60), "up");
        Assert.Equal(World.Blue, World.Texture("backing").GetPixel(5, 5));
        Assert.Equal(Color.white, picture.GetPixel(40, 60));
    }

    [Fact]
    public void ABrushThatWouldCrossThePicturesEdgeLeavesIt()
    {
        // With every map pixel red, the presses at x 1 and, with the smallest brush, at x 197 near
        // the picture's sides both leave their pixel white and log no exception.
        World.Map = (x, y) => World.Red;
        World.Draw("baby_button", 1);
        World.Run("down " + World.At("template", 1, 50), "up");
        Assert.Equal(Color.white, World.Texture("underBacking").GetPixel(1, 50));
        Assert.DoesNotContain("Exception", World.Log.ToString());
        World.Map = (x, y) => World.Red;
        World.Draw("toddler_button", 1);
        World.Run("tap width", "slide widthSlider 0", "down " + World.At("templateTwo", 197, 50), "up");
        Assert.Equal(Color.white, World.Texture("colorImageTwo").GetPixel(197, 50));
        Assert.DoesNotContain("Exception", World.Log.ToString());
    }

    [Fact]
    public void AStrokeOnTheBackgroundOrPastTheEdgePaintsNothing()
    {
        World.Draw("toddler_button", 1);
        Texture2D picture = World.Texture("colorImageTwo");
        // At size 3 a stroke starting on the background at (5,50) paints neither the picture at
        // (12,50) nor the backing.
        World.Run("tap width", "slide widthSlider 3", "down " + World.At("templateTwo", 5, 50), "move " + World.At("templateTwo", 5, 30), "up");
        Assert.Equal(Color.white, picture.GetPixel(12, 50));
        Assert.Equal(Color.clear, World.Texture("backing").GetPixel(5, 50));
        World.Run("down " + World.At("templateTwo", 12, 50), "up");
        Assert.Equal(Color.white, picture.GetPixel(12, 50));
        // A press at (12,50) paints nothing at size 3 but paints red at size 2.
        World.Run("tap width", "slide widthSlider 2", "down " + World.At("templateTwo", 12, 50), "up");
        Assert.Equal(Color.red, picture.GetPixel(12, 50));
    }

    [Fact]
    public void PresetsAndThePaletteChooseTheColour()
    {
        World.Draw("kid_button", 1);
        World.Run("tap color_yellow");
        Assert.Equal(new Color(0.5f, 0.5f, 1f, 1f), World.Find<Image>("color_yellow_frame").color);
        Assert.Equal(Color.white, World.Find<Image>("color_frame").color);
        World.Run("tap palette");
        // In the palette (30,20) gives the yellow preset's colour and (5,20) gives
        // World.PaletteColor, which the press at (30,50) then puts on the first part once the
        // palette is closed.
        World.Run("down " + World.At("colorPalette", 30, 20, 40, 40), "up");
        Assert.Equal(World.Find<Image>("color_yellow").color, World.Find<Image>("currentColor").color);
        World.Run("down " + World.At("colorPalette", 5, 20, 40, 40), "up");
        Assert.Equal(World.PaletteColor, World.Find<Image>("currentColor").color);
        World.Run("tap closePalette", "down " + World.At("template", 30, 50), "up");
        Assert.Equal(World.PaletteColor, GameObject.Find("ColorPartsParent").GetComponentsInChildren<Image>()[0].color);
    }

    [Fact]
    public void MenusOpenCloseAndClosePressingElsewhere()
    {
        World.Draw("toddler_button", 1);
        World.Run("tap tool");
        Assert.NotNull(GameObject.Find("toolDropDown"));
        World.Run("tap tool");
        Assert.Null(GameObject.Find("toolDropDown"));
        World.Run("tap tool", "tap eraser");
        Assert.Null(GameObject.Find("toolDropDown"));
        Assert.Same(World.Find<ColoringManager>("ThirdScreen").tools[1], World.Find<Image>("tool").sprite);
        World.Run("tap width");
        Assert.NotNull(GameObject.Find("widthSlider"));
        World.Run("tap width");
        Assert.Null(GameObject.Find("widthSlider"));
        // Two dropdowns can be open together, and one press on the picture closes both.
        World.Run("tap shareButtonDropdowns", "tap tool");
        Assert.NotNull(GameObject.Find("shareButtons"));
        Assert.NotNull(GameObject.Find("toolDropDown"));
        World.Run("down " + World.At("templateTwo", 5, 5), "up");
        Assert.Null(GameObject.Find("shareButtons"));
        Assert.Null(GameObject.Find("toolDropDown"));
    }
}
