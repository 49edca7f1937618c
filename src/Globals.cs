/// <summary>
/// The signed-in player's name and id, and the store build flag: false for the Google Play build,
/// true for the Amazon one.
/// </summary>
public static class Globals
{
	public static string name;
	public static string id;
	public static bool AMAZON;
}
