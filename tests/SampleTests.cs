/*
 * Plays the bundled sample script from the menu and expects Player 1 to score three and win.
 */
using Xunit;

public class SampleTests
{
    [Fact]
    public void SampleSessionPlaysFromTheMenuToAWinner()
    {
        string output = Play.Run(Scenes.Menu, Play.Sample().Split('\n'));
        Assert.Contains("scene FreeForAll", output);
        Assert.Contains("score Player 1: 3", output);
        Assert.Contains("winner Player 1", output);
    }
}
