// Stand-in for the game's online score table, a server that can't be had here: it keeps each posted
// entry in memory, so that it can be read back.
using System.Collections.Generic;

public static class Highscore
{
	public static List<(string name, string id, int score, int extra1, int extra2)> posted = new List<(string, string, int, int, int)> ();

	/// <summary>The game passes 0 for extra1 and extra2; nothing in its code says what they hold.</summary>
	public static void postScore (string name, string id, int score, int extra1, int extra2)
	{
		posted.Add ((name, id, score, extra1, extra2));
	}
}
