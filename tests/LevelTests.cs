/*
 * xUnit facts that drive the game through the Play base class, sending text commands to Run (keys,
 * waits, clicks, scene loads, method calls) and asserting on sprites, texts, rect geometry, time
 * scale and the log. Each fact first enters a level or loads a scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : Play
{
    [Fact]
    public void FaceKeysSetPartsAndTheTargetCheckFiresOnceAMatch()
    {
        EnterLevel();
        Run("key G", "key Y");
        Assert.StartsWith("EyebrowHappy", SpriteOf("Eyebrow"));
        Assert.StartsWith("MouthHappy", SpriteOf("Mouth"));
        // Across these six presses the completion event is expected twice, but the
        // first-completion record only once, so a later match of the same mood must not record
        // again.
        Run("key Y", "key H", "key Y", "key U", "key H", "key Y");
        Assert.Equal(2, Log.Count(l => l == "[TEST] OnEmotionCompleted fired! mood=Happy"));
        Assert.Single(Log, "[TEST] Record FIRST completion (simulate timer stop/save time)");
    }

    [Fact]
    public void AlertsRiseOnTheirTimesThenOneNpcTurnsToJudge()
    {
        EnterLevel();
        // Timeline traced by the waits: at 0.5 s one to three NPCs show Notice, at 1.5 s the same
        // number show Warning, at 2.5 s Danger, at 3.5 s none; one NPC faces front at 4.5 s and
        // turns away by 5.5 s.
        Run("wait 0.5");
        int watchers = Count("Notice");
        Assert.InRange(watchers, 1, 3);
        Run("wait 1");
        Assert.Equal(watchers, Count("Warning"));
        Assert.Equal(0, Count("Notice"));
        Run("wait 1");
        Assert.Equal(watchers, Count("Danger"));
        Run("wait 1");
        Assert.Equal(0, Count("Danger"));
        Assert.Equal(0, Count("HeadFront"));
        Run("wait 1");
        Assert.Equal(1, Count("HeadFront"));
        Run("wait 1");
        Assert.Equal(0, Count("HeadFront"));
    }

    [Fact]
    public void AMatchingFaceScoresAndAWrongOneCostsHpWithShakeAndFlash()
    {
        EnterLevel();
        int total = 0;
        JudgmentScoringManager.Instance.OnTotalScoreChanged += t => total = t;
        MatchRound();
        Assert.Equal("Score: 10", Text("Score"));
        Assert.Equal(10, total);

        // A face other than the target takes one HP (sprite Hp2), shakes the camera and flashes an
        // image whose green channel is 0, while the score stays at 10.
        Face(Other(Target()));
        Until(() => SpriteOf("Hp") == "Hp2");
        Assert.Contains("[CameraShake] shake HitShake", Log);
        Assert.Equal(0f, Get<Image>("FlashImage").color.g);
        Assert.Equal("Score: 10", Text("Score"));

        // The first mood asked for is shown whichever it is, the enum's first (Angry) included.
        for (int i = 0; i < 20; i++)
        {
            Run("scene Level1");
            Assert.NotEqual("", Text("TargetMood"));
        }
    }

    [Fact]
    public void ScoreStagesSpeedUpNpcsAndTheTopOneLoadsTheNextLevel()
    {
        EnterLevel();
        MatchRound();
        // Each scoring stage multiplies the time scale by 0.8: 1 → 0.8 → 0.64. The third match
        // loads Level2, unlocks index 1 and leaves the scale at 0.64.
        Assert.Equal(0.8f, LevelManager.Instance.TimeScale, 4);
        MatchRound();
        Assert.Equal(0.64f, LevelManager.Instance.TimeScale, 4);
        MatchRound();
        Assert.Equal("Level2", Scene);
        Assert.Equal(1, LevelManager.Instance.HighestUnlockedIndex);
        Assert.Equal(0.64f, LevelManager.Instance.TimeScale, 4);

        // Called from Level2, loading the next level returns to StartMenu.
        Run("call LevelManager LevelManager.LoadNextLevel");
        Assert.Equal("StartMenu", Scene);
    }

    [Fact]
    public void TutorialPausesHighlightsAndPagesUntilTheLastNext()
    {
        // An unseen tutorial freezes time at scale 0; four Next clicks page through the tips and
        // remove the overlay, and entering Level1 again from the menu does not bring it back.
        EnterLevel(tutorialSeen: false);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(new Vector2(-585f, -150f), Rect("Left").anchoredPosition);
        Assert.Equal(new Vector2(750f, 420f), Rect("Left").sizeDelta);
        Run("click NextButton");
        Assert.Equal("Q W E: eyebrows, A S D: eyes, Z X C: mouth.", Text("TipText"));
        Run("click NextButton");
        Assert.Equal("This is the mood asked for.", Text("TipText"));
        Assert.Equal(new Vector2(0f, 520f), Rect("Top").anchoredPosition);
        Run("click NextButton", "click NextButton");
        Assert.Null(Find("TutorialOverlay"));
        Assert.Equal(1f, Time.timeScale);

        Run("scene StartMenu", "click LevelsButton", "wait 0.1", "click Level1Button");
        Assert.Null(Find("TutorialOverlay"));
    }

    [Fact]
    public void SweatFollowsTheDrainingEnergyWithAPant()
    {
        EnterLevel();
        Assert.Equal("NoSweat", SpriteOf("Sweat"));
        // After 8.1 s of draining energy the sweat sprite rises one stage and the pant clip plays
        // once at volume 1.
        Run("wait 8.1");
        Assert.Equal("LightSweat", SpriteOf("Sweat"));
        Assert.Contains("[Audio] one shot 喘气1 at volume 1", Log);
    }

    [Fact]
    public void UiMotionFollowsTheMousePulsesAndShakesOnKeys()
    {
        // With the mouse at 1920, 1080 for a second, BackLayer settles at (10, −10), and the
        // title's scale keeps changing between samples.
        Run("scene StartMenu", "mouse 1920 1080", "wait 1");
        Assert.Equal(10f, Rect("BackLayer").anchoredPosition.x, 3);
        Assert.Equal(-10f, Rect("BackLayer").anchoredPosition.y, 3);
        Vector3 pulse = Rect("Title").localScale;
        Run("wait 0.5");
        Assert.NotEqual(pulse, Rect("Title").localScale);

        EnterLevel();
        Run("key O");
        Assert.True(Rect("TargetMood").localScale.x > 1f);
        Run("key I");
        Assert.NotEqual(new Vector2(0f, 450f), Rect("TargetMood").anchoredPosition);
        Run("key P");
        Assert.Equal(new Vector2(0f, 450f), Rect("TargetMood").anchoredPosition);
        Assert.Equal(Vector3.one, Rect("TargetMood").localScale);
    }

    [Fact]
    public void SandboxSwapsTheFaceAndTheHoleFollowsItsTarget()
    {
        Run("scene Sandbox");
        Assert.Equal("FaceA", SpriteOf("Face"));
        Run("call Face SetFace.Set");
        Assert.Equal("FaceB", SpriteOf("Face"));
        Run("call Face SetFace.Recover");
        Assert.Equal("FaceA", SpriteOf("Face"));

        Assert.Equal(new Vector2(-385f, 200f), Rect("Left").anchoredPosition);
        Assert.Equal(new Vector2(1150f, 120f), Rect("Left").sizeDelta);
        // Widening Target to 400 narrows Left from 1150 to 1050, and Right becomes 450 by 120.
        Run("call Target RectTransform.SetSizeWithCurrentAnchors Horizontal 400", "wait 0.1");
        Assert.Equal(1050f, Rect("Left").sizeDelta.x);
        Assert.Equal(new Vector2(450f, 120f), Rect("Right").sizeDelta);
    }
}
