/*
 * Holds the build's identity constants and opens the home page, through a JavaScript window.open
 * in the web player, or through the platform's URL handler elsewhere.
 */
using UnityEngine;

public static class CubeMaster  {

	public const string HomePageURL = "http://www.screaming-cubes.example/2013/05/screaming-cubes.html";
	public const string Version = "Screaming Cubes 1.2";

	public const string VersionInfo = "Screaming Cubes version 1.2" +
		"(c) Fenlenor Obrerix" +
		"This is still only an early prototype " +
		"for a (hopefuly) much better game, but it's playable and enjoyable anyway." +
		"Original version was made in 48 hours for Ludum Dare 26.";

	public const float VersionFloat = 1.2f;

	public static void OpenHomePage() {
		if (Application.isWebPlayer) {
			Application.ExternalEval("window.open('"+HomePageURL+"','_blank')");
		}
		else {
			Application.OpenURL(HomePageURL);
		}
	
	}
}
