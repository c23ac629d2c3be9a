/*
 * Reuses inactive copies of one prototype held in a queue, and instantiates a new copy only when
 * the queue is empty. InitPrototype must run before Spawn, because the empty-queue path
 * instantiates Prototype; it also seeds the queue with one sleeping copy. Despawned objects are
 * deactivated and parented under the pool until Spawn dequeues them.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
	private Transform myTrans;
	public GameObject Prototype;
	public Queue<IPoolable> Sleepers = new Queue<IPoolable>();

	private void Awake()
	{
		myTrans = transform;
	}

	public void InitPrototype(GameObject prototype)
	{
		Prototype = prototype;
		GameObject newObject = Instantiate(Prototype) as GameObject;
		IPoolable pooledObject = newObject.GetComponent<IPoolable>();
		pooledObject.Owner = this;
		Despawn(pooledObject);
	}

	public void Despawn(IPoolable ip)
	{
		GameObject go = ip.gameObject;
		go.SetActiveRecursively(false);
		go.transform.position = Vector3.zero;
		go.transform.parent = myTrans;
		Sleepers.Enqueue(ip);
	}

	public IPoolable Spawn(Vector3 position, Quaternion rotation)
	{
		IPoolable ip;
		GameObject go;
		if (Sleepers.Count > 0)
		{
			ip = Sleepers.Dequeue();
			go = ip.gameObject;
			go.transform.parent = null;
			go.transform.position = position;
			go.transform.rotation = rotation;
			go.SetActiveRecursively(true);
			Rigidbody myKineticBody = go.rigidbody;
			if (myKineticBody != null)
			{
				// Kinematic bodies are left alone, while other bodies have their velocities
				// cleared so a reused object starts still rather than keeping motion from its last
				// use.
				if (!myKineticBody.isKinematic)
				{
					myKineticBody.velocity = Vector3.zero;
					myKineticBody.angularVelocity = Vector3.zero;
					myKineticBody.WakeUp();
				}
			}
			ip.Spawn();
		}
		else
		{
			go = Instantiate(Prototype, position, rotation) as GameObject;
			ip = go.GetComponent<IPoolable>();
			ip.Owner = this;
			ip.Spawn();
		}
		return ip;
	}
}
