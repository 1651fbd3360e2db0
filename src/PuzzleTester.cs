/*
 * Runs a set of content checks over the puzzles assigned to AllPuzzles and reports failures to the
 * Unity log, and can also dump word lists and metadata to text files under
 * Application.persistentDataPath. Each Test coroutine does all its work before one yield return
 * null, then appends a header plus either its failure lines or a PASSED line to the shared result
 * field. RunAllTests clears result, runs the tests one after another and logs the combined report.
 * The grid checks rebuild each puzzle's board from every word's start row, start column, length
 * and direction, then count or flood-fill the covered cells.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using WordGame;

public class PuzzleTester : MonoBehaviour
{
    public List<Puzzle> AllPuzzles;

    /// <summary>
    /// Shared report buffer that every Test coroutine appends to. RunAllTests and the metadata-only
    /// button reset it, so without a reset the reports of earlier runs stay in front of the new
    /// ones.
    /// </summary>
    private string result = string.Empty;

    /// <summary>
    /// Writes one line per puzzle listing its words with a trailing ", " after each, with bonus
    /// words wrapped in parentheses, for example "ELMA, (KALEM), ". The local result here hides the
    /// field, so this report never mixes with the test output. The file is built and written before
    /// the only yield, so the work finishes in the frame the coroutine is started.
    /// </summary>
    public IEnumerator PrintAllPuzlesWords(string filenameto)
    {


        Debug.Log("Start...");
        string result = "";
        foreach (var puzzle in AllPuzzles)
        {
            foreach (var puzzleword in puzzle.PuzzleWords)
            {
                if (puzzleword.isBonusWord)
                {
                    result += "(" + puzzleword.word + "), ";
                }
                else
                {
                    result += puzzleword.word + ", ";
                }
            }
            result += "\n";
        }


        string filePath = System.IO.Path.Combine(Application.persistentDataPath, filenameto);

        // StreamWriter with a path replaces any existing file of that name. The using block
        // flushes and closes it before the closing log line.
        using (StreamWriter outputFile = new StreamWriter(filePath))
        {
            outputFile.Write(result);
        }
        Debug.Log("End...");
        yield return null;
    }

    /// <summary>
    /// Treats puzzles as duplicates when their letter sets are anagrams. Sorting the characters
    /// gives one key per multiset, so "ELMA" and "AMEL" both become "AELM".
    /// </summary>
    public IEnumerator TestDuplicatePuzzles()
    {
        string header = "<<<<<<<<<<<< Test Duplicate Puzzles >>>>>>>>>>>>" + Environment.NewLine;
        string res = string.Empty;
        var sortedLetters = AllPuzzles.Select(a =>
      {
          return new string(a.LettersInPuzzle.OrderBy(c => c).ToArray());
      });
        // Keys seen more than once. The second loop then reports every puzzle that has such a key,
        // so two puzzles sharing a key give two lines, each naming the puzzle and its first word.
        // A puzzle with no words throws at PuzzleWords[0].
        var dups = sortedLetters.GroupBy(x => x).Where(g => g.Count() > 1).Select(y => y.Key).ToList();

        if (dups.Count > 0)
        {
            foreach (var item in AllPuzzles)
            {
                foreach (var item2 in dups)
                {
                    if (new string(item.LettersInPuzzle.OrderBy(c => c).ToArray()).Equals(item2))
                    {

                        res += item.name + "=>" + item.PuzzleWords[0].word + Environment.NewLine;
                    }
                }
            }
        }


        if (string.IsNullOrEmpty(res))
        {
            res = "============== PASSED ==============" + Environment.NewLine;
        }


        result += header + res;
        yield return null;
    }

    /// <summary>
    /// Reports, per puzzle, each word text that appears more than once in that puzzle. The
    /// comparison is exact and case-sensitive, so "Elma" and "elma" count as different words.
    /// </summary>
    public IEnumerator TestDuplicateWords()
    {
        string header = "<<<<<<<<<<<< Test Duplicate Words >>>>>>>>>>>>" + Environment.NewLine;
        string res = string.Empty;


        foreach (var item in AllPuzzles)
        {
            var words = item.PuzzleWords.Select(a => a.word).ToList();
            var dups = words.GroupBy(x => x).Where(g => g.Count() > 1).Select(y => y.Key).ToList();

            if (dups.Count > 0)
            {
                res += item.name + "=>" + string.Join(",", words.GroupBy(x => x).Where(g => g.Count() > 1).Select(y => y.Key).ToArray()) + Environment.NewLine;
            }
        }

        if (string.IsNullOrEmpty(res))
        {
            res = "============== PASSED ==============" + Environment.NewLine;
        }
        result += header + res;
        yield return null;
    }

    /// <summary>
    /// Flags words whose isFound flag is already true in the stored puzzle data, since a puzzle
    /// that starts with solved words would show them as found.
    /// </summary>
    public IEnumerator TestIsFoundTrueWords()
    {
        string header = "<<<<<<<<<<<< Test Found True Words >>>>>>>>>>>>" + Environment.NewLine;
        string res = string.Empty;
        foreach (var item in AllPuzzles)
        {

            var foundWords = item.PuzzleWords.Where(g => g.isFound == true).ToList();

            if (foundWords.Count > 0)
            {
                res += item.name + "=>" + string.Join(",", foundWords.Select(a => a.word).ToArray()) + Environment.NewLine;
            }
        }

        if (string.IsNullOrEmpty(res))
        {
            res = "============== PASSED ==============" + Environment.NewLine;
        }
        result += header + res;
        yield return null;
    }

    /// <summary>
    /// Fails any word containing a character that Char.IsLetter rejects, such as a digit, a space
    /// or a control character. An empty word passes, because All on an empty sequence returns true.
    /// </summary>
    public IEnumerator TestWordContainsControlCharcter()
    {
        string header = "<<<<<<<<<<<< Test Word Contains Invalid Charcter >>>>>>>>>>>>" + Environment.NewLine;
        string res = string.Empty;
        foreach (var item in AllPuzzles)
        {

            var invalidWords = (item.PuzzleWords.Where(g => !g.word.All(Char.IsLetter))).ToList();

            if (invalidWords.Count > 0)
            {
                res += item.name + "=>" + string.Join(",", invalidWords.Select(a => a.word).ToArray()) + Environment.NewLine;
            }
        }

        if (string.IsNullOrEmpty(res))
        {
            res = "============== PASSED ==============" + Environment.NewLine;
        }
        result += header + res;
        yield return null;
    }




    /// <summary>
    /// Checks that every word can be spelled from the puzzle's letters, using each letter at most
    /// as many times as it appears there. Lines in this report end with "\n" rather than
    /// Environment.NewLine.
    /// </summary>
    public IEnumerator TestGererateGivenLetters()
    {
        string header = "<<<<<<<<<<<< Test Generate Given Letters >>>>>>>>>>>>" + Environment.NewLine;
        string res = string.Empty;
        foreach (var puzzle in AllPuzzles)
        {
            var unformableWords = (puzzle.PuzzleWords.Where(g => !isStringContainsOtherString(puzzle.LettersInPuzzle, g.word))).ToList();

            if (unformableWords.Count > 0)
            {
                res += puzzle.name + "=>" + string.Join(",", unformableWords.Select(a => a.word).ToArray()) + "\n";
            }
        }

        if (string.IsNullOrEmpty(res))
        {
            res = "============== PASSED ==============" + Environment.NewLine;
        }
        result += header + res;
        yield return null;
    }

    /// <summary>
    /// Looks up every distinct puzzle word in a dictionary read from the JSON TextAsset at
    /// Resources path Config/tdksozluk. If that asset is missing, tAsset is null and the call that
    /// reads its text throws.
    /// </summary>
    public IEnumerator TestDictionary()
    {
        var words = new List<string>();
        string header = "<<<<<<<<<<<< Test Dictionary >>>>>>>>>>>>" + Environment.NewLine;
        string res = string.Empty;

        foreach (var puzzle in AllPuzzles)
        {
            words.AddRange(puzzle.PuzzleWords.Select(a => a.word));
        }
        words = words.Distinct().ToList();

        TextAsset tAsset = Resources.Load<TextAsset>("Config/tdksozluk");

        TDKSozluk data = JsonUtility.FromJson<TDKSozluk>(tAsset.text);

        // Builds the lookup with only the first value kept for a repeated key, because
        // Dictionary.Add would throw on a duplicate key. Lookups use the default comparer, so
        // matching is exact and case-sensitive.
        Dictionary<string, string> tdkdictionary = new Dictionary<string, string>();
        for (int i = 0; i < data.items.Length; i++)
        {
            if (!tdkdictionary.ContainsKey(data.items[i].key))
            {
                tdkdictionary.Add(data.items[i].key, data.items[i].value);
            }
        }

        var olmayankelimeler = new List<string>();
        foreach (var word in words)
        {
            if (!tdkdictionary.ContainsKey(word))
            {
                olmayankelimeler.Add(word);
            }
        }

        // Maps each missing word back to every puzzle that uses it, so a word missing once but
        // used in three puzzles gives three report lines.
        if (olmayankelimeler.Count > 0)
        {
            foreach (var puzzle in AllPuzzles)
            {
                foreach (var puzzleWord in puzzle.PuzzleWords)
                {
                    foreach (var item in olmayankelimeler)
                    {
                        if (puzzleWord.word.Equals(item))
                        {
                            res += puzzle.name + "=>" + puzzleWord.word + Environment.NewLine;
                        }
                    }
                }

            }
        }

        if (string.IsNullOrEmpty(res))
        {
            res = "============== PASSED ==============" + Environment.NewLine;
        }
        result += header + res;
        yield return null;
    }


    /// <summary>
    /// Collects TestIndependentLetter output for every puzzle. That method already returns an empty
    /// string when a puzzle passes.
    /// </summary>
    public IEnumerator TestPuzzlesIndependentLetter()
    {
        string header = "<<<<<<<<<<<< Test Independent Letter >>>>>>>>>>>>" + Environment.NewLine;
        string res = string.Empty;


        foreach (var puzzle in AllPuzzles)
        {
            res += TestIndependentLetter(puzzle);
        }

        if (string.IsNullOrEmpty(res))
        {
            res = "============== PASSED ==============" + Environment.NewLine;
        }
        result += header + res;
        yield return null;
    }




    /// <summary>
    /// Position rule: the puzzles at 1-based positions 12, 16, 20 and so on must hold exactly one
    /// bonus word, and every other puzzle must hold none. For example, i = 11 gives position 12,
    /// where a bonus is required, while i = 13 gives position 14, where a bonus is reported.
    /// </summary>
    public IEnumerator TestPuzzlesBonusWord()
    {
        string header = "<<<<<<<<<<<< Test Bonus Word >>>>>>>>>>>>" + Environment.NewLine;
        string res = string.Empty;
        for (int i = 0; i < AllPuzzles.Count; i++)
        {
            if ((i + 1) >= 12 && (i + 1) % 4 == 0)
            {
                if (AllPuzzles[i].PuzzleWords.Where(a => a.isBonusWord).ToList().Count == 0)
                {
                    res += AllPuzzles[i].name + "=> has no bonus word" + Environment.NewLine;
                }
                else if (AllPuzzles[i].PuzzleWords.Where(a => a.isBonusWord).ToList().Count > 1)
                {
                    res += AllPuzzles[i].name + "=> has more than one " + Environment.NewLine;
                }
                else
                {
                    // With exactly one bonus word, TestBonusWord also checks that none of its
                    // cells are shared with another word.
                    res += TestBonusWord(AllPuzzles[i]);
                }
            }
            else
            {
                if (AllPuzzles[i].PuzzleWords.Where(a => a.isBonusWord).ToList().Count != 0)
                {
                    res += AllPuzzles[i].name + "=> has bonus word but should not have " + Environment.NewLine;
                }
            }






        }

        if (string.IsNullOrEmpty(res))
        {
            res = "============== PASSED ==============" + Environment.NewLine;
        }
        result += header + res;
        yield return null;
    }


    /// <summary>
    /// Checks naming and grouping over consecutive blocks, laid out as 54 puzzles per upper level,
    /// split into six levels of 9 puzzles each. Within a block of 54, puzzleUpperLevel and
    /// puzzleUpperDisplay must be equal. Within a block of 9, LevelColor, puzzleLevel without its
    /// last character, and puzzleName without its last two characters must be equal.
    /// </summary>
    public IEnumerator TestPuzzlesMetaData()
    {
        string header = "<<<<<<<<<<<< Test Puzzle's MetaData >>>>>>>>>>>>" + Environment.NewLine;
        string res = string.Empty;

        var puzzleupperlevel = new List<string>();
        var puzzleupperleveldisplay = new List<string>();
        var puzzlecolor = new List<string>();
        var puzzlelevelname = new List<string>();
        var puzzlename = new List<string>();
        for (int i = 0; i < AllPuzzles.Count; i++)
        {
            puzzleupperlevel.Add(AllPuzzles[i].puzzleUpperLevel);
            puzzleupperleveldisplay.Add(AllPuzzles[i].puzzleUpperDisplay);
            // Substring throws if puzzleLevel is empty, or if puzzleName has fewer than two
            // characters.
            puzzlelevelname.Add(AllPuzzles[i].puzzleLevel.Substring(0, AllPuzzles[i].puzzleLevel.Length - 1));
            puzzlename.Add(AllPuzzles[i].puzzleName.Substring(0, AllPuzzles[i].puzzleName.Length - 2));
            puzzlecolor.Add(AllPuzzles[i].LevelColor);

            // Group checks run only when a block is complete, then the lists are cleared. Puzzles
            // in a final block shorter than 54 or 9 are therefore never compared.
            if ((i + 1) % 54 == 0)
            {
                if (puzzleupperlevel.Distinct().Count() > 1)
                {
                    Debug.Log(string.Join(",", puzzleupperlevel.Distinct().ToArray()));
                    res += puzzleupperlevel.First() + " has wrong upper level" + Environment.NewLine;
                }
                if (puzzleupperleveldisplay.Distinct().Count() > 1)
                {
                    Debug.Log(string.Join(",", puzzleupperleveldisplay.Distinct().ToArray()));
                    res += puzzleupperlevel.First() + " has wrong upper level display" + Environment.NewLine;
                }
                puzzleupperlevel.Clear();
                puzzleupperleveldisplay.Clear();
            }

            if ((i + 1) % 9 == 0)
            {
                if (puzzlecolor.Distinct().Count() > 1)
                {
                    Debug.Log(string.Join(",", puzzlecolor.Distinct().ToArray()));
                    // A color, level or name mismatch is reported under the last puzzle of the
                    // block of 9, not under the puzzle that differs.
                    res += AllPuzzles[i].name + " has wrong color" + Environment.NewLine;
                }
                if (puzzlelevelname.Distinct().Count() > 1)
                {
                    Debug.Log(string.Join(",", puzzlelevelname.Distinct().ToArray()));
                    res += AllPuzzles[i].name + " has wrong puzzle level" + Environment.NewLine;
                }
                if (puzzlename.Distinct().Count() > 1)
                {
                    Debug.Log(string.Join(",", puzzlename.Distinct().ToArray()));
                    res += AllPuzzles[i].name + " has wrong puzzle name" + Environment.NewLine;
                }
                puzzlename.Clear();
                puzzlecolor.Clear();
                puzzlelevelname.Clear();
            }
            // Expected level digit is the position of the block of 9 inside its block of 54. For
            // example, i = 20 gives 20 % 54 / 9 + 1 = 3, so puzzleLevel must end in '3'. int.Parse
            // throws if the last character is not a digit.
            int levelNumber = i % 54 / 9 + 1;
            if (int.Parse(AllPuzzles[i].puzzleLevel[AllPuzzles[i].puzzleLevel.Length - 1].ToString()) != levelNumber)
            {
                res += AllPuzzles[i].name + " has wrong level name number" + Environment.NewLine;
            }
            // Expected name digit is the position inside the block of 9. For example, i = 20 gives
            // 20 % 9 + 1 = 3, so puzzleName must end in '3'.
            int puzzlenamenumber = i % 9 + 1;
            if (int.Parse(AllPuzzles[i].puzzleName[AllPuzzles[i].puzzleName.Length - 1].ToString()) != puzzlenamenumber)
            {
                res += AllPuzzles[i].name + " has wrong name number" + Environment.NewLine;
            }







        }

        if (string.IsNullOrEmpty(res))
        {
            res = "============== PASSED ==============" + Environment.NewLine;
        }
        result += header + res;
        yield return null;
    }



    /// <summary>
    /// Row-major board of rowCount*columnCount cells, where a cell at (row, column) sits at index
    /// columnCount*row + column. The first pass counts how many words cover each cell. The second
    /// pass adds those counts along each word and flags the word when the integer half of the sum
    /// equals its length. A word placed outside the grid throws from the List indexer.
    /// </summary>
    public string TestIndependentLetter(Puzzle puzzle)
    {

        string answer = string.Empty;

        var board = new List<BoardItem>();

        for (int i = 0; i < puzzle.rowCount; i++)
        {
            for (int j = 0; j < puzzle.columnCount; j++)
            {
                BoardItem b = new BoardItem();
                b.row = i;
                b.column = j;
                b.characterNumber = 0;
                b.character = '0';
                board.Add(b);
            }
        }
        foreach (var item in puzzle.PuzzleWords)
        {
            for (int i = 0; i < item.word.Length; i++)
            {
                if (!item.isHorizontal)
                {
                    // Vertical words step one full row, that is columnCount entries, per letter.
                    // For example, with columnCount 5 and a start of (1,2), letter 3 is at
                    // 5*(1+3)+2 = 22.
                    board[puzzle.columnCount * (item.startRow + i) + item.startColumn].characterNumber++;
                }
                else
                {
                    // Horizontal words step one entry per letter. For example, with columnCount 5
                    // and a start of (1,2), letter 3 is at 5*1+2+3 = 10.
                    board[puzzle.columnCount * (item.startRow) + item.startColumn + i].characterNumber++;
                }

            }
        }

        foreach (var item in puzzle.PuzzleWords)
        {
            int counter = 0;
            for (int i = 0; i < item.word.Length; i++)
            {
                if (!item.isHorizontal)
                {
                    counter += board[puzzle.columnCount * (item.startRow + i) + item.startColumn].characterNumber;
                }
                else
                {
                    counter += board[puzzle.columnCount * (item.startRow) + item.startColumn + i].characterNumber;
                }


            }
            // Example: a 4-letter word whose cells are each covered twice sums to 8, and 8/2 = 4
            // matches, so it is reported. If one of its cells is covered only once, the sum is 7,
            // 7/2 = 3, and it is not reported.
            if (item.word.Length == counter / 2)
            {
                answer += puzzle.name + "=>" + item.word + " has no independent cell" + Environment.NewLine;
            }
        }


        return answer;
    }

    /// <summary>
    /// Uses the same coverage counts as TestIndependentLetter. A bonus word covering only cells no
    /// other word touches sums to exactly its length, so any larger sum means at least one of its
    /// cells is shared.
    /// </summary>
    public string TestBonusWord(Puzzle puzzle)
    {

        string answer = string.Empty;

        var board = new List<BoardItem>();

        for (int i = 0; i < puzzle.rowCount; i++)
        {
            for (int j = 0; j < puzzle.columnCount; j++)
            {
                BoardItem b = new BoardItem();
                b.row = i;
                b.column = j;
                b.characterNumber = 0;
                b.character = '0';
                board.Add(b);
            }
        }
        foreach (var item in puzzle.PuzzleWords)
        {
            for (int i = 0; i < item.word.Length; i++)
            {
                if (!item.isHorizontal)
                {
                    board[puzzle.columnCount * (item.startRow + i) + item.startColumn].characterNumber++;
                }
                else
                {
                    board[puzzle.columnCount * (item.startRow) + item.startColumn + i].characterNumber++;
                }

            }
        }

        foreach (var item in puzzle.PuzzleWords)
        {
            int counter = 0;
            for (int i = 0; i < item.word.Length; i++)
            {
                if (!item.isHorizontal)
                {
                    counter += board[puzzle.columnCount * (item.startRow + i) + item.startColumn].characterNumber;
                }
                else
                {
                    counter += board[puzzle.columnCount * (item.startRow) + item.startColumn + i].characterNumber;
                }


            }
            if ((item.isBonusWord && item.word.Length != counter))
            {
                answer += puzzle.name + "=>" + item.word + " is bonus word and has adjacent cell" + Environment.NewLine;
            }
        }


        return answer;
    }


    /// <summary>
    /// Marks every covered cell with 1, flood-fills with 2 from the first word's start cell, and
    /// then looks for a cell of a non-bonus word still at 1, meaning it cannot be reached through
    /// adjacent letter cells. Bonus word cells are also marked, so the fill can pass through them.
    /// At most one line is returned per puzzle because both loops stop at the first unreached cell.
    /// </summary>
    public string TestPuzzleIndependentParts(Puzzle puzzle)
    {
        string answer = string.Empty;

        BoardItem[,] board = new BoardItem[puzzle.rowCount, puzzle.columnCount];

        for (int i = 0; i < puzzle.rowCount; i++)
        {
            for (int j = 0; j < puzzle.columnCount; j++)
            {
                BoardItem b = new BoardItem();
                b.row = i;
                b.column = j;
                b.characterNumber = 0;
                b.character = '0';
                board[i, j] = b;
            }
        }

        foreach (PuzzleWord item in puzzle.PuzzleWords)
        {
            for (int i = 0; i < item.word.Length; i++)
            {
                // Catches an out-of-grid placement so it is logged with the puzzle, the word and
                // the coordinates while the remaining letters are still marked.
                try
                {
                    if (item.isHorizontal)
                    {
                        board[item.startRow, item.startColumn + i].characterNumber = 1;
                    }
                    else
                    {
                        board[item.startRow + i, item.startColumn].characterNumber = 1;
                    }
                }
                catch (System.Exception e)
                {
                    Debug.LogError(e);
                    Debug.LogError(puzzle.name + " " + item.word + " " + i + item.startRow + " " + item.startColumn);
                }

            }
        }




        // Seed for the fill. A puzzle with no words throws here.
        SetCell2(board, puzzle, board[puzzle.PuzzleWords[0].startRow, puzzle.PuzzleWords[0].startColumn]);


        var hasIndependentPart = false;
        foreach (PuzzleWord item in puzzle.PuzzleWords)
        {
            if (!item.isBonusWord)
            {
                for (int i = 0; i < item.word.Length; i++)
                {

                    if (item.isHorizontal)
                    {
                        if (board[item.startRow, item.startColumn + i].characterNumber == 1)
                        {
                            answer += puzzle.name + " puzzle has independent parts " + Environment.NewLine;
                            hasIndependentPart = true;
                        }
                    }
                    else
                    {
                        if (board[item.startRow + i, item.startColumn].characterNumber == 1)
                        {
                            answer += puzzle.name + " puzzle has independent parts " + Environment.NewLine;
                            hasIndependentPart = true;
                        }
                    }

                    if (hasIndependentPart)
                    {
                        break;
                    }

                }
                if (hasIndependentPart)
                {
                    break;
                }
            }
        }
        return answer;
    }


    private void printboard(BoardItem[,] board, Puzzle puzzle)
    {
        var boardText = string.Empty;
        for (int i = 0; i < puzzle.rowCount; i++)
        {
            for (int j = 0; j < puzzle.columnCount; j++)
            {
                boardText += board[i, j].characterNumber.ToString();
            }
            boardText += Environment.NewLine;
        }
        Debug.Log(boardText);
    }


    /// <summary>
    /// Recursive four-direction flood fill over the board. It enters only cells still at 1 and sets
    /// the current cell to 2 first, so no cell is entered twice and the recursion ends. The
    /// recursion depth can grow to the number of connected letter cells.
    /// </summary>
    private void SetCell2(BoardItem[,] board, Puzzle puzzle, BoardItem boardItem)
    {
        board[boardItem.row, boardItem.column].characterNumber = 2;


        if (boardItem.column + 1 < puzzle.columnCount && board[boardItem.row, boardItem.column + 1].characterNumber == 1)
        {
            SetCell2(board, puzzle, board[boardItem.row, boardItem.column + 1]);
        }
        if ((boardItem.column - 1) >= 0 && board[boardItem.row, boardItem.column - 1].characterNumber == 1)
        {
            SetCell2(board, puzzle, board[boardItem.row, boardItem.column - 1]);
        }
        if ((boardItem.row - 1) >= 0 && board[boardItem.row - 1, boardItem.column].characterNumber == 1)
        {
            SetCell2(board, puzzle, board[boardItem.row - 1, boardItem.column]);
        }
        if (boardItem.row + 1 < puzzle.rowCount && board[boardItem.row + 1, boardItem.column].characterNumber == 1)
        {
            SetCell2(board, puzzle, board[boardItem.row + 1, boardItem.column]);
        }


    }




    /// <summary>
    /// Runs the connectivity check for every puzzle and appends the combined result, or PASSED when
    /// no puzzle has a part the fill cannot reach.
    /// </summary>
    public IEnumerator TestPuzzleIndependentParts()
    {
        string header = "<<<<<<<<<<<< Test Puzzle Indepnedent Parts >>>>>>>>>>>>" + Environment.NewLine;
        string res = string.Empty;
        for (int i = 0; i < AllPuzzles.Count; i++)
        {
            res += TestPuzzleIndependentParts(AllPuzzles[i]);
        }

        if (string.IsNullOrEmpty(res))
        {
            res = "============== PASSED ==============" + Environment.NewLine;
        }
        result += header + res;
        yield return null;
    }



    /// <summary>
    /// Multiset containment: each character of other removes one matching character from a working
    /// copy of s1. For example, "ELMA" against "KALEM" leaves "K" and returns true, while "ALLA"
    /// against "KALEM" fails at the second L. Matching is ordinal, so case counts.
    /// </summary>
    private bool isStringContainsOtherString(string s1, string other)
    {
        string s = s1;
        var charsArray = other.ToArray();
        foreach (var item in charsArray)
        {
            if (s.IndexOf(item) == -1)
            {
                return false;
            }
            s = s.Remove(s.IndexOf(item), 1);
        }
        return true;
    }






    /// <summary>
    /// Each test finishes its work before its only yield, so awaiting StartCoroutine keeps the
    /// sections in this order and waits one frame between them. The full report is logged after the
    /// last test.
    /// </summary>
    public IEnumerator RunAllTests()
    {
        Debug.Log("Test Starts...");
        result = string.Empty;
        yield return StartCoroutine(TestDuplicatePuzzles());
        yield return StartCoroutine(TestDuplicateWords());
        yield return StartCoroutine(TestIsFoundTrueWords());
        yield return StartCoroutine(TestWordContainsControlCharcter());
        yield return StartCoroutine(TestGererateGivenLetters());
        yield return StartCoroutine(TestDictionary());
        yield return StartCoroutine(TestPuzzlesIndependentLetter());
        yield return StartCoroutine(TestPuzzlesBonusWord());
        yield return StartCoroutine(TestPuzzleIndependentParts());
        yield return StartCoroutine(TestPuzzlesMetaData());
        Debug.Log(result);
        Debug.Log("Test End...");
    }


    /// <summary>
    /// Writes each upper level once at the start of every block of 54, followed by one tab-indented
    /// name stem (puzzleName minus its last two characters) per block of 9. For example, with 108
    /// puzzles this gives two upper-level lines, each followed by six names.
    /// </summary>
    public IEnumerator PuzzleMetaDataInfos()
    {

        Debug.Log("Start...");
        string filePath = System.IO.Path.Combine(Application.persistentDataPath, "PuzzleMetaDataInfos.txt");
        TextWriter tw = new StreamWriter(filePath);

        for (int i = 0; i < AllPuzzles.Count; i += 9)
        {
            if (i % 54 == 0)
            {
                tw.WriteLine(AllPuzzles[i].puzzleUpperLevel);
            }
            tw.WriteLine("\t" + AllPuzzles[i].puzzleName.Substring(0, AllPuzzles[i].puzzleName.Length - 2));
        }
        // The writer is closed only after the coroutine resumes on the next frame, so the file
        // stays open until then.
        yield return null;
        tw.Close();
        Debug.Log("End...");
    }



    /// <summary>
    /// Immediate-mode GUI, drawn on every GUI event. GUILayout.Button returns true on the event in
    /// which it is clicked.
    /// </summary>
    void OnGUI()
    {
        if (GUILayout.Button("Liste Cikar"))
        {
            StartCoroutine(PrintAllPuzlesWords("AllPuzzleWords.txt"));
        }
        if (GUILayout.Button("Run All Tests"))
        {
            StartCoroutine(RunAllTests());
        }
        // Runs only the metadata check. StartCoroutine executes it up to its first yield before
        // returning, so result already holds that report when the next line logs it.
        if (GUILayout.Button("Run All Tests"))
        {
            result = string.Empty;
            StartCoroutine(TestPuzzlesMetaData());
            Debug.Log(result);
        }
        if (GUILayout.Button("Print meta data"))
        {
            StartCoroutine(PuzzleMetaDataInfos());
        }


    }

}
