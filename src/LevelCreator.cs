/*
 * Runs a backtracking search as a coroutine. SolvePuzzleAgain resets the shared cell map and
 * per-word arrays, places the first word across at the origin, and steps Search. Search yields
 * every 1000 placements, so the work spreads over frames. On success it shifts coordinates so the
 * layout starts at row and column 0, then writes positions and grid size back to the puzzle.
 * Either way the LevelCreatorUI is refreshed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WordGame;

/// <summary>
/// Lays a puzzle's words out anew as a connected crossword: each word after the first crosses one
/// already placed on a shared letter, no two words otherwise touch, every word keeps a cell of its
/// own, and a bonus word stands apart.
/// </summary>
public class LevelCreator : MonoBehaviour
{
    /// <summary>
    /// This caps the placements tried. Once the cap is reached, Search tries no new words and the
    /// puzzle is reported as not laid out.
    /// </summary>
    const int MaxSteps = 200000;

    class Cell
    {
        /// <summary>
        /// across and down hold the indices of the words running through this cell, with -1 for
        /// none. A crossing cell has both set.
        /// </summary>
        public char letter;
        public int across = -1, down = -1;
    }

    Dictionary<(int, int), Cell> cells;
    List<PuzzleWord> words;
    /// <summary>
    /// crossings[i] counts the cells word i shares with other words.
    /// </summary>
    int[] row, column, crossings;
    bool[] horizontal, placed;
    int steps;
    bool solved;

    public IEnumerator SolvePuzzleAgain(Puzzle p)
    {
        // false sorts before true, so regular words come first, each group longest first. For
        // example, CAT, HOUSE and bonus GO become HOUSE, CAT, GO.
        words = p.PuzzleWords.OrderBy(w => w.isBonusWord).ThenByDescending(w => w.word.Length).ToList();
        int n = words.Count;
        cells = new Dictionary<(int, int), Cell>();
        row = new int[n];
        column = new int[n];
        crossings = new int[n];
        horizontal = new bool[n];
        placed = new bool[n];
        steps = 0;
        solved = false;

        // Regular words sort first, so a bonus word in slot 0 means every word is a bonus word. In
        // that case, or with no words, nothing is placed and the failure branch runs.
        if (n > 0 && !words[0].isBonusWord)
        {
            Place(0, 0, 0, true);
            var search = Search(1);
            // Stepping Search by hand turns each of its yields into a frame yield of this
            // coroutine.
            while (search.MoveNext())
            {
                yield return null;
            }
        }

        if (solved)
        {
            // The smallest row and column become 0. If cells span rows -2 to 3, a word at row -2
            // gets startRow 0 and rowCount is 3-(-2)+1 = 6.
            int top = cells.Keys.Min(k => k.Item1), left = cells.Keys.Min(k => k.Item2);
            for (int i = 0; i < n; i++)
            {
                words[i].startRow = row[i] - top;
                words[i].startColumn = column[i] - left;
                words[i].isHorizontal = horizontal[i];
            }
            p.rowCount = cells.Keys.Max(k => k.Item1) - top + 1;
            p.columnCount = cells.Keys.Max(k => k.Item2) - left + 1;
        }
        else
        {
            Debug.Log(p.name + " could not be laid out again");
        }

        var ui = FindObjectOfType<LevelCreatorUI>();
        ui.trying = false;
        ui.ShowPuzzle();
    }

    IEnumerator Search(int depth)
    {
        // Each level places exactly one word, so depth reaching the word count means all are
        // placed.
        if (depth == words.Count)
        {
            solved = true;
            yield break;
        }
        // The bonus turn starts only once every regular word is placed.
        bool bonusTurn = Enumerable.Range(0, words.Count).All(k => placed[k] || words[k].isBonusWord);
        for (int i = 0; i < words.Count && steps < MaxSteps; i++)
        {
            // Every unplaced regular word is tried at each depth, so any placement order can be
            // found.
            if (placed[i] || words[i].isBonusWord != bonusTurn)
            {
                continue;
            }
            foreach (var c in Candidates(i))
            {
                Place(i, c.Item1, c.Item2, c.Item3);
                // Every 1000th placement yields one frame.
                if (++steps % 1000 == 0)
                {
                    yield return null;
                }
                var deeper = Search(depth + 1);
                while (deeper.MoveNext())
                {
                    yield return null;
                }
                // solved stays true, so each level returns without removing its word and the
                // layout is kept.
                if (solved)
                {
                    yield break;
                }
                // The placement is undone before the next candidate is tried.
                Remove(i);
            }
            if (bonusTurn)
            {
                // In the bonus turn only the first unplaced bonus word is tried, so bonus words go
                // in list order.
                yield break;
            }
        }
    }

    IEnumerable<(int, int, bool)> Candidates(int i)
    {
        string word = words[i].word;
        var found = new List<(int, int, bool)>();
        if (words[i].isBonusWord)
        {
            // The window reaches the word's length plus one above and left, and two rows or
            // columns below and right. That lets a bonus word sit fully outside the layout with a
            // gap. With cells on rows 0..4 and a 3-letter bonus word, rows -4..6 are tried.
            int top = cells.Keys.Min(k => k.Item1) - word.Length - 1, left = cells.Keys.Min(k => k.Item2) - word.Length - 1;
            int bottom = cells.Keys.Max(k => k.Item1) + 2, right = cells.Keys.Max(k => k.Item2) + 2;
            for (int r = top; r <= bottom; r++)
            {
                for (int c = left; c <= right; c++)
                {
                    found.Add((r, c, true));
                    found.Add((r, c, false));
                }
            }
        }
        else
        {
            // Only cells with a free direction can be crossed, and the new word takes that
            // direction. For a free-across cell at (2,5) holding A, "CAT" matches at k=1 and
            // starts across at (2,4).
            foreach (var cell in cells.Where(e => e.Value.across < 0 || e.Value.down < 0))
            {
                bool across = cell.Value.across < 0;
                for (int k = 0; k < word.Length; k++)
                {
                    if (word[k] == cell.Value.letter)
                    {
                        found.Add(across ? (cell.Key.Item1, cell.Key.Item2 - k, true) : (cell.Key.Item1 - k, cell.Key.Item2, false));
                    }
                }
            }
        }
        // Candidates that fit are ordered by bounding-box area, so the most compact layouts are
        // tried first.
        return found.Where(c => Fits(i, c.Item1, c.Item2, c.Item3)).OrderBy(c => Area(word.Length, c.Item1, c.Item2, c.Item3)).ToList();
    }

    bool Fits(int i, int r, int c, bool across)
    {
        string word = words[i].word;
        int dr = across ? 0 : 1, dc = across ? 1 : 0;
        // The cells just before the first letter and just after the last must be empty, so the
        // word doesn't run into another.
        if (cells.ContainsKey((r - dr, c - dc)) || cells.ContainsKey((r + dr * word.Length, c + dc * word.Length)))
        {
            return false;
        }
        int crossed = 0;
        for (int k = 0; k < word.Length; k++)
        {
            int cr = r + dr * k, cc = c + dc * k;
            if (cells.TryGetValue((cr, cc), out Cell cell))
            {
                int other = across ? cell.down : cell.across;
                // A shared cell needs the same letter and no word in the same direction. The
                // crossed word must also keep a cell of its own: a 3-letter word with 2 crossings
                // gives 2+1 >= 3 and is rejected.
                if (cell.letter != word[k] || (across ? cell.across : cell.down) >= 0 || crossings[other] + 1 >= words[other].word.Length)
                {
                    return false;
                }
                crossed++;
            }
            else if (cells.ContainsKey((cr + dc, cc + dr)) || cells.ContainsKey((cr - dc, cc - dr)))
            {
                return false;
            }
        }
        // A bonus word may cross nothing. A regular word must cross at least once but not at every
        // letter.
        return words[i].isBonusWord ? crossed == 0 : crossed > 0 && crossed < word.Length;
    }

    int Area(int length, int r, int c, bool across)
    {
        // Area is that of the box holding all cells plus the new word. Existing rows 0..4 and
        // columns 0..5 plus a 4-letter down word at (3,2), ending at row 6, give 7 x 6 = 42.
        int r2 = r + (across ? 0 : length - 1), c2 = c + (across ? length - 1 : 0);
        int height = System.Math.Max(cells.Keys.Max(k => k.Item1), r2) - System.Math.Min(cells.Keys.Min(k => k.Item1), r) + 1;
        int width = System.Math.Max(cells.Keys.Max(k => k.Item2), c2) - System.Math.Min(cells.Keys.Min(k => k.Item2), c) + 1;
        return height * width;
    }

    void Place(int i, int r, int c, bool across)
    {
        row[i] = r;
        column[i] = c;
        horizontal[i] = across;
        placed[i] = true;
        for (int k = 0; k < words[i].word.Length; k++)
        {
            var key = across ? (r, c + k) : (r + k, c);
            // An existing cell is reused without changing its letter, which Fits has already
            // checked.
            if (!cells.TryGetValue(key, out Cell cell))
            {
                cell = cells[key] = new Cell { letter = words[i].word[k] };
            }
            else
            {
                crossings[i]++;
                // A shared cell holds the perpendicular word, whose crossing count rises along
                // with this word's.
                crossings[across ? cell.down : cell.across]++;
            }
            if (across)
            {
                cell.across = i;
            }
            else
            {
                cell.down = i;
            }
        }
    }

    void Remove(int i)
    {
        placed[i] = false;
        // Every shared cell of word i is undone in this loop, so its count restarts at zero.
        crossings[i] = 0;
        for (int k = 0; k < words[i].word.Length; k++)
        {
            var key = horizontal[i] ? (row[i], column[i] + k) : (row[i] + k, column[i]);
            var cell = cells[key];
            if (horizontal[i])
            {
                cell.across = -1;
            }
            else
            {
                cell.down = -1;
            }
            if (cell.across < 0 && cell.down < 0)
            {
                // A cell left with no word is dropped. A shared cell stays and lowers the other
                // word's crossing count.
                cells.Remove(key);
            }
            else
            {
                crossings[horizontal[i] ? cell.down : cell.across]--;
            }
        }
    }
}
