/*
 * Sets up the game on awake and then reacts to level and menu events. OnAwakeCallback loads user
 * data, copies money and its limit into ManagerMoney, and starts ManagerSound with the master
 * volumes. It then subscribes handlers to the static Level and Desplegable2 events. The level
 * handlers play sounds and, when a level ends, grant cards, save data and pick the next scene; the
 * menu handlers load overlay scenes or return to Loading. StartLevelEvents must run before any
 * wrong answer, because it prepares the fade's starting color.
 */
using System;

using UnityEngine;
using UnityEngine.Analytics;

public class Main : Singleton<Main>
{
    //========================================================
    public static bool AnalyticsEnabled        = false;
    public static bool AdvertismentEnabled = false;
    public static bool StoreEnabled        = false;
    public static bool Free = true;

    //========================================================
    [Header("Game")]
    public static string GameName = "Octonauts";

    //========================================================
    [Header("Money")]
    public static int InitialMoney = 30;

    public static int MaximumMoney = 99;

    //========================================================
    [Header("Languages")]
    public static string[] Languages = new[] { "es", "en", "de", "fr", "pt", "la", "ru", "it" };

    //========================================================
    [Header("Audios")]
    public AudioClip scorePointsSound;
    public AudioClip goodAnswer;
    public AudioClip wrongAnswer;
    public AudioClip levelUp;
    public AudioClip crowd;
    public AudioClip[] endLevelVoice;
    public AudioClip[] congratLevelVoice;
    public AudioClip coins;
    public AudioClip clickButtonMenu;

    //================================
    [Space]
    public User UserInfo;

    public GameObject SoundSource;

    Color wrongColorStart;

    //========================================================
    [Header("Master Volumes")]
    [Range(0, 1.0f)]
    public float globalSound     = 1f;
    [Range(0, 1.0f)]
    public float backgroundMusic = 1f;
    [Range(0, 1.0f)]
    public float narrations      = 1f;
    [Range(0, 1.0f)]
    public float effects         = 1f;

    //=======================================================
    public Color wrongColor = Color.red;

    //########################################################
    protected override void OnAwakeCallback()
    {
        // User data is loaded first, because the money, mute state and ad flag below all come from
        // it.
        UserInfo = ManagerUser.DataLoad();
        // While AdvertismentEnabled is false, the saved ad flag is overwritten with false on each
        // load.
        if (!AdvertismentEnabled)
            UserInfo.Advertisment = false;

        ManagerMoney.Money        = UserInfo.Money;
        ManagerMoney.MaximumMoney = MaximumMoney;

        // Master volumes come from this component's fields. Mute is applied after Init, when the
        // user's saved state asks for it.
        ManagerSound.Init(SoundSource, backgroundMusic, narrations, effects, globalSound);
        if (UserInfo.Muted)
            ManagerSound.Mute();

        Ratios              .Initialize();
        ManagerScenes       .Initialize();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        StartLevelEvents();
        CreateDesplegable();
    }

    //========================================================
    void StartLevelEvents()
    {
        // The fade start is the wrong color made fully transparent, so a wrong answer fades a
        // wrongColor tint in from nothing.
        wrongColorStart   = wrongColor;
        wrongColorStart.a = 0;

        Level.OnStart       += OnStartLevel;
        Level.OnRestart     += OnRestartLevel;
        Level.OnScore       += OnScoreLevel;
        Level.OnCongrats    += OnCongratsLevel;
        Level.OnEnd         += OnEndLevel;
        Level.OnAnswerGood  += OnAnswerGoodLevel;
        Level.OnAnswerWrong += OnAnswerWrongLevel;
    }

