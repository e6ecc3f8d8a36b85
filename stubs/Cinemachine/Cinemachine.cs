/*
 * Stand-in for the Cinemachine camera plug-in, written for the game scripts in src/. It is not
 * Cinemachine's code: the components only hold what the scripts set; nothing moves the camera.
 */
using UnityEngine;

namespace Cinemachine
{
    // Stands for the brain on the main camera that would drive it from virtual cameras.
    public class CinemachineBrain : MonoBehaviour
    {
    }

    // Stands for the extension that keeps a virtual camera inside a 2D shape.
    public class CinemachineConfiner : MonoBehaviour
    {
        public Collider2D m_BoundingShape2D;
    }
}
