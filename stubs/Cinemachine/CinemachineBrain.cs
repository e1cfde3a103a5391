// Stand-in for Cinemachine's CinemachineBrain (Cinemachine): puts its camera where the live virtual camera is.
using UnityEngine;

namespace Cinemachine
{
    /// <summary>
    /// Sits on the main camera and each LateUpdate copies the live virtual camera's placement.
    /// </summary>
    public class CinemachineBrain : MonoBehaviour
    {
        /// <summary>
        /// The enabled virtual camera on an active object with the highest priority; on a tie, the
        /// one enabled last.
        /// </summary>
        public CinemachineVirtualCamera ActiveVirtualCamera
        {
            get
            {
                CinemachineVirtualCamera best = null;
                foreach (CinemachineVirtualCamera vcam in CinemachineVirtualCamera.Live)
                {
                    if (best == null || vcam.m_Priority >= best.m_Priority)
                    {
                        best = vcam;
                    }
                }

                return best;
            }
        }

        void LateUpdate()
        {
            CinemachineVirtualCamera vcam = ActiveVirtualCamera;
            if (vcam == null)
            {
                return;
            }

            vcam.UpdatePlacement();
            transform.position = vcam.transform.position;
            transform.rotation = vcam.transform.rotation;
        }
    }
}
