/*
 * These tests check ProgressRadialBehaviour on a bare GameObject and step its frames by hand with
 * PlayerLoop. Value is clamped as soon as it is set, while the image fill, the label and the
 * completion event follow only as frames run. The constructor runs before each test and resets the
 * loop.
 */
using ProgressBar;
using ProgressBar.Utils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ProgressRadialTests
{
    private readonly ProgressRadialBehaviour radial;
    private readonly Text label;

    public ProgressRadialTests()
    {
        PlayerLoop.Reset();
        GameObject go = new GameObject("radial");
        radial = go.AddComponent<ProgressRadialBehaviour>();
        label = new GameObject("label", typeof(Text)).GetComponent<Text>();
        // The label is wired into the private m_AttachedText field so that the percentage text can
        // be read.
        typeof(ProgressRadialBehaviour).GetField("m_AttachedText", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(radial, label);
        radial.ProgressSpeed = 1f;
        // One frame runs before any test code, so the component is already running when a test
        // starts.
        PlayerLoop.RunFrame();
    }

    [Fact]
    public void ValueFillsTheImageAndShowsPercent()
    {
        radial.Value = 40f;
        PlayerLoop.RunFrame();
        Assert.Equal(40f, radial.Value);
        // Twenty frames at speed 1 let the fill reach 0.4.
        RunFrames(20);
        Assert.Equal(0.4f, radial.GetComponent<Image>().fillAmount, 4);
        Assert.Equal("40 %", label.text);
    }

    [Fact]
    public void ValueClampsAtZeroAndHundred()
    {
        radial.Value = 150f;
        Assert.Equal(100f, radial.Value);
        radial.Value = -20f;
        Assert.Equal(0f, radial.Value);
    }

    [Fact]
    public void IncrementAndDecrementStopAtTheEnds()
    {
        radial.IncrementValue(30f);
        radial.IncrementValue(30f);
        Assert.Equal(60f, radial.Value);
        radial.IncrementValue(80f);
        Assert.Equal(100f, radial.Value);
        radial.DecrementValue(130f);
        Assert.Equal(0f, radial.Value);
    }

    [Fact]
    public void CompleteFiresOnlyWhenAskedAndFull()
    {
        int completed = 0;
        // The private completion event is read by reflection so that a counting listener can be
        // attached.
        OnCompleteEvent onComplete = (OnCompleteEvent)typeof(ProgressRadialBehaviour).GetField("OnCompleteMethods", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(radial);
        onComplete.AddListener(() => completed++);
        radial.Value = 100f;
        RunFrames(50);
        Assert.Equal(0, completed);
        // Reaching 100 before TriggerOnComplete is set does not fire the event; after it is set,
        // 50 does not fire it and 100 fires it exactly once.
        radial.TriggerOnComplete = true;
        radial.Value = 50f;
        RunFrames(25);
        Assert.Equal(0, completed);
        radial.Value = 100f;
        RunFrames(30);
        Assert.Equal(1, completed);
    }

    private static void RunFrames(int count)
    {
        for (int i = 0; i < count; i++)
            PlayerLoop.RunFrame();
    }
}
