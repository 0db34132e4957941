// The start's scene list, as Unity's build settings hold it: 0 the boot (sign-in screens), 1 the menu,
// 2 the game. Each scene's objects are declared in its own file.
using System.IO;
using UnityEngine;

public static class Scenes
{
    /// <summary>The word list CsvReader gets as its dictionary (Debian's wamerican).</summary>
    public const string WordsFile = "/usr/share/dict/words";

    /// <summary>The dictionary text; tests may set their own words before the scenes load.</summary>
    public static string Words;

    /// <summary>Every index the code gives SoundManager.PlaySound (numbers and enum values).</summary>
    const string SoundIndexes = "1,2,4,5,6,7,9,10,12,13,14,15,16,17,19,20,21,22,23,24,25,26,27,28,29,30,"
        + "32,33,34,35,36,37,38,39,40,41,42,43,44,46,48,49,50,51,52,53,54,55,56,57,59,60,62,63,64";

    public static void Declare()
    {
        if (Words == null)
            Words = File.Exists(WordsFile) ? File.ReadAllText(WordsFile) : string.Empty;
        // The missing sounds: one blank clip whose name lists every index the code plays.
        Engine.AddResource("SoundFiles/Placeholder", AudioClip.Create(SoundIndexes, 0, 1, 44100, false));
        Engine.AddScene("LoginScene", BootScene.Build);
        Engine.AddScene("MenuScene", MenuScene.Build);
        Engine.AddScene("Scrabble", GameScene.Build);
    }

    /// <summary>The object every scene's code finds by name, with the word list.</summary>
    public static CsvReader CsvReader()
    {
        CsvReader reader = Kit.Obj<CsvReader>("CsvReader");
        reader.dictionaryTextFile = new TextAsset(Words);
        return reader;
    }
}
