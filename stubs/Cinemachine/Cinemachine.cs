/*
 * Stand-in for the Cinemachine camera plug-in, written for the game scripts in src/. It is not
 * Cinemachine's code: while the brain is on, it puts the main camera on the live virtual camera's
 * follow target each frame, kept inside that camera's confiner shape; there is no damping and
 * there are no priorities.
 */
using UnityEngine;

namespace Cinemachine
{
    // Stands for the brain on the main camera. Each LateUpdate, while it is on, the camera's x and y
    // go to the follow target of the first active virtual camera, held inside the bounds of its
    // confiner's shape when it has one; z stays.
    public class CinemachineBrain : MonoBehaviour
    {
        void LateUpdate()
        {
            CinemachineVirtualCamera vcam = Host.Active<CinemachineVirtualCamera>().Find(v => v.enabled);
            if (vcam == null || vcam.Follow == null) return;
            Vector3 p = vcam.Follow.position;
            CinemachineConfiner confiner = vcam.GetComponent<CinemachineConfiner>();
            if (confiner != null && confiner.enabled && confiner.m_BoundingShape2D != null)
            {
                Bounds b = confiner.m_BoundingShape2D.bounds;
                p.x = Mathf.Clamp(p.x, b.min.x, b.max.x);
                p.y = Mathf.Clamp(p.y, b.min.y, b.max.y);
            }
            transform.position = new Vector3(p.x, p.y, transform.position.z);
        }
    }

    // Stands for a virtual camera: the host sets the target it follows.
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform Follow { get; set; }
    }

    // Stands for the extension that keeps a virtual camera inside a 2D shape.
    public class CinemachineConfiner : MonoBehaviour
    {
        public Collider2D m_BoundingShape2D;
    }
}
