/*
 * Gathers shared game settings and player-facing message strings, plus static display helpers. One
 * helper turns a count of seconds into a short label of its largest nonzero time unit. The others
 * translate a bracket between its name and a number from 0 to 5, and map that number to a profile
 * frame, a rank color or a rank badge sprite name. Each lookup builds its list anew on every call,
 * and the name and number mappings agree for 0 to 5.
 */
using UnityEngine;
using System.Collections.Generic;
using MivoNor.Utils;

public class GameConstants {

	public static int popupDepth = 101;
	public static int loadingPanelDepth = 100;
	public static int powerPlayLength = 7;
	public static int maxRackLength = 7;
	public static int maxTurnSkips = 3;
	public static int maxRoundSkips = 1;
	public static int maxWrongAttempt = 3;
	public static int adsIntervalInGame = 5;

	public static string wrongAttemptMessage = "This is your last attempt to make the word, if wrong you pass your turn.";
	public static string skipTurnMessage = "If you pass this turn, you will forfeit this game. Do you want to continue?";
	public static string skipRoundMessage = "If both you and your opponent pass this turn, the game will end.\nDo you want to continue?";
	public static string confirmGameRequestDecline = "Are you sure you want to decline this game request?";
	public static string versusScreenInviteSubtext = "Game starting soon…";
	public static string versusScreenMatchSubtext = "Opponent found. Game commencing…";
	/// <summary>
	/// The {0} here, and in opponentResignedPopUp and opponentSkipForfeitedPopup, is a
	/// string.Format slot for one argument.
	/// </summary>
	public static string challengeConfirmation = "Challenge {0}?\nIf you lose the challenge, you will pass your turn!";
	public static string challengeConfirmationNo = "Cancel";
	public static string challengeConfirmationYes = "Challenge";
	public static string resignConfirmation = "If you resign, your opponent will win the game. Are you sure you want to resign?";
	public static string winPopUpMessage = "Congrats - YOU WIN!";
	public static string winPassPopupMessage = "Both players passed twice.\nCongrats, YOU WIN!";
	public static string opponentResignedPopUp = "{0} resigned!\nCongrats - YOU WIN!";
	public static string opponentSkipForfeitedPopup = "{0} could not play a word and forfeited. Congrats - YOU WIN!";
	public static string passConfirmation = "If you pass, your score will be zero.  Are you sure you want to pass?";
	public static string powerWordMessage = "Congrats on your POWer Play!\nYou scored 40 bonus points!";
	public static string wrongWordForfeitWarning = "If you are unable to play a valid word, you will forfeit the game.";
	public static string noWordPlayed = "Match over! You didn't play a word in time.";
	public static string opponentNoWordPlayed = "Match over! Your opponent didn't play a word in time.";
	public static string incorrectWordTurnLoss = "You submitted a wrong work 4 times in a row. You lose your turn.";
	public static string incorrectWord = "The word you made was wrong.";

	public struct DisplayTime
	{
		public long days;
		public long hours;
		public long minutes;
	}
	/// <summary>
	/// Shows only the largest nonzero unit, rounded down: 90061 s is 1 d 1 h 1 m 1 s and gives
	/// "1d", 3700 s gives "1h", 45 s gives "45s" and 0 gives "0s".
	/// </summary>
	public static string GetLargestTimeRepresentationFromSeconds(long seconds)
	{
		// TimeSpan.FromSeconds throws OverflowException when the count is beyond TimeSpan's range.
		System.TimeSpan t = System.TimeSpan.FromSeconds(seconds);
		string largestTime = string.Empty;
		if (t.Days == 0)
		{
			if (t.Hours == 0)
			{
				if (t.Minutes == 0)
				{
					largestTime = t.Seconds + "s";
				}
				else
				{
					largestTime = t.Minutes + "m";
				}
			}
			else
			{
				largestTime = t.Hours + "h";
			}
		}
		else
		{
			largestTime = t.Days + "d";
		}
		return largestTime;
	}

	public static int GetBracketNumberFromName(string bracketName)
	{
		// Any name not listed, null included, falls through and returns 0, the same as "Platinum".
		int bracket = 0;

		switch (bracketName)
		{
		case "Platinum":
			bracket = 0;
			break;
		case "Gold":
			bracket = 1;
			break;
		case "Silver":
			bracket = 2;
			break;
		case "Bronze":
			bracket = 3;
			break;
		case "Copper":
			bracket = 4;
			break;
		case "Zinc":
			bracket = 5;
			break;
		default:
			break;
		}
		return bracket;
	}

	public static string GetBracketNameFromNumber (int bracketNumber)
	{
		// Numbers outside 0 to 5 return "Platinum".
		string bracket = "Platinum";

		switch (bracketNumber)
		{
		case 0:
			bracket = "Platinum";
			break;
		case 1:
			bracket = "Gold";
			break;
		case 2:
			bracket = "Silver";
			break;
		case 3:
			bracket = "Bronze";
			break;
		case 4:
			bracket = "Copper";
			break;
		case 5:
			bracket = "Zinc";
			break;
		default:
			break;
		}

		return bracket;
	}

	public static string GetProfileFrameFromNumber(int bracket)
	{
		List<string> frames = new List<string> ()
		{
			"Profile Frame - Stars",
			"Profile Frame - Double Ring",
			"Profile Frame - Single Ring"
		};

		// 0 gives the stars frame and 1 to 5 the double ring. Any other number, negative ones too,
		// gives the single ring.
		switch (bracket) {
		case 0:
			return frames [0];
        case 1:
		case 2:
		case 3:
		case 4:
	    case 5:
			return frames [1];
		default:
			return frames [2];
		}
	}

	public static Color32 GetRankColorFromNumber(int bracket)
	{
		List<Color32> colors = new List<Color32> ()
		{
			"FFFFFF".HexToColor(),
			"FFC923".HexToColor(),
			"EEEEEE".HexToColor(),
			"E3A885".HexToColor(),
			"945741".HexToColor(),
			"7CB4BD".HexToColor()
		};

		// Indexes the list directly, so a bracket below 0 or above 5 throws
		// ArgumentOutOfRangeException.
		return colors[bracket];
	}

	public static string GetRankSpriteFromNumber(int bracket)
	{
		List<string> badges = new List<string> ()
		{
			"Rank - Platinum",
			"Rank - Gold",
			"Rank - Silver",
			"Rank - Bronze",
			"Rank - Copper",
			"Rank - Zinc"
		};
		// Negative brackets give the unranked badge. A bracket above 5 still throws
		// ArgumentOutOfRangeException.
		return bracket >= 0 ? badges[bracket] : "Rank - Unranked";
	}

	public static string serverCodeVersion = "10.2";
}
