// The host's part on the stand-in for the Unity engine: the game's scenes, registered by the names
// that the scripts load, with the objects and inspector values their controllers use. Art and
// sound are blank placeholders: sprites and clips with a name.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>Starts afresh with every scene and resource of the game registered.</summary>
    public static void Register()
    {
        // Reset comes first, so a second Register starts from nothing: objects, scenes, resources
        // and prefs are all gone.
        Engine.Reset();
        AudioAssets audio = ScriptableObject.CreateInstance<AudioAssets>();
        // SoundController finds clips by name with Array.Find, so playMusic and playSfx must be
        // given exactly these names.
        audio.musics = Array.ConvertAll(new[] { "ui_music_loop", "Stage1", "Stage2", "Stage3.1" }, Asset<AudioClip>);
        audio.soundEffects = Array.ConvertAll(new[] { "slingshot", "feedback_target" }, Asset<AudioClip>);
        GameObject sound = Engine.Prefab("SoundController");
        sound.AddComponent<SoundController>().AudioAssets = audio;
        // The name matches the [Prefab] of SoundController, so when no SoundController is live,
        // Singleton's Instance loads this prefab from Resources and copies it, and the copy keeps
        // the same AudioAssets.
        Engine.AddResource("SoundController", sound);

        // Each builder runs inside Engine.Load while loading is set, so no Awake runs until every
        // object of the scene exists.
        Engine.AddScene("splash", () => Add<SplashController>("Splash"));
        Engine.AddScene("menu", () =>
        {
            Add<MainMenuController>("Menu");
            ScreenTransitionController transition = Add<ScreenTransitionController>("Transition");
            transition.transitionAnim = new GameObject("TransitionAnim");
            transition.transitionAnim.SetActive(false);
        });
        Engine.AddScene("credits", () => Add<MainMenuController>("Credits"));
        Engine.AddScene("level_menu", () => Add<LevelSelectionController>("LevelSelection"));
        Engine.AddScene("level_cover", () =>
        {
            LevelPreviewController preview = Add<LevelPreviewController>("LevelPreview");
            preview.listBackgrounds = Sprites("cover");
            preview.listMoves = Sprites("moves");
            preview.listTargets = Sprites("targets");
            preview.moves = Add<Image>("Moves");
            preview.targets = Add<Image>("Targets");
            preview.backgrounds = Add<Image>("Background");
        });
        Engine.AddScene("level", Level);
        Engine.AddScene("ending", () =>
        {
            EndingController ending = Add<EndingController>("Ending");
            ending.winBackgrounds = Sprites("win");
            ending.loseBackgrounds = Sprites("lose");
            ending.background = Add<Image>("Background");
        });
    }

    /// <summary>The screen is 1920x1080 pixels; the camera shows x -40..40 and y -22.5..22.5.</summary>
    private static void Level()
    {
        // A size of 22.5 shows 45 units over 1080 pixels, about 0.0417 units a pixel, so the 1920
        // pixel width covers 80 units.
        Add<Camera>("Main Camera").orthographicSize = 22.5f;
        // The EventSystem sets EventSystem.current when it wakes.
        Add<EventSystem>("EventSystem");
        LevelController level = Add<LevelController>("Level");
        level.segmentsParent = new GameObject("Segments");
        // The parent sits on the left edge of the camera's view.
        level.segmentsParent.transform.position = new Vector3(-40, 0, 0);
        level.segmentPrefab = Engine.Prefab("Segment");
        level.segmentPrefab.AddComponent<SpriteRenderer>();
        level.segmentPrefab.AddComponent<SegmentController>();
        BoxCollider2D box = level.segmentPrefab.AddComponent<BoxCollider2D>();
        // Segment boxes are triggers with no Rigidbody2D, and targets have a Rigidbody2D but no
        // trigger, so only a segment and a target pair up for trigger exits. Two segments never
        // pair, and neither do two targets. They touch while their centres are closer than (0.3 +
        // 1.6) / 2 = 0.95 units on both axes.
        box.size = new Vector2(0.3f, 0.3f);
        box.isTrigger = true;
        level.redTargetPrefab = Target("RedTarget", NoteColor.RED);
        level.greenTargetPrefab = Target("GreenTarget", NoteColor.GREEN);
        level.blueTargetPrefab = Target("BlueTarget", NoteColor.BLUE);
        level.frequency = 4;
        level.horizontalDragThreshold = -20;
        level.tapButton = Asset<Sprite>("tap_button");
        level.redButtonSprite = Asset<Sprite>("button_red");
        level.greenButtonSprite = Asset<Sprite>("button_green");
        level.blueButtonSprite = Asset<Sprite>("button_blue");
        level.whiteButtonSprite = Asset<Sprite>("button_white");
        level.colorBackgrounds = Array.ConvertAll(new[] { "background_red", "background_green", "background_blue" }, Asset<Sprite>);
        level.background = Add<SpriteRenderer>("Background");
        level.movesText = Add<Text>("MovesText");
        level.targetsHitText = Add<Text>("TargetsHitText");
        level.pauseCanvas = new GameObject("PauseCanvas");
        level.pauseCanvas.SetActive(false);
        level.pauseButton = Button("PauseButton", 60);
        // With 100 pixel wide images, the red button takes presses strictly between x 1570 and
        // 1670, so down 1620 1020 hits it. The buttons have 20 pixel gaps between them.
        level.redButton = Button("RedButton", 1620);
        level.greenButton = Button("GreenButton", 1740);
        level.blueButton = Button("BlueButton", 1860);
    }

    private static GameObject Target(string name, NoteColor color)
    {
        GameObject target = Engine.Prefab(name);
        target.AddComponent<SpriteRenderer>();
        NoteController note = target.AddComponent<NoteController>();
        note.noteColor = color;
        note.explosionPrefab = Engine.Prefab("Explosion");
        target.AddComponent<Animator>();
        target.AddComponent<BoxCollider2D>().size = new Vector2(1.6f, 1.6f);
        target.AddComponent<Rigidbody2D>();
        return target;
    }

    /// <summary>A 100x100 pixel button at the top of the screen.</summary>
    private static Button Button(string name, float x)
    {
        Button button = Add<Button>(name);
        // The hit test measures a Graphic's sizeDelta, so the Image gives the button its 100 by
        // 100 pixel clickable area; the Button itself has no size.
        button.gameObject.AddComponent<Image>().rectTransform.sizeDelta = new Vector2(100, 100);
        // Centred at y 1020, the button spans 970 to 1070, just under the top edge at 1080.
        button.transform.position = new Vector3(x, 1020, 0);
        return button;
    }

    /// <summary>
    /// A new GameObject joins the running scene at once; inside a scene builder its Awake waits
    /// until the load is done.
    /// </summary>
    private static T Add<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

    /// <summary>
    /// Only the name is set, and the name is all that the console shows and all that
    /// SoundController matches on.
    /// </summary>
    private static T Asset<T>(string name) where T : UnityEngine.Object, new() => new T { name = name };

    /// <summary>One placeholder sprite a level: NAME_1 to NAME_3.</summary>
    private static Sprite[] Sprites(string name) => new[] { Asset<Sprite>(name + "_1"), Asset<Sprite>(name + "_2"), Asset<Sprite>(name + "_3") };
}
