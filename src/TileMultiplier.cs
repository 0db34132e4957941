/*
 * Builds the premium-square layout for a board as a flat list of Multiplier objects, one per
 * square. The constructor sizes the list from the board size, 225 squares for 15x15 and 315
 * otherwise. It fills the list with plain Letter x1 entries, then applies the index tables for
 * that size. Letter tables change only the value; word tables also switch the type to Word.
 * Because the word tables run last, a square listed in both kinds ends up as a word premium.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileMultiplier
{
    // Double Word
    public int[] doubleWordMultipliers       = { 19, 25, 31, 43, 63, 71, 153, 161, 181, 193, 199, 205 };
    // Triple Word
    public int[] tripleWordMultipliers       = { 0, 7, 14, 105, 119, 210, 217, 224 };
    // Double Letter
    public int[] doubleLetterMultipliers     = { 3, 11, 47, 51, 53, 57, 60, 74, 77, 81, 83, 87, 109, 115, 137, 141, 143, 147, 150, 164, 167, 171, 173, 177, 213, 221};
    // Triple Letter
    public int[] tripleLetterMultipliers     = { 35, 39, 67, 91, 95, 99, 103, 121, 125, 129, 133, 157, 185, 189 };

    // 15 x 21
    // Double Word
    public int[] doubleWordMultipliers_15x21 = { 24, 38, 64, 82, 90, 98, 152, 162, 216, 224, 232, 250, 276, 290 };
    // Triple Word
    public int[] tripleWordMultipliers_15x21 = { 0, 10, 20, 147, 167, 294, 304, 314 };
    // Double Letter
    public int[] doubleLetterMultipliers_15x21 = { 6, 14, 42, 46, 50, 54, 58, 62, 86, 94, 102, 130, 134, 138, 142, 172, 176, 180, 184, 212, 220, 228, 252, 256, 260, 264, 268, 272, 300, 308 };
    // Triple Letter
    public int[] tripleLetterMultipliers_15x21 = { 2, 18, 28, 34, 68, 72, 74, 78, 108, 114, 116, 122, 127, 145, 154, 160, 169, 187, 192, 198, 200, 206, 236, 240, 242, 246, 280, 286, 296, 312 };

    /// <summary>
    /// Square count for the chosen board. Every index in the active tables must be below it, or the
    /// assignments throw ArgumentOutOfRangeException; the largest entries are 224 for 15x15 and 314
    /// for 15x21.
    /// </summary>
    private int m_totalTiles;

    /// <summary>
    /// Indexed by square number and starts as Letter x1 everywhere, so a value of 1 means the
    /// square has no premium.
    /// </summary>
    public List<Multiplier> multipliers = new List<Multiplier>();

    /// <summary>
    /// Any size other than size_15x15 is treated as 15x21.
    /// </summary>
    public TileMultiplier(GameData.BoardSize boardSize)
    {
        if(boardSize == GameData.BoardSize.size_15x15)
        {
            m_totalTiles = 225;
        }
        else // 15 x 21
        {
            m_totalTiles = 315;
        }
        
        // The list must be fully populated before the Set methods run, because they index into it
        // rather than adding to it.
        for(int i = 0; i < m_totalTiles; i++)
        {
            multipliers.Add(new Multiplier(Multiplier.MultiplierType.Letter, 1));
        }

        if(boardSize == GameData.BoardSize.size_15x15)
        {
            SetMultipliers_15x15();
        }
        else // 15 x 21
        {
            SetMultipliers_15x21();
        }
        
    }

    /// <summary>
    /// Example: index 0 is in tripleWordMultipliers, so multipliers[0] becomes Word x3. Index 3 is
    /// only in doubleLetterMultipliers, so it stays Letter with value 2.
    /// </summary>
    private void SetMultipliers_15x15()
    {
        for (int i = 0; i < doubleLetterMultipliers.Length; i++) // Double Letter
        {
            multipliers[doubleLetterMultipliers[i]].multiplierValue = 2;
        }
        for (int i = 0; i < tripleLetterMultipliers.Length; i++) // Triple Letter
        {
            multipliers[tripleLetterMultipliers[i]].multiplierValue = 3;
        }
        for (int i = 0; i < doubleWordMultipliers.Length; i++) // Double Word
        {
            multipliers[doubleWordMultipliers[i]].multiplierType = Multiplier.MultiplierType.Word;
            multipliers[doubleWordMultipliers[i]].multiplierValue = 2;
        }
        for (int i = 0; i < tripleWordMultipliers.Length; i++) // Triple Word
        {
            multipliers[tripleWordMultipliers[i]].multiplierType = Multiplier.MultiplierType.Word;
            multipliers[tripleWordMultipliers[i]].multiplierValue = 3;
        }
    }

    /// <summary>
    /// Applies the tables in the same order as the 15x15 layout; for instance, index 10 becomes
    /// Word x3 and index 6 becomes Letter x2.
    /// </summary>
    private void SetMultipliers_15x21()
    {
        for (int i = 0; i < doubleLetterMultipliers_15x21.Length; i++) // Double Letter
        {
            multipliers[doubleLetterMultipliers_15x21[i]].multiplierValue = 2;
        }
        for (int i = 0; i < tripleLetterMultipliers_15x21.Length; i++) // Triple Letter
        {
            multipliers[tripleLetterMultipliers_15x21[i]].multiplierValue = 3;
        }
        for (int i = 0; i < doubleWordMultipliers_15x21.Length; i++) // Double Word
        {
            multipliers[doubleWordMultipliers_15x21[i]].multiplierType = Multiplier.MultiplierType.Word;
            multipliers[doubleWordMultipliers_15x21[i]].multiplierValue = 2;
        }
        for (int i = 0; i < tripleWordMultipliers_15x21.Length; i++) // Triple Word
        {
            multipliers[tripleWordMultipliers_15x21[i]].multiplierType = Multiplier.MultiplierType.Word;
            multipliers[tripleWordMultipliers_15x21[i]].multiplierValue = 3;
        }
    }
}

/// <summary>
/// One square's premium: the kind of score it multiplies and the factor, where 1 means unchanged.
/// </summary>
public class Multiplier
{
    public MultiplierType multiplierType;
    public int multiplierValue = 1;

    public Multiplier(MultiplierType type, int value)
    {
        multiplierType = type;
        multiplierValue = value;
    }

    public enum MultiplierType
    {
        Letter,
        Word
    }
}
