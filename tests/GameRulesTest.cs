/*
 * Checks game rules more finely than GameTest's commands allow: events go straight to the letter
 * buttons, and the tests read controller state. Pointer fires one event at a named letter, and
 * Trace turns a word into a press, enters and a release. StartPuzzleTwo opens index 1, whose three
 * words fill 8 cells, with a chosen balance.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStub;
using Xunit;

public class GameRulesTest : GameTest
{
    void StartPuzzleTwo(int credit)
    {
        Seed(1, credit);
        Start();
        Do("tap Play");
    }

    /// <summary>
    /// Takes the first child of LetterContainer named after the letter, so First throws if the
    /// puzzle lacks it. The event carries a new PointerEventData for the current EventSystem.
    /// </summary>
    static void Pointer<T>(string letter, ExecuteEvents.EventFunction<T> handler) where T : IEventSystemHandler
    {
        Transform container = LevelManager.instance.ControlsPanel.transform.Find("LetterContainer");
        GameObject go = Enumerable.Range(0, container.childCount).Select(i => container.GetChild(i).gameObject).First(g => g.name == letter);
        ExecuteEvents.Execute(go, new PointerEventData(EventSystem.current), handler);
    }

    /// <summary>
    /// Trace("KAT") sends down on K, enter on A and on T, then up on T.
    /// </summary>
    static void Trace(string word)
    {
        Pointer(word.Substring(0, 1), ExecuteEvents.pointerDownHandler);
        foreach (char c in word.Substring(1))
        {
            Pointer(c.ToString(), ExecuteEvents.pointerEnterHandler);
        }
        Pointer(word.Substring(word.Length - 1), ExecuteEvents.pointerUpHandler);
    }

    /// <summary>
    /// Three of the four letters bring no celebration 0.7 s in. KART, which uses all four, shows
    /// the panel with text ending in "!" until settled. Tracing KART again shakes a grid cell 0.3 s
    /// in, puts it back exactly, and adds no index.
    /// </summary>
    [Fact]
    public void AWordOfAllTheLettersCelebratesAtOnce_AFoundWordShakesInPlace()
    {
        StartPuzzleTwo(50);
        GameObject celebration = LevelManager.instance.CelebrationPanel;
        Trace("KAT");
        Engine.RunFor(0.7f);
        Assert.False(celebration.activeSelf);
        Engine.Settle();

        Trace("KART");
        Engine.RunFor(0.7f);
        Assert.True(celebration.activeSelf);
        Assert.EndsWith("!", celebration.GetComponentInChildren<Text>().text);
        Engine.Settle();
        Assert.False(celebration.activeSelf);

        Transform cell = LevelManager.instance.GridCellObjects[0, 1].transform;
        Vector3 rest = cell.localPosition;
        Trace("KART");
        Engine.RunFor(0.3f);
        Assert.NotEqual(rest, cell.localPosition);
        Engine.Settle();
        Assert.Equal(rest, cell.localPosition);
        Assert.Equal(new[] { 0, 1 }, GameDataController.instance.foundPuzzleWordIndexes);
        AssertNoErrors();
    }

    /// <summary>
    /// Every puzzle index must give its code: 0 inside a level, -2 at the end of each nine-puzzle
    /// level, -3 at the end of ISTANBUL and -1 at the last puzzle.
    /// </summary>
    [Fact]
    public void LevelBoundaryCodes_FollowTheShippedLevelsAndCities()
    {
        Start();
        var data = GameDataController.instance;
        var codes = Enumerable.Range(0, data.puzzleList.Count).Select(i =>
        {
            data.currentPuzzleIndex = i;
            return data.checkIsLevelFinished();
        });
        // The order of the tests matters. Index 53 also has 53 % 9 == 8 yet must give -3, and 56
        // gives -1, since 56 % 9 is 2. codes is lazy and writes currentPuzzleIndex as it runs, so
        // those writes happen inside Assert.Equal.
        var expected = Enumerable.Range(0, 57).Select(i => i == 56 ? -1 : i == 53 ? -3 : i % 9 == 8 ? -2 : 0).ToList();
        Assert.Equal(expected, codes);
        data.currentPuzzleIndex = 53;
        data.checkIsLevelFinished();
        // At the ISTANBUL end, the controller records paris1 and ISTANBUL in willOpenSubLevel and
        // willOpenUpperLevel.
        Assert.Equal(("paris1", "ISTANBUL"), (data.willOpenSubLevel, data.willOpenUpperLevel));

        // At index i, checkIsLevelFinishedForNext gives the code of i - 1; at 54, for example, it
        // gives -3.
        var codesAfterMoving = Enumerable.Range(1, data.puzzleList.Count - 1).Select(i =>
        {
            data.currentPuzzleIndex = i;
            return data.checkIsLevelFinishedForNext();
        });
        Assert.Equal(expected.Take(56), codesAfterMoving);

        // Moving past index 56 sets the current index to -1 and the highest to 57. A later move
        // from 2 to 3 does not lower the highest.
        data.highestPuzzleIndex = 56;
        data.currentPuzzleIndex = 56;
        data.IncreaseCurrentPuzzleIndex();
        Assert.Equal((-1, 57), (data.currentPuzzleIndex, data.highestPuzzleIndex));
        Assert.Equal(-1, data.checkIsLevelFinishedForNext());
        data.currentPuzzleIndex = 2;
        data.IncreaseCurrentPuzzleIndex();
        Assert.Equal((3, 57), (data.currentPuzzleIndex, data.highestPuzzleIndex));
        AssertNoErrors();
    }

    /// <summary>
    /// Only playerprefs.json is copied into a fresh data directory. Run from that copy with no
    /// network, neither controller reports ads removed. The copy is deleted before Restart, and on
    /// the first directory both do.
    /// </summary>
    [Fact]
    public void ANoAdsPurchaseStaysOnItsDevice()
    {
        Start();
        GameDataController.instance.RemoveAds();
        Engine.Quit();

        string otherDevice = DataDir + "-other";
        Directory.CreateDirectory(otherDevice);
        File.Copy(Path.Combine(DataDir, "playerprefs.json"), Path.Combine(otherDevice, "playerprefs.json"));
        try
        {
            Engine.Reset(otherDevice);
            Engine.InternetReachability = NetworkReachability.NotReachable;
            Start();
            Assert.False(GameDataController.instance.isAdsRemoved());
            Assert.False(ImageDownloader.instance.isAdsRemoved());
        }
        finally
        {
            Directory.Delete(otherDevice, true);
        }
        Restart();
        Assert.True(GameDataController.instance.isAdsRemoved() && ImageDownloader.instance.isAdsRemoved());
        AssertNoErrors();
    }

    /// <summary>
    /// The balance covers exactly four hints. After KART, the other two words have 4 hidden cells
    /// left, revealed one per hint. That must mark every word found and finish the puzzle with 0
    /// coins.
    /// </summary>
    [Fact]
    public void WordsCompletedByHints_CountAsFound_AndFinishThePuzzle()
    {
        StartPuzzleTwo(4 * RemoteConfigController.RandomHintCost);
        Do("swipe KART");
        for (int i = 0; i < 4; i++)
        {
            Do("tap HintButton");
        }
        Assert.All(LevelManager.instance.level.PuzzleWords, w => Assert.True(w.isFound));
        Assert.Contains("panels: FinishLevelPanel", Show());
        Assert.Equal(0, PlayerPrefs.GetInt("Credit"));
        AssertNoErrors();
    }

    /// <summary>
    /// Entering the letter before the last takes the last back, so KAR becomes KA and then KAT.
    /// Entering K, already in the trace, is ignored. Releasing submits KAT, index 1, and clears the
    /// trace.
    /// </summary>
    [Fact]
    public void Trace_TakesEachLetterOnce_AndGoingBackDropsTheLast()
    {
        StartPuzzleTwo(50);
        Pointer("K", ExecuteEvents.pointerDownHandler);
        Pointer("A", ExecuteEvents.pointerEnterHandler);
        Pointer("R", ExecuteEvents.pointerEnterHandler);
        Assert.Equal("KAR", TraceManager.instance.CollectedString);
        Pointer("A", ExecuteEvents.pointerEnterHandler);
        Pointer("T", ExecuteEvents.pointerEnterHandler);
        Pointer("K", ExecuteEvents.pointerEnterHandler);
        Assert.Equal("KAT", TraceManager.instance.CollectedString);
        Assert.Contains("KAT", Show());
        Pointer("K", ExecuteEvents.pointerUpHandler);
        Engine.Settle();

        Assert.Equal(string.Empty, TraceManager.instance.CollectedString);
        Assert.Equal(new[] { 1 }, GameDataController.instance.foundPuzzleWordIndexes);
        AssertNoErrors();
    }

    /// <summary>
    /// T then R is a wrong word. Only the third of them pulses the hint button at 0.1 s. TAK is
    /// traced after the third, and the fourth and fifth then bring no pulse. With one hint
    /// affordable, the in-game watch button stays off at zero scale.
    /// </summary>
    [Fact]
    public void WrongWords_HighlightTheHintButtonOnTheThird_AndBringNoWatchButtonWhileHintsArePaid()
    {
        StartPuzzleTwo(RemoteConfigController.RandomHintCost);
        Transform hint = LevelManager.instance.HintButton.transform;
        for (int i = 1; i <= 5; i++)
        {
            Pointer("T", ExecuteEvents.pointerDownHandler);
            Pointer("R", ExecuteEvents.pointerEnterHandler);
            Pointer("R", ExecuteEvents.pointerUpHandler);
            Engine.RunFor(0.1f);
            Assert.Equal(i == 3, hint.localScale.x > 1f);
            Engine.Settle();
            if (i == 3)
            {
                Do("swipe TAK");
            }
        }
        Assert.False(WatchButtonController.instance.showWathcButtonInGame);
        Assert.Equal(Vector3.zero, LevelManager.instance.WatchButtonInGame.transform.localScale);
        AssertNoErrors();
    }
}
