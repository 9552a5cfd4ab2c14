/*
 * Keeps the player's save record in the static UserInfo and persists it as one binary file, named
 * after Main.GameName, inside a Saves folder under the app's persistent data path. DataLoad must
 * run first: it creates the folder, then either builds and saves a default record when no file
 * exists or deserializes the stored one, and finally sets READY and raises OnDataLoad. Methods
 * that change scores, unlocked levels, items or language save at once and then raise their event.
 * AddCard only changes memory, so its effect reaches the file at the next DataSave.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public static class ManagerUser {
    #region Events/Delegates
    public static event Events.Void OnDataSave;
    public static event Events.Void OnDataLoad;
    public static event Events.Void OnDataErase;
    public static event Events.Void OnChangeLenguage;
    public static event Events.ScoreObj OnScoreLevel;
    public static event Events.String OnBuyLevel;
    public static event Events.Int OnAddItem;
    #endregion
    #region Variables
    /// <summary>
    /// The single in-memory record; it stays null until DataLoad runs, so every other member here
    /// needs DataLoad to have been called.
    /// </summary>
    public static User UserInfo;
    /// <summary>
    /// Becomes true only at the end of DataLoad; nothing in this class sets it back to false.
    /// </summary>
    public static bool READY = false;
    #endregion

    #region Save/Load
    /// <summary>
    /// Overwrites the save file with the current UserInfo. The Saves folder must already exist, and
    /// DataLoad is what creates it. OnDataSave fires before serialization, so a handler can still
    /// adjust UserInfo and have that change written.
    /// </summary>
    public static void DataSave() {
        var binaryFormatter = new BinaryFormatter();

        var userPath = Application.persistentDataPath;

        var saveDir = Path.Combine(userPath, "Saves");

        var filePath = Path.Combine(saveDir, "UserInfo" + Main.GameName + ".binary");
        var file = File.Create(filePath);

        if (OnDataSave != null) {
            OnDataSave();
        }

        binaryFormatter.Serialize(file, UserInfo);
        file.Close();
    }

    /// <summary>
    /// Replaces UserInfo with a fresh object first, so any unsaved changes in memory are discarded
    /// even when a file is then read.
    /// </summary>
    public static User DataLoad() {
        UserInfo = new User();

        var userPath = Application.persistentDataPath;

        var saveDir = Path.Combine(userPath, "Saves");

        var filePath = Path.Combine(saveDir, "UserInfo" + Main.GameName + ".binary");

        if (!Directory.Exists(saveDir)) {
            Directory.CreateDirectory(saveDir);
        }

        // First run: every list and default is filled in, then saved so that the next load takes
        // the file branch.
        if (!File.Exists(filePath)) {

            UserInfo.UnlockedGames = new List<string>();
            UserInfo.Scores = new List<Score>();
            UserInfo.Items = new List<int>();
            UserInfo.progress = 0;
            UserInfo.Money = Main.InitialMoney;

            //Cards
            UserInfo.cardsGolden = new List<int>();
            UserInfo.cardsSilver = new List<int>();
            UserInfo.cardsBronze = new List<int>();
            UserInfo.givenPendingGolden = new List<int>();
            UserInfo.givenPendingSilver = new List<int>();
            UserInfo.givenPendingBronze = new List<int>();
            UserInfo.cardsGoldenPending = new List<int>();
            UserInfo.cardsSilverPending = new List<int>();
            UserInfo.cardsBronzePending = new List<int>();

            // Every card index starts out pending: bronze 0 to 103, silver 0 to 18 and golden 0 to
            // 17, in ascending order, which AddCard then hands out from the front.
            for (var i = 0; i < 104; i++) {
                UserInfo.cardsBronzePending.Add(i);
            }
            for (var i = 0; i < 19; i++) {
                UserInfo.cardsSilverPending.Add(i);
            }
            for (var i = 0; i < 18; i++) {
                UserInfo.cardsGoldenPending.Add(i);
            }

            UserInfo.Language = GetUserLanguage();

            UserInfo.Muted = false;

            UserInfo.FirstTime = true;

            UserInfo.unlocked_all = false;

            UserInfo.build_completed_ships = new List<int>();

            UserInfo.bubble_completed_levels = 0;
            UserInfo.maze_completed_levels = 0;
            UserInfo.bricks_completed_levels = 0;

            // Both timers start at a fixed past timestamp.
            UserInfo.treasureTimer1 = new DateTime(2019, 3, 1);
            UserInfo.treasureTimer2 = new DateTime(2019, 3, 1);

            DataSave();
        } else {
            var binaryFormatter = new BinaryFormatter();

            var file = File.Open(filePath, FileMode.Open);
            // Whatever the file holds becomes UserInfo as it is; the default branch above does not
            // run for it.
            UserInfo = (User)binaryFormatter.Deserialize(file);
            file.Close();

        }

        Debug.Log("LANGUAGE: " + UserInfo.Language);
        // READY and OnDataLoad come only after UserInfo is complete, in both branches.
        READY = true;
        if(OnDataLoad != null) {
            OnDataLoad();
        }
        return UserInfo;
    }

    /// <summary>
    /// Deletes the save file but leaves UserInfo in memory as it is; OnDataErase fires only when a
    /// file was actually deleted, and any later DataSave writes the file again.
    /// </summary>
    public static void DataErase() {
        var userPath = Application.persistentDataPath;

        var saveDir = Path.Combine(userPath, "Saves");

        var filePath = Path.Combine(saveDir, "UserInfo" + Main.GameName + ".binary");

        if (Directory.Exists(saveDir) && File.Exists(filePath)) {
            File.Delete(filePath);
            if (OnDataErase != null) {
                OnDataErase();
            }
        }

    }
    #endregion

    #region Languages
    /// <summary>
    /// Maps the device language to a code: Catalan and Basque to es, Ukrainian and Belarusian to
    /// ru, anything unlisted to en. DataLoad uses it only for the first-run default.
    /// </summary>
    private static string GetUserLanguage() {
        string language;

        switch (Application.systemLanguage) {
            case SystemLanguage.Catalan:
                language = "es";
                break;
            case SystemLanguage.Spanish:
                language = "es";
                break;
            case SystemLanguage.Basque:
                language = "es";
                break;
            case SystemLanguage.German:
                language = "de";
                break;
            case SystemLanguage.French:
                language = "fr";
                break;
            case SystemLanguage.Portuguese:
                language = "pt";
                break;
            case SystemLanguage.Russian:
                language = "ru";
                break;
            case SystemLanguage.Ukrainian:
                language = "ru";
                break;
            case SystemLanguage.Belarusian:
                language = "ru";
                break;
            default:
                language = "en";
                break;
        }

        Debug.Log("Final language: " + language);
        return language;
    }

    /// <summary>
    /// Accepts the code only if it matches an entry of Main.Languages exactly; otherwise it logs
    /// and changes nothing. On success it saves, unloads and reloads the narrations through
    /// ManagerSound, then raises OnChangeLenguage.
    /// </summary>
    public static void ChangeLanguage(string leng) {
        var found = false;
        for (var i = 0; i < Main.Languages.Length && !found; i++) {
            if (Main.Languages[i].Equals(leng)) {
                found = true;
            }
        }

        if (!found) {
            Debug.Log("Not found!");
            return;
        }

        UserInfo.Language = leng;
        DataSave();

        ManagerSound.UnloadNarrations();
        ManagerSound.LoadNarrations();

        if(OnChangeLenguage != null) {
            OnChangeLenguage();
        }
    }
    #endregion

    #region Score
    /// <summary>
    /// Records one play of a level. An existing entry keeps its best score and counts the play:
    /// stored 50 with counter 2 plus a new 30 gives 50 with counter 3, while a new 70 gives 70 with
    /// counter 3. An unseen level gets a new entry with counter 1. Both paths save, raise
    /// OnScoreLevel and return the very object held in the list, so a caller that edits it also
    /// edits UserInfo.
    /// </summary>
    public static Score ScoreLevel(int score, string level) {
        for(var i = 0; i < UserInfo.Scores.Count; i++) {
            if (UserInfo.Scores[i].level == level) {
                if(UserInfo.Scores[i].score < score) {
                    UserInfo.Scores[i].score = score;
                }
                UserInfo.Scores[i].counter++;
                ManagerUser.DataSave();
                if(OnScoreLevel != null) {
                    OnScoreLevel(UserInfo.Scores[i]);
                }
                return UserInfo.Scores[i];
            }
        }

        Score newScore = new Score();

        newScore.level = level;
        newScore.score = score;
        newScore.counter = 1;

        UserInfo.Scores.Add(newScore);
        ManagerUser.DataSave();
        if (OnScoreLevel != null) {
            OnScoreLevel(newScore);
        }

        return newScore;
    }

    /// <summary>
    /// Linear search by level name; null means the level has never been scored.
    /// </summary>
    public static Score GetScoreLevel(string level) {
        Debug.Log("Level: " + level);
        for (var i = 0; i < UserInfo.Scores.Count; i++) {
            if (UserInfo.Scores[i].level == level) {
                return UserInfo.Scores[i];
            }
        }

        return null;
    }
    #endregion
    #region Buy
    /// <summary>
    /// Returns false without saving when the level is already listed, so this path never adds a
    /// duplicate. Otherwise it adds the level, saves, raises OnBuyLevel and returns true. Money is
    /// not touched here.
    /// </summary>
    public static bool BuyLevel(string level) {
        for(var i = 0; i < UserInfo.UnlockedGames.Count; i++) {
            if (UserInfo.UnlockedGames[i] == level) {
                return false;
            }
        }

        UserInfo.UnlockedGames.Add(level);
        DataSave();
        if(OnBuyLevel != null) {
            OnBuyLevel(level);
        }
        return true;
    }

    /// <summary>
    /// Same search as BuyLevel but with no side effects.
    /// </summary>
    public static bool IsLevelUnlocked(string level) {
        for (var i = 0; i < UserInfo.UnlockedGames.Count; i++) {
            if (UserInfo.UnlockedGames[i] == level) {
                return true;
            }
        }

        return false;
    }
    #endregion

    #region Items
    /// <summary>
    /// Items act as a set of ids: a repeated id returns false and neither saves nor raises
    /// OnAddItem.
    /// </summary>
    public static bool AddItem(int id) {
        if (UserInfo.Items.Contains(id)) {
            return false;
        }

        UserInfo.Items.Add(id);
        DataSave();
        if(OnAddItem != null) {
            OnAddItem(id);
        }
        return true;
    }

    /// <summary>
    /// Moves the first pending index of the chosen tier into both the owned list and the
    /// given-pending list, and returns false when that tier has none left. On a fresh record the
    /// first bronze grant takes index 0, leaving 1 to 103 pending. Nothing is saved or raised here.
    /// </summary>
    public static bool AddCard(CardType card) {
        int index;
        switch (card) {
            case CardType.Golden:
                if (UserInfo.cardsGoldenPending.Count == 0) {
                    return false;
                }
                index = UserInfo.cardsGoldenPending[0];
                UserInfo.cardsGoldenPending.RemoveAt(0);
                UserInfo.givenPendingGolden.Add(index);
                UserInfo.cardsGolden.Add(index);
                break;
            case CardType.Silver:
                if (UserInfo.cardsSilverPending.Count == 0) {
                    return false;
                }
                index = UserInfo.cardsSilverPending[0];
                UserInfo.cardsSilverPending.RemoveAt(0);
                UserInfo.givenPendingSilver.Add(index);
                UserInfo.cardsSilver.Add(index);
                break;
            case CardType.Bronze:
                if (UserInfo.cardsBronzePending.Count == 0) {
                    return false;
                }
                index = UserInfo.cardsBronzePending[0];
                UserInfo.cardsBronzePending.RemoveAt(0);
                UserInfo.givenPendingBronze.Add(index);
                UserInfo.cardsBronze.Add(index);
                break;
        }

        return true;
    }

    /// <summary>
    /// True while any granted card still sits in one of the three given-pending lists.
    /// </summary>
    public static bool HasPendingCard() {
        if (UserInfo.givenPendingGolden.Count > 0 || UserInfo.givenPendingSilver.Count > 0 || UserInfo.givenPendingBronze.Count > 0) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// True while any tier still has cards not yet granted; false once AddCard has drained all
    /// three pending lists.
    /// </summary>
    public static bool HasMissingCard() {
        if (UserInfo.cardsGoldenPending.Count > 0 || UserInfo.cardsSilverPending.Count > 0 || UserInfo.cardsBronzePending.Count > 0) {
            return true;
        }

        return false;
    }
    #endregion

    #region Debug
    /// <summary>
    /// Logs the name, language and money, then each level's best score joined on one line.
    /// </summary>
    private static void PrintUserInfo() {
        Debug.Log("Name: " + UserInfo.Name);
        Debug.Log("Language: " + UserInfo.Language);
        Debug.Log("Dinero: " + UserInfo.Money);
        var s = string.Empty;
        for (var i = 0; i < UserInfo.Scores.Count; i++) {
            s += UserInfo.Scores[i].level + ": " + UserInfo.Scores[i].score + "; ";
        }
        Debug.Log("Games: " + s);
    }
    #endregion

    #region Enums
    public enum CardType {
        Bronze,
        Silver,
        Golden
    }
    #endregion
}
