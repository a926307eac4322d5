/*
 * Plays whole runs through the host with text commands and checks the screen text that each
 * command returns, along with board cards, UI objects, static game state and PlayerPrefs. Helpers
 * pick a screen line by its start, build expected tips from the language pack and put down a gold
 * card and take it. Tests that check what is kept make a new Host(1) and read its screen and
 * preferences.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary> The game's jobs, run through the scenes and commands as a player runs them. </summary>
public class FlowTests : GameTest
{
    /// <summary>
    /// Gives the first screen line that starts with start, or null when none does, so a window or
    /// tip that is not open compares equal to null.
    /// </summary>
    static string Line(string screen, string start) { return screen.Split('\n').FirstOrDefault(l => l.StartsWith(start)); }
    /// <summary>
    /// Builds the tip from the active language's string for id, so the expected text follows
    /// whichever language is chosen.
    /// </summary>
    static string TipText(string id, params object[] args) { return "tip: " + string.Format(BMLanguagePack.GetTranslatedString(id), args); }
    /// <summary>
    /// Single throws unless exactly one Hero reference is left on the board, and Object's bool then
    /// reads false once that hero is destroyed.
    /// </summary>
    static bool TheHeroIsGone() { return !Board.OfType<Hero>().Single(); }
    /// <summary>
    /// FindObjectsOfType sees only active objects, and Single throws unless exactly one active
    /// Animator bears the button's name.
    /// </summary>
    static bool Lit(string button) { return Object.FindObjectsOfType<Animator>().Single(a => a.name == button).GetBool("Active"); }

    /// <summary> Puts a gold card of this amount in cell id and takes it. </summary>
    string TakeGold(int id, int amount)
    {
        Gold gold = Map.inst.pool.GiveGold(0);
        gold.level = amount;
        Place(id, gold);
        return Do("tap " + id);
    }

    [Theory]
    [InlineData("Normal", "tap 14", 1, "moves 1", null)]
    [InlineData("Turns", "key G", 29, "turns left 1", null)]
    [InlineData("Turns", "key G", 30, "turns left 0", "death window: gold 0 | kills 0 | turns 30")]
    // 70, not 61: GameController.Timer takes 0.07 s off per wait that lasts 5 frames (0.083 s), so its 60 s last about 71.
    [InlineData("Timer", "wait 70", 1, "time left 0.0s", "death window: gold 0 | kills 0 | time 1:00")]
    public void EachModeCountsItsOwnWayAndEnds(string mode, string command, int times, string counter, string death)
    {
        NewGame("4x4", mode);
        string screen = Do(Enumerable.Repeat(command, times).ToArray());
        // The counter closes the gold line: in Turns mode 29 ended turns leave 1, and the 30th
        // leaves 0 and opens the death window.
        Assert.EndsWith(counter, Line(screen, "gold"));
        Assert.Equal(death, Line(screen, "death window"));
        var mothers = UI_Controller.inst.rightMothers;
        Assert.All(Enumerable.Range(0, 3), i => Assert.Equal(i == (int)GameController.inst.gameMode, mothers[i].activeSelf));
    }

    [Theory]
    [InlineData("Normal", "turns 2")]
    [InlineData("Turns", "turns 2")]
    [InlineData("Timer", "time 0:03")]
    public void DeathTurnsTheCardsBackShowsTheRunAndAgainStartsAnew(string mode, string last)
    {
        NewGame("4x4", mode);
        MeleeEnemy enemy = Map.inst.pool.GiveMeEnemy(0);
        enemy.maxHealthPoints = 3;
        Place(9, enemy);
        Do("tap 9");
        TakeGold(10, 4);
        string screen = Do("key D");
        // Gold 7 is 3 for the enemy of health 3 plus the 4 taken, and the last field counts two
        // turns, or in Timer the time played.
        Assert.Equal("death window: gold 7 | kills 1 | " + last, Line(screen, "death window"));
        Assert.All(Board.Where(t => !(t is Hero)), t => Assert.Equal(180, t.rectTrans.rotation.eulerAngles.y));
        Assert.InRange(Object.FindObjectsOfType<Reverse>().Length, 0, 1);  // one back per turning card, back to the pool after

        screen = Do("click Again");
        Assert.Null(Line(screen, "death window"));
        Assert.StartsWith("gold 0 | X: 1 | Turns to boss: 10", screen.Split('\n')[1]);
        // Object's bool skips destroyed or null cards, so 15 live cards surround the hero on the
        // 16 cells.
        Assert.Equal(15, Board.Count(t => t && !(t is Hero)));
        Assert.Equal(GameController.GameState.Play, GameController.gameState);
    }

    [Fact]
    public void BestIsKeptPerSizeAndModeAndBeatingItPopsUpOncePerRun()
    {
        NewGame();
        Assert.DoesNotContain("new best", TakeGold(9, 5));  // nothing to beat yet
        Do("key D", "click Again", "key D");                 // a poorer run keeps the best
        // Bests are kept per mode and, as the 3x3 line shows, per size, and the 4x4 Normal best of
        // 5 is stored under 4NormalHighScore.
        Assert.Contains("best: Normal 5, Timer 0, Turns 0", Do("click Menu"));
        Assert.Contains("best: Normal 0, Timer 0, Turns 0", Do("click 3x3"));
        Assert.Equal(5, PlayerPrefs.GetInt("4NormalHighScore"));

        Do("click 4x4", "click Play");
        // Taking 3 and then 3 more makes 6, which beats the kept 5 and pops up once, and after
        // Close, reaching 9 pops up nothing.
        Assert.DoesNotContain("new best", TakeGold(9, 3));
        Assert.Contains("new best: 6", TakeGold(10, 3));
        Do("click Close");
        Assert.DoesNotContain("new best", TakeGold(9, 3));
        Assert.EndsWith("| crown", Line(Do("key D"), "death window"));
        Assert.Contains("best: Normal 9,", Do("click Menu"));
    }

    [Theory]
    [InlineData("click Pause")]
    [InlineData("background")]
    public void PauseHoldsTheClockUntilResume(string command)
    {
        NewGame("4x4", "Timer");
        Do(command);
        // The timer bar holds still through 20 paused waits and falls only after Resume.
        float left = UI_Controller.inst.timerBar.fillAmount;
        Assert.Contains("pause window", Do("wait 20"));
        Assert.Equal(left, UI_Controller.inst.timerBar.fillAmount);
        Assert.DoesNotContain("pause window", Do("click Resume", "wait 2"));
        Assert.True(UI_Controller.inst.timerBar.fillAmount < left);
        Assert.Equal(GameController.GameState.Play, GameController.gameState);
    }

    [Fact]
    public void TipsComeInOrderOnceEverAndTheFingerMovesTheHero()
    {
        Assert.Equal(TipText("TID_TUT_HERO_CARD"), Line(Do("click 4x4", "click Normal", "click Play"), "tip:"));
        // Each tap on cell 0, which is no neighbour of the hero in cell 10, moves the tips on one
        // step: hero card, health 10/10, movement, then the finger.
        Assert.Equal(TipText("TID_TUT_HERO'S_HEALTH", 10, 10), Line(Do("tap 0"), "tip:"));
        Assert.Equal(TipText("TID_TUT_MOVEMENT"), Line(Do("tap 0"), "tip:"));
        Blockade shut = Map.inst.pool.GiveBlockade();
        Place(6, shut);
        Assert.False(shut.Opened());
        Assert.Equal("finger over cell 14 (tap it)", Line(Do("tap 0"), "finger"));  // not over the shut blockade
        Assert.Equal("finger over cell 14 (tap it)", Line(Do("tap 9"), "finger"));  // only the finger takes a tap
        Assert.IsType<Hero>(Board[10]);
        string screen = Do("tap 14");
        Assert.IsType<Hero>(Board[14]);
        Assert.EndsWith("moves 1", Line(screen, "gold"));
        Assert.Equal(TipText("TID_TUT_ENEMY", 7), Line(screen, "tip:"));
        Do("tap 0");  // closes it; the potion tip shows and is never closed

        host = new Host(1);
        Assert.DoesNotContain("tip:", Do("click Play"));  // the closed ones are gone, the card tips wait for a turn
        // The potion tip that was left open comes back only once a turn ends, and after Skip
        // closes it, no later turn or restart brings a tip.
        Assert.Equal(TipText("TID_TUT_POTION", 4), Line(Do("key G"), "tip:"));
        Assert.DoesNotContain("tip:", Do("click Skip", "key G"));
        host = new Host(1);
        Assert.DoesNotContain("tip:", Do("click Play", "key G"));
        Assert.False(Tutorial.Showing());
    }

    [Fact]
    public void SkipOnTheFingerTipFreesInput()
    {
        Assert.NotNull(Line(Do("click 4x4", "click Normal", "click Play", "tap 0", "tap 0", "tap 0"), "finger"));
        Do("click Skip");
        Assert.False(Tutorial.Showing());
        Assert.False(InputHandler.block);
    }

    [Fact]
    public void SoundOffSilencesTheGameAndTheTorchAndDimsTheButton()
    {
        Do("click Sound");
        // A default of -1 tells a stored 0 apart from a missing key.
        Assert.Equal(0, PlayerPrefs.GetFloat("Sounds", -1));
        Assert.Equal(0, PlayerPrefs.GetFloat("torchSound", -1));
        Assert.Equal(0, TorchSoundSource.inst.GetComponent<AudioSource>().volume);
        Assert.False(Lit("Sound"));
        // Select is lazy, so Assert.All enumerates it and runs each command in order as its screen
        // is checked for a sounds: line.
        Assert.All(new[] { "click 4x4", "click Play", "click Skip", "tap 14", "key D", "click Again", "click Pause" }.Select(host.Do),
            screen => Assert.DoesNotContain("sounds:", screen));

        Do("click Sound");
        Assert.Equal(1, PlayerPrefs.GetFloat("Sounds", -1));
        Assert.Equal(1, PlayerPrefs.GetFloat("torchSound", -1));
        Assert.True(Lit("Sound"));
        Assert.Contains("sounds: cardTap", Do("click Resume", "tap 14"));
    }

    [Theory]
    [InlineData("Sound", "Sounds", "sound")]
    [InlineData("Music", "Music", "music")]
    public void AVolumeSwitchIsKeptAcrossARestart(string button, string key, string label)
    {
        Do("click " + button);
        Assert.Equal(0, PlayerPrefs.GetFloat(key, -1));
        // The new host reads the stored 0 back, so its first screen shows the switch off.
        host = new Host(1);
        Assert.Contains(label + " off", host.Screen());
        Assert.Contains(label + " on", Do("click " + button));
        Assert.Equal(1, PlayerPrefs.GetFloat(key, -1));
    }

    [Fact]
    public void RussianIsLitTranslatesTheGameAndIsKept()
    {
        Do("click Russian");
        Assert.True(Lit("Russian"));
        Assert.False(Lit("English"));
        host = new Host(1);
        // Russian stays chosen in the new host: it is shown and lit, and it is used for the first
        // run's texts and tips.
        Assert.Contains("language Russian", host.Screen());
        Assert.True(Lit("Russian"));
        Assert.False(Lit("English"));
        string screen = Do("click Play");
        Assert.Equal("Ходов до босса: 10", UI_Controller.inst.turnsToBossText.text);
        Assert.Equal("tip: Это ваш герой. Соберите как можно больше золота, пока он жив.", Line(screen, "tip:"));
    }

    [Theory]
    [InlineData("key G", "Turns to boss: 9 | moves 1", false)]
    [InlineData("key D", "Turns to boss: 10 | moves 0", true)]
    public void TheDebugKeysEndATurnOrKillTheHero(string key, string counters, bool dead)
    {
        // key G ends a turn (turns to boss 9, moves 1), while key D kills the hero, keeps both
        // counters and opens the death window.
        NewGame();
        string screen = Do(key);
        Assert.EndsWith(counters, Line(screen, "gold"));
        Assert.Equal(dead, TheHeroIsGone());
        Assert.Equal(dead, Line(screen, "death window") != null);
    }

    [Theory]
    [InlineData("click Quit")]
    [InlineData("click Play;click Skip;click Pause;click Quit")]
    [InlineData("click Play;click Skip;key D;click Quit")]
    public void QuitEndsTheProgram(string commands)
    {
        // Every command but the last runs first without requesting a quit, and then Quit ends the
        // program from the menu, from the pause window or after death.
        string[] steps = commands.Split(';');
        Do(steps.SkipLast(1).ToArray());
        Assert.False(Engine.quitRequested);
        Do(steps.Last());
        Assert.True(Engine.quitRequested);
    }
}
