/*
 * A static base that owns child AIController ships. Awake sets its sizes and radar text, finds its
 * ships and stocks random ore and uranium. Start detaches the ships and gives them this base and
 * its side. When the base dies it cuts those links, greys out its meshes and scatters random loot.
 */
using UnityEngine;

public class EnemyBase : SpaceActor {

	public GameObject[] ToDetach;
	public GameObject[] ToColor;

	protected override void Awake() {
		base.Awake();
		AvoidSize = 100;
		DetectionSize = 50;
		myDetector = GetComponentInChildren<ShipDetector>();
		RadarIconText = "B";
		MyShips = GetComponentsInChildren<AIController>();

		Inventory.Add("Ore",Random.Range(200,800));
		Inventory.Add("Uranium",Random.Range(50,200));
	}

	private AIController[] MyShips;

	public override AISide MySide {
		set {
			base.MySide = value;
			// Keeps the owned ships on the same side as the base. MyShips is null if the side is
			// set before Awake.
			if (MyShips!=null) foreach(AIController ac in MyShips) ac.MySide = value;
		}
	}

	protected ShipDetector myDetector;

	protected override void OnDeath(SpaceActor attacker) {
		base.OnDeath(attacker);
		foreach(AIController ai in MyShips) {
			// Clears each ship's link so it no longer refers to a dead base.
			ai.MyBase = null;
		}
		foreach(GameObject go in ToDetach) {
			Destroy(go);
		}
		for(int i = 0 ; i < ToColor.Length ; i++) {
			GameObject go = ToColor[i];
			MeshRenderer rend = go.GetComponent<MeshRenderer>();
			rend.material.color = new Color(0.2f,0.2f,0.2f);
		}
		// The integer Random.Range excludes its upper bound. This gives 0 or 1 upgrades, then 1 or
		// 2 missile drops of 1 to 4 each, then 0 to 2 health drops.
		int t = Random.Range(0,2);
		for(int i = 0 ; i < t ; i++ ) Tools.SpawnItem(MyTrans.position,"Upgrade",1,SpawnItemRadius);
		t = Random.Range(1,3);
		for(int i = 0 ; i < t ; i++ ) Tools.SpawnItem(MyTrans.position,"Missile",Random.Range(1,5),SpawnItemRadius);
		t = Random.Range(0,3);
		for(int i = 0 ; i < t ; i++ ) Tools.SpawnItem(MyTrans.position,"Health",1,SpawnItemRadius);
		if (myDetector!=null) myDetector.gameObject.SetActiveRecursively(false);

	}

	public override void Start() {
		base.Start();
		foreach(AIController ai in MyShips) {
			ai.MyBase = this;
			// Unparents the ships so they move on their own instead of following the base.
			ai.transform.parent = null;
			ai.MyShip.MySide = this.MySide;
		}
		FakeAutoRepairTurret = true;
		SpawnItemRadius = 30;
	}
}
