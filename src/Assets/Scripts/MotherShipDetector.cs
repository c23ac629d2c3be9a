/*
 * Tells ShipController when its own ship enters or leaves the range of a Blue-side mothership, in
 * addition to the base detector's handling.
 */
using UnityEngine;

public class MotherShipDetector : ShipDetector
{
	private MotherShip MyMotherShip;

	public bool PlayerShip;

	protected override void Start()
	{
		MyMotherShip = transform.root.GetComponent<MotherShip>();
		// Start only ever sets PlayerShip to true, so a true value set beforehand is kept on any
		// side.
		if(MyMotherShip != null && MyMotherShip.MySide == AISide.Blue)
		{
			PlayerShip = true;
		}
	}

	protected override void OnShipEnter(Ship ship)
	{
		base.OnShipEnter(ship);
		if(PlayerShip)
		{
			if(ShipController.Instance.MyShip == ship)
			{
				ShipController.Instance.InRangeOfMotherShip(true);
			}
		}
	}

	protected override void OnShipExit(Ship ship)
	{
		base.OnShipExit(ship);
		if (PlayerShip)
		{
			if (ShipController.Instance.MyShip == ship)
			{
				ShipController.Instance.InRangeOfMotherShip(false);
			}
		}
	}
}
