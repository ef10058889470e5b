/*
 * Saves three scores out of order through one Highscore, then loads them into a fresh one and
 * checks that they come back sorted by scoreValue, highest first, with IDrating running 1 to 3 in
 * that order.
 */
using Xunit;

public class HighscoreTests : TestBase
{
    [Fact]
    public void SavedScoresReadBackRankedHighestFirst()
    {
        var saved = new Highscore();
        saved.highScoreList.Add(new Score(1, 40, "Ann", "Bo"));
        saved.highScoreList.Add(new Score(2, 90, "Cy", "Di"));
        saved.highScoreList.Add(new Score(1, 65, "Ed", "Fy"));
        saved.SaveHighScore();

        var loaded = new Highscore();
        loaded.ManageHighScoreFiles();

        Assert.Equal(new[] { 90f, 65f, 40f }, loaded.highScoreList.ConvertAll(s => s.scoreValue));
        Assert.Equal(new[] { 1, 2, 3 }, loaded.highScoreList.ConvertAll(s => s.IDrating));
        Assert.Equal("Ed", loaded.highScoreList[1].nameRabbit);
    }
}
