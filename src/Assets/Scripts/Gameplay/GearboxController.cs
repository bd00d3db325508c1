/*
 * Logs its Awake and Start calls and logs a name once for each direct child of its own transform,
 * then sets a private position to 4.
 */
using Assets.Scripts.Gearbox;
using UnityEngine;

namespace Assets.Scripts.Gameplay
{
    public class GearboxController : MonoBehaviour
    {
        private int _position;

        private void Awake()
        {
            Debug.Log("Awake Gearbox");
            FindChildren(transform);
        }

        private void FindChildren(Transform obj)
        {
            Debug.Log("find children");
            // Prints obj's name once per direct child of this component's transform, so three
            // children give three identical lines.
            foreach (Transform child in transform)
            {
                Debug.Log(obj.name);
            }
        }

        private void Start()
        { 
            Debug.Log("Start gearbox");
            _position = 4;
        }
    }
}
