/*
 * Tracks which child GearboxPos marker is selected. SetGearBoxPosition records the chosen marker
 * and sets every marker's material so only those matching the position show as selected.
 * CheckGearOption raycasts from the current marker in a given direction. If the ray hits a
 * GearPos-tagged marker while the clutch is depressed, that marker calls back into
 * SetGearBoxPosition.
 */
using UnityEngine;

public class GearboxControl : MonoBehaviour {

    public GearboxPos[] _gearBoxPositions;
    public Transform CurrentSelectedGear;
    private Ray _directionRay;
    private RaycastHit _directionRayHit;

    private GearboxPos targetGearBox;

    public GearBoxPosition SelectedGearBoxPosition;
    public bool clutchDepressed = false;

    // Use this for initialization
    void Start () {
        _gearBoxPositions = GetComponentsInChildren<GearboxPos>();
        // CheckGearOption reads CurrentSelectedGear, so a marker must be selected through
        // SetGearBoxPosition before it is called.
        SelectedGearBoxPosition = GearBoxPosition.Reverse;
    }

    public void SetClutchPosition(bool isClutchDepressed)
    {
        this.clutchDepressed = isClutchDepressed;
    }

    public void SetGearBoxPosition(Transform GearboxLocation, GearBoxPosition targetGearboxPosition)
    {
        this.CurrentSelectedGear = GearboxLocation;
        this.SelectedGearBoxPosition = targetGearboxPosition;

        foreach (GearboxPos g in _gearBoxPositions)
        {
            // Compares enum values, so several markers sharing a position would all be
            // highlighted.
            if (g.gp.Equals(targetGearboxPosition))
            {
                g.SelectOrDeselectGear(true);                    
            }
            else
            {
                g.SelectOrDeselectGear(false);
            }
        }
    }

    public void CheckGearOption(Vector3 direction)
    {
        // Casts up to 100 units from the current marker. Only the first collider hit counts, so a
        // nearer object without the GearPos tag blocks the selection.
        if(Physics.Raycast(this.CurrentSelectedGear.position,direction, out _directionRayHit, 100))
        {
            if(_directionRayHit.collider.tag == "GearPos")
            {
                targetGearBox = _directionRayHit.collider.GetComponent<GearboxPos>();

                if(targetGearBox != null && clutchDepressed)
                {
                    targetGearBox.SelectGear();                
                }                
            }
        }

    }

}
