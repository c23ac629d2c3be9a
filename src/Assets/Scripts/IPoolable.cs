/*
 * Base for pooled objects: Spawn reruns Start to reinitialize, and Despawn returns the object to
 * its owning pool, or destroys it when there is none.
 */
using UnityEngine;

public class IPoolable : MonoBehaviour {

	public ObjectPool Owner;
	
	public virtual void Start() {
	}

	public virtual void Spawn() {
		Start();
	}

	public virtual void Despawn() {
		if (Owner==null) Destroy(gameObject);
		else Owner.Despawn(this);
	}

}
