/*
 * Exercises the Tools scene: the level creator's grid editing and puzzle stepping, its layout
 * search, the file jobs it and FileManager run, the puzzle tester's report, and the position
 * marker. Commands go through the host. Grids are compared as row strings joined by "/", with "."
 * for an empty cell. Both the drawn UI and the expected layout, computed from the puzzle's word
 * positions, use that form, so one equality checks every cell. File jobs read and write under
 * Application.persistentDataPath.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using WordGame;
using Xunit;

public class ToolsTest : GameTest
{
    static T Find<T>() where T : Object
    {
        return Object.FindObjectOfType<T>();
    }

    void Call(string method)
    {
        // A successful call is expected to print nothing, so any host output fails the test.
        Assert.Equal(string.Empty, Do("call " + method));
    }

    static string Data(string file)
    {
        return Path.Combine(Application.persistentDataPath, file);
    }

    static IEnumerable<(int, int, PuzzleWord, char)> Cells(Puzzle p)
    {
        // Yields one tuple per letter: row, column, owning word and letter. A horizontal word
        // advances the column by k and a vertical one advances the row. For example, horizontal
        // "AL" at (2,3) gives (2,3,A) and (2,4,L).
        return p.PuzzleWords.SelectMany(w => w.word.Select((c, k) => (w.startRow + (w.isHorizontal ? 0 : k), w.startColumn + (w.isHorizontal ? k : 0), w, c)));
    }

    static string Drawn(LevelCreatorUI ui)
    {
        var cells = ui.GridCellObjects;
        // A cell shows its Text only when that Text is enabled; otherwise it shows ".". A 2x3 grid
        // could read "AL./..K".
        return string.Join("/", Enumerable.Range(0, cells.GetLength(0)).Select(r => string.Concat(Enumerable.Range(0, cells.GetLength(1))
            .Select(c => cells[r, c].GetComponentInChildren<Text>()).Select(t => t.enabled ? t.text : "."))));
    }

    static string Expected(Puzzle p)
    {
        var grid = Enumerable.Range(0, p.rowCount).Select(r => new string('.', p.columnCount).ToCharArray()).ToArray();
        // Where words cross, a later word overwrites the shared cell.
        foreach (var (r, c, w, letter) in Cells(p))
        {
            grid[r][c] = letter;
        }
        return string.Join("/", grid.Select(r => new string(r)));
    }

    static string Section(string report, string name)
    {
        // First throws if no section starts with the name, which fails the test.
        return report.Split("<<<<<<<<<<<< ").First(s => s.StartsWith(name));
    }

    [Fact]
    public void LevelCreatorShowsResizesAndStepsPuzzles()
    {
        Start("Tools");
        var ui = Find<LevelCreatorUI>();
        Call("LevelCreatorUI.ShowPuzzle");
        var p = ui.puzzles[0];
        string first = Expected(p);
        Assert.Same(p, ui.puzzle);
        Assert.Equal(first, Drawn(ui));

        // These four calls are expected to add one blank border row or column on each side. A 3x4
        // puzzle becomes 5x6, with the original rows wrapped in dots.
        Call("LevelCreatorUI.EnBasaSatirEkle");
        Call("LevelCreatorUI.EnBasaSutunEkle");
        Call("LevelCreatorUI.EnSonaSatirEkle");
        Call("LevelCreatorUI.EnSonaSutunEkle");
        var rows = first.Split('/');
        var grown = new[] { new string('.', rows[0].Length + 2) }.Concat(rows.Select(r => "." + r + ".")).Append(new string('.', rows[0].Length + 2)).ToList();
        Assert.Equal(string.Join("/", grown), Drawn(ui));
        // Show is expected to print the grid under "grid:", with each row indented two spaces and
        // its characters separated by spaces.
        Assert.Contains("grid:\n" + string.Concat(grown.Select(r => "  " + string.Join(" ", r.ToCharArray()) + "\n")), Show());

        // These four calls should remove that border again and restore the first drawing exactly.
        Call("LevelCreatorUI.EnBastanSatirSil");
        Call("LevelCreatorUI.EnBastanSutunSil");
        Call("LevelCreatorUI.EnSondanSatirsil");
        Call("LevelCreatorUI.EnSondanSutunSil");
        Assert.Equal(first, Drawn(ui));

        Call("LevelCreatorUI.NextPuzzle");
        Assert.Same(ui.puzzles[1], ui.puzzle);
        Assert.Equal(Expected(ui.puzzle), Drawn(ui));
        // The info text lists each word followed by 1 if the first puzzle also contains it and 0
        // otherwise, each entry ending in ", ".
        var info = string.Concat(ui.puzzle.PuzzleWords.Select(w => w.word + ":" + (ui.puzzles[0].PuzzleWords.Any(v => v.word == w.word) ? 1 : 0) + ", "));
        Assert.Equal(info, ui.infoText.text);
        ui.puzzle = ui.puzzles.Last();
        // Stepping past the last puzzle wraps around to index 0.
        Call("LevelCreatorUI.NextPuzzle");
        Assert.Same(ui.puzzles[0], ui.puzzle);
        Assert.Equal(first, Drawn(ui));
        AssertNoErrors();
    }

    [Fact]
    public void SolveAgainLaysEveryPuzzleOutAsAConnectedCrossword()
    {
        Start("Tools");
        var ui = Find<LevelCreatorUI>();
        var tester = Find<PuzzleTester>();
        foreach (var p in ui.puzzles)
        {
            foreach (var w in p.PuzzleWords)
            {
                // All positions are collapsed to the origin so that SolveAgain must produce the
                // layout itself.
                w.startRow = w.startColumn = 0;
            }
            ui.puzzle = p;
            Call("LevelCreatorUI.SolveAgain");

            // trying being false means the search has finished.
            Assert.False(ui.trying);
            var cells = Cells(p).GroupBy(e => (e.Item1, e.Item2)).ToList();
            Assert.All(cells, g => Assert.True(g.Key.Item1 >= 0 && g.Key.Item1 < p.rowCount && g.Key.Item2 >= 0 && g.Key.Item2 < p.columnCount));
            // Crossing words must agree on the letter in a shared cell.
            Assert.All(cells, g => Assert.Single(g.Select(e => e.Item4).Distinct()));
            var cover = cells.ToDictionary(g => g.Key, g => g.Select(e => e.Item3).ToList());
            // A cell belongs to at most two words, and if it belongs to two, one must be
            // horizontal and the other vertical.
            Assert.All(cover.Values, ws => Assert.True(ws.Count == 1 || ws.Count == 2 && ws[0].isHorizontal != ws[1].isHorizontal));
            // Neighbouring filled cells below or to the right must share a word, so unrelated
            // words never touch side by side.
            Assert.All(cover.Keys, k => Assert.All(new[] { (k.Item1 + 1, k.Item2), (k.Item1, k.Item2 + 1) }.Where(cover.ContainsKey),
                n => Assert.NotEmpty(cover[k].Intersect(cover[n]))));
            Assert.Equal(Expected(p), Drawn(ui));
            // Each tester check returns an empty string on success.
            Assert.Equal(string.Empty, tester.TestPuzzleIndependentParts(p) + tester.TestIndependentLetter(p) + tester.TestBonusWord(p));
        }
        AssertNoErrors();
    }

    [Fact]
    public void WordListJobsWriteTheirFiles()
    {
        Start("Tools");
        var puzzles = Find<LevelCreatorUI>().puzzles;
        Call("LevelCreatorUI.PrintAllPuzlesWords words.txt");
        // Expects one line per puzzle, with bonus words in parentheses and every word followed by
        // ", ".
        Assert.Equal(puzzles.Select(p => string.Concat(p.PuzzleWords.Select(w => (w.isBonusWord ? "(" + w.word + ")" : w.word) + ", "))),
            File.ReadAllLines(Data("words.txt")));

        // Each input line is a puzzle's words plus one extra ZZZi. The output is expected to
        // report only that extra after " => ".
        File.WriteAllText(Data("others.txt"), string.Join("\n", puzzles.Select((p, i) => string.Join(", ", p.PuzzleWords.Select(w => w.word).Append("ZZZ" + i)))));
        Call("LevelCreatorUI.FindOtherWords others.txt others-out.txt");
        Assert.Equal(puzzles.Select((p, i) => string.Join(", ", p.PuzzleWords.Select(w => w.word)) + " => ZZZ" + i),
            File.ReadAllLines(Data("others-out.txt")));
        // The inputs mix line endings, repeat KALE and include AL and KALEMLER. The merge is
        // expected to be sorted, with KALE once and without AL or KALEMLER.
        File.WriteAllText(Data("tr1.txt"), "MASA\r\nKALE\r\nAL\r\nKALE");
        File.WriteAllText(Data("tr2.txt"), "ELMA\nMASA\nKALEMLER");
        Call("FileManager.MergeTwoFile");
        Assert.Equal(new[] { "ELMA", "KALE", "MASA" }, File.ReadAllLines(Data("MergedList.txt")));

        File.WriteAllText(Data("MergedAndFilteredWordList.txt"), "KALE\r\nELMA\r\nAL\r\nLAKE\r\nKEL\r\nMASA\r\nKALEM\r\n");
        Call("FileManager.Find4Words");
        // Only the four-letter entries are kept, in their input order.
        Assert.Equal(new[] { "KALE", "ELMA", "LAKE", "MASA" }, File.ReadAllLines(Data("Word4.txt")));
        Call("FileManager.CreateNewFile");
        // Only KALE and ELMA head a line, even though LAKE and MASA are also in Word4.txt.
        Assert.Equal(new[] { "KALE, AL, LAKE, KEL", "ELMA, AL" }, File.ReadAllLines(Data("LListof4Word.txt")));

        File.WriteAllText(Data("_7extendedlist.txt"), "KALE\r\nELMA\r\nMASA\r\n");
        File.WriteAllText(Data("Deleted7extendedlist.txt"), "KALE\r\nELMA\r\nMASA\r\n");
        File.WriteAllText(Data("removel_list.txt"), "ELMA\r\n");
        Call("LevelCreatorUI.DeleteWords deleted.txt");
        Assert.Equal(new[] { "KALE", "MASA" }, File.ReadAllLines(Data("deleted.txt")));
        File.WriteAllText(Data("long.txt"), "KALEM\r\n");
        Call("LevelCreatorUI.FindWordsByLength long.txt long-out.txt");
        // KALE and ELMA use only letters of KALEM; MASA, which needs an S, is not listed.
        Assert.Equal(new[] { "KALEM, KALE, ELMA" }, File.ReadAllLines(Data("long-out.txt")));
        File.WriteAllText(Data("AllWordIntoFile.txt"), "KALE,ELMA");
        Call("LevelCreatorUI.Test1");
        // Opening with FileShare.None succeeds only if Test1 created the file and released its
        // handle.
        File.Open(Data("farkvar.txt"), FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
        AssertNoErrors();

        Call("LevelCreatorUI.CheckNewList checked.txt");
        // Without NewList.txt present, the call logs a message naming that file.
        Assert.Contains("NewList.txt", Debug.Entries.Last().message);
        // OpenOrCreate with exclusive sharing shows that no handle to this file was left open by
        // the failed check.
        File.Open(Data("CheckedWithoutCount.txt"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None).Dispose();
        Call("LevelCreatorUI.FindOtherWords missing.txt missing-out.txt");
        // A missing input file is logged as an OutOfRange message, yet the output file still ends
        // up with exactly one line.
        Assert.Contains("OutOfRange", Debug.Entries.Last().message);
        Assert.Single(File.ReadAllLines(Data("missing-out.txt")));
    }

    [Fact]
    public void PuzzleTesterPassesASoundSetAndNamesFaultyPuzzles()
    {
        Start("Tools");
        var tester = Find<PuzzleTester>();
        var set = tester.AllPuzzles;
        // Equal compares the sequences, so the tester and the creator hold the same puzzles in the
        // same order.
        Assert.Equal(Find<LevelCreatorUI>().puzzles, set);

        Do("gui Run All Tests");
        var report = Debug.Entries.Last(e => e.message.Contains("<<<<<<<<<<<< Test Duplicate Puzzles")).message;
        Assert.Equal(10, report.Split("<<<<<<<<<<<< ").Count(s => s.Contains("PASSED")));
        Do("gui Print meta data");
        // Group names are written flush left and their entries are tab-indented beneath them.
        Assert.Equal(new[] { "ISTANBUL", "\tSULTANAHMET", "\tGALATA", "\tKAPALIÇARŞI", "\tBOĞAZ", "\tKIZ KULESİ", "\tADALAR", "PARIS", "\tEYFEL KULESİ" },
            File.ReadAllLines(Data("PuzzleMetaDataInfos.txt")));

        var unspellable = set[0];
        // Replace removes every occurrence of the first word's first letter, so that word can no
        // longer be spelled.
        unspellable.LettersInPuzzle = unspellable.LettersInPuzzle.Replace(unspellable.PuzzleWords[0].word.Substring(0, 1), "");
        var apart = set[1];
        // Widening the grid and moving the last word 20 columns right detaches it from the rest.
        apart.columnCount += 20;
        apart.PuzzleWords.Last().startColumn += 20;
        // The report is expected to name ISTANBUL for the puzzle at index 53.
        set[53].puzzleUpperDisplay = "DENEME";
        Do("gui Run All Tests");
        report = Debug.Entries.Last(e => e.message.Contains("<<<<<<<<<<<< Test Duplicate Puzzles")).message;
        Assert.Contains(unspellable.name + "=>" + unspellable.PuzzleWords[0].word, Section(report, "Test Generate Given Letters"));
        Assert.Contains(apart.name + " puzzle has independent parts", Section(report, "Test Puzzle Indepnedent Parts"));
        Assert.Contains("ISTANBUL has wrong upper level display", Section(report, "Test Puzzle's MetaData"));
        // Three sections now report faults, so the passing count drops from ten to seven.
        Assert.Equal(7, report.Split("<<<<<<<<<<<< ").Count(s => s.Contains("PASSED")));

        AssertNoErrors();
    }

    [Fact]
    public void PositionTesterLabelsCornersAndMove()
    {
        Start("Tools");
        var marker = Find<PositionTester>();
        // One step runs the GUI pass, which is expected to draw two labels beginning "p :".
        Engine.Step();
        Assert.Equal(2, Engine.GuiTexts.Count(t => t.StartsWith("p :")));

        Do("gui get");
        Assert.Equal(9, Debug.Entries.Count(e => e.message.StartsWith("World Corner ")));

        Do("gui go");
        var shop = marker.shopButton.transform.position;
        var radius = marker.shopButton.GetComponent<RectTransform>().rect.width / 2;
        // After "go", the marker is expected to sit half the shop button's width below and to the
        // left of the button's position, checked to two decimal places.
        Assert.Equal(shop.x - radius, marker.transform.position.x, 2);
        Assert.Equal(shop.y - radius, marker.transform.position.y, 2);
        AssertNoErrors();
    }
}
