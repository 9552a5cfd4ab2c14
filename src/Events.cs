/// <summary>
/// Delegate types of the managers' events.
/// </summary>
public static class Events
{
    public delegate void Void();
    public delegate void ScoreObj(Score score);
    public delegate void String(string value);
    public delegate void Int(int value);
}
