/*
 * Wraps a list of board letters; the constructor starts the list empty rather than null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public class LettersContainer
{
    public List<GameBoardLetter> letters;
    public LettersContainer()
    {
        letters = new List<GameBoardLetter>();
    }

}
