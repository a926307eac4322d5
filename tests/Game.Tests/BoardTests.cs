using System.Linq;
using UnityEngine;
using Xunit;

/// <summary> The board's rules, played through taps and the debug keys on a 4x4 board, hero in cell 10. </summary>
public class BoardTests : GameTest
{
    static Pool ThePool { get { return Map.inst.pool; } }

    /// <summary> An item of that level in cell id, as the map gives it. </summary>
    static T Put<T>(int id, T item, int level) where T : Item
    {
        item.level = level;
        return Place(id, item);
    }

    static float TimeLeft { get { return UI_Controller.inst.timerBar.fillAmount * GameController.inst.startTime; } }

    /// <summary> Runs the command that many times and gives the screen. </summary>
    string Repeat(string command, int times)
    {
        Do(Enumerable.Repeat(command, times).ToArray());
        return host.Screen();
    }

    // Job 2: the taken card's cell gets the hero, the cards behind the old cell slide one cell after him
    // along that line only (no wrap into the next row), and a new card comes in at the far edge.
    [Theory]
    [InlineData(9, new[] { 10, 11 })]
    [InlineData(11, new[] { 10, 9, 8 })]
    [InlineData(6, new[] { 10, 14 })]
    [InlineData(14, new[] { 10, 6, 2 })]
    public void TapNextToTheHeroTakesTheCardAndSlidesTheLine(int cell, int[] line)
    {
        NewGame();
        Put(cell, ThePool.GiveGold(0), 2);
        Tile[] before = (Tile[])Board.Clone();
        string screen = Do("tap " + cell);

        Tile[] expected = (Tile[])before.Clone();
        expected[cell] = before[10];
        for (int i = 0; i + 1 < line.Length; i++) expected[line[i]] = before[line[i + 1]];
        int edge = line[line.Length - 1];
        for (int id = 0; id < 16; id++)
            if (id != edge) Assert.Same(expected[id], Board[id]);
        Assert.DoesNotContain(Board[edge], before.Where((t, id) => id != cell));
        for (int id = 0; id < 16; id++)
            Assert.True(Vector2.Distance(Map.inst.GiveMePosOfTile(id), Board[id].rectTrans.anchoredPosition) < 0.5f, "cell " + id);
        Assert.Contains("gold 2 | X: 1 | Turns to boss: 9 | moves 1", screen);
    }

    // A card two cells away shakes; a tap on the hero does nothing. Neither moves a card or counts a turn.
    [Theory]
    [InlineData(8, true)]
    [InlineData(10, false)]
    public void TapAwayFromTheNeighboursLeavesTheBoard(int cell, bool shakes)
    {
        NewGame();
        Tile[] before = (Tile[])Board.Clone();
        string screen = Do("tap " + cell);
        Assert.True(before.SequenceEqual(Board));
        Assert.Contains("Turns to boss: 10 | moves 0", screen);
        Assert.Equal(shakes, screen.Contains("cardTap"));
    }

    // A card pooled in the middle of its shake shakes about its new cell when it comes back.
    [Fact]
    public void ACardPooledMidShakeShakesInItsNewCell()
    {
        NewGame();
        Gold gold = Place(0, ThePool.GiveGold(0));
        Do("tap 0");
        Place(0, ThePool.GivePotion(0));
        Assert.Same(gold, Place(3, ThePool.GiveGold(0)));
        Do("tap 3", "wait 1");
        Assert.True(Vector2.Distance(Map.inst.GiveMePosOfTile(3), gold.rectTrans.anchoredPosition) < 0.5f);
    }

    // Job 3 and Hero.CompareHP: no shield, a shield stronger than the hit, a shield that breaks.
    [Theory]
    [InlineData(0, 4, 0, "[ 9 Hero 6/10]")]
    [InlineData(1, 3, 5, "[ 9 Hero 10/10 2]")]
    [InlineData(2, 5, 3, "[ 9 Hero 8/10]")]
    public void KillingAnEnemyCostsShieldThenHealthAndPaysItsHealth(int type, int health, int shield, string hero)
    {
        NewGame();
        MeleeEnemy enemy = ThePool.GiveMeEnemy(type);
        enemy.maxHealthPoints = health;
        Place(9, enemy);
        TheHero.shieldLevel = shield;
        string screen = Do("tap 9");
        Assert.Contains(hero, screen);
        Assert.Contains("gold " + health + " |", screen);
        Do("key D");
        Assert.Equal("1", Death.inst.killsText.text);
        Assert.Equal(health.ToString(), Death.inst.goldText.text);
    }

    // Job 4: each turn toggles a trap; shown it hits for its level, hidden it is passed safely.
    [Theory]
    [InlineData(0, "[ 9 Trap 0]", "[ 9 Hero 10/10]")]
    [InlineData(1, "[ 9 Trap 3]", "[ 9 Hero 7/10]")]
    [InlineData(2, "[ 9 Trap 0]", "[ 9 Hero 10/10]")]
    public void TrapsToggleEachTurnAndHurtOnlyWhenShown(int turns, string trap, string hero)
    {
        NewGame();
        Trap t = ThePool.GiveTrap();
        t.maxHealthPoints = 3;
        Place(9, t).Hide();
        Assert.Contains(trap, Repeat("key G", turns));
        Assert.Contains(hero, Do("tap 9"));
    }

