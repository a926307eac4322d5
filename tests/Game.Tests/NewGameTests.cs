/*
 * Plays a default game from the Menu and checks that all sixteen cells hold cards, with the hero
 * at cell 10 and input unblocked.
 */
using System.Linq;
using Xunit;

public class NewGameTests : GameTest
{
    [Fact]
    public void PlayFillsTheBoardAroundTheHeroAndFreesInput()
    {
        string screen = NewGame();
        Assert.Equal(16, Board.Length);
        Assert.IsType<Hero>(Board[10]);
        Assert.Equal(15, Board.Count(t => t && !(t is Hero)));
        Assert.False(InputHandler.block);
        Assert.Contains("[10 Hero 10/10]", screen);
    }
}
