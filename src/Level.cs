/*
 * Base class for a minigame. It keeps the round counter, score and optional countdown, and raises
 * static events for other scripts. Subclasses fill in the Start2, Update2, Next2, End2 and
 * Restart2 hooks. Unity's Start and Update and the flow methods call these hooks next to the
 * matching events.
 */
using UnityEngine;

public class Level : MonoBehaviour
{
    public delegate void LevelEvent(Level level);

    [HideInInspector] public int currentLevel;

    [HideInInspector] public bool gameFinished;
    [HideInInspector] public bool gameTimeMode;
    [HideInInspector] public bool victory;

    [Header("Score")] public int score;
    public int currentGap;

    public AudioClip backgroundSound;
    public AudioClip instructionSound;

    [Header("Generic")] [Tooltip("Si esta marcado va con tiempo")] public int iterations = 5;
    public float gameTime = 60;
    float initialGameTime;
    public int congratsGap = 40;
    public bool playInstructionOnEnter = true;

    /// <summary>
    /// The events are static, so handlers get the raising level as their argument.
    /// </summary>
    public static event LevelEvent OnStart, OnEnd, OnNext, OnRestart, OnScore, OnCongrats, OnAnswerGood, OnAnswerWrong;

    protected virtual void Start2()
    {
    }

    protected virtual void Update2()
    {
    }

    protected virtual void Next2()
    {
    }

    protected virtual void End2()
    {
    }

    protected virtual void Restart2()
    {
    }

    private void Start()
    {
        currentLevel = 0;
        score = 0;
        currentGap = 0;
        initialGameTime = gameTime;

        Start2();

        if (OnStart != null) OnStart(this);
    }

    private void Update()
    {
        //ESC
        if (Input.GetKeyDown(KeyCode.Escape)) ManagerScenes.LoadScene("Loading");

        // Pressing W ends the level with End's default victory of true. Like Escape, it is handled
        // before the finished check.
        if (Input.GetKeyDown(KeyCode.W)) End();

        // Once finished, neither Update2 nor the timer runs.
        if (gameFinished) return;

        Update2();

        if (gameTimeMode)
        {
            gameTime -= Time.deltaTime;

            // The timer clamps at zero and then ends the level as a win.
            if (gameTime < 0)
            {
                gameTime = 0;
                End();
            }
        }
    }

    protected void Next()
    {
        if (OnNext != null) OnNext(this);

        // Checked before incrementing. E.g. with iterations 5, a call made while currentLevel is
        // already 5 ends the game instead of advancing.
        if (currentLevel == iterations)
        {
            End(true);
            return;
        }

        currentLevel++;

        Next2();
    }

    protected void End(bool victory = true)
    {
        gameFinished = true;
        this.victory = victory;

        End2();

        if (OnEnd != null) OnEnd(this);
    }

    public void Restart()
    {
        currentLevel = 0;
        score = 0;
        currentGap = 0;
        gameTime = initialGameTime;

        gameFinished = false;

        Restart2();

        if (OnRestart != null) OnRestart(this);
    }

    public void AddScore(int value)
    {
        score += value;

        if (OnScore != null) OnScore(this);

        // OnScore fires before score is clamped at zero. currentGap grows by the raw value, and
        // when it reaches congratsGap (40 by default) it resets and OnCongrats fires.
        currentGap += value;

        if (score < 0) score = 0;

        if (currentGap >= congratsGap)
        {
            currentGap = 0;

            if (OnCongrats != null) OnCongrats(this);
        }
    }

    protected void Answer(bool good)
    {
        if (good)
        {
            if (OnAnswerGood != null) OnAnswerGood(this);
        }
        else
        {
            if (OnAnswerWrong != null) OnAnswerWrong(this);
        }
    }
}
