using UnityEngine;

public class RevCounterDisplay : MonoBehaviour
{
    public float _revCount;

    
    public GameObject RevCounterNeedle;
    public GameObject CentrePoint;
    [Range(0, 8000)]
    public float RevCount;
    private float _previousRev;
    private float _newRev;

    private float _previousAngle;
    private float _newAngle;

    private float dir;
    
    
    public float Divisor; // used to stop the counter jumping from to point to another
    private void Awake()
    {
        // The needle pivots around the centre of this object's rendered bounds, set before the
        // first rotation.
        CentrePoint.transform.position = gameObject.GetComponent<Renderer>().bounds.center;
        _previousRev = RevCount;
    }
    
    /// <summary>
    /// Turns the needle by each frame's rev change over Divisor, relative to where it already
    /// points; Divisor must be non-zero.
    /// </summary>
    public void SetNeedleAngle()
    {
        _newRev = RevCount;
        _newAngle = _newRev - _previousRev;
        dir = _newAngle - _previousAngle;
        UpdateRevCounterPos();
        _previousRev = _newRev;
    }
    
    private void UpdateRevCounterPos()
    {
        // FYI the -ve Z-axis is considered forward in eulerAngles terms, instead of the usual +ve Z-axis
        RevCounterNeedle.transform.RotateAround(CentrePoint.transform.position, Vector3.forward, -dir/Divisor);
        
    }
    
    private void Update()
    { 
        SetNeedleAngle();
    }
}