    // Job 5: the boss comes with the card made when the countdown hits 0 (not at 1), with the hero's max
    // health + 2 (curHP is below it here); killing it raises the max health and the multiplier, pays
    // its health times the new multiplier and restarts the countdown.
    [Fact]
    public void TheBossComesAtZeroTurnsAndItsDeathRaisesMaxHealthAndMultiplier()
    {
        NewGame();
        Put(11, ThePool.GivePotion(0), 1);
        Do("tap 11");
        Repeat("key G", 7);
        Put(7, ThePool.GivePotion(0), 1);
        Assert.Contains("Turns to boss: 1", Do("tap 7"));
        Assert.IsNotType<MeleeBoss>(Board[15]);
        Put(6, ThePool.GivePotion(0), 1);
        TheHero.curHP = 8;
        Assert.Contains("Turns to boss: 0", Do("tap 6"));
        MeleeBoss boss = Assert.IsType<MeleeBoss>(Board[7]);
        Assert.Equal(12, boss.maxHealthPoints);
        TheHero.shieldLevel = 12;
        string screen = Do("tap 7");
        Assert.Contains("[ 7 Hero 9/11]", screen);
        Assert.Contains("gold 24 | X: 2 | Turns to boss: 10 |", screen);
    }

    // Job 6: potion (and its cap), shield (stronger replaces, weaker adds 1), shoe (adds turns, spends none).
    [Theory]
    [InlineData("Normal", "Potion", 3, 5, 0, "[ 9 Hero 8/10]")]
    [InlineData("Normal", "Potion", 8, 5, 0, "[ 9 Hero 10/10]")]
    [InlineData("Normal", "Shield", 5, 10, 2, "[ 9 Hero 10/10 5]")]
    [InlineData("Normal", "Shield", 2, 10, 5, "[ 9 Hero 10/10 6]")]
    [InlineData("Turns", "Shoe", 5, 10, 0, "turns left 35")]
    public void TakingAnItemMovesTheHeroAndGivesItsLevel(string mode, string kind, int level, int hp, int shield, string shown)
    {
        NewGame("4x4", mode);
        Item item = kind == "Potion" ? ThePool.GivePotion(0) : kind == "Shield" ? ThePool.GiveShield(0) : (Item)ThePool.GiveShoe();
        Put(9, item, level);
        TheHero.curHP = hp;
        TheHero.shieldLevel = shield;
        string screen = Do("tap 9");
        Assert.IsType<Hero>(Board[9]);
        Assert.Contains(shown, screen);
        // Taken, it went back to its pool: the new card is it, or the pool gives it next.
        Assert.True(Board.Contains(item) || item == (kind == "Shoe" ? ThePool.GiveShoe() : kind == "Potion" ? ThePool.GivePotion(0) : ThePool.GiveShield(0)));
    }

    // Timer mode: an hourglass adds its level to the clock, never past the start time.
    [Fact]
    public void AnHourglassAddsTimeUpToTheStart()
    {
        NewGame("4x4", "Timer");
        Put(9, ThePool.GiveHourglass(), 5);
        float start = TimeLeft;
        Do("tap 9");
        Assert.True(TimeLeft > start && TimeLeft <= 60, "capped: " + start + " -> " + TimeLeft);
        Do("wait 20");
        Put(10, ThePool.GiveHourglass(), 5);
        start = TimeLeft;
        Do("tap 10");
        Assert.True(TimeLeft > start + 3.5f && TimeLeft < start + 5, "added: " + start + " -> " + TimeLeft);
    }

    // A barrel bursts: the hero stays, a card of the barrel's level (never a barrel) takes the cell.
    [Fact]
    public void ABarrelGivesAnotherCardAndTheHeroStays()
    {
        NewGame();
        Put(9, ThePool.GiveBarrel(), 3);
        string screen = Do("tap 9");
        Assert.IsType<Hero>(Board[10]);
        Assert.IsNotType<Barrel>(Board[9]);
        Assert.Equal(3, Assert.IsAssignableFrom<Item>(Board[9]).level);
        Assert.Contains("moves 1", screen);
    }

    // Job 7: a blockade stays shut (no move, no turn) for five turns, then lets the hero through.
    [Fact]
    public void ABlockadeOpensAfterFiveTurns()
    {
        NewGame();
        Blockade blockade = Place(9, ThePool.GiveBlockade());
        Assert.Contains("[ 9 Blockade 5]", Do("tap 9"));
        Assert.Contains("[ 9 Blockade 1]", Repeat("key G", 4));
        Assert.Contains("moves 4", Do("tap 9"));
        Assert.Same(blockade, Board[9]);
        Assert.Contains("[ 9 Blockade 0]", Do("key G"));
        Assert.Contains("[ 9 Hero 10/10]", Do("tap 9"));
    }

    // A move that leaves the hero boxed in by closed blockades ends the game; an open one lets it go on.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void BoxedInByClosedBlockadesEndsTheGame(bool oneOpen)
    {
        NewGame();
        if (oneOpen) { Place(7, ThePool.GiveBlockade()); Repeat("key G", 5); }
        foreach (int id in oneOpen ? new[] { 15, 9 } : new[] { 7, 15, 9 }) Place(id, ThePool.GiveBlockade());
        Put(11, ThePool.GivePotion(0), 1);
        // The potion's input block ends before the game does, so the host settles early: wait for it.
        string screen = Do("tap 11", "wait 2");
        Assert.IsType<Blockade>(Board[10]);
        Assert.Equal(!oneOpen, screen.Contains("death window"));
    }
}
