/*
 * Keeps the camera on the player's ship, shows an FPS counter and a short on-screen message log,
 * and plays named sound effects. Start indexes SoundEffects by clip name and finds the
 * ShipController. Update copies the ship's pose, computes FPS from real time and drops the oldest
 * message when its timer runs out, and OnGUI draws both labels.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class PCCamera : MonoBehaviour
{
	const float messageShowTime = 5;

	float fpsTime;
	int frames;
	/// <summary>
	/// Holds at most 10 messages, and the oldest is removed first.
	/// </summary>
	Queue<string> ConsoleMessages = new Queue<string>();
	ShipController target;
	Transform myTrans;

	Rect FPSRect = new Rect(0, 0, 100, 30);
	Rect infoRect = new Rect(0, 30, 500, 300);

	protected static bool _showFPS = true;

	public ParticleEmitter SpeedEmitor;

	public AudioClip[] SoundEffects;
	protected Dictionary<string, UnityEngine.AudioClip> effects = new Dictionary<string, AudioClip>();

	private static PCCamera _instance;
	public static PCCamera Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(PCCamera)) as PCCamera;
			}
			return _instance;
		}
	}

	private AudioSource mySource;

	public static void PlaySound(string id)
	{
		AudioClip ac;
		// Ids must match clip asset names; a new sound cuts off the current one on the single
		// shared source.
		if(Instance.effects.TryGetValue(id, out ac))
		{
			AudioSource mySource = Instance.mySource;
			mySource.Stop();
			mySource.clip = ac;
			mySource.Play();
		}
		else
		{
			Debug.LogError("Can't play sound " + id);
		}
		
	}


	private void Start()
	{
		_showFPS = PlayerPrefs.GetInt("SHOWFPS", 1) == 1;
		myTrans = transform;
		target = FindObjectOfType(typeof(ShipController)) as ShipController;

		mySource = GetComponent<AudioSource>();

		// Dictionary.Add throws if two clips share a name.
		foreach (var item in SoundEffects)
		{
			effects.Add(item.name, item);
		}
		lastTime = Time.realtimeSinceStartup;
	}

	private float lastTime;

	private string consoleMessage;

	private float motherShipReportTimer;

	private void Update()
	{
		motherShipReportTimer -= Time.deltaTime;
		if (target != null)
		{
			Vector3 myPos = target.MyShip.MyTrans.position;
			myTrans.position = myPos;
		
			myTrans.rotation = target.MyShip.MyTrans.rotation;
		
			SpeedEmitor.emit = target.MyShip.CurrentSpeed.sqrMagnitude > 2;
		}

		// Measured in real time, so the FPS figure ignores Time.timeScale. It refreshes about
		// every 0.1 s: 6 frames in 0.12 s shows "FPS: 50".
		float currTime = Time.realtimeSinceStartup;
		float deltaTime = currTime - lastTime;
		lastTime = currTime;
		frames++;
		fpsTime += deltaTime;
		if (fpsTime > 0.1f)
		{
			FPSString = "FPS: " + ((int)(frames / fpsTime)).ToString();
			frames = 0;
			fpsTime = 0;
		}

		messageTime -= Time.deltaTime;
		// Each expiry removes only the oldest message and restarts the 5 s timer; new messages
		// also restart it.
		if(messageTime < 0 && ConsoleMessages.Count > 0)
		{
			ConsoleMessages.Dequeue();
			messageTime = messageShowTime;

			UpdateMessages();
		}
	}

	void UpdateMessages()
	{
		if (ConsoleMessages.Count > 0)
		{
			StringBuilder sb = new StringBuilder();

			foreach (var item in ConsoleMessages)
			{
				sb.AppendLine(item);
			}
			consoleMessage = sb.ToString();
		}
		else
		{
			consoleMessage = null;
		}
	}

	public static void Message(string message)
	{
		Instance.MessageInternal(message);
	}

	/// <summary>
	/// Drops the message if another was reported in the last 5 seconds; Update counts the timer
	/// down.
	/// </summary>
	public static void ReportMotherShipHit(string message)
	{
		if(Instance.motherShipReportTimer < 0)
		{
			Instance.motherShipReportTimer = 5;
			Message(message);
		}
	}

	private void MessageInternal(string message)
	{
		ConsoleMessages.Enqueue(message);
		if (ConsoleMessages.Count > 10)
		{
			ConsoleMessages.Dequeue();
		}
		UpdateMessages();
		messageTime = messageShowTime;
	}

	/// <summary>
	/// Stored in PlayerPrefs only when the value changes; Start reads it back.
	/// </summary>
	public static bool ShowFPS
	{
		get
		{
			return _showFPS;
		}
		set
		{
			if (_showFPS != value)
			{
				_showFPS = value;
				PlayerPrefs.SetInt("SHOWFPS", value ? 1 : 0);
			}
		}
	}

	private float messageTime;

	string FPSString;

	void OnGUI()
	{
		if (_showFPS)
		{
			GUI.Label(FPSRect, FPSString);
		}
		if (ConsoleMessages.Count > 0)
		{
			GUI.Label(infoRect, consoleMessage);
		}
	}
}
