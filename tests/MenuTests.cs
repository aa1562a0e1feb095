/*
 * Plays scripted sessions of the menus, story pages, level select, result and pause panels, audio
 * and screen effects through the Run commands inherited from Play. The tests then check the active
 * scene, which UI objects are active, Time.timeScale, image colours and the captured log. Each
 * test starts from a reset host, and the tests run one after another because Play turns off xUnit
 * parallelization.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void StartMenuFadesInSwitchesPanelsQuitsAndStartsTheStory()
    {
        Run("scene StartMenu");
        // The menu opens behind an almost opaque fade image, which has cleared after one second of
        // waiting.
        Assert.True(Alpha("FadeImage") > 0.9f);
        Run("wait 1", "click SettingsButton");
        Assert.Equal(0f, Alpha("FadeImage"));
        // GameObject.Find skips inactive objects, so null here means the main panel was hidden
        // when the settings panel opened.
        Assert.Null(Find("MainPanel"));
        Run("click SettingsBackButton", "click QuitButton");
        Assert.True(Host.QuitRequested);
        Run("click LevelsButton");
        Assert.NotNull(Find("LevelPanel"));
        Run("click LevelBackButton", "click StartButton");
        Assert.Equal("OpeningCG", Scene);
    }

    [Fact]
    public void LevelSelectOffersOnlyUnlockedLevels()
    {
        Run("scene StartMenu", "click LevelsButton", "wait 0.1");
        // Only Level1 is unlocked at first, so clicking the disabled Level2 button leaves the menu
        // where it is.
        Assert.False(Get<Button>("Level2Button").interactable);
        Run("click Level2Button");
        Assert.Equal("StartMenu", Scene);

        // Finishing Level1 through LevelManager.LoadNextLevel unlocks Level2, which the next level
        // select then lets the player enter.
        Run("click Level1Button", "call LevelManager LevelManager.LoadNextLevel", "scene StartMenu");
        Run("click LevelsButton", "wait 0.1", "click Level2Button");
        Assert.Equal("Level2", Scene);
    }

    [Fact]
    public void OpeningStoryPagesAndStartReachesTheFirstLevel()
    {
        Run("scene StartMenu", "click StartButton");
        // The first story page shows neither a back button nor the start button.
        Assert.Null(Find("LeftButton"));
        Assert.Null(Find("StartButton"));
        // Two forward clicks reach the third and last page, which hides the forward button.
        Run("click RightButton", "click RightButton");
        Assert.Equal("CG3", SpriteOf("CG"));
        Assert.Null(Find("RightButton"));
        // Paging back from the last page cancels the automatic finish.
        Run("click LeftButton", "wait 6");
        Assert.Equal("Description2", SpriteOf("Description"));
        Run("click RightButton", "click StartButton");
        Assert.Equal("Level1", Scene);
    }

    [Fact]
    public void OpeningStoryFinishesByItselfOnTheLastPage()
    {
        // On the last page the story moves on by itself after about five seconds: at 4.9 s it is
        // still showing, and 0.2 s later Level1 is active.
        Run("scene StartMenu", "click StartButton", "click RightButton", "click RightButton", "wait 4.9");
        Assert.Equal("OpeningCG", Scene);
        Run("wait 0.2");
        Assert.Equal("Level1", Scene);
    }

    [Fact]
    public void ResultPanelFreezesAndItsButtonsReplayOrReturnToARunningMenu()
    {
        EnterLevel();
        // Taking three HP opens the result panel, stops time and disables the pause button.
        Run("call Hp HpUI.ReduceHp 3");
        Assert.NotNull(Find("ResultPanel"));
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Get<Button>("StopButton").interactable);
        Run("call Hp HpUI.ResetHp", "call Hp HpUI.ReduceHp 3");
        // Counting the log lines shows that the zero-HP event fires again after a reset.
        Assert.Equal(2, Log.Count(l => l == "[HpUI] OnHpZero invoked!"));
        Run("click ResultSettingsButton", "click ResultSettingsCloseButton", "click ReplayButton");
        Assert.Equal("Hp3", SpriteOf("Hp"));
        Assert.Null(Find("ResultPanel"));

        Run("call Hp HpUI.ReduceHp 3", "click ExitButton");
        Assert.True(Host.QuitRequested);
        // Returning to the menu sets time back to 1 and clears the fade, even though the result
        // panel had stopped time.
        Run("click ReturnButton", "wait 2");
        Assert.Equal("StartMenu", Scene);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0f, Alpha("FadeImage"));
    }

    [Fact]
    public void PauseMenuTogglesClosesSettingsFirstAndReturnsWithMenuMusic()
    {
        EnterLevel();
        Run("key Escape");
        Assert.NotNull(Find("StopPanel"));
        Assert.Equal(0f, Time.timeScale);
        // With settings open over the pause panel, Escape closes only the settings and leaves the
        // pause panel up.
        Run("click StopSettingsButton", "key Escape");
        Assert.NotNull(Find("StopPanel"));
        Run("click ContinueButton");
        Assert.Equal(1f, Time.timeScale);
        Run("click StopButton", "click StopExitButton");
        Assert.True(Host.QuitRequested);
        Run("click StopReplayButton");
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Find("StopPanel"));

        // A non-default time scale shows that returning to the menu restores it to 1.
        LevelManager.Instance.TimeScale = 0.64f;
        Run("key Escape", "click StopReturnButton", "wait 1");
        Assert.Equal("StartMenu", Scene);
        Assert.Equal(1f, LevelManager.Instance.TimeScale);
        Assert.Contains("[Audio] play 主菜单BGM (loop)", Log);
    }

    [Fact]
    public void SoundsPlayByNameAndAnUnknownNameIsWarned()
    {
        Run("scene StartMenu", "call AudioManager AudioManager.PlayMusic 主菜单BGM true",
            "call AudioManager AudioManager.PlaySFX 喘气2 0.5", "call AudioManager AudioManager.PlayMusic Nothing false",
            "call AudioManager AudioManager.StopMusic");
        // The whole log is compared, so loading StartMenu logs nothing, and an unknown clip name
        // gets the "Warning: " prefix that Play adds for warnings.
        Assert.Equal(new[] { "[Audio] play 主菜单BGM (loop)", "[Audio] one shot 喘气2 at volume 0.5",
            "Warning: [AudioManager] No clip named Nothing", "[Audio] stop 主菜单BGM" }, Log);
    }

    [Fact]
    public void ScreenEffectsRunOnRealTime()
    {
        Run("scene StartMenu", "call ScreenEffects ScreenEffectManager.TimeStop 0.5");
        Assert.Equal(0f, Time.timeScale);
        Run("call ScreenEffects ScreenEffectManager.FlashRed 1", "wait 0.4");
        // Effects run while time is stopped: 0.4 s into a one-second red flash the image has no
        // green and is still mostly opaque, and by 1.1 s both the stop and the flash have ended.
        Assert.Equal(0f, Get<Image>("FlashImage").color.g);
        Assert.True(Alpha("FlashImage") > 0.5f);
        Run("wait 0.7");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0f, Alpha("FlashImage"));

        Run("call ScreenEffects ScreenEffectManager.CameraZoomPunch 30 0.5 0.5", "wait 0.5");
        // The zoom punch reaches about 30 degrees at 0.5 s and is back at the default 60 by 1.1 s.
        Assert.InRange(Camera.main.fieldOfView, 30f, 32f);
        Run("wait 0.6");
        Assert.Equal(60f, Camera.main.fieldOfView);

        Run("call ScreenEffects ScreenEffectManager.SlowMotion 0.2 0.5 0.5");
        Assert.Equal(0.2f, Time.timeScale);
        Run("wait 1.1", "call ScreenEffects ScreenEffectManager.FadeOut 0.5", "wait 0.6", "call ScreenEffects ScreenEffectManager.Shake");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1f, Alpha("FadeImage"));
        Assert.Contains("[CameraShake] shake HitShake", Log);
    }

    [Fact]
    public void SingletonsKeepOneInstanceAcrossLoads()
    {
        // Reloading scenes must keep the same manager instances and never duplicate the objects
        // that carry AudioManager or ScreenEffectManager.
        Run("scene StartMenu");
        LevelManager levels = LevelManager.Instance;
        AudioManager audio = AudioManager.Instance;
        FacialController created = FacialController.Instance;
        Run("scene StartMenu", "scene Sandbox");
        Assert.Same(levels, LevelManager.Instance);
        Assert.Same(audio, AudioManager.Instance);
        Assert.Same(created, FacialController.Instance);
        Assert.Single(Host.Roots, g => g.GetComponent<AudioManager>() != null);
        Assert.Single(Host.Roots, g => g.GetComponent<ScreenEffectManager>() != null);
        Assert.Same(Singleton<System.Text.StringBuilder>.Instance, Singleton<System.Text.StringBuilder>.Instance);
    }
}
