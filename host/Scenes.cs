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

    public static void Declare()
    {
        if (Words == null)
            Words = File.Exists(WordsFile) ? File.ReadAllText(WordsFile) : string.Empty;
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
