using System.Collections.Generic;

/// <summary>
/// The top scores of the four periods, as the score lines use them.
/// </summary>
public class ScoresData
{
    public List<HighscoresUser> resultsAll = new List<HighscoresUser>();
    public List<HighscoresUser> resultsMonth = new List<HighscoresUser>();
    public List<HighscoresUser> resultsWeek = new List<HighscoresUser>();
    public List<HighscoresUser> resultsDay = new List<HighscoresUser>();
}
