/*
 * Pooled object that plays its AudioSource, if present, when spawned and despawns itself once
 * LifeTime seconds have passed since Start.
 */
using UnityEngine;

public class TimedPoolable : IPoolable
{
	AudioSource sound;
	public float LifeTime = 1f;
	float timer;

	void Awake ()
	{
		sound = GetComponent<AudioSource>();
	}
	public override void Start ()
	{
		base.Start();
		timer = LifeTime;
	}
	void Update ()
	{
		timer -= Time.deltaTime;
		if (timer < 0f)
		{
			Despawn();
		}
	}
	public override void Spawn ()
	{
		base.Spawn();
		if (sound != null)
		{
			sound.Play();
		}
	}
}
