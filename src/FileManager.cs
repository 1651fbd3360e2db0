/*
 * Builds word-game data files from text lists in Application.persistentDataPath, with each step
 * reading what an earlier one wrote. MergeTwoFile joins tr1.txt and tr2.txt into MergedList.txt,
 * DeleteKesmeisatertiolanlarWords normalises and dedupes it into MergedAndFilteredWordList.txt,
 * Find4Words keeps words of length len, and CreateNewFile lists for each such word the words
 * spelled from its letters. readFileIntoString returns an empty string for a missing file, so
 * running a step before its input exists yields an empty or missing result. The coroutines yield
 * only to spread work across frames.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using System.Linq;
using System.IO;
using System;

public class FileManager : MonoBehaviour
{

    /// <summary>
    /// Word length used by Find4Words and CreateNewFile to name and filter files.
    /// </summary>
    public int len;
    // Use this for initialization
    void Start()
    {
    }
    public void CreateNewFile()
    {
        StartCoroutine(FindWordsByLength("Word" + len + ".txt", "LListof" + len + "Word.txt"));
    }
    /// <summary>
    /// Writes to Word{len}.txt each line whose length equals len exactly; the writer closes one
    /// frame later.
    /// </summary>
    public IEnumerator Find4Words()
    {


        string file1 = readFileIntoString("MergedAndFilteredWordList.txt");

        List<string> linesfile1 = new List<string>(file1.Split('\r', '\n'));
        string filePath = Path.Combine(Application.persistentDataPath, "Word" + len + ".txt");
        TextWriter tw = new StreamWriter(filePath);

        foreach (string item in linesfile1)
        {
            if (item.Length == len)
            {
                tw.WriteLine(item);
            }
        }

        yield return null;
        tw.Close();
        Debug.Log("End...");
    }
    public IEnumerator DeleteKesmeisatertiolanlarWords()
    {

        // Replaces â with a and î with i and strips apostrophes before deduplicating, so variants
        // collapse into one line.
        string file1 = readFileIntoString("MergedList.txt").Replace("â", "a").Replace("î", "i").Replace("'", string.Empty);
        List<string> linesfile1 = new List<string>(file1.Split('\n')).Distinct().ToList();
        string filePath = Path.Combine(Application.persistentDataPath, "MergedAndFilteredWordList.txt");
        TextWriter tw = new StreamWriter(filePath);

        foreach (string item in linesfile1)
        {
            tw.WriteLine(item);
        }

        yield return null;
        tw.Close();
        Debug.Log("End...");
    }
    /// <summary>
    /// Example: if "abc" was handled, "cab" has the same sorted letters and is skipped, so each
    /// letter set gets one output line. The check runs against every handled word, giving quadratic
    /// time.
    /// </summary>
    public IEnumerator FindWordsByLength(string filenamefrom, string filenameto)
    {
        Debug.Log("Start...");
        string file1 = readFileIntoString(filenamefrom);
        string file2 = readFileIntoString("MergedAndFilteredWordList.txt");
        List<string> handledWords = new List<string>();
        List<string> linesfile1 = new List<string>(file1.Split('\r', '\n'));
        List<string> linesfile2 = new List<string>(file2.Split(new[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries));
        Debug.Log("lines.Count :" + linesfile1.Count);
        Debug.Log("lines2.Count :" + linesfile2.Count);

        string filePath = Path.Combine(Application.persistentDataPath, filenameto);
        TextWriter tw = new StreamWriter(filePath);



        foreach (string item in linesfile1)
        {
            bool isAlreadyHandled = false;
            foreach (string item2 in handledWords)
            {
                if (new string(item.OrderBy(c => c).ToArray()) == new string(item2.OrderBy(c => c).ToArray()))
                {
                    isAlreadyHandled = true;
                    break;
                }
            }
            if (isAlreadyHandled)
                continue;

            handledWords.Add(item);
            string foundWords = FindWordsInArray(item, linesfile2);
            if (!string.IsNullOrEmpty(foundWords))
            {
                Debug.Log(item + "=>" + foundWords);
                tw.Write(item + ", ");
                tw.WriteLine(foundWords);
            }

        }

        tw.Close();
        Debug.Log("End...");
        yield return null;
    }
    /// <summary>
    /// Returns the words whose letters, with repeats, all occur in find. Example: find "abc"
    /// against "ab", "cab", "abd", "abc" keeps "ab" and "cab", drops "abd" for its d, and removes
    /// "abc" itself, giving "ab, cab".
    /// </summary>
    string FindWordsInArray(string find, List<string> words)
    {
        List<string> listfound = new List<string>();
        foreach (string word in words)
        {
            if (new string(word.OrderBy(c => c).ToArray()) == new string(find.OrderBy(c => c).ToArray()))
            {
                listfound.Add(word);
            }
            else if (isStringContainsOtherString(find, word))
            {
                listfound.Add(word);
            }

        }
        Debug.Log(String.Join(",", listfound.ToArray()));
        listfound.Remove(find);
        return listfound.Count == 0 ? string.Empty : String.Join(", ", listfound.ToArray());
    }
    /// <summary>
    /// Each character of other consumes one matching character of the copy, so repeats must be
    /// available. Example: s1 "ada" holds "aad" but not "aaa", since the third a finds none left.
    /// </summary>
    bool isStringContainsOtherString(string s1, string other)
    {
        string copys1 = s1;
        char[] charother = other.ToArray();
        foreach (char c in charother)
        {
            int indexof = copys1.IndexOf(c);
            if (indexof == -1)
            {
                return false;
            }

            else
            {
                copys1 = copys1.Remove(indexof, 1);//bulduğunu çıkar
            }


        }

        return true;

    }
    /// <summary>
    /// Logs every tr1 line missing from tr2; it yields once per comparison, so a run spans many
    /// frames. diff is used only for its count.
    /// </summary>
    public IEnumerator MergeTwoFileAndFind37Words()
    {
        string file1 = readFileIntoString("tr1.txt");
        string file2 = readFileIntoString("tr2.txt");
        yield return null;

        List<string> linesfile1 = new List<string>(file1.Split('\n'));
        List<string> linesfile2 = new List<string>(file2.Split('\n'));
        List<string> diff = linesfile1.Except(linesfile2).ToList();

        Debug.Log("File 1 length :" + linesfile1.Count());
        Debug.Log("File 2 length :" + linesfile2.Count());
        Debug.Log("Diff length :" + diff.Count());

        foreach (string s1 in linesfile1)
        {
            bool isFound = false;

            foreach (string s2 in linesfile2)
            {
                yield return null;
                if (s1 == s2)
                {
                    isFound = true;
                    Debug.Log(s1 + " == " + s2);
                    yield return null;
                    break;
                }

            }
            if (!isFound)
            {
                Debug.Log(s1);
            }
        }
        Debug.Log("End...");
    }
    public IEnumerator MergeTwoFile()
    {

        string file1 = readFileIntoString("tr1.txt");
        string file2 = readFileIntoString("tr2.txt");
        yield return null;
        // Splitting on both characters leaves empty entries for CRLF endings; the 3 to 7 length
        // filter below drops them.
        List<string> linesfile1 = new List<string>(file1.Split('\r', '\n'));
        List<string> linesfile2 = new List<string>(file2.Split('\r', '\n'));

        // tr2 lines go before tr1 lines, so Distinct keeps the tr2 copy of each duplicate before
        // the sort.
        linesfile1.InsertRange(0, linesfile2);

        List<string> all = linesfile1.Distinct().ToList();
        all.Sort();
        string filePath = Path.Combine(Application.persistentDataPath, "MergedList.txt");
        TextWriter tw = new StreamWriter(filePath);
        foreach (string item in all)
        {
            if (item.Length >= 3 && item.Length <= 7)
            {
                tw.WriteLine(item);
            }
        }

        yield return null;
        tw.Close();
        Debug.Log("End...");
    }
    public string readFileIntoString(string FileName)
    {

        string mPath = Path.Combine(Application.persistentDataPath, FileName);


        if (File.Exists(mPath))
        {
            Debug.Log("filePath " + mPath);
            return File.ReadAllText(mPath);
        }
        Debug.Log("not exist..." + mPath);
        return string.Empty;
    }
}
