/*
 * Plays the game end to end: each test loads a scene with Engine.Load, feeds typed commands to
 * Program.Run (clicks on a component's method, waits in seconds, pointer down at x y and up,
 * keys), then checks what the game printed along with PlayerPrefs values, Time.timeScale and
 * objects looked up by name. xUnit builds a new GameTests for every test, so each one gets a fresh
 * StringWriter as the console and reads only its own output. Shows checks that lines were printed
 * in a given order, and Count counts exact repeats of one line.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in and the console are shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The jobs of the game, played through the example's scenes and typed commands.</summary>
public class GameTests
{
    /// <summary>
    /// Followed by "up", this press fires one shot; the level tests reuse it so every shot they
    /// take bends the line the same way.
    /// </summary>
    private const string Top = "down 200 828"; // amplitude 12 at the left edge of the screen

    /// <summary>
    /// Receives everything the game writes through Console once the constructor redirects it; tests
    /// read it back only through Lines.
    /// </summary>
    private readonly StringWriter screen = new StringWriter();

    /// <summary>
    /// Runs before every test, because xUnit constructs the class anew each time, so each test
    /// starts with an empty screen and the scenes registered.
    /// </summary>
    public GameTests()
    {
        Console.SetOut(screen);
        Scenes.Register();
    }

    /// <summary>
    /// Lines are handed to Program.Run one at a time and in order, so a "wait" only affects the
    /// commands that come after it.
    /// </summary>
    private void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Program.Run(line);
        }
    }

    /// <summary>
    /// Reaches level 1 the way a player does: pick it in the level menu, then start it from the
    /// preview, with a short wait after each click.
    /// </summary>
    private void PlayLevel1(params string[] lines)
    {
        Engine.Load("level_menu");
        Run("click LevelSelectionController goToGame 1", "wait 0.02", "click LevelPreviewController startLevel", "wait 0.02");
        Run(lines);
    }

    /// <summary>The lines were printed, in this order.</summary>
    private void Shows(params string[] lines)
    {
        // The leading "\n", together with the newline left after the last printed line, lets every
        // printed line be found as "\n" + line + "\n", so only whole lines match and "scene menu"
        // never matches a longer line.
        string output = "\n" + string.Join("\n", Lines());
        int at = 0;
        foreach (string line in lines)
        {
            // Searching from "at" makes the expected lines match in order, and a line listed twice
            // needs two separate printed copies.
            int found = output.IndexOf("\n" + line + "\n", at, StringComparison.Ordinal);
            Assert.True(found >= 0, "not shown after " + at + ": " + line + "\n" + output);
            // Moves "at" onto the newline that ends the match, which is also the newline that
            // starts the next line; e.g. in "\nscene splash\nscene menu\n" the first match is at
            // 0, at becomes 0 + 12 + 1 = 13, and "\nscene menu\n" starts there.
            at = found + line.Length + 1;
        }
    }

    /// <summary>
    /// Removing "\r" keeps the comparisons working when the writer uses Windows line endings.
    /// </summary>
    private string[] Lines() => screen.ToString().Replace("\r", "").Split('\n');

    /// <summary>
    /// Counts whole-line matches only, so longer lines that merely contain the text are not
    /// counted.
    /// </summary>
    private int Count(string line) => Array.FindAll(Lines(), shown => shown == line).Length;

    /// <summary>
    /// The splash movie must finish and the menu must load and start its music within 0.05 s of
    /// waiting.
    /// </summary>
    [Fact]
    public void SplashPlaysItsMovieThenTheMenuOpensWithMusic()
    {
        Engine.Load("splash");
        Run("wait 0.05");
        Shows("scene splash", "movie splash_menu_final.mp4", "scene menu", "audio play ui_music_loop");
    }

    [Fact]
    public void MainMenuGoesToCreditsAndLevelSelection()
    {
        Engine.Load("menu");
        // After 0.45 s the transition animation already exists but the credits scene has not
        // loaded yet; the extra 0.1 s on the next line lets the load happen.
        Run("click ScreenTransitionController goToCredits", "wait 0.45");
        Assert.NotNull(GameObject.Find("TransitionAnim"));
        Assert.DoesNotContain("scene credits", screen.ToString());
        Run("wait 0.1", "click MainMenuController goToMenu", "wait 0.02", "click MainMenuController goToCredits", "wait 0.02",
            "click MainMenuController goToMenu", "wait 0.02", "click MainMenuController goToGame", "wait 0.02",
            "click LevelSelectionController goToMainMenu", "wait 0.02", "click ScreenTransitionController goToLevelMenu", "wait 0.55");
        Shows("scene menu", "scene credits", "audio play ui_music_loop", "scene menu", "scene credits", "scene menu", "scene level_menu", "scene menu", "scene level_menu");
    }

    [Theory]
    [InlineData(1, 4, 6)]
    [InlineData(2, 4, 9)]
    [InlineData(3, 6, 15)]
    public void LevelSelectionStoresTheLevelAndOpensItsPreview(int level, int moves, int targets)
    {
        // Choosing a level stores its number, move count and target count in PlayerPrefs, e.g.
        // level 3 stores 6 moves and 15 targets, and the preview scene then shows that level's
        // images.
        Engine.Load("level_menu");
        Run("click LevelSelectionController goToGame " + level, "wait 0.05");
        Shows("scene level_cover", "image Moves: moves_" + level);
        Assert.Equal(level, PlayerPrefs.GetInt("currentLevel"));
        Assert.Equal(moves, PlayerPrefs.GetInt("moves"));
        Assert.Equal(targets, PlayerPrefs.GetInt("targets"));
    }

    [Fact]
    public void LevelFourDoesNothingAndBackGoesToTheMenu()
    {
        Engine.Load("level_menu");
        // Level 4 has no data, so the click stores no currentLevel and no cover scene is ever
        // loaded.
        Run("click LevelSelectionController goToGame 4", "wait 0.02");
        Assert.False(PlayerPrefs.HasKey("currentLevel"));
        Run("click LevelSelectionController goToMainMenu", "wait 0.02");
        Shows("scene level_menu", "scene menu");
        Assert.Equal(0, Count("scene level_cover"));
    }

    [Fact]
    public void PreviewShowsTheStoredLevelThenGoesBackOrStartsIt()
    {
        Engine.Load("level_menu");
        // The preview shows whichever level was stored last; after going back and choosing 3,
        // starting it plays Stage3.1 and shows 6 moves.
        Run("click LevelSelectionController goToGame 2", "wait 0.02", "click LevelPreviewController goBack", "wait 0.02",
            "click LevelSelectionController goToGame 3", "wait 0.02", "click LevelPreviewController startLevel", "wait 0.05");
        Shows("scene level_cover", "image Moves: moves_2", "image Targets: targets_2", "image Background: cover_2", "scene level_menu",
            "scene level_cover", "image Moves: moves_3", "scene level", "audio play Stage3.1", "text MovesText: Moves: 6");
    }

    [Fact]
    public void Level1IsWonWithThreeShots()
    {
        // After the first shot the explosion exists at 0.5 s; after 2.45 s more both it and the
        // red target are gone.
        PlayLevel1("wait 8", Top, "wait 0.05", "up", "wait 0.5");
        Assert.NotNull(GameObject.Find("Explosion(Clone)"));
        Run("wait 2.45");
        Assert.Null(GameObject.Find("RedTarget(Clone)"));
        Assert.Null(GameObject.Find("Explosion(Clone)"));
        // The second and third shots are taken after switching to colours 2 and 1, and the hit
        // count climbs 2, 4, then 6, the target count that level 1 stores, which ends the level as
        // a win.
        Run("click LevelController changeCurrentColor 2", Top, "wait 0.05", "up", "wait 5.95",
            "click LevelController changeCurrentColor 1", Top, "wait 0.05", "up", "wait 1.5", "click EndingController mainMenuClicked", "wait 0.05");
        Shows("audio play Stage1", "text MovesText: Moves: 4", "text TargetsHitText: Targets hit: 0", "anim RedTarget(Clone): target_white_spin",
            "audio once slingshot", "log Found note!", "audio once feedback_target", "text TargetsHitText: Targets hit: 1", "text TargetsHitText: Targets hit: 2",
            "text MovesText: Moves: 3", "text TargetsHitText: Targets hit: 4", "text MovesText: Moves: 2", "text TargetsHitText: Targets hit: 6",
            "log pega poha", "scene ending", "audio stop Stage1", "image Background: win_1", "scene menu", "audio play ui_music_loop");
        // Each collected note logs once, so six notes match the six targets of level 1.
        Assert.Equal(6, Count("log Found note!"));
    }

    [Fact]
    public void Level1IsLostWhenTheMovesRunOutAndCanBeTriedAgain()
    {
        PlayLevel1();
        for (int shot = 0; shot < 4; shot++)
        {
            // This press sets a small bend (amplitude 3 in the drag test), and four such shots use
            // up all four moves of level 1 without a win.
            Run("down 200 610", "wait 0.05", "up", "wait 0.3");
        }
        Run("click EndingController tryAgainAndContinueButton", "wait 0.05");
        Shows("text MovesText: Moves: 1", "text MovesText: Moves: 0", "log no céu tem pão?", "scene ending", "audio stop Stage1",
            "image Background: lose_1", "scene level", "audio play Stage1", "text MovesText: Moves: 4");
        // One slingshot sound per shot; trying again reloads the level with its moves back at 4.
        Assert.Equal(4, Count("audio once slingshot"));
    }

    [Fact]
    public void DragBendsTheLineOnlyLeftOfTheThresholdAndOffTheButtons()
    {
        PlayLevel1("down 200 900", "wait 0.05");
        LevelController level = UnityEngine.Object.FindObjectOfType<LevelController>();
        // A press low on the screen bends the line to +12 and a press near the top (y 80) bends it
        // to -12.
        Assert.Equal(12, level.amplitude);
        Run("down 200 80", "wait 0.05");
        Assert.Equal(-12, level.amplitude);
        // The press at x 1000 is right of the threshold and the one at 60 1020 lands on a button,
        // so neither changes the amplitude of 3 set at y 610.
        Run("down 200 610", "wait 0.05", "down 1000 828", "wait 0.05", "down 60 1020", "wait 0.05");
        Assert.Equal(3, level.amplitude);
        // Only the release after Top fires; the releases after the button press do nothing, so the
        // moves drop once, to 3, and never reach 2.
        Run("up", "wait 0.05", Top, "wait 0.05", "up", "wait 0.5", "down 60 1020", "wait 0.05", "up", "wait 0.5");
        Assert.Equal(1, Count("audio once slingshot"));
        Assert.Equal(1, Count("text MovesText: Moves: 3"));
        Assert.Equal(0, Count("text MovesText: Moves: 2"));
    }

    [Fact]
    public void ColourButtonsChangeTheLookAndWhichNotesAShotCollects()
    {
        // Colour 1 is green and colour 2 is blue, as the background sprites show; the shot taken
        // while green is chosen collects no note.
        PlayLevel1("wait 2.2", "click LevelController changeCurrentColor 1", "wait 5.8", Top, "wait 0.05", "up", "wait 1",
            "click LevelController changeCurrentColor 2", "wait 0.02");
        Shows("sprite Background: background_red", "image RedButton: button_white", "anim RedTarget(Clone): target_white_spin",
            "sprite Background: background_green", "image RedButton: button_red", "image GreenButton: button_white", "anim RedTarget(Clone): target_white_out",
            "audio once slingshot", "text MovesText: Moves: 3", "sprite Background: background_blue", "image GreenButton: button_green", "image BlueButton: button_white");
        Assert.Equal(0, Count("log Found note!"));
    }

    [Fact]
    public void PauseStopsTimeAndMusicThenRestartMenuAndEscapeWork()
    {
        // Pausing at 1.9 s sets the time scale to 0 and, during the paused second, no target
        // animation is printed.
        PlayLevel1("wait 1.9", "click LevelController togglePause", "wait 1");
        Assert.NotNull(GameObject.Find("PauseCanvas"));
        Assert.Equal(0, Time.timeScale);
        Assert.DoesNotContain("anim", screen.ToString());
        Run("click LevelController togglePause", "wait 0.2");
        Assert.Null(GameObject.Find("PauseCanvas"));
        // The level is restarted while paused; afterwards the time scale must be back at 1 after
        // the Escape key.
        Run("click LevelController togglePause", "click LevelController restartLevel", "wait 0.05", "click LevelController togglePause", "key Escape", "wait 0.05");
        Assert.Equal(1, Time.timeScale);
        // Leaving for the menu while paused must also leave the time scale at 1.
        Run("click LevelController togglePause", "click LevelController goToMenu", "wait 0.05");
        Shows("audio pause Stage1", "audio unpause Stage1", "anim RedTarget(Clone): target_white_spin", "audio pause Stage1", "audio stop Stage1", "scene level",
            "audio play Stage1", "audio pause Stage1", "scene level", "audio play Stage1", "audio pause Stage1", "audio stop Stage1", "scene menu", "audio play ui_music_loop");
        Assert.Equal(1, Time.timeScale);
    }

    [Theory]
    [InlineData(1, "scene level_cover", 2, 4, 9)]
    [InlineData(2, "scene level_cover", 3, 6, 15)]
    [InlineData(3, "scene level_menu", 3, 0, 0)]
    public void EndingOfAWonLevelContinuesToTheNext(int level, string next, int nextLevel, int moves, int targets)
    {
        // Sets up a won level directly, without playing it, before opening the ending scene.
        PlayerPrefs.SetInt("currentLevel", level);
        PlayerPrefs.SetInt("gameWon", 1);
        Engine.Load("ending");
        Run("wait 0.02", "click EndingController tryAgainAndContinueButton", "wait 0.02");
        // Continuing from level 3 goes to the level menu instead of a cover; currentLevel stays 3
        // and moves and targets read 0.
        Shows("image Background: win_" + level, next);
        Assert.Equal(nextLevel, PlayerPrefs.GetInt("currentLevel"));
        Assert.Equal(moves, PlayerPrefs.GetInt("moves"));
        Assert.Equal(targets, PlayerPrefs.GetInt("targets"));
    }

    [Fact]
    public void SceneTransitionFadesInLoadsOnceAndFadesOut()
    {
        // The flag is static, so it is cleared first to keep the test from depending on what
        // earlier tests left in it.
        SceneTransitionManager.alreadyCalled = false;
        Engine.Load("menu");
        Run("wait 0.05");
        SceneTransitionManager fader = new GameObject("Fader").AddComponent<SceneTransitionManager>();
        fader.StartCoroutine(SceneTransitionManager.fadeInAndLoad("credits"));
        // Started in the same frame as the credits fade, this second call only prints the warning,
        // and level_menu never loads.
        fader.StartCoroutine(SceneTransitionManager.fadeInColorAndLoad("level_menu", Color.white));
        Run("wait 0.1");
        float alpha = SceneTransitionManager.getOverlayImage().color.a;
        // After 0.1 s of fading, the overlay's alpha is expected to sit between 0.1 and 0.9.
        Assert.InRange(alpha, 0.1f, 0.9f);
        Run("wait 0.35");
        // The overlay is fully opaque at 0.45 s, yet the credits scene still loads only after a
        // further 0.1 s.
        Assert.Equal(1, SceneTransitionManager.getOverlayImage().color.a);
        Assert.DoesNotContain("scene credits", screen.ToString());
        Run("wait 0.1");
        Shows("warning fadeInColorAndLoad already called on this scene, don't do that!", "scene credits");
        Assert.DoesNotContain("scene level_menu", screen.ToString());

        fader = new GameObject("Fader").AddComponent<SceneTransitionManager>();
        fader.StartCoroutine(SceneTransitionManager.fadeOut());
        Run("wait 0.3");
        // Within 0.3 s the fade-out removes the overlay object and clears the flag, so a later
        // fade can load a scene again.
        Assert.Null(GameObject.Find("~SceneTransition"));
        Assert.False(SceneTransitionManager.alreadyCalled);
    }

    [Fact]
    public void ColorPaletteReadsItsHexStringsAndKeepsOneInstance()
    {
        // Each expected channel is one hex byte of the palette string divided by 255, with alpha
        // 1.
        Assert.Equal(new Color(0xe2 / 255f, 0x6d / 255f, 0x6d / 255f, 1), ColorPalette.getColorFromString("red"));
        Assert.Equal(new Color(0x5b / 255f, 0xc6 / 255f, 0xd3 / 255f, 1), ColorPalette.getColorFromString("blue"));
        Assert.Equal(new Color(0xc1 / 255f, 0xd2 / 255f, 0x53 / 255f, 1), ColorPalette.getColorFromString("green"));
        // A name the palette does not know gives white.
        Assert.Equal(Color.white, ColorPalette.getColorFromString("purple"));
        // A hex string without its leading '#' is rejected by TryParseHtmlString, so getColor
        // returns the all-zero default colour.
        Assert.Equal(default(Color), ColorPalette.Instance.getColor("e26d6d"));
        ColorPalette palette = ColorPalette.Instance;
        Engine.Load("menu");
        // Loading a scene keeps the same palette instance.
        Assert.Same(palette, ColorPalette.Instance);
    }

    [Fact]
    public void UnreadableCommandsPrintAnErrorAndPlayGoesOn()
    {
        Engine.Load("menu");
        Run("", "# a comment", "jump", "wait soon", "click Nothing goToGame", "click MainMenuController goNowhere", "click MainMenuController goToGame", "wait 0.05");
        // Four error lines are expected, and the valid goToGame click after the bad lines still
        // loads level_menu, so a bad line does not stop the run.
        Assert.Equal(4, Array.FindAll(Lines(), shown => shown.StartsWith("error ")).Length);
        Shows("scene menu", "scene level_menu");
    }
}
