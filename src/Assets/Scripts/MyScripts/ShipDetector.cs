/*
 * Trigger volume that notices ships entering and leaving it and tells each ship about itself.
 * Colliders are resolved to their root object, which must be tagged "Ship" and carry a Ship
 * component. Subclasses can override the virtual enter and exit hooks.
 */
using UnityEngine;

public class ShipDetector : MonoBehaviour
{
    public Transform MyTrans;
    public Vector3 Position {
        get {
            return MyTrans.position;
        }
    }

    protected void Awake()
    {
        MyTrans = transform;
    }

    protected virtual void Start()
    {
    }

    protected void OnTriggerEnter(Collider col)
    {
        // Uses the root object so that child colliders of a ship count as the ship itself.
        var other = col.transform.root.gameObject;
        if(!other.CompareTag("Ship"))
        {
            return;
        }
        var otherShip = other.GetComponent<Ship>();
        if(otherShip != null)
        {
            OnShipEnter(otherShip);
        }
    }

    protected void OnTriggerExit(Collider col)
    {
        var other = col.transform.root.gameObject;
        if(!other.CompareTag("Ship"))
        {
            return;
        }
        var otherShip = other.GetComponent<Ship>();
        if(otherShip != null)
        {
            OnShipExit(otherShip);
        }
    }

    /// <summary>
    /// Default hook; overrides that skip the base call stop the ship from being notified.
    /// </summary>
    protected virtual void OnShipEnter(Ship ship)
    {
        ship.OnDetectorEnter(this);
    }
    
    protected virtual void OnShipExit(Ship ship)
    {
        ship.OnDetectorExit(this);
    }
}
