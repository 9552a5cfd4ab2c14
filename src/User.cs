using System;
using System.Collections.Generic;

/// <summary>
/// Saved user data. ManagerUser writes it whole with BinaryFormatter.
/// </summary>
[Serializable]
public class User
{
    public string Name;
    public string Language;
    public int Money;
    public bool Advertisment;
    public bool Muted;
    public bool FirstTime;
    public bool unlocked_all;

    public List<string> UnlockedGames;
    public List<Score> Scores;
    public List<int> Items;
    public int progress;

    // Cards owned, given and not yet shown (givenPending*), and still to give (*Pending).
    public List<int> cardsGolden;
    public List<int> cardsSilver;
    public List<int> cardsBronze;
    public List<int> givenPendingGolden;
    public List<int> givenPendingSilver;
    public List<int> givenPendingBronze;
    public List<int> cardsGoldenPending;
    public List<int> cardsSilverPending;
    public List<int> cardsBronzePending;

    // Progress of the games that keep their own.
    public List<int> build_completed_ships;
    public int bubble_completed_levels;
    public int maze_completed_levels;
    public int bricks_completed_levels;
    public bool bricksCompleted;

    public DateTime treasureTimer1;
    public DateTime treasureTimer2;
}

/// <summary>
/// Best score of a level and how many times it was scored.
/// </summary>
[Serializable]
public class Score
{
    public string level;
    public int score;
    public int counter;
}
