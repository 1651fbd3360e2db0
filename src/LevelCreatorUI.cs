/*
 * Runs inside a Unity scene as a level-editing tool for word puzzles: it draws the current puzzle
 * as a grid of cells and runs batch text jobs over the whole puzzles array. Display goes
 * ShowPuzzle, then loadGrid, which clears the old cells, sizes the grid, builds one cell per row
 * and column, and then paints each word's cells. The edit buttons change the current puzzle's word
 * positions or grid size and then redraw. The text jobs read input through readFileIntoString and
 * write results under Application.persistentDataPath, and most of them yield once per item so the
 * work is spread over frames. FindWordsInArray and isStringContainsOtherString decide which words
 * can be spelled from a given set of letters.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using WordGame;
using Debug = UnityEngine.Debug;


public class LevelCreatorUI : MonoBehaviour
{
    /// <summary>
    /// Lays out the spawned cells. setGrid sets its column count, cell size and spacing before
    /// loadGrid adds children, so the cells fill row by row.
    /// </summary>
    public GridLayoutGroup glg;

    public Canvas canvas;

    public GameObject GridCellButtonprefab;

    /// <summary>
    /// Indexed [row, column] and rebuilt on every loadGrid. The word-painting loops rely on this
    /// order.
    /// </summary>
    public GameObject[,] GridCellObjects;

    public string WordToFind = "ÜRETİM";

    /// <summary>
    /// The puzzle being shown and edited. It stays null until ShowPuzzle falls back to the first
    /// entry of puzzles.
    /// </summary>
    public Puzzle puzzle;

    /// <summary>
    /// The full level set. The batch jobs and the counts in PrintPuzlesInfo and CheckNewList walk
    /// it in array order.
    /// </summary>
    public Puzzle[] puzzles;

    /// <summary>
    /// Background for cells that no word covers.
    /// </summary>
    public Color emptyCell;

    /// <summary>
    /// Background for cells that belong to at least one word.
    /// </summary>
    public Color fullCell;

    /// <summary>
    /// Set by SolveAgain before it starts a solve. Nothing in this class sets it back to false.
    /// </summary>
    public bool trying;

    /// <summary>
    /// Shows the per-word counts that PrintPuzlesInfo builds.
    /// </summary>
    public Text infoText;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Starts the redraw as a coroutine, so the grid is rebuilt over several frames instead of at
    /// once.
    /// </summary>
    public void ShowPuzzle()
    {
        if (puzzle != null)
        {
            StartCoroutine(loadGrid(puzzle));
        }
        else
        {
            // With no current puzzle, the first puzzle becomes current. An empty puzzles array
            // throws here.
            puzzle = puzzles[0];
            if (puzzle != null)
            {
                StartCoroutine(loadGrid(puzzle));
            }
        }
    }


    /// <summary>
    /// Sizes square cells so that a grid of columnCount by rowCount fits inside the layout group's
    /// rect.
    /// </summary>
    IEnumerator setGrid(Puzzle p)
    {
        glg.constraint = GridLayoutGroup.Constraint.FixedColumnCount;

        glg.constraintCount = p.columnCount;

        float width = glg.gameObject.GetComponent<RectTransform>().rect.width;

        float height = glg.gameObject.GetComponent<RectTransform>().rect.height;

        // Each axis divides its length by its cell count plus half a cell. This leaves margin for
        // the spacing that is set at the end.
        float cellsizeWidth = width / (p.columnCount + .5f);

        float cellsizeHeight = height / (p.rowCount + .5f);


        // Tries the larger candidate first and keeps it only if it still fits along the other
        // axis. Example: a 1000 by 800 rect with 5 columns and 4 rows gives 181.8 and 177.8. Since
        // 181.8 times 4 is 727, which is less than 800, the cell size is 181.8.
        if (cellsizeWidth > cellsizeHeight)
        {
            if (cellsizeWidth * p.rowCount < height)
            {
                glg.cellSize = new Vector2(cellsizeWidth, cellsizeWidth);
            }
            else
            {
                glg.cellSize = new Vector2(cellsizeHeight, cellsizeHeight);
            }
        }
        else
        {
            if (cellsizeHeight * p.columnCount < width)
            {
                glg.cellSize = new Vector2(cellsizeHeight, cellsizeHeight);
            }
            else
            {
                glg.cellSize = new Vector2(cellsizeWidth, cellsizeWidth);
            }
        }


        Debug.Log("rect size " + width + ":" + height);
        Debug.Log("cell size " + cellsizeWidth + ":" + cellsizeHeight);

        Debug.Log("width cell size " + cellsizeHeight * p.columnCount);
        Debug.Log("height cell size " + cellsizeWidth * p.rowCount);


        glg.childAlignment = TextAnchor.UpperCenter;

        glg.startAxis = GridLayoutGroup.Axis.Horizontal;

        // Spacing is a tenth of the cell size. In the example above, 5 cells plus 4 gaps take
        // about 982 of the 1000 width.
        glg.spacing = glg.cellSize / 10f;
        yield return null;
    }

    /// <summary>
    /// Reorders each puzzle's letters at random and gives each puzzle a name from a block of nine,
    /// numbered 1 to 9 within its block.
    /// </summary>
    public IEnumerator ShuffleAllPuzlesWordsSetTitleAndColor()
    {
        Debug.Log("Start...");
        var index = 0;
        foreach (var p in puzzles)
        {
            string oldString = p.LettersInPuzzle;
            // remember, Strings are Immutable in C#
            char[] tempChar = oldString.ToCharArray();
            System.Random rng = new System.Random();
            int n = tempChar.Length;
            // Fisher–Yates shuffle: each position from the end swaps with a random position at or
            // before it. Strings of one or zero characters are left as they are.
            while (n > 1)
            {
                n--;
                int k = rng.Next(n + 1);
                char value = tempChar[k];
                tempChar[k] = tempChar[n];
                tempChar[n] = value;
            }
            string newstritng = new string(tempChar);

            p.LettersInPuzzle = newstritng;
            // index / 9 picks one of six names, so this holds for up to 54 puzzles. Example: index
            // 10 gives the second name with the suffix " 2".
            p.puzzleName = new string[] { "BAZLİKA", "KANAL", "GONDOL SEFASI", "YAKAMOZ", "RENKLERİN DANSI", "AŞK" }[index / 9].ToUpper() + " " + ((index % 9) + 1).ToString();

            p.puzzleUpperDisplay = p.puzzleUpperLevel;

            Debug.Log("new   :" + newstritng);
            yield return null;
            index++;
        }
        Debug.Log("End...");
        yield return null;

    }

    /// <summary>
    /// Removes every cell currently under the grid.
    /// </summary>
    public IEnumerator clearGrid()
    {
        if (glg.transform.childCount > 0)
        {
            var t = glg.transform;
            while (t.childCount > 0)
            {
                Debug.Log("board cleaning...");
                var go = t.GetChild(0).gameObject;
                // Destroy only takes effect at the end of the frame. Detaching the cell first is
                // what lowers childCount, so the while loop can end within this frame.
                go.transform.SetParent(null);
                Destroy(go);
            }
        }
        yield return null;
    }

    /// <summary>
    /// Rebuilds the board for p. Clearing and sizing are awaited first, so new cells never mix with
    /// old ones and never take the old cell size.
    /// </summary>
    IEnumerator loadGrid(Puzzle p)
    {
        yield return StartCoroutine(clearGrid());

        yield return StartCoroutine(setGrid(p));

        GridCellObjects = new GameObject[p.rowCount, p.columnCount];

        for (int i = 0; i < p.rowCount; i++)
        {
            for (int j = 0; j < p.columnCount; j++)
            {
                // Cells are parented in row-major order. Because the layout has a fixed column
                // count and fills horizontally, child i*columnCount+j sits at row i, column j.
                GameObject gocell = Instantiate(GridCellButtonprefab);

                gocell.transform.localScale = Vector2.one;

                gocell.GetComponent<Image>().color = emptyCell;

                // Passing false keeps the prefab's local values instead of keeping its world
                // position under the scaled canvas.
                gocell.transform.SetParent(glg.transform, false);

                GridCellObjects[i, j] = gocell;
            }
        }

        // Every word must fit inside the grid: startColumn + length ≤ columnCount for a horizontal
        // word, and startRow + length ≤ rowCount for a vertical one. Otherwise indexing
        // GridCellObjects throws. Where words cross, the later word writes its letter over the
        // shared cell.
        foreach (var w in p.PuzzleWords)
        {

            // Steps through the word's letters while the loop moves along the row or the column.
            int wordindex = 0;
            if (w.isHorizontal == true)
            {

                for (int k = w.startColumn; k < w.word.Length + w.startColumn; k++)
                {
                    GridCellObjects[w.startRow, k].gameObject.GetComponent<Image>().color = fullCell;
                    // Scales the cell to one over a quarter second with LeanTween.
                    LeanTween.scale(GridCellObjects[w.startRow, k].gameObject, Vector2.one, .25f);
                    GridCellObjects[w.startRow, k].gameObject.GetComponentInChildren<Text>().enabled = true;
                    GridCellObjects[w.startRow, k].gameObject.GetComponentInChildren<Text>().text = w.word[wordindex++].ToString();
                }
            }
            else
            {

                for (int l = w.startRow; l < w.word.Length + w.startRow; l++)
                {
                    GridCellObjects[l, w.startColumn].gameObject.GetComponent<Image>().color = fullCell;
                    LeanTween.scale(GridCellObjects[l, w.startColumn].gameObject, Vector2.one, .25f);
                    GridCellObjects[l, w.startColumn].gameObject.GetComponentInChildren<Text>().enabled = true;
                    GridCellObjects[l, w.startColumn].gameObject.GetComponentInChildren<Text>().text = w.word[wordindex++].ToString();

                }
            }
                // Yields after each word, so a large puzzle is painted over several frames.
                yield return null;
        }
    }

    /// <summary>
    /// Moves every word one column to the right and widens the grid by one column, which leaves an
    /// empty column on the left.
    /// </summary>
    public void EnBasaSatirEkle()
    {
        foreach (var w in puzzle.PuzzleWords)
        {
            w.startColumn++;
        }
        puzzle.columnCount++;
        ShowPuzzle();

    }

    /// <summary>
    /// Moves every word one column to the left and narrows the grid. A word that starts at column 0
    /// ends up at -1, and the next redraw throws.
    /// </summary>
    public void EnBastanSatirSil()
    {
        foreach (var w in puzzle.PuzzleWords)
        {
            w.startColumn--;
        }
        puzzle.columnCount--;
        ShowPuzzle();

    }

    /// <summary>
    /// Same as adding a column on the left, but for rows: words move down one row and a blank row
    /// appears at the top.
    /// </summary>
    public void EnBasaSutunEkle()
    {
        foreach (var w in puzzle.PuzzleWords)
        {
            w.startRow++;
        }
        puzzle.rowCount++;
        ShowPuzzle();
    }

    /// <summary>
    /// Moves words up one row and removes a row. A word that starts in row 0 would move to row -1.
    /// </summary>
    public void EnBastanSutunSil()
    {
        foreach (var w in puzzle.PuzzleWords)
        {
            w.startRow--;
        }
        puzzle.rowCount--;
        ShowPuzzle();
    }

    /// <summary>
    /// Adds a blank row at the bottom. Word positions stay the same.
    /// </summary>
    public void EnSonaSutunEkle()
    {
        puzzle.rowCount++;
        ShowPuzzle();
    }

    /// <summary>
    /// Adds a blank column on the right. Word positions stay the same.
    /// </summary>
    public void EnSonaSatirEkle()
    {
        puzzle.columnCount++;
        ShowPuzzle();

    }

    /// <summary>
    /// Drops the bottom row. A vertical word that reaches it no longer fits, and the redraw throws.
    /// </summary>
    public void EnSondanSutunSil()
    {
        puzzle.rowCount--;
        ShowPuzzle();

    }

    /// <summary>
    /// Drops the rightmost column. A horizontal word that reaches it no longer fits.
    /// </summary>
    public void EnSondanSatirsil()
    {
        puzzle.columnCount--;
        ShowPuzzle();

    }

    /// <summary>
    /// Writes, one per line, the first word of each puzzle whose letters are not empty. Each such
    /// puzzle must have at least one word.
    /// </summary>
    public void CreatePuzzleLevelList(string filename)
    {
        Debug.Log("Start...");
        string filePath = Path.Combine(Application.persistentDataPath, filename);

        Debug.Log(filePath);
        // Creates or overwrites the file under persistentDataPath.
        TextWriter tw = new StreamWriter(filePath);

        foreach (var p in puzzles)
        {
            if (!string.IsNullOrEmpty(p.LettersInPuzzle))
            {
                tw.WriteLine(p.PuzzleWords[0].word);
            }
        }
        tw.Close();
        Debug.Log("End...");

    }

    /// <summary>
    /// For each line of the first file, lists the words from the second, fixed file that can be
    /// built from that line's letters. Lines with no match are skipped, and the rest are written as
    /// "line, matches".
    /// </summary>
    public IEnumerator FindWordsByLength(string filenamefrom, string filenameto)
    {
        Debug.Log("Start...");
        string longStringFromFile = readFileIntoString(filenamefrom);
        // Reads a fixed file name, not a parameter. If the file is missing, the result is an empty
        // string and the list is empty.
        string longStringFrom7File = readFileIntoString("Deleted7extendedlist.txt");

        // Both files are split on \r and \n with empty lines removed.
        var lines = new List<string>(longStringFromFile.Split(new[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries));
        var linesofother = new List<string>(longStringFrom7File.Split(new[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries));
        Debug.Log("lines.Count :" + lines.Count);
        Debug.Log("lines2.Count :" + linesofother.Count);

        string filePath = Path.Combine(Application.persistentDataPath, filenameto);

        TextWriter tw = new StreamWriter(filePath);
        foreach (string s in lines)
        {
            // Yields before each line, so a long list runs one line per frame.
            yield return null;

            string words = FindWordsInArray(s, linesofother);
            if (!string.IsNullOrEmpty(words))
            {
                Debug.Log(s + ", " + words);

                tw.Write(s + ", ");
                tw.WriteLine(words);
            }
        }

        tw.Close();
        Debug.Log("End...");
        yield return null;
    }

    /// <summary>
    /// Writes the entries of _7extendedlist.txt that are not in removel_list.txt.
    /// </summary>
    public IEnumerator DeleteWords(string filenameto)
    {
        Debug.Log("Start...");
        string longStringFromFile = readFileIntoString("removel_list.txt");
        string longStringFrom7File = readFileIntoString("_7extendedlist.txt");

        var linesfromremovel = new List<string>(longStringFromFile.Split(new[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries));
        var linesof7letterword = new List<string>(longStringFrom7File.Split(new[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries));
        Debug.Log("linesfromremovel.Count :" + linesfromremovel.Count);
        Debug.Log("linesof7letterword.Count :" + linesof7letterword.Count);

        string filePath = Path.Combine(Application.persistentDataPath, filenameto);

        TextWriter tw = new StreamWriter(filePath);

        // Except uses exact ordinal string matching and also drops repeated entries, so each
        // remaining word appears once, in first-seen order.
        List<string> diff = linesof7letterword.Except(linesfromremovel).ToList();
        foreach (string s in diff)
        {

            tw.WriteLine(s);
        }
        Debug.Log("linesfromremovel.Count :" + linesfromremovel.Count);
        Debug.Log("diff.Count :" + diff.Count);


        tw.Close();
        Debug.Log("End...");
        yield return null;
    }

    /// <summary>
    /// Converts a bracketed word list into upper-case, comma-separated lines, then writes for each
    /// puzzle the extra words on its line and the puzzle's own words, joined by "==".
    /// </summary>
    public IEnumerator FormatTurkishWords(string filenamefrom, string filenameto)
    {
        Debug.Log("Start...");
        // The Turkish culture maps i to İ and ı to I, matching the dotted capitals used in the
        // puzzle words.
        var longStringFromFile = readFileIntoString(filenamefrom).ToUpper(new System.Globalization.CultureInfo("tr-TR", false));

        // Example: "kalem [elma, kal]" becomes "KALEM ,ELMA, KAL" and then "KALEM,ELMA,KAL", so
        // the head word is the first item.
        longStringFromFile = longStringFromFile.Replace('[', ',');
        longStringFromFile = longStringFromFile.Replace("]", string.Empty);
        longStringFromFile = longStringFromFile.Replace(" ", string.Empty);
        Debug.Log(longStringFromFile);

        // Splits only on \n. A trailing \r is removed later by Trim.
        var lines = new List<string>(longStringFromFile.Split(new char[] { '\n' }));
        string filePath = Path.Combine(Application.persistentDataPath, filenameto);

        TextWriter tw = new StreamWriter(filePath);
        foreach (var item in puzzles)
        {
            var listofwords = item.PuzzleWords.Select(i => i.word).ToList();
            var listofallwords = new List<string>();
            foreach (string s in lines)
            {
                // Takes the first line that begins with the puzzle's first word. The test is a
                // prefix match, so KAR would also match a line that begins with KARA.
                if (s.StartsWith(item.PuzzleWords[0].word))
                {
                    Debug.Log(s + " start with " + item.PuzzleWords[0].word);
                    listofallwords = new List<string>(s.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
                    break;
                }
            }

            // Trims each item, drops empty items and repeats, and then removes the puzzle's own
            // words, including the head word.
            var lineWords = listofallwords.Select(i => i.Trim()).ToList().Where(sd => !string.IsNullOrEmpty(sd)).Distinct().ToList();

            var diff = lineWords.Except(listofwords).ToList();
            yield return null;

            string extraWordsText = string.Join(", ", diff.ToArray());
            string puzzleWordsText = string.Join(", ", listofwords.ToArray());
            Debug.Log(extraWordsText + "==" + puzzleWordsText);
            tw.WriteLine(extraWordsText + "==" + puzzleWordsText);
        }
        tw.Close();
        Debug.Log("End...");
        yield return null;
    }

    /// <summary>
    /// Runs FindOtherWords1 on two fixed file names.
    /// </summary>
    public void SetExtraWords()
    {
        StartCoroutine(FindOtherWords1("ikisehirtumkelimeler.txt", "ikisehirtumkelimelerout.txt"));
    }

    /// <summary>
    /// For each puzzle, finds every word in the source list that can be built from its first word's
    /// letters. It writes the puzzle's words, then " =&gt; ", then the found words that the puzzle
    /// does not already use.
    /// </summary>
    public IEnumerator FindOtherWords1(string filenamefrom, string filenameto)
    {
        Debug.Log("Start...");
        string longStringFromFile = readFileIntoString(filenamefrom);
        longStringFromFile = longStringFromFile.ToUpper(new System.Globalization.CultureInfo("tr-TR", false));

        // Splits on commas and newlines after Turkish upper-casing, and keeps each distinct entry
        // once.
        var allwords = longStringFromFile.Split(new char[] { ',', '\n' }).ToList().Distinct().ToList();
        allwords = allwords.Distinct().ToList();
        Debug.Log("allwords count " + allwords.Distinct().Count());
        string filePath = Path.Combine(Application.persistentDataPath, filenameto);

        TextWriter tw = new StreamWriter(filePath);
        foreach (var item in puzzles)
        {
            var listofwords = item.PuzzleWords.Select(i => i.word).ToList();
            string words = FindWordsInArray(item.PuzzleWords[0].word, allwords);
            Debug.Log("all words " + words);
            // Splits the joined result back into words, using the same ", " separator that
            // FindWordsInArray joins with.
            var diff = words.Split(new string[] { ", ", "sdf" }, StringSplitOptions.RemoveEmptyEntries).Except(listofwords).ToList();
            Debug.Log("extra words :" + string.Join(",", diff.ToArray()));
            yield return null;

            string extraWordsText = string.Join(", ", diff.ToArray());
            string puzzleWordsText = string.Join(", ", listofwords.ToArray());
            string line = puzzleWordsText + " => " + extraWordsText;
            Debug.Log(line);
            tw.WriteLine(line);
        }
        tw.Close();
        Debug.Log("End...");
        yield return null;
    }

    /// <summary>
    /// Same steps and output format as FindOtherWords1.
    /// </summary>
    public IEnumerator FindOtherWords11(string filenamefrom, string filenameto)
    {
        Debug.Log("Start...");
        string longStringFromFile = readFileIntoString(filenamefrom);
        longStringFromFile = longStringFromFile.ToUpper(new System.Globalization.CultureInfo("tr-TR", false));

        var allwords = longStringFromFile.Split(new char[] { ',', '\n' }).ToList().Distinct().ToList();
        allwords = allwords.Distinct().ToList();
        Debug.Log("allwords count " + allwords.Distinct().Count());
        string filePath = Path.Combine(Application.persistentDataPath, filenameto);

        TextWriter tw = new StreamWriter(filePath);
        foreach (var item in puzzles)
        {
            var listofwords = item.PuzzleWords.Select(i => i.word).ToList();
            string words = FindWordsInArray(item.PuzzleWords[0].word, allwords);
            Debug.Log("all words " + words);
            var diff = words.Split(new string[] { ", ", "sdf" }, StringSplitOptions.RemoveEmptyEntries).Except(listofwords).ToList();
            Debug.Log("extra words :" + string.Join(",", diff.ToArray()));
            yield return null;

            string extraWordsText = string.Join(", ", diff.ToArray());
            string puzzleWordsText = string.Join(", ", listofwords.ToArray());
            string line = puzzleWordsText + " => " + extraWordsText;
            Debug.Log(line);
            tw.WriteLine(line);
        }
        tw.Close();
        Debug.Log("End...");
        yield return null;
    }


    /// <summary>
    /// Reads a file whose lines hold the full word list for each puzzle, one line per puzzle in the
    /// same order, and writes the words on each line that the puzzle does not use.
    /// </summary>
    public IEnumerator FindOtherWords(string filenamefrom, string filenameto)
    {
        Debug.Log("Start...");
        string longStringFromFile = readFileIntoString(filenamefrom);

        var lines = new List<string>(longStringFromFile.Split('\n'));

        string filePath = Path.Combine(Application.persistentDataPath, filenameto);

        using TextWriter tw = new StreamWriter(filePath);
        int index = 0;
        foreach (var item in puzzles)
        {
            var listofwords = item.PuzzleWords.Select(i => i.word).ToList();

            // Line i is paired with puzzle i, so fewer lines than puzzles throws; the writer is still closed.
            var listofallwords = new List<string>(lines[index++].Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries));
            var diff = listofallwords.Except(listofwords).ToList();
            yield return null;

            string extraWordsText = string.Join(", ", diff.ToArray());
            string puzzleWordsText = string.Join(", ", listofwords.ToArray());
            string line = puzzleWordsText + " => " + extraWordsText;
            Debug.Log(line);
            tw.WriteLine(line);
        }
        tw.Close();
        Debug.Log("End...");
        yield return null;
    }

    public void FindWordNotIncludeDictionaryUI()
    {
        StartCoroutine(FindWordNotIncludeDictionary());
    }

    /// <summary>
    /// Writes, as a single comma-separated line, each distinct puzzle word that is not a key in the
    /// bundled dictionary resource.
    /// </summary>
    public IEnumerator FindWordNotIncludeDictionary()
    {
        Debug.Log("Start...");

        var puzzleWords = new List<string>();
        foreach (var item in puzzles)
        {
            puzzleWords.AddRange(item.PuzzleWords.Select(a => a.word));

        }
        puzzleWords = puzzleWords.Distinct().ToList();

        string filePath = Path.Combine(Application.persistentDataPath, "sonikisehirolmayanlar.txt");

        TextWriter tw = new StreamWriter(filePath);

        // Resources.Load returns null if the asset is missing, and "as" gives null for a non-text
        // asset. Either way, reading tAsset.text then throws.
        TextAsset tAsset =
     Resources.Load("Config/tdksozluk") as TextAsset;


        var data = JsonUtility.FromJson<TDKSozluk>(tAsset.text);

        Dictionary<string, string> tdkdictionary = new(); 

        // Keeps the first value for each key and logs any repeats, since Dictionary.Add would
        // throw on a duplicate key.
        for (int i = 0; i < data.items.Length; i++)
        {
            if (tdkdictionary.ContainsKey(data.items[i].key))
            {
                Debug.Log(data.items[i].key + " zaten var...");

            }
            else
            {
                tdkdictionary.Add(data.items[i].key, data.items[i].value);

            }
        }

        List<string> olmayankelimeler = new(); 
        foreach (var key in puzzleWords)
        {
            // Lookup is exact and case-sensitive, so the puzzle words and the dictionary keys must
            // share the same casing.
            if (!tdkdictionary.ContainsKey(key))
            {
                Debug.Log(key + " yok");
                olmayankelimeler.Add(key);
            }
        }

        

        tw.Write(string.Join(",", olmayankelimeler.ToArray())); 
        tw.Close(); 
        Debug.Log("End...");
        yield return null; 
        yield return null;
    }

    /// <summary>
    /// Same dictionary check as FindWordNotIncludeDictionary, but the words come from a file
    /// instead of from the puzzles.
    /// </summary>
    public IEnumerator FindWordNotIncludeDictionaryFromFile()
    {
        Debug.Log("Start...");
        // Passes a full path. Path.Combine returns its second argument when that argument is
        // rooted, so readFileIntoString reads this exact path.
        string longStringFromFile = readFileIntoString(Path.Combine(Application.persistentDataPath, "amsterdamvehongkongbutunhepsi.txt"));

        // Entries are split on commas and newlines and are not trimmed. A \r left at the end of an
        // entry makes it fail the lookup.
        var lines = new List<string>(longStringFromFile.Split(new char[] { ',', '\n' }));
        lines = lines.Distinct().ToList();

        string filePath = Path.Combine(Application.persistentDataPath, "amsterdamvehongkongdahilolmayanlar.txt");

        TextWriter tw = new StreamWriter(filePath);

        TextAsset tAsset =
     Resources.Load("Config/tdksozluk") as TextAsset;


        var data = JsonUtility.FromJson<TDKSozluk>(tAsset.text);

        Dictionary<string, string> tdkdictionary = new();



        for (int i = 0; i < data.items.Length; i++)
        {
            if (tdkdictionary.ContainsKey(data.items[i].key))
            {
                Debug.Log(data.items[i].key + " zaten var...");

            }
            else
            {
                tdkdictionary.Add(data.items[i].key, data.items[i].value);

            }
        }

        List<string> olmayankelimeler = new();
        foreach (var key in lines)
        {
            if (!tdkdictionary.ContainsKey(key))
            {
                Debug.Log(key + " yok");
                olmayankelimeler.Add(key);
            }
        }



        tw.Write(string.Join(",", olmayankelimeler.ToArray()));
        tw.Close();
        Debug.Log("End...");
        yield return null;
    }

    /// <summary>
    /// For each puzzle, logs the words from AllWordIntoFile.txt that can be built from its letters
    /// but are not among its words. Results go only to the log, and farkvar.txt is created empty.
    /// </summary>
    public IEnumerator Test1()
    {
        string longStringFromFile = readFileIntoString("AllWordIntoFile.txt");
        // Expects one comma-separated line, the format that AllWordIntoFile writes.
        var allWords = new List<string>(longStringFromFile.Split(new char[] { ',' }));
        string filePath = Path.Combine(Application.persistentDataPath, "farkvar.txt");

        TextWriter tw = new StreamWriter(filePath);
        foreach (Puzzle item in puzzles)
        {
            string words = FindWordsInArray(item.LettersInPuzzle, allWords);
            if (!string.IsNullOrEmpty(words))
            {
                var foundWords = words.Split(new string[] { ", ", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                var extraWords = foundWords.ToList().Except(item.PuzzleWords.Select(a => a.word).ToList()).ToList();

                Debug.Log(item.PuzzleWords[0].word + ":" + string.Join(",", extraWords.ToArray()));
            }

            yield return null;
        }
        tw.Close();
        yield return null;
    }

    public void PrintAllPuzlesWordsUI(string filenameto)
    {
        StartCoroutine(PrintAllPuzlesWords(filenameto));
    }


    /// <summary>
    /// Writes one line per puzzle listing its words, with bonus words in parentheses, and each word
    /// followed by ", ".
    /// </summary>
    public IEnumerator PrintAllPuzlesWords(string filenameto)
    {
        Debug.Log("Start...");
        string filePath = Path.Combine(Application.persistentDataPath, filenameto);

        TextWriter tw = new StreamWriter(filePath);

        foreach (var item in puzzles)
        {
            string words = string.Empty;
            foreach (var puzzleWord in item.PuzzleWords)
            {
                if (puzzleWord.isBonusWord == true)
                {
                    words += "("+puzzleWord.word + "), ";
                }
                else
                {
                    words += puzzleWord.word + ", ";
                }
            }
            tw.WriteLine(words);
        }

        tw.Close();
        Debug.Log("End...");
        yield return null;
    }

    /// <summary>
    /// For each comma-separated line of NewList.txt, counts how many times each word appears across
    /// all puzzles, counting every occurrence. It writes the sorted "count:word" entries to
    /// filenameto and the same order without counts to CheckedWithoutCount.txt.
    /// </summary>
    public IEnumerator CheckNewList(string filenameto)
    {
        Debug.Log("Start...");
        var lines = File.ReadAllLines(Path.Combine(Application.persistentDataPath, "NewList.txt"));
        string filePath = Path.Combine(Application.persistentDataPath, filenameto);

        TextWriter tw = new StreamWriter(filePath);

        TextWriter tw2 = new StreamWriter(Path.Combine(Application.persistentDataPath, "CheckedWithoutCount.txt"));
        foreach (var line in lines)
        {

            var lineWords = new List<string>(line.Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries));

            List<string> countedWords = new();
            foreach (var item in lineWords)
            {
                int count = 0;
                foreach (var item2 in puzzles)
                {
                    foreach (var item3 in item2.PuzzleWords)
                    {
                        if (item3.word.Equals(item))
                        {
                            count++;
                        }
                    }
                }

                // The count is only a prefix. Sorting these strings compares text, not numbers, so
                // "10:A" sorts before "2:B".
                countedWords.Add(count + ":" + item);
            }

            yield return null;
            tw.WriteLine(string.Join(",", countedWords.OrderBy(q => q).ToArray()));

            // Cuts at the first colon. The count contains none, so the word stays whole.
            tw2.WriteLine(string.Join(",", countedWords.OrderBy(q => q).Select(q => q.Substring(q.IndexOf(':') + 1)).ToArray()));
        }
        tw.Close();
        tw2.Close();

        Debug.Log("end..");

    }
    /// <summary>
    /// Refreshes infoText for the puzzle that NextPuzzle has just made current.
    /// </summary>
    public void PrintPuzlesInfoUI()
    {
        StartCoroutine(PrintPuzlesInfo());
    }

    public void NextPuzzle()
    {
        // Finds the puzzle by its letters, taking the first match. If no puzzle matches, the index
        // goes from -1 to 0 and the first puzzle is shown. The last puzzle is followed by the first.
        var index = Array.FindIndex(puzzles, a => a.LettersInPuzzle == puzzle.LettersInPuzzle);
        puzzle = puzzles[++index % puzzles.Length];
        ShowPuzzle();
        PrintPuzlesInfoUI();
    }

    /// <summary>
    /// For each word of the current puzzle, counts how many earlier puzzles use it. It stops at the
    /// first puzzle with the same letters. Example: if the word also appears in the first of two
    /// earlier puzzles, it shows "WORD:1".
    /// </summary>
    public IEnumerator PrintPuzlesInfo()
    {
        infoText.text = string.Empty;
        Debug.Log("Start...");
        string result = string.Empty;

        foreach (var w in puzzle.PuzzleWords)
        {
            int count = 0;
            string s = w.word;
            foreach (var item in puzzles)
            {
                if (item.LettersInPuzzle == puzzle.LettersInPuzzle)
                {
                    break;
                }
                var listofwords = item.PuzzleWords.Select(a => a.word).ToList();
                // Contains counts each earlier puzzle at most once, even if it uses the word
                // twice.
                if (listofwords.Contains(s))
                {
                    count++;
                }
            }

            result += s + ":" + count + ", ";
        }
        infoText.text = result;
        Debug.Log("End...");
        yield return null;
    }

    /// <summary>
    /// Writes every distinct puzzle word, in first-seen order, as one comma-separated line.
    /// </summary>
    public IEnumerator AllWordIntoFile(string filenameto)
    {
        Debug.Log("Start...");
        string filePath = Path.Combine(Application.persistentDataPath, filenameto);

        TextWriter tw = new StreamWriter(filePath);
        var allword = new List<string>();
        foreach (var item in puzzles)
        {
            allword.AddRange(item.PuzzleWords.Select(a => a.word).ToList());
        }
        tw.WriteLine(string.Join(",", allword.Distinct().ToArray()));
        tw.Close();
        Debug.Log("End...");
        yield return null;
    }

    /// <summary>
    /// Writes one line per puzzle, numbered from 1, with its level and name.
    /// </summary>
    public IEnumerator PrintAllPuzlesInfos(string filenameto)
    {
        Debug.Log("Start...");
        string filePath = Path.Combine(Application.persistentDataPath, filenameto);

        TextWriter tw = new StreamWriter(filePath);
        int index = 1;
        foreach (var item in puzzles)
        {
            string c = index++ + ". ";
            c += item.puzzleLevel + " " + item.puzzleName;
            Debug.Log(c);
            tw.WriteLine(c);
        }
        tw.Close();
        Debug.Log("End...");
        yield return null;

    }

    public void ShuffleAllPuzlesWordsUI()
    {
        StartCoroutine(ShuffleAllPuzlesWords());
    }
    /// <summary>
    /// Reorders each puzzle's letters at random and gives it a colour, level, name and upper title
    /// according to its block of nine puzzles.
    /// </summary>
    public IEnumerator ShuffleAllPuzlesWords()
    {
        Debug.Log("Start...");

        var index = 0;

        foreach (var p in puzzles)
        {
            string oldString = p.LettersInPuzzle;
            // remember, Strings are Immutable in C#
            char[] tempChar = oldString.ToCharArray();
            System.Random rng = new System.Random();
            int n = tempChar.Length;
            while (n > 1)
            {
                n--;
                int k = rng.Next(n + 1);
                char value = tempChar[k];
                tempChar[k] = tempChar[n];
                tempChar[n] = value;
            }
            string newstritng = new string(tempChar);

            p.LettersInPuzzle = newstritng;

            // Six entries, chosen by index / 9, so this holds for up to 54 puzzles. Example: index
            // 10 takes the second colour and gets level "bangkok2".
            p.LevelColor = "1c7baf,96477c,ff007e,0047c6,00c9c9,d97118".Split(',')[index / 9];
            p.puzzleLevel = "bangkok" + ((index / 9)+1).ToString();

            // Turkish upper-casing keeps ü and dotted i correct. The suffix counts 1 to 9 within
            // the block.
            p.puzzleName = "Zümrüt Budha Tapınağı,Mermer Tapınak,Yüzen çarşı,heykeller,Gecenin büyüsü,Fenerlerin Dansı".Split(',')[index / 9].ToUpper(new CultureInfo("tr-Tr", false)) + " " + ((index % 9 + 1)).ToString();

            p.puzzleUpperLevel = "BANGKOK";
            p.puzzleUpperDisplay = "BANGKOK";

            Debug.Log("new   :" + newstritng);
            yield return null;
            index++;
        }
        Debug.Log("End...");
        yield return null;

    }

    /// <summary>
    /// Returns true when every character of other can be taken from s1, each use consuming one
    /// copy. Example: "KALEM" holds "ELMA" (E, L, M and A each once) but not "KALL", since there is
    /// no second L. An empty other is always held.
    /// </summary>
    bool isStringContainsOtherString(string s1, string other)
    {
        var remaining = s1;
        foreach (char c in other.ToArray())
        {
            var indexof = remaining.IndexOf(c);
            if (indexof == -1)
            {
                return false;
            }
            remaining = remaining.Remove(indexof, 1);
        }
        return true;
    }

    /// <summary>
    /// Lists the words whose letters fit within find's letters, counting repeats, joined with ", ".
    /// Example: find "KALEM" with ELMA, KALE and KELLE gives "ELMA, KALE", since KELLE needs two E
    /// and two L.
    /// </summary>
    string FindWordsInArray(string find, List<string> words)
    {
        List<string> listfound = new();

        foreach (var item in words)
        {
            // Exact anagram test: both strings are sorted by character and compared.
            if (new string(item.OrderBy(c => c).ToArray()) == new string(find.OrderBy(c => c).ToArray()))
            {
                listfound.Add(item);
            }
            else if (isStringContainsOtherString(find, item))
            {
                listfound.Add(item);
            }

        }
        // Leaves out find itself, but only its first occurrence in the list.
        listfound.Remove(find);
        return listfound.Count == 0 ? string.Empty : string.Join(", ", listfound.ToArray());

    }

    /// <summary>
    /// Resolves relative names under persistentDataPath. A missing file is logged and gives an
    /// empty string, so the callers work on empty lists instead of throwing.
    /// </summary>
    public string readFileIntoString(string FileName)
    {
        string path = Path.Combine(Application.persistentDataPath, FileName);
        if (File.Exists(path))
        {
            return File.ReadAllText(path);
        }
        else
        {
            Debug.Log("not exist..." + path);
            return string.Empty;
        }
    }


    /// <summary>
    /// Immediate-mode button, drawn every GUI pass. Clicking it starts the dictionary check on the
    /// puzzle words.
    /// </summary>
    void OnGUI()
    {
        if (GUILayout.Button("Liste Cikar"))
        {
            StartCoroutine(FindWordNotIncludeDictionary());
        }
    }

    public void SolveAgain()
    {
        // Starts at most one solve while trying is true, using the first LevelCreator found in the
        // scene.
        if (!trying)
        {
            trying = true;
            StartCoroutine(FindObjectOfType<LevelCreator>().SolvePuzzleAgain(puzzle));
        }
    }
}
