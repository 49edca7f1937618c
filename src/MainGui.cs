using UnityEngine;

/// <summary>
/// Flags that MainWasp sets when the game ends: show the GUI, show an interstitial ad and offer a
/// Facebook share.
/// </summary>
public class MainGui : MonoBehaviour
{
	public bool RenderGui;
	public bool ShowInterstitial;
	public bool ShareFB;
}
