using UnityEngine;

namespace Assets.Scripts.Gameplay
{
    /// <summary>
    /// Empty behaviour; attaching it has no runtime effect.
    /// </summary>
    public class Gearbox : MonoBehaviour
    {

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
