/*
 * One message with its type, time and the letters to animate.
 */
using System;
using UnityEngine;

[Serializable]
public class GameMessage
{
    public string text;
    public string type;
    public long timeOfMessage;
    public LettersContainer lettersToAnimate;
}
