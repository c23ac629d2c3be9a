using UnityEngine;

public class TargetIndicator : MonoBehaviour 
{
	private Transform myTrans;
	public float maxDistance = 2000.0f;

	// Use this for initialization
	void Start () 
	{
		myTrans = transform;
	}
	
	// Update is called once per frame
	void Update () 
	{
		Transform targetTransform = ShipController.Instance.MyShip.primaryTarget;

		//If no target is selected, move out of screen
		//(could be set inactive while in editor, but we need stuff changed in editor)
		if(targetTransform == null)
		{
			// Viewport x runs from 0 to 1, so -10 is off screen.
			myTrans.position = new Vector3(-10, 0, 0); //move sprite back to resting place
			return;
		}

		Vector3 targetPos = targetTransform.position;
		Vector3 screenPos = TargetToScreen(targetPos);

		//Construct maximum distance restriction
		float distance = Vector3.Distance(targetPos, ShipController.Instance.MyShip.MyTrans.position);
		if(distance > maxDistance)
			screenPos.x = -20;

		myTrans.position = screenPos;
	}

	/// <summary>
	/// Takes a world position and converts it to a screen position that safely stays within border
	/// </summary>
	/// <returns>Screen position that stays within visible area</returns>
	/// <param name="pos">World position</param>
	public static Vector3 TargetToScreen(Vector3 pos)
	{
		// Viewport coordinates: visible x and y lie in 0..1, and z below 0 means behind the
		// camera. Sides are swapped behind the camera, so a target behind and to the right (x 0.8)
		// is shown at the left edge, 0.05.
		Vector3 screenPos = Camera.main.WorldToViewportPoint(pos);
		
		//Target is behind camera
		if(screenPos.z < 0)
		{
			//So put it on edge of screen depending on where target is
			if(screenPos.x > 0.5)
				screenPos.x = 0.05f;
			else
				screenPos.x = 0.95f;

			if(screenPos.y > 0.5)
				screenPos.y = 0.05f;
			else
				screenPos.y = 0.95f;
		}

		//Clamp so sprite doesn't leave edges of screen
		screenPos.x = Mathf.Clamp(screenPos.x, 0.05f, 0.95f);
		screenPos.y = Mathf.Clamp(screenPos.y, 0.05f, 0.95f);

		return screenPos;
	}
}
