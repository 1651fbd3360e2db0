/*
 * Keeps a word-puzzle game's progress in one singleton component, reading and writing it through
 * PlayerPrefs: the current and highest puzzle index, credit, score, the found words and hints of a
 * puzzle in progress, and one-shot UI flags. Start loads the saved indices, score and credit. The
 * level flow then moves forward with IncreaseCurrentPuzzleIndex and the checkIsLevelFinished
 * methods, which compare the level and upper-level names of neighbouring puzzles and report what
 * opens next through willOpenSubLevel and willOpenUpperLevel. SetPuzzleState and GetPuzzleState
 * store and restore a puzzle in progress as comma-joined lists. When the app is paused, it saves
 * PlayerPrefs and schedules local notifications whose text comes from remote-config strings and
 * the saved progress; resuming cancels them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using System;
using UnityEngine.SceneManagement;
using Firebase.Analytics;
using System.Security.Cryptography;
using WordGame;
using UnityEngine.UI;

public class GameDataController : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake; the rest of the class reaches the puzzle list
    /// through it as well as through this.
    /// </summary>
    public static GameDataController instance = null;

    /// <summary>
    /// Ordered list of every puzzle. Each index field here is a position in this list, and
    /// consecutive entries that share puzzleLevel form one sub level.
    /// </summary>
    public List<Puzzle> puzzleList;
    /// <summary>
    /// Positions in the current puzzle's PuzzleWords that the player has found; filled by
    /// SetPuzzleState or GetPuzzleState.
    /// </summary>
    public List<int> foundPuzzleWordIndexes = new List<int>();
    /// <summary>
    /// A value of -1 means the last puzzle has been passed; Start replaces it with the saved value.
    /// </summary>
    public int currentPuzzleIndex = -1;
    /// <summary>
    /// Furthest puzzle reached, stored under HighestPuzzleIndex. It can equal puzzleList.Count once
    /// the last puzzle is passed, and it drives the swipe, dictionary, ad and no-ads checks below.
    /// </summary>
    public int highestPuzzleIndex;
    public int credit;
    public int score;
    /// <summary>
    /// The highestPuzzleIndex value at which isTimeToOpenSwipePanel starts to return true; Start
    /// sets it back to 10.
    /// </summary>
    public int swipeLetterThresholdIndex = 10;
    public List<int> HintWordIndexes = new List<int>();
    public List<int> HintWordCharcterIndexes = new List<int>();
    /// <summary>
    /// Puzzle index of the saved in-progress state, or -1 when none is stored.
    /// </summary>
    public int PuzzleIndexToSave;
    /// <summary>
    /// Filled by the checkIsLevelFinished methods for the caller to read. They are never cleared
    /// here, so a result of 0 leaves earlier values in place.
    /// </summary>
    public string willOpenSubLevel = string.Empty;
    public string willOpenUpperLevel = string.Empty;






    /// <summary>
    /// Keeps the first instance as the singleton and destroys the GameObject of any later one, so a
    /// duplicate never replaces the one already holding state.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Linear filter over puzzleList by puzzleLevel that keeps list order; an unknown name gives an
    /// empty list.
    /// </summary>
    public List<Puzzle> getPuzzles(string levelName)
    {
        var temp = new List<Puzzle>();
        for (var i = 0; i < puzzleList.Count; i++)
        {
            if (puzzleList[i].puzzleLevel == levelName)
            {
                temp.Add(puzzleList[i]);
            }
        }
        return temp;
    }

    /// <summary>
    /// Order matters. InitCurrentPuzzleIndex overwrites the -1 set here with the saved index, and
    /// InitCredit writes to the shop button, so GameManager.instance must already exist.
    /// </summary>
    void Start()
    {
        RegisterForNotifications();

        currentPuzzleIndex = -1;
        swipeLetterThresholdIndex = 10;
        InitHighestPuzzleIndex();
        InitCurrentPuzzleIndex();
        InitScore();
        InitCredit();


    }



    /// <summary>
    /// Stores the current index and returns a copy made by Instantiate, so changes made during play
    /// do not touch the entry in puzzleList. If the index is out of range (for example -1 after the
    /// last puzzle), the exception is logged and play falls back to puzzle 0.
    /// </summary>
    public Puzzle getCurrentPuzzle()
    {
        try
        {
            setCurrentPuzzleIndex();
            return Instantiate(puzzleList[currentPuzzleIndex]);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            currentPuzzleIndex = 0;
            return Instantiate(puzzleList[0]);
        }
        
    }

    /// <summary>
    /// Example with 20 puzzles: from 18 the index becomes 19 and is stored as highest if it is
    /// above the old value. From 19 it becomes 20, wraps to -1, and highestPuzzleIndex becomes 20,
    /// so the whole list counts as passed.
    /// </summary>
    public void IncreaseCurrentPuzzleIndex()
    {
        currentPuzzleIndex++;
        currentPuzzleIndex = (currentPuzzleIndex == puzzleList.Count ? -1 : currentPuzzleIndex);

        if (currentPuzzleIndex == -1) //son level son levele geçti
        {
            highestPuzzleIndex = puzzleList.Count;
            PlayerPrefs.SetInt("HighestPuzzleIndex", highestPuzzleIndex);
        }
        // When the index is -1 this test is false, so the value set just above is kept.
        if (currentPuzzleIndex > highestPuzzleIndex)
        {
            highestPuzzleIndex = currentPuzzleIndex;
            PlayerPrefs.SetInt("HighestPuzzleIndex", highestPuzzleIndex);
        }
        setCurrentPuzzleIndex();
    }

    /// <summary>
    /// Treats currentPuzzleIndex as the puzzle just finished and looks at the one after it. It
    /// returns -1 when the current puzzle is the last, -2 when the next one starts a new sub level
    /// under the same upper level, -3 when both sub level and upper level change, and 0 when the
    /// sub level stays the same.
    /// </summary>
    public int checkIsLevelFinished()
    {
        var nextIndex = currentPuzzleIndex + 1;
        if (nextIndex == puzzleList.Count)
        {
            willOpenUpperLevel = puzzleList[puzzleList.Count - 1].puzzleUpperLevel;//oyun bitti dostum son uzerini aciyoruz
            return -1;
        }
        else if ((puzzleList[nextIndex].puzzleLevel != puzzleList[currentPuzzleIndex].puzzleLevel && puzzleList[nextIndex].puzzleUpperLevel == puzzleList[currentPuzzleIndex].puzzleUpperLevel)) //sub üstüne geçiyoruz
        {
            // Example: the current puzzle is in sub level A of upper level X and the next is in
            // sub level B of X, so B is recorded and -2 returned.
            willOpenSubLevel = instance.puzzleList[nextIndex].puzzleLevel;

            return -2;
        }
        else if (puzzleList[nextIndex].puzzleLevel != puzzleList[currentPuzzleIndex].puzzleLevel && puzzleList[nextIndex].puzzleUpperLevel != puzzleList[currentPuzzleIndex].puzzleUpperLevel) //üst sub birlikte açılıyor
        {
            // The upper level recorded here is the one being left, not the next puzzle's.
            willOpenSubLevel = instance.puzzleList[nextIndex].puzzleLevel;
            willOpenUpperLevel = puzzleList[currentPuzzleIndex].puzzleUpperLevel;
            return -3;
        }


        return 0;

    }

    /// <summary>
    /// Mirror of checkIsLevelFinished for use after the index has already moved forward. It
    /// compares the current puzzle with the previous one and treats an index of -1 (wrapped past
    /// the end) as the last upper level finished; the return codes mean the same.
    /// </summary>
    public int checkIsLevelFinishedForNext()
    {
        var previusIndex = currentPuzzleIndex - 1;
        if (currentPuzzleIndex == -1)
        {
            willOpenUpperLevel = puzzleList[puzzleList.Count - 1].puzzleUpperLevel;//oyun bitti dostum son uzerini aciyoruz
            return -1;
        }
        else if ((puzzleList[previusIndex].puzzleLevel != puzzleList[currentPuzzleIndex].puzzleLevel && puzzleList[previusIndex].puzzleUpperLevel == puzzleList[currentPuzzleIndex].puzzleUpperLevel)) //sub üstüne geçiyoruz
        {
            willOpenSubLevel = instance.puzzleList[currentPuzzleIndex].puzzleLevel;

            return -2;
        }
        else if (puzzleList[previusIndex].puzzleLevel != puzzleList[currentPuzzleIndex].puzzleLevel && puzzleList[previusIndex].puzzleUpperLevel != puzzleList[currentPuzzleIndex].puzzleUpperLevel) //üst sub birlikte açılıyor
        {
            willOpenSubLevel = instance.puzzleList[currentPuzzleIndex].puzzleLevel;
            // As in the forward check, the upper level recorded is that of the puzzle left behind.
            willOpenUpperLevel = puzzleList[previusIndex].puzzleUpperLevel;
            return -3;
        }
        return 0;

    }




    /// <summary>
    /// Writes 0 on the first run so the key exists, then loads the stored value.
    /// </summary>
    public void InitHighestPuzzleIndex()
    {
        if (!PlayerPrefs.HasKey("HighestPuzzleIndex"))
        {
            PlayerPrefs.SetInt("HighestPuzzleIndex", 0);
        }
        highestPuzzleIndex = PlayerPrefs.GetInt("HighestPuzzleIndex", 0);
    }

    /// <summary>
    /// The stored value is whatever setCurrentPuzzleIndex wrote last, which can be -1 after the
    /// final puzzle.
    /// </summary>
    public void InitCurrentPuzzleIndex()
    {
        if (!PlayerPrefs.HasKey("CurrentPuzzleIndex"))
        {
            PlayerPrefs.SetInt("CurrentPuzzleIndex", 0);
        }

        currentPuzzleIndex = PlayerPrefs.GetInt("CurrentPuzzleIndex", 0);
    }



    /// <summary>
    /// Takes a snapshot of the puzzle in progress: the current index, the positions of found words
    /// from LevelManager's live level, both hint lists and the found extra words, each as a
    /// comma-joined string. It returns early when no level is loaded and does not call
    /// PlayerPrefs.Save; the pause handler does that.
    /// </summary>
    public void SetPuzzleState()
    {
        Debug.Log("SetPuzzleState");
        if (LevelManager.instance.level == null)
        {
            Debug.Log("level is null returning");
            return;
        }

        PlayerPrefs.SetInt("PuzzleIndexToSave", currentPuzzleIndex);
        PuzzleIndexToSave = currentPuzzleIndex;

        foundPuzzleWordIndexes.Clear();
        for (int i = 0; i < LevelManager.instance.level.PuzzleWords.Count; i++)
        {
            if (LevelManager.instance.level.PuzzleWords[i].isFound)
            {
                foundPuzzleWordIndexes.Add(i);
            }
        }

       PlayerPrefs.SetString("HintWordIndexes", string.Join(","
       , HintWordIndexes.Select(x => x.ToString()).ToArray()));

        PlayerPrefs.SetString("HintWordCharcterIndexes", string.Join(","
         , HintWordCharcterIndexes.Select(x => x.ToString()).ToArray()));


        PlayerPrefs.SetString("PuzzleWordIndexes", string.Join(","
        , foundPuzzleWordIndexes.Distinct().Select(x => x.ToString()).ToArray()));

        // Extra words are joined as they are, so the split in GetPuzzleState only restores them
        // correctly if no word contains a comma.
        PlayerPrefs.SetString("PuzzleExtraWord", string.Join(","
             , LevelManager.instance.foundExtraWords.ToArray()));

    }

    /// <summary>
    /// Restores what SetPuzzleState wrote, including moving currentPuzzleIndex back to the saved
    /// puzzle; a saved index of -1 changes nothing. Empty entries are removed when splitting, so ""
    /// gives an empty list and "0,3" gives [0, 3].
    /// </summary>
    public void GetPuzzleState()
    {
        Debug.Log("GetPuzzleState");
        PuzzleIndexToSave = PlayerPrefs.GetInt("PuzzleIndexToSave", -1);
        if (PuzzleIndexToSave == -1)
        {
            Debug.Log("setpuzzle state return -1");
            return;
        }

        currentPuzzleIndex = PuzzleIndexToSave;
        foundPuzzleWordIndexes = PlayerPrefs.GetString("PuzzleWordIndexes", string.Empty).Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries)
        .Select(n => int.Parse(n)).ToList();

        HintWordIndexes = PlayerPrefs.GetString("HintWordIndexes", string.Empty).Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries)
            .Select(n => int.Parse(n)).ToList();

        HintWordCharcterIndexes = PlayerPrefs.GetString("HintWordCharcterIndexes", string.Empty).Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries)
            .Select(n => int.Parse(n)).ToList();

        LevelManager.instance.foundExtraWords = PlayerPrefs.GetString("PuzzleExtraWord", string.Empty).Split(new string[] { ","
                 }, StringSplitOptions.RemoveEmptyEntries).ToList();


    }



    /// <summary>
    /// Refreshes only the saved index and leaves the lists untouched.
    /// </summary>
    public void GetSavedPuzzleIndexToSave()
    {
        PuzzleIndexToSave = PlayerPrefs.GetInt("PuzzleIndexToSave", -1);
    }





    /// <summary>
    /// Clears the copies in memory and in PlayerPrefs and saves at once, so a restart after this
    /// does not restore the finished puzzle.
    /// </summary>
    public void ResetPuzzleState()
    {
        Debug.Log("ResetPuzzleState");
        PlayerPrefs.SetInt("PuzzleIndexToSave", -1);
        foundPuzzleWordIndexes.Clear();
        HintWordIndexes.Clear();
        HintWordCharcterIndexes.Clear();
        PuzzleIndexToSave = -1;
        PlayerPrefs.SetString("PuzzleWordIndexes", string.Empty);
        PlayerPrefs.SetString("HintWordIndexes", string.Empty);
        PlayerPrefs.SetString("HintWordCharcterIndexes", string.Empty);
        PlayerPrefs.SetString("PuzzleExtraWord", string.Empty);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Credit starts at the remote-config initial_coin on the first run. The loaded value is shown
    /// on the welcome-screen shop button in N0 format, with culture-dependent group separators (for
    /// example 1,250).
    /// </summary>
    public void InitCredit()
    {
        if (!PlayerPrefs.HasKey("Credit"))
        {
            PlayerPrefs.SetInt("Credit", RemoteConfigController.initial_coin);
        }

        credit = PlayerPrefs.GetInt("Credit", RemoteConfigController.initial_coin);
        GameManager.instance.ShopButtonInWelcomeScreen.GetComponentInChildren<Text>().text = credit.ToString("N0");
    }

    /// <summary>
    /// Saves to disk at once, while most other writes here wait for the pause handler.
    /// </summary>
    public void SaveCredit()
    {
        PlayerPrefs.SetInt("Credit", credit);
        PlayerPrefs.Save();
    }

    public void InitScore()
    {
        if (!PlayerPrefs.HasKey("Score"))
        {
            PlayerPrefs.SetInt("Score", 0);
        }

        score = PlayerPrefs.GetInt("Score", 0);
    }

    /// <summary>
    /// Writes and reports the score to the leaderboard only when it beats the stored score; an
    /// equal or lower score is dropped. PlayerPrefs.Save is not called here.
    /// </summary>
    public void SaveScore()
    {
        if (score > PlayerPrefs.GetInt("Score", 0))
        {
            PlayerPrefs.SetInt("Score", score);
            LeaderBoardManager.instance.ReportScore(score);
        }
    }

    /// <summary>
    /// Stores currentPuzzleIndex rather than changing it.
    /// </summary>
    public void setCurrentPuzzleIndex()
    {
        PlayerPrefs.SetInt("CurrentPuzzleIndex", currentPuzzleIndex);
    }

    /// <summary>
    /// Matches on puzzleName and LettersInPuzzle rather than on the list entry itself; returns the
    /// first match, or -1 when nothing matches.
    /// </summary>
    public int getPuzzleIndex(Puzzle p)
    {
        for (var i = 0; i < puzzleList.Count; i++)
        {
            if (puzzleList[i].puzzleName == p.puzzleName && puzzleList[i].LettersInPuzzle == p.LettersInPuzzle)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// On resume, pending notifications are cancelled. On pause, progress is first written to disk
    /// and then notifications are scheduled from the state in memory.
    /// </summary>
    void OnApplicationPause(bool ispaused)
    {
        if (!ispaused)
        {
            CancelAllNotifications();
            return;
        }
        
        PlayerPrefs.Save();
        SetNotification();

    }

    /// <summary>
    /// Returns true once and sets the flag, so later calls return false; a stored 0 counts as not
    /// shown yet. The methods below use the same one-shot pattern.
    /// </summary>
    public bool isFirstTimeBonusWord()
    {

        if (!PlayerPrefs.HasKey("isFirstTimeBonusWord"))
        {
            PlayerPrefs.SetInt("isFirstTimeBonusWord", 1);
            return true;
        }

        if (PlayerPrefs.GetInt("isFirstTimeBonusWord", 0) == 0)
        {
            PlayerPrefs.SetInt("isFirstTimeBonusWord", 1);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns false while highestPuzzleIndex is below 3, without setting the flag, so the first
    /// call at 3 or more can still return true.
    /// </summary>
    public bool isFirstTimeDictionaryInformPnael()
    {

        if (highestPuzzleIndex < 3)
        {
            return false;
        }

        if (!PlayerPrefs.HasKey("isFirstTimeDictionaryInformPnael"))
        {
            PlayerPrefs.SetInt("isFirstTimeDictionaryInformPnael", 1);
            return true;
        }

        if (PlayerPrefs.GetInt("isFirstTimeDictionaryInformPnael", 0) == 0)
        {
            PlayerPrefs.SetInt("isFirstTimeDictionaryInformPnael", 1);
            return true;
        }
        return false;
    }

    public bool isFirstTimeExtraWord()
    {
        if (!PlayerPrefs.HasKey("isFirstTimeExtraWord"))
        {
            PlayerPrefs.SetInt("isFirstTimeExtraWord", 1);
            return true;
        }

        if (PlayerPrefs.GetInt("isFirstTimeExtraWord", 0) == 0)
        {
            PlayerPrefs.SetInt("isFirstTimeExtraWord", 1);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Opens the rate panel at most once at each of three remote-config puzzle indices, each with
    /// its own flag, and any stored DontAskAgainRatePanel key blocks all three. If two configured
    /// indices are equal, the panel can open once per unused flag on that puzzle.
    /// </summary>
    public bool isTimeToOpenRatePanel()
    {
        if (PlayerPrefs.HasKey("DontAskAgainRatePanel")) //bana bir daha hiç sormaınıza gerek yok diyenler
        {
            return false;
        }


        if (currentPuzzleIndex == RemoteConfigController.rate_index)
        {
            if (!PlayerPrefs.HasKey("rateUsThresholdIndex"))
            {
                PlayerPrefs.SetInt("rateUsThresholdIndex", 1);
                return true;
            }

            if (PlayerPrefs.GetInt("rateUsThresholdIndex", 0) == 0)
            {
                PlayerPrefs.SetInt("rateUsThresholdIndex", 1);
                return true;
            }
        }
        if (currentPuzzleIndex == RemoteConfigController.rate_index_2)
        {
            if (!PlayerPrefs.HasKey("rateUsThresholdIndex1"))
            {
                PlayerPrefs.SetInt("rateUsThresholdIndex1", 1);
                return true;
            }

            if (PlayerPrefs.GetInt("rateUsThresholdIndex1", 0) == 0)
            {
                PlayerPrefs.SetInt("rateUsThresholdIndex1", 1);
                return true;
            }
        }
        if (currentPuzzleIndex == RemoteConfigController.rate_index_3)
        {
            if (!PlayerPrefs.HasKey("rateUsThresholdIndex2"))
            {
                PlayerPrefs.SetInt("rateUsThresholdIndex2", 1);
                return true;
            }

            if (PlayerPrefs.GetInt("rateUsThresholdIndex2", 0) == 0)
            {
                PlayerPrefs.SetInt("rateUsThresholdIndex2", 1);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns true once, when highestPuzzleIndex first reaches swipeLetterThresholdIndex (10 after
    /// Start). The stored key shares that field's name but is a separate one-shot flag.
    /// </summary>
    public bool isTimeToOpenSwipePanel()
    {

        if (highestPuzzleIndex >= swipeLetterThresholdIndex)
        {
            if (!PlayerPrefs.HasKey("swipeLetterThresholdIndex"))
            {
                PlayerPrefs.SetInt("swipeLetterThresholdIndex", 1);
                return true;
            }

            if (PlayerPrefs.GetInt("swipeLetterThresholdIndex", 0) == 0)
            {
                PlayerPrefs.SetInt("swipeLetterThresholdIndex", 1);
                return true;
            }

            return false;
        }
        return false;
    }

    /// <summary>
    /// Records the purchase as the SHA-256 hex digest of a fixed prefix, a salt string and
    /// SystemInfo.deviceUniqueIdentifier, so the stored value matches only while that identifier
    /// stays the same. isAdsRemoved() recomputes the same digest to check it. Afterwards the
    /// word-bag button and game resolution are refreshed and both banners are closed.
    /// </summary>
    public void RemoveAds()
    {
        string id = "NOADS_SALT_PLACEHOLDER" + SystemInfo.deviceUniqueIdentifier;

        var sha2 = new System.Security.Cryptography.SHA256Managed();
        var strHash = string.Empty;
        var hash = sha2.ComputeHash(System.Text.Encoding.UTF8.GetBytes("OpenAds" + id), 0,
                System.Text.Encoding.UTF8.GetByteCount("OpenAds" + id));
        // Each byte becomes two lowercase hex digits, giving a 64-character string. The format
        // must stay identical here and in isAdsRemoved, or the comparison fails.
        foreach (var x in hash)
            strHash += String.Format("{0:x2}", x);

        PlayerPrefs.SetString("noads", strHash);
        PlayerPrefs.Save();


        LevelManager.instance.setWordBagButton();
        LevelManager.instance.SetGameResolution();

        AdsController.instance.CloseAdmobBanner();
        AdsController.instance.CloseCrossBannerAds();
    }

    /// <summary>
    /// A purchase or test mode removes every ad type. Otherwise banners (1) or interstitials (2)
    /// stay off until highestPuzzleIndex reaches the configured start. Example: with
    /// banner_ads_begin 5 and a highest index of 4, 5 &gt; 4 is true, so banners are off; at 5 they
    /// show. Any other number returns false.
    /// </summary>
    public bool isAdsRemoved(int adsno)
    {
        if (isAdsRemoved()) //genel ads reklam almis kisiler
        {
            return true;
        }

        if (adsno == 1) //banner ads remove
        {
            return RemoteConfigController.banner_ads_begin > instance.highestPuzzleIndex;
        }
        else if (adsno == 2)//interstitial ads remove
        {
            return RemoteConfigController.interstitial_ads_begin > instance.highestPuzzleIndex;

        }

        return false;
    }

    /// <summary>
    /// Test mode returns true before any hashing takes place.
    /// </summary>
    public bool isAdsRemoved()
    {
        if (LevelManager.instance.isTestModeOn) //test açık ise
        {
            return true;
        }

        string id = "NOADS_SALT_PLACEHOLDER" + SystemInfo.deviceUniqueIdentifier;

        var sha2 = new System.Security.Cryptography.SHA256Managed();
        var strHash = string.Empty;
        var hash = sha2.ComputeHash(System.Text.Encoding.UTF8.GetBytes("OpenAds" + id), 0,
                System.Text.Encoding.UTF8.GetByteCount("OpenAds" + id));
        foreach (var x in hash)
            strHash += String.Format("{0:x2}", x);

        var saved_pb = PlayerPrefs.GetString("noads", string.Empty);
        if (saved_pb == strHash)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Schedules nothing when the notification setting is 0; otherwise it schedules one weekly
    /// repeating message and one single message.
    /// </summary>
    public void SetNotification()
    {
        if (SettingsController.instance.AllowNotification == 0) //izin verilmedi ise bildirim göndermiyoruz
        {
            return;
        }

        SetRepeatNotification();
        SetNextDayNotification();


    }

    /// <summary>
    /// Message strings are remote-config values split on "-". With no saved in-progress puzzle or
    /// no found words, it picks at random between a general message (only when Saturday is at least
    /// 24 hours away) and one naming the current upper level in place of ***. Otherwise it names
    /// the shortest word not yet found. The notification first fires on the coming Saturday at
    /// 18:55 and repeats every 7 days.
    /// </summary>
    void SetRepeatNotification()
    {
        DateTime closestSaturday = GetClosestSaturday();

        TimeSpan timetoSaturday = closestSaturday - DateTime.Now;

        GetSavedPuzzleIndexToSave(); //cunku her zaman guncel degil
        var description = string.Empty;
        if (PuzzleIndexToSave == -1 || foundPuzzleWordIndexes.Count == 0) //girdigi level baslar baslamaz bir sebepten oyunu yok ettiginde
        {
            if (UnityEngine.Random.Range(0, 2) == 0 && timetoSaturday.TotalHours >= 24)
            {
                var ds = RemoteConfigController.noti_type_3.Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);
                description = ds[UnityEngine.Random.Range(0, ds.Count())];
            }
            else
            {
                var ds = RemoteConfigController.noti_type_1.Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);
                // Math.Max turns an index of -1 into 0, so the first puzzle's upper level is used.
                description = ds[UnityEngine.Random.Range(0, ds.Count())].Replace("***", puzzleList[Math.Max(currentPuzzleIndex, 0)].puzzleUpperDisplay);
            }

        }
        else
        {
            var notfound = new List<string>();
            for (var i = 0; i < puzzleList[currentPuzzleIndex].PuzzleWords.Count; i++)
            {
                if (!foundPuzzleWordIndexes.Contains(i))
                {
                    notfound.Add(puzzleList[currentPuzzleIndex].PuzzleWords[i].word);
                }
            }
            // Example: if CAT, TREE and DOG are unfound, the minimum length is 3 and
            // FirstOrDefault picks CAT, the first in list order.
            var minLength = notfound.Min(y => y.Length);
            var hw = notfound.FirstOrDefault(x => x.Length == minLength);

            var ds = RemoteConfigController.noti_type_2.Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);
            description = ds[UnityEngine.Random.Range(0, ds.Count())].Replace("***", "\"" + hw + "\"");


        }

        // Each call takes a new id from NotificationIdHandler; earlier notifications are removed
        // by CancelAllNotifications when the app resumes.
        var specialNotificationParams = new NotificationParams()
        {
            Id = NotificationIdHandler.GetNotificationId(),
            Delay = timetoSaturday,
            Title = "Kelime Gezmece",
            Message = description,
            Ticker = description,
            Sound = true,
            Vibrate = true,
            Vibration = new int[] { 500, 500, 500 },
            Light = true,
            LightOnMs = 1000,
            LightOffMs = 1000,
            LightColor = Color.magenta,
            SmallIcon = NotificationIcon.Heart,
            SmallIconColor = new Color32(232, 78, 46, 255),
            LargeIcon = "app_icon",
            ExecuteMode = NotificationExecuteMode.Exact,
            Repeat = true,
            RepeatInterval = TimeSpan.FromDays(7)//days

        };


        NotificationManager.SendCustom(specialNotificationParams);

    }


    /// <summary>
    /// Chooses text the same way as the no-progress branch above, but the 24-hour test uses the
    /// next notification time. With a day count of 1 and the time now at 10:00, tomorrow at 18:55
    /// is 32h55m away, so the general message is possible; at 20:00 it is 22h55m away, so it is
    /// not.
    /// </summary>
    void SetNextDayNotification() //sadece bir kere bir sonraki gün gönderiyor uygulamaya girerse ya da girmezse onceki gün update ediliyor!
    {
        var description = string.Empty;
        DateTime nextnotifitmetime = GetNextNotificationTime();
        TimeSpan timetonextnotificationtime = nextnotifitmetime - DateTime.Now;

        if (UnityEngine.Random.Range(0, 2) == 0 && timetonextnotificationtime.TotalHours >= 24)
        {
            var ds = RemoteConfigController.noti_type_3.Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);
            description = ds[UnityEngine.Random.Range(0, ds.Count())];
        }
        else
        {
            var ds = RemoteConfigController.noti_type_1.Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);
            description = ds[UnityEngine.Random.Range(0, ds.Count())].Replace("***", puzzleList[Math.Max(currentPuzzleIndex, 0)].puzzleUpperDisplay);

        }

        // Scheduled once, with no repeat.
        NotificationManager.SendWithAppIcon(
        timetonextnotificationtime,
        "Kelime Gezmece",
        description,
        new Color32(232, 78, 46, 255),
        NotificationIcon.Heart, false);

    }

    /// <summary>
    /// Returns the next Saturday at 18:55 local time, which is never a time already past.
    /// </summary>
    DateTime GetClosestSaturday()
    {
        DateTime day = DateTime.Today;

        // From 18:55 on, the search starts at tomorrow. At 18:30 on a Saturday the target is today
        // at 18:55; at 18:55 it is the following Saturday.
        if (DateTime.Now >= day.AddHours(18).AddMinutes(55))
        {
            day = day.AddDays(1);
        }

        while (day.DayOfWeek != DayOfWeek.Saturday)
        {
            day = day.AddDays(1);
        }


        return day.AddHours(18).AddMinutes(55);

    }

    /// <summary>
    /// Adds next_notification_day_count days to today and sets the time to 18:55, with one extra
    /// day when today is Thursday. Example: a count of 1 on a Thursday gives Saturday at 18:55, the
    /// same slot as the weekly notification.
    /// </summary>
    DateTime GetNextNotificationTime()
    {
        DateTime day = DateTime.Today;
        DateTime result;
        var now = DateTime.Now;
        int diffofdays = RemoteConfigController.next_notification_day_count;

        if (now.DayOfWeek == DayOfWeek.Thursday)
        {
            result = day.AddDays(diffofdays + 1).AddHours(18).AddMinutes(55);
        }
        else
        {
            result = day.AddDays(diffofdays).AddHours(18).AddMinutes(55);
        }



        return result;

    }

    void RegisterForNotifications()
    {

    }

    public void CancelAllNotifications()
    {
        NotificationManager.CancelAll();
    }

    /// <summary>
    /// One-shot: returns true only on a call where highestPuzzleIndex equals DontLikeAdsIndex
    /// exactly and the flag is still 0.
    /// </summary>
    public bool isTimeToShowNoAdsPanel()
    {
        if (PlayerPrefs.GetInt("isFirstTimeNoAdsPanel", 0) == 0 && highestPuzzleIndex == RemoteConfigController.DontLikeAdsIndex)
        {

            PlayerPrefs.SetInt("isFirstTimeNoAdsPanel", 1);
            return true;
        }
        return false;
    }


}
