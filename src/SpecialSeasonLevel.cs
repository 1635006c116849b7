/*
 * Per-level special season progress: best score and stars plus attempt counters, serialized to a
 * small JSON object.
 */
using UnityEngine;
using JsonObject;

public class SpecialSeasonLevel {

    public int Score;
    public int Stars;
    public int NormalAttempts;
    public int JarAttempts;
    public int TimeAttempts;

    private const string MOVES_KEY = "moves";
    private const string SCORE_KEY = "score";
    private const string STARS_KEY = "stars";
    private const string TIME_KEY = "time";


    private const string NORMAL_ATTEMPTS_KEY = "normal_att";
    private const string JAR_ATTEMPTS_KEY = "jar_att";
    private const string TIME_ATTEMPTS_KEY = "time_att";

    public JSON ToJsonObject()
    {
        var result = new JSON();

        // Only Score, Stars and NormalAttempts are written, so JarAttempts and TimeAttempts read
        // back as 0 after a reload.
        result.fields.Add(SCORE_KEY, Score);
        result.fields.Add(STARS_KEY, Stars);
        result.fields.Add(NORMAL_ATTEMPTS_KEY, NormalAttempts);
        return result;
    }

    public void ReadFromJsonObject(JSON jsonObject)
    {
        Score = jsonObject.ToInt(SCORE_KEY);
        Stars = jsonObject.ToInt(STARS_KEY);
        NormalAttempts = jsonObject.ToInt(NORMAL_ATTEMPTS_KEY);
    }

    #region userData

    public void ChangeScore(int input)
    {
        // Keeps the best value: with Score 300, input 250 leaves 300 and input 400 sets 400.
        // ChangeStars works the same way.
        if (Score < input)
        {
            Score = input;
        }
    }

    public void ChangeStars(int input)
    {
        if (Stars < input)
        {
            Stars = input;
        }
    }

    #endregion

    public void WriteWinLevel(LevelEndData input)
    {
        // A replayed win can only raise the stored score and stars, never lower them.
        ChangeScore(input.Points);
        ChangeStars(input.Stars);
    }

}
