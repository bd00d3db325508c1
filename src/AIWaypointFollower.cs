/*
 * Drives a rigidbody through the scene's WaypointNode objects in ascending WaypointNumber order.
 * Start gathers every node and aims at number 0. Each frame the body turns toward the current
 * target and is pushed forward while under a speed cap. Touching the trigger of the node being
 * targeted advances the index and resolves the next target.
 */
using UnityEngine;

public class AIWaypointFollower : MonoBehaviour {

    public WaypointNode[] waypoints;
    public int _currentNodeIDToTarget;
    public int _maxWaypointID;
    public Transform currentTarget;
    public Vector3 targetPosition;
    Vector3 targetDir;
    Rigidbody rb;

    public float Power;
    public float RotSpeed;

    float _velocity;
    public float MaxVelocity;

    // Use this for initialization
    void Start () {
        rb = GetComponent<Rigidbody>();
        // The order of this array does not matter, because SetTarget matches by WaypointNumber;
        // its length only bounds the index.
        waypoints = FindObjectsOfType<WaypointNode>();
        _maxWaypointID = waypoints.Length;
        _currentNodeIDToTarget = 0;
        SetTarget(_currentNodeIDToTarget);
    }
	
	// Update is called once per frame
	void Update () {
        // Once the index reaches the node count, steering and thrust stop and the body coasts.
        if(_currentNodeIDToTarget < _maxWaypointID)
        { 
            MoveToTarget();
        }
	
	}


    void MoveToTarget()
    {
        targetDir = currentTarget.position - transform.position;
        float step = RotSpeed * Time.deltaTime;

        // Turns at most step radians per frame, so RotSpeed 2 at 60 fps allows about 0.033 rad. A
        // magnitude change of 0 keeps the length of forward.
        Vector3 newDir = Vector3.RotateTowards(transform.forward, targetDir, step, 0.0f);
        transform.rotation = Quaternion.LookRotation(newDir);

        _velocity = rb.velocity.magnitude;

        // Force is added only at or below MaxVelocity, so speed hovers around the cap rather than
        // being clamped to it.
        if (_velocity <= MaxVelocity)
        {
            rb.AddForce(transform.forward * Power);
        }

    }

    void OnTriggerEnter(Collider coll)
    {
        // Only the node whose number equals the current index counts, so hitting nodes out of
        // order or hitting one twice does nothing.
        if (coll.gameObject.tag == "Waypoint" && coll.GetComponent<WaypointNode>().WaypointNumber == _currentNodeIDToTarget && _currentNodeIDToTarget <= _maxWaypointID)
        {
            _currentNodeIDToTarget++;
            SetTarget(_currentNodeIDToTarget);
        }
    }

    void SetTarget(int waypointId)
    {
        // This is a linear search. If no node carries the number, currentTarget keeps its previous
        // transform.
        for (int i = 0; i < waypoints.Length; i++)
        {
            if (waypointId == waypoints[i].WaypointNumber)
            {
                currentTarget = waypoints[i].transform;
                // The target's position flattened to the follower's own height.
                targetPosition = new Vector3(currentTarget.position.x, transform.position.y, currentTarget.position.z);
                return;
            }
        }
    }

}
