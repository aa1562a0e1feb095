/*
 * Builds every scene in code. Register maps each scene name to a builder that SceneManager runs on
 * load, and each builder creates the objects, their layout and the script components with their
 * serialized fields filled in. Ui, Img, Btn and Txt make positioned RectTransform objects, images,
 * buttons and labels, and each image gets a placeholder sprite named after its object. With adds a
 * component, and Set writes its fields by name through reflection. Level scenes wire the UI
 * scripts to JudgmentScoringManager, whose rounds drive the level, and the start menu creates the
 * LevelManager that later scenes call.
 */
using System;
using System.Linq;
using System.Reflection;
using FirstGearGames.SmoothCameraShaker;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The game's scenes, built in code as the Unity editor would lay them out, with blank placeholder
/// sprites named for what they show and each script's inspector fields set.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        SceneManager.Register("StartMenu", StartMenu);
        SceneManager.Register("OpeningCG", OpeningCG);
        // The two levels differ only in the score thresholds handed to TotalScoreMonitor.
        SceneManager.Register("Level1", () => Level(new[] { 10, 20, 30 }));
        SceneManager.Register("Level2", () => Level(new[] { 20, 40, 60 }));
        SceneManager.Register("Sandbox", Sandbox);
    }

    private static void StartMenu()
    {
        // LevelManager keeps itself across loads, so it is made only in this scene. Its level
        // names must match the ones registered above. On a return to StartMenu, the new copy's
        // Awake finds the first one and destroys itself.
        With<LevelManager>(new GameObject("LevelManager"), "levelSceneNames", new[] { "Level1", "Level2" });

        GameObject effects = Ui("ScreenEffects", null, 0, 0, 1920, 1080);
        Image fade = Img("FadeImage", effects.transform, 0, 0, 1920, 1080);
        // The fade overlay is black and the flash overlay white, and both start with alpha 0 so
        // neither covers the menu.
        fade.color = new Color(0f, 0f, 0f, 0f);
        Image flash = Img("FlashImage", effects.transform, 0, 0, 1920, 1080);
        flash.color = new Color(1f, 1f, 1f, 0f);
        var camera = new GameObject("Main Camera");
        camera.transform.SetParent(effects.transform);
        camera.AddComponent<Camera>();
        With<ScreenEffectManager>(effects, "fadeImage", fade, "flashImage", flash,
            "shakeData", new ShakeData { name = "HitShake" });

        // FindClip looks clips up by name, so these are the names PlayMusic and PlaySFX must be
        // given.
        With<AudioManager>(new GameObject("AudioManager"), "clips",
            new[] { "主菜单BGM", "喘气1", "喘气2", "喘气3" }.Select(n => new AudioClip { name = n }).ToArray());

        Transform canvas = Ui("Canvas", null, 0, 0, 1920, 1080).transform;
        var menu = canvas.gameObject.AddComponent<StartMenuController>();
        // Both layers are 2000 wide, 80 more than the canvas, and the back layer is also 80
        // taller.
        With<UIParallaxMouse>(canvas.gameObject, "layers", new[]
        {
            new UIParallaxMouse.Layer { rect = (RectTransform)Img("BackLayer", canvas, 0, 0, 2000, 1160).transform, strength = 10f },
            new UIParallaxMouse.Layer { rect = (RectTransform)Img("FrontLayer", canvas, 0, -300, 2000, 500).transform, strength = 30f }
        });
        Img("Title", canvas, 0, 350, 800, 160).gameObject.AddComponent<UIPulseScale>();

        GameObject main = Ui("MainPanel", canvas, 0, 0, 1920, 1080);
        // Btn adds no listener to StartButton, so what a click on it does rests on
        // StartButtonBinder.
        Btn("StartButton", main.transform, 0, 100).gameObject.AddComponent<StartButtonBinder>();
        Btn("LevelsButton", main.transform, 0, 20, menu.OnClickStartGame);
        Btn("SettingsButton", main.transform, 0, -60, menu.ShowSettings);
        Btn("QuitButton", main.transform, 0, -140, menu.OnClickQuit);

        GameObject settings = Ui("SettingsPanel", canvas, 0, 0, 1200, 800);
        Btn("SettingsBackButton", settings.transform, 0, -300, menu.ShowMain);

        GameObject levels = Ui("LevelPanel", canvas, 0, 0, 1200, 800);
        // The level panel starts inactive, so Find skips its buttons and LevelSelectUI is not
        // activated while the scene is built.
        levels.SetActive(false);
        var select = levels.AddComponent<LevelSelectUI>();
        Set(select, "levelButtons", new[]
        {
            Btn("Level1Button", levels.transform, -200, 0, () => select.OnClickLevel(0)),
            Btn("Level2Button", levels.transform, 200, 0, () => select.OnClickLevel(1))
        });
        // Listeners run in the order they were added: the panel is hidden first, then ShowMain
        // runs.
        Btn("LevelBackButton", levels.transform, 0, -300, () => levels.SetActive(false), menu.ShowMain);
        // Set throws MissingFieldException for a name the component lacks, so these strings,
        // capitals included, must follow the script's field names.
        Set(menu, "mainPanel", main, "settingsPanel", settings, "LevelPanel", levels);
    }

    private static void OpeningCG()
    {
        Transform canvas = Ui("Canvas", null, 0, 0, 1920, 1080).transform;
        var story = canvas.gameObject.AddComponent<OpeningCGController>();
        // Pages gives three sprites per image, named CG1 to CG3, Front1 to Front3 and Description1
        // to Description3.
        Set(story, "cgImage", Img("CG", canvas, 0, 0, 1920, 1080), "frontImage", Img("Front", canvas, 0, -100, 1200, 600),
            "descriptionImage", Img("Description", canvas, 0, -420, 1600, 200),
            "cgSprites", Pages("CG"), "frontSprites", Pages("Front"), "descriptionSprites", Pages("Description"),
            "leftButton", Btn("LeftButton", canvas, -800, 0, story.OnClickPrev).gameObject,
            "rightButton", Btn("RightButton", canvas, 800, 0, story.OnClickNext).gameObject,
            "startButton", Btn("StartButton", canvas, 0, -300, story.OnClickStart).gameObject,
            "autoStartOnLastPage", true, "finishDelay", 5f);
    }

    private static void Level(int[] scoreThresholds)
    {
        With<NPCManager>(new GameObject("NPCManager"), "alerts",
            Enumerable.Repeat(new AlertStruct { lastSecs = 1f }, 3).ToArray());

        // Prefabs lie under an inactive holder, so they are neither started nor found.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        // These three NPCs become the npcPrefabs handed to JudgmentScoringManager, whose Start
        // passes them to NPCManager.Init.
        GameObject[] npcs = Enumerable.Range(1, 3).Select(i => Npc(prefabs.transform, i)).ToArray();

        Transform canvas = Ui("Canvas", null, 0, 0, 1920, 1080).transform;
        Ui("Npcs", canvas, 0, 0, 1920, 1080);

        Transform face = Ui("Face", canvas, 0, -150, 400, 400).transform;
        // Each face part gets, from Moods, two sprites for every FaceMood value.
        var faceUI = With<FaceUI>(face.gameObject, "eyebrowImage", Img("Eyebrow", face, 0, 120, 300, 60),
            "eyesImage", Img("Eyes", face, 0, 30, 300, 80), "mouthImage", Img("Mouth", face, 0, -110, 200, 80),
            "eyebrowSprites", Moods("Eyebrow"), "eyesSprites", Moods("Eyes"), "mouthSprites", Moods("Mouth"));
        With<FaceUITestDriver>(face.gameObject, "faceUI", faceUI);

        TextMeshProUGUI moodText = Txt("TargetMood", canvas, 0, 450, "");
        var targetMood = With<TargetMoodUI>(moodText.gameObject, "moodText", moodText, "format", "Target: {0}");
        // UIShake sits on the target mood text and is given the I, O and P keys.
        With<UIShake>(moodText.gameObject, "shakeKeys", new[] { Key.I }, "punchKeys", new[] { Key.O },
            "resetKeys", new[] { Key.P });
        TextMeshProUGUI countdownText = Txt("Countdown", canvas, 700, 450, "");
        var countdown = With<CountdownUI>(countdownText.gameObject, "countdownText", countdownText);
        TextMeshProUGUI scoreText = Txt("Score", canvas, -700, 450, "Score: 0");
        var score = With<ScoreUI>(scoreText.gameObject, "scoreText", scoreText, "format", "Score: {0}");
        Image hpImage = Img("Hp", canvas, -700, 350, 300, 60);
        var hp = With<HpUI>(hpImage.gameObject, "hpImage", hpImage,
            "hpSprites", Enumerable.Range(0, 4).Select(i => Sprite("Hp" + i)).ToArray());
        Image sweat = Img("Sweat", canvas, 250, 0, 80, 80);
        With<SweatUI>(sweat.gameObject, "sweatImage", sweat, "noSweat", Sprite("NoSweat"),
            "lightSweat", Sprite("LightSweat"), "heavySweat", Sprite("HeavySweat"), "extremeSweat", Sprite("ExtremeSweat"));

        GameObject stopMenu = Ui("StopMenu", canvas, 0, 0, 1920, 1080);
        var stop = stopMenu.AddComponent<StopMenuController>();
        // The stop button is a child of the canvas, not of StopMenu, so deactivating StopMenu
        // leaves it in place.
        Button stopButton = Btn("StopButton", canvas, 850, 450, stop.OnClickStopButton);
        Transform stopPanel = Ui("StopPanel", stopMenu.transform, 0, 0, 800, 600).transform;
        Btn("ContinueButton", stopPanel, 0, 160, stop.OnClickContinue);
        Btn("StopSettingsButton", stopPanel, 0, 80, stop.OnClickSettings);
        Btn("StopReplayButton", stopPanel, 0, 0, stop.OnClickReplay);
        Btn("StopReturnButton", stopPanel, 0, -80, stop.OnClickReturn);
        Btn("StopExitButton", stopPanel, 0, -160, stop.OnClickExit);
        GameObject stopSettings = Ui("StopSettingsPanel", stopMenu.transform, 0, 0, 800, 600);
        Btn("StopSettingsCloseButton", stopSettings.transform, 0, -200, stop.OnClickCloseSettings);
        Set(stop, "stopPanel", stopPanel.gameObject, "settingsPanel", stopSettings);

        GameObject resultMenu = Ui("ResultMenu", canvas, 0, 0, 1920, 1080);
        var result = resultMenu.AddComponent<ResultMenuController>();
        GameObject resultPanel = Ui("ResultPanel", resultMenu.transform, 0, 0, 800, 600);
        Btn("ReplayButton", resultPanel.transform, 0, 120, result.OnClickReplay);
        Btn("ResultSettingsButton", resultPanel.transform, 0, 40, result.OnClickSettings);
        Btn("ReturnButton", resultPanel.transform, 0, -40, result.OnClickReturn);
        Btn("ExitButton", resultPanel.transform, 0, -120, result.OnClickExit);
        GameObject resultSettings = Ui("ResultSettingsPanel", resultMenu.transform, 0, 0, 800, 600);
        Btn("ResultSettingsCloseButton", resultSettings.transform, 0, -200, result.OnClickCloseSettings);
        // Only the result menu's panels start hidden; the stop menu's panels are left active here.
        resultPanel.SetActive(false);
        resultSettings.SetActive(false);
        // The result controller also gets the stop button and the HP UI.
        Set(result, "settingsPanel", resultSettings, "resultPanel", resultPanel, "StopBtn", stopButton, "hpUI", hp);

        GameObject overlay = Ui("TutorialOverlay", canvas, 0, 0, 1920, 1080);
        // Mask adds four 70% black panels to the overlay and hands them to HoleMask4Sides.
        HoleMask4Sides mask = Mask(overlay);
        TextMeshProUGUI tip = Txt("TipText", overlay.transform, 0, -400, "");
        var tutorial = new GameObject("Tutorial").AddComponent<TutorialManager>();
        // NextButton is bound to the tutorial before its fields are set. The listener only runs on
        // a click, which comes after the scene is built.
        Btn("NextButton", overlay.transform, 700, -450, tutorial.NextStep);
        // Each step points at a RectTransform in the level and holds one or more pages of text;
        // the first step has two.
        Set(tutorial, "overlayRoot", overlay, "holeMask", mask, "tipText", tip, "steps", new[]
        {
            Step(face, "Show the mood asked for before a coworker turns.", "Q W E: eyebrows, A S D: eyes, Z X C: mouth."),
            Step(moodText.transform, "This is the mood asked for."),
            Step(hpImage.transform, "A wrong face costs one HP.")
        });

        var judgment = new GameObject("JudgmentScoringManager").AddComponent<JudgmentScoringManager>();
        // The monitor reads the judgment manager with this level's thresholds.
        // JudgmentScoringManager.Start hooks the monitor's OnStageReached so that it sets the NPC
        // pace.
        var monitor = With<TotalScoreMonitor>(new GameObject("ScoreMonitor"), "scoring", judgment,
            "scoreThresholds", scoreThresholds);
        // A judgmentDelay of 4 replaces the script's default of 5, so each round counts down 4
        // seconds times LevelManager.TimeScale.
        Set(judgment, "faceUI", faceUI, "targetMoodUI", targetMood, "countdownUI", countdown, "scoreUI", score,
            "hpUI", hp, "scoreMonitor", monitor, "npcPrefabs", npcs, "judgmentDelay", 4f);
    }

    /// <summary>
    /// Sandbox can be loaded with the scene command and holds HoleMaskTester and SetFace on their
    /// own.
    /// </summary>
    private static void Sandbox()
    {
        Transform canvas = Ui("Canvas", null, 0, 0, 1920, 1080).transform;
        Image target = Img("Target", canvas, 300, 200, 200, 100);
        GameObject overlay = Ui("Overlay", canvas, 0, 0, 1920, 1080);
        With<HoleMaskTester>(overlay, "mask", Mask(overlay), "holeTarget", target.transform);
        Image face = Img("Face", canvas, -500, 0, 300, 300);
        With<SetFace>(face.gameObject, "targetImage", face, "imageA", Sprite("FaceA"), "imageB", Sprite("FaceB"));
    }

    private static GameObject Npc(Transform holder, int number)
    {
        // NPCs sit 500 apart: NPC1 at x -500, NPC2 at 0 and NPC3 at 500, all at y 250.
        GameObject npc = Ui("NPC" + number, holder, -1000 + 500 * number, 250, 200, 300);
        Image[] heads = { Img("HeadFront", npc.transform), Img("HeadBack", npc.transform) };
        // Of the two heads, only HeadBack starts shown. All three alert icons start hidden and
        // share one spot 200 above the NPC.
        heads[0].gameObject.SetActive(false);
        Image[] alerts = { Img("Notice", npc.transform, 0, 200), Img("Warning", npc.transform, 0, 200), Img("Danger", npc.transform, 0, 200) };
        foreach (Image alert in alerts) alert.gameObject.SetActive(false);
        With<NPCBehavior>(npc, "headImages", heads, "alertImages", alerts);
        return npc;
    }

    private static HoleMask4Sides Mask(GameObject overlay)
    {
        RectTransform Dim(string name)
        {
            Image panel = Img(name, overlay.transform);
            // Each dim panel keeps Img's default 100 by 100 size at the overlay's centre and is
            // only tinted here.
            panel.color = new Color(0f, 0f, 0f, 0.7f);
            return (RectTransform)panel.transform;
        }

        return With<HoleMask4Sides>(overlay, "top", Dim("Top"), "bottom", Dim("Bottom"), "left", Dim("Left"), "right", Dim("Right"));
    }

    private static TutorialStep Step(Transform target, params string[] pages) =>
        new TutorialStep { target = (RectTransform)target, pages = pages };

    private static Sprite[] Pages(string name) => Enumerable.Range(1, 3).Select(i => Sprite(name + i)).ToArray();

    /// <summary>
    /// For each FaceMood value, in the enum's declared order, this makes a group of two sprites
    /// named from the part, the mood and 1 or 2.
    /// </summary>
    private static MoodSpriteGroup[] Moods(string part) => Enum.GetValues<FaceMood>()
        .Select(m => new MoodSpriteGroup { mood = m, sprites = new[] { Sprite($"{part}{m}1"), Sprite($"{part}{m}2") } })
        .ToArray();

    private static Sprite Sprite(string name) => new Sprite { name = name };

    private static GameObject Ui(string name, Transform parent, float x, float y, float width, float height)
    {
        // The RectTransform is requested at creation so that the cast below holds. A null parent
        // makes the object a root.
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent);
        var rect = (RectTransform)go.transform;
        rect.anchoredPosition = new Vector2(x, y);
        rect.sizeDelta = new Vector2(width, height);
        return go;
    }

    private static Image Img(string name, Transform parent, float x = 0, float y = 0, float width = 100, float height = 100)
    {
        var image = Ui(name, parent, x, y, width, height).AddComponent<Image>();
        // Each image's sprite carries its object's name, which is what Show prints.
        image.sprite = Sprite(name);
        return image;
    }

    private static Button Btn(string name, Transform parent, float x, float y, params UnityAction[] onClick)
    {
        // Buttons are 240 by 60 images, and every given action is added as a listener. A button
        // given none does nothing when clicked.
        var button = Img(name, parent, x, y, 240, 60).gameObject.AddComponent<Button>();
        foreach (UnityAction action in onClick) button.onClick.AddListener(action);
        return button;
    }

    private static TextMeshProUGUI Txt(string name, Transform parent, float x, float y, string text)
    {
        var label = Ui(name, parent, x, y, 400, 80).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Scene building holds back Awake and OnEnable until the whole build ends, so the fields Set
    /// writes here are in place before those run.
    /// </summary>
    private static T With<T>(GameObject host, params object[] fields) where T : Component =>
        Set(host.AddComponent<T>(), fields);

    /// <summary>
    /// Sets inspector fields by name, private ones too, as a scene file does.
    /// </summary>
    private static T Set<T>(T target, params object[] fields)
    {
        // The fields array alternates a field name and its value. An odd count fails on the last
        // name, and a value of the wrong type makes SetValue throw.
        for (int i = 0; i < fields.Length; i += 2)
        {
            FieldInfo field = null;
            // Private fields of a base class are not returned for a derived type, so the search
            // walks up the base types until one of them declares the name.
            for (Type t = target.GetType(); field == null && t != null; t = t.BaseType)
                field = t.GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field == null) throw new MissingFieldException(target.GetType().Name, (string)fields[i]);
            field.SetValue(target, fields[i + 1]);
        }
        return target;
    }
}
