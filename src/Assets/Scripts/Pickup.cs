/*
 * A poolable pickup that, when a Ship-tagged root touches its trigger, offers itself to that ship
 * and calls Despawn if the ship accepts it. Child pickups forward trigger events to their
 * PickupBoss, so the pickup at the top of the chain handles the touch.
 */
using UnityEngine;

public class Pickup : IPoolable
{
	public string PickupID;
	public int Ammount = 1;
	public Pickup PickupBoss;
	public override void Start()
	{
		base.Start();
		if(PickupBoss == null && transform.parent != null)
		{
			PickupBoss = transform.parent.gameObject.GetComponent<Pickup>();
		}
	}

	private void OnTriggerEnter(Collider col)
	{
		GameObject other = col.transform.root.gameObject;
		if(!other.CompareTag("Ship"))
		{
			return;
		}

		if (PickupBoss != null)
		{
			PickupBoss.OnTriggerEnter(col);
			return;
		}

		Ship otherShip = other.GetComponent<Ship>();
		if(otherShip != null)
		{
			TriggerTouch(otherShip);
		}
	}

	/// <summary>
	/// This runs on every physics step while the overlap lasts, so a ship that refused the pickup
	/// at first can still take it later.
	/// </summary>
	private void OnTriggerStay(Collider col)
	{
		GameObject other = col.transform.root.gameObject;
		if (!other.CompareTag("Ship"))
		{
			return;
		}

		if (PickupBoss != null)
		{
			PickupBoss.OnTriggerStay(col);
			return;
		}
		
		Ship otherShip = other.GetComponent<Ship>();
		if(otherShip != null)
		{
			TriggerTouch(otherShip);
		}
	}

	protected virtual void TriggerTouch(Ship ship)
	{
		if(ship.PickUp(this))
		{
			Despawn();
		}
	}
}
