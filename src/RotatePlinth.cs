using UnityEngine;

public class RotatePlinth : MonoBehaviour
{
    public float RotationSpeed;
    
    // Update is called once per frame
    void Update()
    {
        // RotationSpeed is degrees per second about Y; rotation stops while timeScale is zero.
        transform.Rotate(Vector3.up * Time.deltaTime * RotationSpeed);
    }
}
