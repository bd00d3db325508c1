/*
 * Represents one selectable gear marker: it swaps its mesh material to show whether it is
 * selected, and SelectGear reports its transform and position value to the GearboxControl above
 * it.
 */
using UnityEngine;

public class GearboxPos : MonoBehaviour {

    public GearBoxPosition gp;

    public Material GearSelected;
    public Material GearNotSelected;
    MeshRenderer mr;
    GearboxControl gc;
    // Use this for initialization
    void Start () {
        // The parent lookup also checks this object itself.
        gc = GetComponentInParent<GearboxControl>();
        mr = GetComponent<MeshRenderer>();
    }


    public void SelectOrDeselectGear(bool isGearToBeSelected)
    {
        if (isGearToBeSelected)
        {
            mr.material = GearSelected;
        }
        else
        {
            mr.material = GearNotSelected;
        }
    }


    public void SelectGear()
    { 
        // Needs Start to have run first so that gc is set.
        gc.SetGearBoxPosition(transform, gp);
    }
}
