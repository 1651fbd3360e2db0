/*
 * Defines the word game's data assets: PuzzleList holds an ordered list of Puzzle assets, and each
 * puzzle names its upper level and level and stores its grid size, letters, color and placed
 * words.
 */
using System.Collections.Generic;
using UnityEngine;


namespace WordGame {
    [CreateAssetMenu(fileName = "Data", menuName = "Inventory/List", order = 1)]
    public class PuzzleList : ScriptableObject {
        public List<Puzzle> puzzleList;

    }

    [System.Serializable]
    [CreateAssetMenu(fileName = "Puzzle1", menuName = "Puzzle/Puzzle", order = 1)]
    public class Puzzle : ScriptableObject {
        public string puzzleUpperLevel;
        public string puzzleUpperDisplay;
        public string puzzleLevel;
        public int rowCount;
        public int columnCount;
        public string puzzleName;
        public string LettersInPuzzle;
        public string LevelColor;
        public List<PuzzleWord> PuzzleWords;

        /// <summary>
        /// The score is the total letter count of every word, including bonus words; for example,
        /// words of 3 and 5 letters score 8.
        /// </summary>
        public int score() {
            int sum = 0;
            foreach (PuzzleWord item in PuzzleWords) {
                sum += item.word.Length;
            }
            return sum;
        }
    }

    [System.Serializable]
    public class PuzzleWord {
        public int startRow, startColumn;
        public string word;
        public bool isHorizontal;
        public bool isBonusWord;
        public bool isFound;
    }
}
