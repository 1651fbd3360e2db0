/*
 * Plays the game end to end through GameTest's text commands, such as "tap", "swipe" and "back".
 * Each test checks the text dump from Show, the values saved in PlayerPrefs and the state held by
 * the controllers. Each test starts from Seed with a puzzle index and, optionally, a coin balance.
 * Several call Restart midway to prove that progress survives a relaunch. The two helpers read the
 * dump: Section cuts out one named block, and Hidden counts the unrevealed cells in the grid
 * block.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using Xunit;

public class GameJobsTest : GameTest
{
    static string Section(string screen, string name)
    {
        var lines = screen.Split('\n').Select(l => l.TrimEnd('\r')).ToList();
        var start = lines.FindIndex(l => l.StartsWith(name + ":"));
        if (start < 0)
        {
            return null;
        }
        var end = lines.FindIndex(start + 1, l => !l.StartsWith("  "));
        return string.Join("\n", lines.Skip(start).Take((end < 0 ? lines.Count : end) - start));
    }

    /// <summary>
    /// Each hidden cell is drawn as an underscore, so the count is the number of letters still to
    /// reveal; the SULTANAHMET 2 grid below starts with 4 + 2 + 2 = 8. Without a grid block,
    /// Section returns null and Count throws.
    /// </summary>
    static int Hidden(string screen)
    {
        return Section(screen, "grid").Count(c => c == '_');
    }

    /// <summary>
    /// Without a seed, the loader scene must fill its bar and move on to SULTANAHMET 1 with its
    /// tutorial. After that puzzle is solved, a relaunch must land on the welcome screen.
    /// </summary>
    [Fact]
    public void Start_FirstRunPlaysPuzzleOneWithTheTutorial_LaterRunsOpenTheWelcomeScreen()
    {
        Engine.LoadScene("Loader");
        var slider = UnityEngine.Object.FindObjectOfType<Loader>().slider;
        var fill = 0f;
        // The loop stops when the loader scene is left, or after 300 frames; the check on "Main"
        // then catches a loader that never leaves. The highest slider value is kept, a null slider
        // leaves it unchanged, and a bar that never reaches 1 fails.
        for (int i = 0; i < 300 && Engine.ActiveSceneName == "Loader"; i++)
        {
            Engine.Step();
            fill = slider == null ? fill : Math.Max(fill, slider.value);
        }
        Engine.Settle();
        Assert.Equal(1f, fill);
        Assert.Equal("Main", Engine.ActiveSceneName);
        var screen = Show();
        Assert.Contains("screen: Gameplayscreen", screen);
        Assert.Contains("panels: TutorialPanel", screen);
        Assert.Contains("LevelNameText: SULTANAHMET 1", screen);
        Assert.Contains("TutorialText: \"KALE\" İÇİN \"K\" HARFİNE DOKUN", screen);

        // The first word must close the tutorial panel. The three words together are expected to
        // solve the puzzle, which brings up NextButton.
        Do("swipe KALE");
        Assert.DoesNotContain("TutorialPanel", Show());
        Do("swipe KEL");
        Do("swipe ELA");
        Do("tap NextButton");
        Restart();

        screen = Show();
        Assert.Contains("screen: WelcomeScreen", screen);
        Assert.Contains("ScoreTextInMainScreen: 10", screen);
        Assert.Contains("ShopButtonInWelcomeScreen/Text: 50", screen);
        AssertNoErrors();
    }

    /// <summary>
    /// Seed(1) makes index 1, SULTANAHMET 2, the highest puzzle. Its grid has a four-cell top row
    /// and two three-cell columns, and its letters come in a known order.
    /// </summary>
    [Fact]
    public void Play_OpensTheHighestPuzzleWithItsGridAndLetters_ShuffleReordersThem()
    {
        Seed(1);
        Start();
        Do("tap Play");

        var screen = Show();
        Assert.Contains("LevelNameText: SULTANAHMET 2", screen);
        Assert.Equal("grid:\n  _ _ _ _\n  _     _\n  _     _", Section(screen, "grid"));
        Assert.Contains("letters: T A K R", screen);
        Do("tap ShuffleButton");
        var letters = Section(Show(), "letters");
        // The shuffle must change the order but keep the letters. Substring(9) drops "letters: ",
        // and sorting the rest proves a permutation; for example "R K T A" sorts to "AKRT".
        Assert.NotEqual("letters: T A K R", letters);
        Assert.Equal("AKRT", string.Concat(letters.Substring(9).Replace(" ", string.Empty).OrderBy(c => c)));
        AssertNoErrors();
    }

    /// <summary>
    /// Covers each outcome of a traced word: a new grid word, the same word again, an extra word,
    /// the same extra word again, and letters that make no word.
    /// </summary>
    [Fact]
    public void TraceAWord_RevealsPuzzleWords_ShakesRepeats_BagsExtraWords_IgnoresWrongOnes()
    {
        Seed(1);
        Start();
        Do("tap Play");

        Do("swipe KART");
        var screen = Show();
        Assert.StartsWith("grid:\n  K A R T\n", Section(screen, "grid"));
        // Found grid words are saved as a string of their indexes, so KART, index 0, stores "0".
        Assert.Equal("0", PlayerPrefs.GetString("PuzzleWordIndexes"));

        Do("swipe KART");
        // screen still holds the dump from before the repeat, so equal grid blocks show that the
        // second KART revealed nothing.
        Assert.Equal(Section(screen, "grid"), Section(Show(), "grid"));
        Assert.Equal(new[] { 0 }, GameDataController.instance.foundPuzzleWordIndexes);

        Do("swipe KAR");
        screen = Show();
        Assert.Contains("ExtraWordInformPanel", screen);
        Assert.Contains("WordBagButton/Text: 1", screen);
        // KAR is accepted as an extra word: it opens the inform panel, raises the bag count to 1
        // and is saved. Tracing it again leaves the saved value as it was.
        Assert.Equal("KAR", PlayerPrefs.GetString("PuzzleExtraWord"));
        Do("tap ExtraWordInformOkButton");
        Do("swipe KAR");
        Assert.Equal("KAR", PlayerPrefs.GetString("PuzzleExtraWord"));

        // TRAK is neither a grid word nor an extra word, so no list grows and no panel opens.
        Do("swipe TRAK");
        Assert.Equal(new[] { 0 }, GameDataController.instance.foundPuzzleWordIndexes);
        Assert.Equal(new[] { "KAR" }, LevelManager.instance.foundExtraWords);
        Assert.DoesNotContain("ExtraWordInformPanel", Show());
        AssertNoErrors();
    }

    /// <summary>
    /// The seed gives exactly one hint's cost, so the first hint reveals one cell and empties the
    /// balance. The second tap then finds no coins.
    /// </summary>
    [Fact]
    public void Hint_PaysOneLetter_ButWithoutCoinsThePurseButtonPulses()
    {
        Seed(1, RemoteConfigController.RandomHintCost);
        Start();
        Do("tap Play");
        var hidden = Hidden(Show());

        Do("tap HintButton");
        var screen = Show();
        Assert.Equal(hidden - 1, Hidden(screen));
        Assert.Equal(0, PlayerPrefs.GetInt("Credit"));
        Assert.Contains("ShopButton/Text: 0", screen);

        // Engine.Tap runs without settling, so 0.15 s in, the ShopButton can be caught mid-pulse
        // above scale 1. After Settle no cell has been revealed and the balance is still 0.
        Assert.True(Engine.Tap(LevelManager.instance.HintButton.gameObject));
        Engine.RunFor(0.15f);
        Assert.True(LevelManager.instance.ShopButton.transform.localScale.x > 1f);
        Engine.Settle();
        Assert.Equal(hidden - 1, Hidden(Show()));
        Assert.Equal(0, GameDataController.instance.credit);
        AssertNoErrors();
    }

    /// <summary>
    /// Jumps ahead by writing HighestPuzzleIndex and relaunching. Index 8 ends the first
    /// nine-puzzle level, 53 ends ISTANBUL and 56 is the last puzzle, matching the codes in
    /// GameRulesTest.
    /// </summary>
    [Fact]
    public void Finish_APuzzle_ALevel_ACity_AndTheLastPuzzle()
    {
        Seed(1);
        Start();
        Do("tap Play");
        Do("swipe KAR");
        Do("tap ExtraWordInformOkButton");
        SolvePuzzle();
        var screen = Show();
        Assert.Contains("panels: FinishLevelPanel", screen);
        // The seeded 50 coins become 51 after one extra word and the finish, and the saved score
        // reaches 10.
        Assert.Equal(51, PlayerPrefs.GetInt("Credit"));
        Assert.Contains("FinishLevelPanelLevelText: SULTANAHMET 2", screen);
        Assert.Equal(10, PlayerPrefs.GetInt("Score"));
        // Index 2 is given the hex colour "ff0000" before moving on, so the check below shows that
        // LevelColor comes from that field as Color(1, 0, 0).
        GameDataController.instance.puzzleList[2].LevelColor = "ff0000";
        Do("tap NextButton");
        Assert.Contains("LevelNameText: SULTANAHMET 3", Show());
        Assert.Equal(new Color(1, 0, 0), LevelManager.instance.LevelColor);
        Assert.Equal(2, PlayerPrefs.GetInt("HighestPuzzleIndex"));

        // Index 8 opens with the dictionary tutorial. Finishing it shows the SULTANAHMET finish
        // panel, collect adds the gift, and the map then shows GALATA open.
        PlayerPrefs.SetInt("HighestPuzzleIndex", 8);
        Restart();
        Do("tap Play");
        Do("tap DictionaryTutorialOkButton");
        SolvePuzzle();
        Assert.Contains("CityFinishInfoPanel/Text: SULTANAHMET BÖLÜMÜNÜ BİTİRDİN!", Show());
        Do("tap CityFinishCollectButton");
        Assert.Equal(51 + RemoteConfigController.level_finish_gift_coin, PlayerPrefs.GetInt("Credit"));
        Do("tap NextButton");
        screen = Show();
        Assert.Contains("screen: MainLevelScreen", screen);
        Assert.Contains("istanbul2/Text: GALATA\n  OpenText: AÇIK", screen.Replace("\r", string.Empty));

        // Finishing index 53 stamps ISTANBUL in PlayerPrefs and opens paris1 on the map.
        PlayerPrefs.SetInt("HighestPuzzleIndex", 53);
        Restart();
        Do("tap Play");
        SolvePuzzle();
        Do("tap CityFinishCollectButton");
        Do("tap NextButton");
        Assert.False(string.IsNullOrEmpty(PlayerPrefs.GetString("Stamped-ISTANBUL")));
        Assert.Contains("paris1/Text: EYFEL KULESİ\n  OpenText: AÇIK", Show().Replace("\r", string.Empty));

        // Index 55 has a bonus word. The other words are traced and two hints are spent before a
        // relaunch, and the bonus word alone then ends the puzzle. The expected payout is its
        // length less two, so a six-letter word would add 4.
        PlayerPrefs.SetInt("HighestPuzzleIndex", 55);
        Restart();
        Do("tap Play");
        Do("tap BonusWordInformOkButton");
        var bonus = LevelManager.instance.level.PuzzleWords.Single(w => w.isBonusWord).word;
        foreach (var word in LevelManager.instance.level.PuzzleWords.Where(w => !w.isBonusWord))
        {
            Do("swipe " + word.word);
        }
        Do("tap HintButton");
        Do("tap HintButton");
        Restart();
        Do("tap Play");
        var credit = GameDataController.instance.credit;
        Do("swipe " + bonus);
        Assert.Equal(credit + bonus.Length - 2, PlayerPrefs.GetInt("Credit"));
        // NextButton opens index 56. Finishing it shows the game-over panel, stamps PARIS and
        // leaves HighestPuzzleIndex at 57, one past the last index.
        Do("tap NextButton");
        SolvePuzzle();
        Do("tap CityFinishCollectButton");
        Do("tap NextButton");
        Assert.Contains("GameOverPanel", Show());
        Assert.False(string.IsNullOrEmpty(PlayerPrefs.GetString("Stamped-PARIS")));
        Assert.Equal(57, PlayerPrefs.GetInt("HighestPuzzleIndex"));
        Do("tap GameOverOkButton");
        Assert.DoesNotContain("GameOverPanel", Show());
        AssertNoErrors();
    }

    /// <summary>
    /// After 100 seeded coins and one hint, the relaunch must show 75 coins and the saved score.
    /// Play must bring back the same grid with KART and the hinted cell, the extra word and index
    /// 1.
    /// </summary>
    [Fact]
    public void Resume_KeepsFoundWordsHintsExtraWordsCreditScoreAndIndex()
    {
        Seed(1, 100);
        PlayerPrefs.SetInt("Score", 10);
        Start();
        Do("tap Play");
        Do("swipe KART");
        Do("swipe KAR");
        Do("tap ExtraWordInformOkButton");
        Do("tap HintButton");
        var grid = Section(Show(), "grid");

        Restart();
        var screen = Show();
        Assert.Contains("screen: WelcomeScreen", screen);
        Assert.Contains("ShopButtonInWelcomeScreen/Text: 75", screen);
        Assert.Contains("ScoreTextInMainScreen: 10", screen);
        Do("tap Play");
        screen = Show();
        Assert.Contains("LevelNameText: SULTANAHMET 2", screen);
        Assert.Equal(grid, Section(screen, "grid"));
        Assert.Contains("WordBagButton/Text: 1", screen);
        Assert.Equal(new[] { "KAR" }, LevelManager.instance.foundExtraWords);
        Assert.Equal(1, GameDataController.instance.highestPuzzleIndex);
        AssertNoErrors();
    }

    /// <summary>
    /// Seed(12) is the fourth GALATA puzzle, so indexes 9 to 11 are done: 3 of 9 shows as 33 %.
    /// </summary>
    [Fact]
    public void LevelMap_ShowsLocksAndProgress_ReplaysAnEarlierPuzzleForNoCoins_AndGoesBack()
    {
        Seed(12);
        PlayerPrefs.SetInt("Score", 40);
        Start();
        Do("tap Play");
        Do("tap DictionaryTutorialOkButton");
        Do("tap LevelButton");
        var screen = Show().Replace("\r", string.Empty);
        Assert.Contains("screen: MainLevelScreen", screen);
        Assert.Contains("istanbul1/Text: SULTANAHMET\n  OpenText: AÇIK\n", screen);
        Assert.Contains("istanbul2/Text: GALATA\n  OpenText: AÇIK\n  percentageText: 33 %\n", screen);
        // istanbul6 is the last ISTANBUL entry before the PARİS city name, and paris1 is the last
        // map entry before the buttons block.
        Assert.Contains("istanbul6/Text: ADALAR\n  CityName: PARİS\n  paris1/Text: EYFEL KULESİ\nbuttons:", screen);

        Do("tap istanbul2");
        Assert.Contains("screen: SubLevelScreen", Show());
        // Nine GALATA buttons appear: the three finished puzzles and the current one are unlocked,
        // and i > 3 expects locks on buttons 4 to 8. Only button 3, the current puzzle, uses
        // lastPuzzleBg.
        var buttons = GameManager.instance.GridLayout.GetComponentsInChildren<PuzzleButton>();
        Assert.Equal(Enumerable.Range(0, 9).Select(i => i > 3), buttons.Select(b => b.lockImage.gameObject.activeSelf));
        Assert.Equal(buttons[0].lastPuzzleBg, buttons[3].GetComponent<Image>().color);
        Assert.NotEqual(buttons[0].lastPuzzleBg, buttons[0].GetComponent<Image>().color);

        // Replaying GALATA 1 earns nothing, even with an extra word: score, coins and highest
        // index stay at 40, 50 and 12.
        Do("tap PuzzleButton(Clone) 1");
        Assert.Contains("LevelNameText: GALATA 1", Show());
        Do("swipe AŞ");
        Do("tap ExtraWordInformOkButton");
        SolvePuzzle();
        Assert.Contains("FinishLevelPanel", Show());
        Assert.Equal(40, PlayerPrefs.GetInt("Score"));
        Assert.Equal(50, PlayerPrefs.GetInt("Credit"));
        Assert.Equal(12, PlayerPrefs.GetInt("HighestPuzzleIndex"));

        // Next goes on to GALATA 2, and each back steps up one screen: sub-level, map, then
        // welcome.
        Do("tap NextButton");
        Assert.Contains("LevelNameText: GALATA 2", Show());
        Do("back");
        Assert.Contains("screen: SubLevelScreen", Show());
        Do("back");
        Assert.Contains("screen: MainLevelScreen", Show());
        Do("back");
        Assert.Contains("screen: WelcomeScreen", Show());
        AssertNoErrors();
    }
}
