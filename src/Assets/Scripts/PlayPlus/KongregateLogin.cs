/*
 * Once per session in a web player, asks the page's Kongregate script to load its API, naming the
 * KongregateLogin object and OnKongregateAPILoaded as callback; the callback sets
 * Stats.IsKongregate and destroys the object.
 */
using UnityEngine;


public class KongregateLogin : MonoBehaviour {
	protected static bool RequestSent = false;
	// Use this for initialization
	void Awake () {
		if (RequestSent || Stats.IsKongregate || !Application.isWebPlayer) {
			Destroy(this.gameObject);
			return;
		}
		DontDestroyOnLoad(this);
		
		Application.ExternalEval(
		  "if(typeof(kongregateUnitySupport) != 'undefined'){"
		  + " kongregateUnitySupport.initAPI('KongregateLogin', 'OnKongregateAPILoaded');"
		  +	"};"
		);
		RequestSent = true;
	}

	void OnKongregateAPILoaded(string userInfoString) {
		Stats.IsKongregate = true;
		Destroy(this.gameObject);
	}
}
