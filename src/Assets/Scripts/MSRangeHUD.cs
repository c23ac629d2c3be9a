using UnityEngine;

public class MSRangeHUD : MonoBehaviour
{
    GUITexture tex;
    Transform myTrans;
    // Use this for initialization
    void Start()
    {
        tex = gameObject.guiTexture;
    }

    // Update is called once per frame
    void Update()
    {
        tex.enabled = ShipController.Instance.isNearMother;
    }
}
