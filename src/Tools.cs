/*
 * Static helpers for sign tests, signed 2D angles, a half-way turn toward a target, dead zones and
 * launching pickups.
 */
using UnityEngine;
public static class Tools
{
	public static bool SameSign (float x, float y)
	{
		// Zero has no sign here, so either value being zero returns false.
		if (x == 0 || y == 0)
		{
			return false;
		}
		else if (x < 0 && y > 0)
		{
			return false;
		}
		else if (x > 0 && y < 0)
		{
			return false;
		}
		return true;
	}
	public static float RandomSign ()
	{
		if (Random.Range(0f, 1f) > 0.5f)
		{
			return 1;
		}
		return -1;
	}

	public static float SignedAngle (Vector2 v1, Vector2 v2)
	{
		// Atan2 of cross and dot gives the turn from v1 to v2 in degrees, -180 to 180, e.g. (1,0)
		// to (0,1) gives 90.
		float cross = v1.x * v2.y - v1.y * v2.x;
		return Mathf.Atan2(cross, Vector2.Dot(v1, v2)) * Mathf.Rad2Deg;
	}
	public static float SignedAngle (float x1, float y1, float x2, float y2)
	{
		return Mathf.Atan2(x1 * y2 - y1 * x2, x1 * x2 + y1 * y2) * Mathf.Rad2Deg;
	}
	public static Vector3 RotationVector (Vector3 source, Vector3 target, Quaternion rotation)
	{
		Vector3 direction = (target - source).normalized;

		Quaternion lookRotation = Quaternion.LookRotation(direction, Vector3.up);
		// Turns halfway from the current rotation; angles over 180 are remapped, e.g. 350 becomes
		// -10.
		lookRotation = Quaternion.Slerp(rotation, lookRotation, 0.5f);
		Vector3 ret = lookRotation.eulerAngles;

		if (ret.x > 180f)
		{
			ret.x = ret.x - 360f;
		}
		if (ret.y > 180f)
		{
			ret.y = ret.y - 360f;
		}
		if (ret.z > 180f)
		{
			ret.z = ret.z - 360f;
		}

		return ret;
	}
	public static float ClampToZero (float val, float deadZone)
	{
		if (Mathf.Abs(val) < deadZone)
		{
			return 0;
		}
		return val;
	}

	public static void SpawnItem (Vector3 pos, string id, int ammount, float radius = 10)
	{
		if (ammount <= 0)
		{
			return;
		}
		Vector3 spawnPos = pos + Random.insideUnitSphere * radius;
		spawnPos.y += 5;
		Pickup ore = SpawnManager.Spawn(id, spawnPos) as Pickup;
		// Upward speed is an integer from 20 to 29 because the int Random.Range excludes its upper
		// bound.
		ore.rigidbody.velocity = new Vector3(Random.Range(-5, 5), Random.Range(20, 30), Random.Range(-5, 5));
		ore.rigidbody.angularVelocity = Random.insideUnitSphere;
		ore.Ammount = ammount;
	}
}
