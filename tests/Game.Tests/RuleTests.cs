/*
 * Tests the rules through the running host: which mode's probability table picks a new card, when
 * the tip text scrolls, and how CombGen lists orders and fixed-length sets. RuleTests drives the
 * game with Do, and CombGenTests calls CombGen directly without a game.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary> The rules the jobs rest on: the weighted pick, the combinations, the scrolling tip text. </summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// Sets weight 1 for the kind at index, in the order item, enemy, block, hourglass, shoe, and 0
    /// for the rest; a negative index leaves all five at 0.
    /// </summary>
    static Probability.Probabilities Only(int index)
    {
        var w = new float[5];
        if (index >= 0) w[index] = 1;
        return new Probability.Probabilities { item = w[0], enemy = w[1], block = w[2], hourglass = w[3], shoe = w[4] };
    }

    /// <summary> The other modes' tables pick blockades, so a card from the wrong table shows. </summary>
    [Theory]
    [InlineData("Normal", -1, typeof(Potion))]  // all weights 0: the first kind, an item, and of items a potion
    [InlineData("Timer", 3, typeof(Hourglass))]
    [InlineData("Turns", 4, typeof(Shoe))]
    public void TheNewCardComesFromTheModesTable(string mode, int only, System.Type expected)
    {
        NewGame("4x4", mode);
        Probability prob = Map.inst.prob;
        // Every table first picks only blockades, so the expected card can only come from the
        // mode's own table, which is set next.
        prob.normal = prob.timer = prob.turns = Only(2);
        if (mode == "Normal") prob.normal = Only(only);
        if (mode == "Timer") prob.timer = Only(only);
        if (mode == "Turns") prob.turns = Only(only);
        Gold gold = Map.inst.pool.GiveGold(0);
        Place(14, gold);
        Do("tap 14");  // the column above the hero slides down and cell 2 gets a new card
        Assert.IsType(expected, Board[2]);
    }

    [Theory]
    [InlineData(8, true)]
    [InlineData(1, false)]
    public void TheTipTextScrollsAfterTwoSecondsWhenItOverflowsAndFitsOtherwise(int lines, bool scrolls)
    {
        Do("click 4x4", "click Play");  // the first tip opens the ScrollText panel
        Text text = Tutorial.inst.text;
        var scroll = text.transform.parent.GetComponent<GalleNo.ScrollText>();
        ScrollRect rect = scroll.GetComponent<ScrollRect>();
        text.text = string.Join("\n", Enumerable.Repeat("A line of the tip", lines));
        scroll.Rebuild();
        // Reading at 1.5 and again at 2.5 seconds brackets the two-second delay: nothing moves
        // before it, and afterwards it moves only when the text overflows.
        float start = rect.verticalNormalizedPosition;
        Do("wait 1.5");
        Assert.Equal(start, rect.verticalNormalizedPosition);
        Do("wait 1");
        Assert.Equal(scrolls, rect.verticalNormalizedPosition < start);
        // Text that fits is sized by best fit instead of being scrolled.
        Assert.Equal(!scrolls, text.resizeTextForBestFit);
    }

    [Fact]
    public void TheTextScrollsThroughAScrollRectThePanelAlreadyHas()
    {
        var panel = new GameObject("Panel");
        panel.AddComponent<RectTransform>().sizeDelta = new Vector2(200, 50);
        ScrollRect given = panel.AddComponent<ScrollRect>();
        var textObject = new GameObject("Text");
        textObject.AddComponent<RectTransform>().SetParent(panel.transform);
        textObject.AddComponent<Text>().text = "A line of the tip";
        panel.AddComponent<GalleNo.ScrollText>();
        Do("wait 0.1");
        // The component must reuse the panel's own ScrollRect and make the child text its content.
        Assert.Same(textObject.transform, given.content);
    }
}

public class CombGenTests
{
    [Fact]
    public void ThreeItemsHaveSixDistinctOrders()
    {
        var orders = new CombGen().GetCombinations(new[] { 1, 2, 3 });
        // Joined strings count the distinct orders, and sorting each back to 1,2,3 shows that
        // every order is a permutation.
        Assert.Equal(6, orders.Select(o => string.Join(",", o)).Distinct().Count());
        Assert.All(orders, o => Assert.Equal(new[] { 1, 2, 3 }, o.OrderBy(x => x)));
    }

    [Theory]
    [InlineData(2, 6)]
    [InlineData(0, 1)]
    public void ChoosingFromFourGivesEachSetOnceInOrder(int length, int count)
    {
        var sets = new CombGen().GetBundleWithLength(new[] { 4, 5, 6, 7 }, length);
        Assert.Equal(count, sets.Select(s => string.Join(",", s)).Distinct().Count());
        // Four choose two is six sets, and four choose zero is one empty set; each set must be
        // sorted, free of repeats and listed once.
        Assert.All(sets, s => Assert.Equal(s.OrderBy(x => x), s));
        Assert.All(sets, s => Assert.Equal(length, s.Distinct().Count()));
        Assert.Equal(count, sets.Count);
    }
}
