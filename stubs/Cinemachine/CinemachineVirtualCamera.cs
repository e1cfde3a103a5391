// Stand-in for Cinemachine's CinemachineVirtualCamera (Cinemachine): a camera placement the brain can go live on.
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    /// <summary>
    /// Follows m_Follow at m_FollowOffset (world space) and looks at m_LookAt, or at m_Follow when
    /// that is unset; with no target it stays where it is placed.
    /// </summary>
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform m_Follow;
        public Transform m_LookAt;
        public int m_Priority = 10;
        public Vector3 m_FollowOffset = new Vector3(0, 3, -8);

        /// <summary>
        /// Active and enabled cameras, in the order they were enabled.
        /// </summary>
        internal static readonly List<CinemachineVirtualCamera> Live = new List<CinemachineVirtualCamera>();

        internal override void OnEngineEnable()
        {
            base.OnEngineEnable();
            Live.Remove(this);
            Live.Add(this);
        }

        internal override void OnEngineDisable()
        {
            base.OnEngineDisable();
            Live.Remove(this);
        }

        /// <summary>
        /// Moves this camera to its follow target and turns it to its look-at target.
        /// </summary>
        internal void UpdatePlacement()
        {
            if (m_Follow != null)
            {
                transform.position = m_Follow.position + m_FollowOffset;
            }

            Transform look = m_LookAt != null ? m_LookAt : m_Follow;
            if (look != null && look.position != transform.position)
            {
                transform.rotation = Quaternion.LookRotation(look.position - transform.position);
            }
        }
    }
}
