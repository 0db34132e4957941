/*
 * Gives the point value of each letter tile and maps a letter to its position in that table. The
 * alphabets property builds a new list on each call. The list runs A to Z in order and ends with
 * "?" at score 0, so the result of GetAlphabetIndexByLetter indexes it directly.
 */
using System.Collections.Generic;
using UnityEngine;
public class Alphabets
{
    public static List<AlphabetInfo> alphabets
    {
        get
        {
            return new List<AlphabetInfo>
        {
            new AlphabetInfo("A",1), new AlphabetInfo("B",4), new AlphabetInfo("C",4), new AlphabetInfo("D",2), new AlphabetInfo("E",1),
            new AlphabetInfo("F",4), new AlphabetInfo("G",2), new AlphabetInfo("H",4), new AlphabetInfo("I",1), new AlphabetInfo("J",8),
            new AlphabetInfo("K",5), new AlphabetInfo("L",2), new AlphabetInfo("M",4), new AlphabetInfo("N",2), new AlphabetInfo("O",1),
            new AlphabetInfo("P",4), new AlphabetInfo("Q",10), new AlphabetInfo("R",1), new AlphabetInfo("S",1), new AlphabetInfo("T",1),
            new AlphabetInfo("U",1), new AlphabetInfo("V",5), new AlphabetInfo("W",4), new AlphabetInfo("X",8), new AlphabetInfo("Y",3),
            new AlphabetInfo("Z",10), new AlphabetInfo("?",0),

        };
        }
    }

    /// <summary>
    /// Returns 26 for "?". Otherwise it returns the first character's offset from A, ignoring case,
    /// so "c" gives 2. An empty string throws on the index.
    /// </summary>
    public static int GetAlphabetIndexByLetter(string alphabet)
    {
        if (alphabet == "?")
        {
            return 26;
        }
        else
        {
            return char.ToUpper(alphabet[0]) - 'A';
        }
    }
}

public class AlphabetInfo
{
    public string alphabet = string.Empty;
    public int score;
    public AlphabetInfo(string _alphabet, int _score)
    {
        alphabet = _alphabet;
        score = _score;
    }
}
