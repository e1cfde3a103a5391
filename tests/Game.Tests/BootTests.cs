using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void FadeTakesTheFaderToOpaqueOverFadeDurationOfGameTime()
    {
        EngineHost.Reset();
        var go = new GameObject("SceneController");
        var fader = go.AddComponent<CanvasGroup>();
        fader.alpha = 0;
        var controller = go.AddComponent<SceneController>();
        controller.FaderCanvasGroup = fader;
        controller.FadeDuration = 1f;
        controller.StartCoroutine(controller.Fade(1f));
        EngineHost.Run(0.5f);
        Assert.InRange(fader.alpha, 0.4f, 0.6f);
        Assert.True(fader.blocksRaycasts);
        EngineHost.Run(0.6f);
        Assert.Equal(1f, fader.alpha, 4);
        Assert.False(fader.blocksRaycasts);
    }
}
