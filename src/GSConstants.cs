using MivoNor.Utils;

public class GSConstants
{
    public enum GameMode
    {
        Void,
        Challenge
    }

    /// <summary>
    /// Indexed by (int)GameMode, so the order must follow the enum.
    /// </summary>
    public static string[] gameModeString = new string[] { "VOID", "CHALLENGE" };

    public enum GameType
    {
        Ranked, 
        Unranked
    }

    /// <summary>
    /// Indexed by (int)GameType, so the order must follow the enum.
    /// </summary>
    public static string[] gameTypeString = new string[] { "RANKED", "UNRANKED" };

    public enum BoardSize 
    { 
        //keep an eye on these enum values
        // the values should match with the turntype names
        Size_15x15 = 0, 
        Size_15x21 = 1 
    }

    /// <summary>
    /// Indexed by the BoardSize values 0 and 1, which is why those values are fixed.
    /// </summary>
    public static string[] boardSizeString = new string[] { "15x15" , "15x21" };
}
