// Stand-in for the Facebook SDK, a sign-in service that can't be had here: not the SDK. The player is
// signed out; only a test's own call signs in.
public static class FB
{
	public static bool IsLoggedIn;
}
