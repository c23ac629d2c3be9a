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
        var a = col.transform.root.gameObject;
        if(!a.CompareTag("Ship"))
        {
            return;
        }
        var b = a.GetComponent<Ship>();
        if(b != null)
        {
            OnShipEnter(b);
        }
    }

    protected void OnTriggerExit(Collider col)
    {
        var a = col.transform.root.gameObject;
        if(!a.CompareTag("Ship"))
        {
            return;
        }
        var b = a.GetComponent<Ship>();
        if(b != null)
        {
            OnShipExit(b);
        }
    }

    protected virtual void OnShipEnter(Ship ship)
    {
        ship.OnDetectorEnter(this);
    }
    
    protected virtual void OnShipExit(Ship ship)
    {
        ship.OnDetectorExit(this);
    }
}