    //========================================================
    public void OnStartLevel(Level level)
    {
        // A null level is ignored. Otherwise narration and background left from a previous level
        // are stopped before the new background and the optional instruction start.
        if (level == null)
            return;

        ManagerSound.StopType(SoundType.Narration);
        ManagerSound.StopType(SoundType.Background);
        ManagerSound.PlayBackground(level.backgroundSound);
        if (level.playInstructionOnEnter)
            ManagerSound.PlayNarration(level.instructionSound);

        Desplegable2.Instance.EnableCardButton(false);
    }
    //========================================================
    public void OnRestartLevel(Level level)
    {
        if (level == null)
            return;

        ManagerSound.StopType(SoundType.Narration);
        ManagerSound.StopType(SoundType.Background);
        ManagerSound.PlayBackground(level.backgroundSound);

        // Unlike OnStartLevel, a restart skips the instruction narration and calls Desplegable2's
        // own OnStartLevel instead of disabling the card button.
        Desplegable2.Instance.OnStartLevel(level);
    }
    //========================================================
    public void OnScoreLevel(Level level)
    {
        ManagerSound.PlayEffect(scorePointsSound);
    }
    //========================================================
    public void OnCongratsLevel(Level level)
    {
        // Random.Range with ints excludes the upper bound, so any index of congratLevelVoice can
        // be chosen; the array must not be empty.
        ManagerSound.PlayNarration(congratLevelVoice[UnityEngine.Random.Range(0, congratLevelVoice.Length)]);
    }
    //========================================================
    public void OnEndLevel(Level level)
    {
        if (level == null)
            return;

        // forceExit decides the routing at the end: true sends the player back to Loading instead
        // of the finish screen.
        bool forceExit = false;
        if (level.victory)
        {
            // Records a score of 1 for the active scene. The counter and level name of the
            // returned record decide the rewards below.
            var scoreActual = ManagerUser.ScoreLevel(1, ManagerScenes.activeScene);
            var user = ManagerUser.UserInfo;

            // When counter is 1, one golden pending card is granted if any exist, otherwise one
            // bronze card. Progress rises by one and the menu is told to redirect, with raisePilar
            // set only when the level is Quiz.
            if (scoreActual.counter == 1)
            {
                forceExit = true;
                if (user.cardsGoldenPending.Count > 0)
                {
                    // A granted card moves from the front of its pending list into
                    // givenPendingGolden and cardsGolden; the bronze branches do the same with the
                    // bronze lists.
                    int newCard = user.cardsGoldenPending[0];
                    user.cardsGoldenPending.RemoveAt(0);
                    user.givenPendingGolden.Add(newCard);
                    user.cardsGolden.Add(newCard);
                }
                else if (user.cardsBronzePending.Count > 0)
                {
                    int newCard = user.cardsBronzePending[0];
                    user.cardsBronzePending.RemoveAt(0);
                    user.givenPendingBronze.Add(newCard);
                    user.cardsBronze.Add(newCard);
                }
                    
                user.progress++;
                Menu.Controller.redirect = true;
                Menu.Controller.raisePilar = scoreActual.level == "Quiz";
            }
            else
            {
                // Any other counter value grants at most one bronze card and leaves progress
                // unchanged.
                Debug.Log("Pending bronze cards");
                if (user.cardsBronzePending.Count > 0)
                {
                    int newCard = user.cardsBronzePending[0];
                    user.cardsBronzePending.RemoveAt(0);
                    user.givenPendingBronze.Add(newCard);
                    user.cardsBronze.Add(newCard);
                }
                    
                    
            }

            if (scoreActual.level == "Bubbles")
                Menu.Controller.raiseShip = true;

            // Saved only on victory, after all card and progress changes.
            ManagerUser.DataSave();
        }

        ManagerSound.StopType(SoundType.Narration);
        ManagerSound.StopType(SoundType.Effect, 1.0f);
        ManagerSound.StopType(SoundType.Background, 1.0f);

        // Victory narration picks any endLevelVoice entry; the array must not be empty.
        if (level.victory)
            ManagerSound.PlayNarration(endLevelVoice[UnityEngine.Random.Range(0, endLevelVoice.Length)]);

        // With a card pending, NewCard opens first and the routing is deferred into
        // NewCardPanel.action. The closure captures forceExit and level, so it later takes the
        // same branch as the direct path below.
        if (ManagerUser.HasPendingCard())
        {
            NewCardPanel.action = ()=>{
                if (forceExit)
                    Transition.Instance.GoToScene("Loading");
                else
                {
                    Menu.FinishScreen.level = level;
                    ManagerScenes.LoadSceneAdditiveMerge("FinishScreen");

                }
                    
                    
            };

            ManagerScenes.LoadSceneAdditiveMerge("NewCard");
        }
        else if (forceExit)
            Transition.Instance.GoToScene("Loading");
        else
        {
            Menu.FinishScreen.level = level;
            ManagerScenes.LoadSceneAdditiveMerge("FinishScreen");
        }

    }
    //========================================================
    public void OnAnswerGoodLevel(Level level)
    {
        ManagerSound.PlayEffect(goodAnswer);
    }
    //========================================================
    public void OnAnswerWrongLevel(Level level)
    {
        ManagerSound.PlayEffect(wrongAnswer);
        // Fades from the transparent copy of wrongColor to wrongColor over 0.05f, using the
        // Additive option.
        Fade.Instance.FadeTo(wrongColorStart, wrongColor, Fade.Option.Additive, 0.05f);
    }

    //###########################################################
    void CreateDesplegable()
    {
        // Loads the Desplegable scene additively, then hooks its static click events to the
        // handlers below.
        ManagerScenes.LoadSceneAdditiveMerge("Desplegable");

        Desplegable2.ClickLanguage += OnClickLenguage;
        Desplegable2.ClickShop     += OnClickShop;
        Desplegable2.ClickBack     += OnClickBack;
        Desplegable2.ClickCards    += OnClickCards;
    }

    //###########################################################
    public void OnClickLenguage(Desplegable2 desplegable)
    {
        ManagerScenes.LoadSceneAdditiveMerge("Lenguage");
    }
    public void OnClickShop(Desplegable2 desplegable)
    {
        ManagerScenes.LoadSceneAdditiveMerge("Shop");
    }
    public void OnClickCards(Desplegable2 desplegable)
    {
        ManagerScenes.LoadSceneAdditiveMerge("Cards");
    }
    public void OnClickBack(Desplegable2 desplegable)
    {
        // Back stops all three sound types before the transition to Loading.
        ManagerSound.StopType(SoundType.Narration, 1.0f);
        ManagerSound.StopType(SoundType.Effect, 1.0f);
        ManagerSound.StopType(SoundType.Background, 1.0f);
        Transition.Instance.GoToScene("Loading");
    }
}
