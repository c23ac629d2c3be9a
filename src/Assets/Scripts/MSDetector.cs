/*
 * Moves this object to mark the mother ship in viewport coordinates. A ship behind the camera is
 * pinned to the left edge. A ship that is well inside the view and within 1000 units of the
 * player's ship hides the marker. Any other ship is clamped to the screen border.
 */
using UnityEngine;

public class MSDetector : MonoBehaviour
{

    Transform myTrans;
    // Use this for initialization
    void Start()
    {
        myTrans = transform;
    }

    // Update is called once per frame
    void Update()
    {
        if (MotherShip.PCShip == null)
        {
            return;
        }
        Vector3 pos = MotherShip.PCShipPos;
        Vector3 screenpos = Camera.main.WorldToViewportPoint(pos);
        float distancetoship = Vector3.Distance(pos, ShipController.Instance.MyShip.MyTrans.position);
        // Negative z means the point is behind the camera.
        if (screenpos.z < 0f)
        {
            screenpos.x = 0.05f;
            screenpos.y = 0.5f;
        }
        else if (screenpos.x > 0.1f && screenpos.x < 0.9f && screenpos.y > 0.1f && screenpos.y < 0.9 && distancetoship < 1000f)
        {
            // An x of -20 puts the marker far off screen.
            screenpos.x = -20f;
        }
        else
        {
            screenpos.x = Mathf.Clamp(screenpos.x, 0.05f, 0.95f);
            screenpos.y = Mathf.Clamp(screenpos.y, 0.05f, 0.95f);
        }
        myTrans.position = screenpos;
    }
}
