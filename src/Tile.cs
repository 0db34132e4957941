/*
 * Models one board cell: the letter it holds, filled and fixed flags, and its letter or word
 * multiplier with a sprite. RackTile and RackController fill it through SetLetter and query it
 * through CheckIfFilled. Clear puts it back to empty with its default multipliers.
 */
using UnityEngine;

public class Tile : MonoBehaviour
{
    public GameBoardLetter letter;
    public Multiplier.MultiplierType multiplierType;
    /// <summary>
    /// Copies of the last multipliers set on a non-fixed cell, which Clear restores. They start at
    /// 0, unlike the public fields, which start at 1.
    /// </summary>
    private int defaultWordMultiplier;
    private int defaultLetterMultiplier;

    public UISprite multiPlierSprite;
    public bool m_isFilled;
    public bool m_isFixed;

    public int wordMultiplier = 1;
    public int letterMultiplier = 1;

    void OnEnable()
    {
        multiPlierSprite.gameObject.SetActive(false);
    }

    public void SetMultiplier(Multiplier.MultiplierType type, int multiplierValue)
    {
        multiplierType = type;

        // For a fixed cell only the type is recorded; the multiplier values and sprite stay as
        // they are.
        if (m_isFixed)
        {
            multiplierValue = 1;
            return;
        }

        switch (multiplierType)
        {
            case Multiplier.MultiplierType.Letter:
                // Values other than 2 or 3 are still stored but show no sprite. Types other than
                // Letter or Word change only multiplierType.
                if(multiplierValue == 2)
                {
                    multiPlierSprite.spriteName = "2_L";
                    multiPlierSprite.gameObject.SetActive(true);
                    multiPlierSprite.MakePixelPerfect();
                }
                if (multiplierValue == 3)
                {
                    multiPlierSprite.spriteName = "3_L";
                    multiPlierSprite.gameObject.SetActive(true);
                    multiPlierSprite.MakePixelPerfect();
                }
                letterMultiplier = multiplierValue;
                defaultLetterMultiplier = multiplierValue;
                break;
            case Multiplier.MultiplierType.Word:
                if (multiplierValue == 2)
                {
                    multiPlierSprite.spriteName = "2_W";
                    multiPlierSprite.gameObject.SetActive(true);
                    multiPlierSprite.MakePixelPerfect();
                }
                if (multiplierValue == 3)
                {
                    multiPlierSprite.spriteName = "3_W";
                    multiPlierSprite.gameObject.SetActive(true);
                    multiPlierSprite.MakePixelPerfect();
                }
                wordMultiplier = multiplierValue;
                defaultWordMultiplier = multiplierValue;
                break;
        }
    }

    public bool CheckIfFilled()
    {
        return m_isFilled;
    }

    public void SetLetter(GameBoardLetter ltr, bool fixToBoard = false)
    {
        letter = ltr;

        // Setting null only clears the filled flag; m_isFixed stays set until Clear runs.
        if (ltr == null)
        {
            m_isFilled = false;
        }
        else
        {
            m_isFilled = true;

            if (fixToBoard)
            {
                m_isFixed = true;
            }
        }
    }

    public void Clear()
    {
        // A cell whose multiplier of this kind was never set falls back to 0 here, not 1.
        wordMultiplier = defaultWordMultiplier;
        letterMultiplier = defaultLetterMultiplier;
        m_isFilled = false;
        m_isFixed = false;
        letter = null;
    }
}
