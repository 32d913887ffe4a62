// Stand-in for the Vuforia AR library: trackables with a tracking status and their handlers, and
// the runtime class whose scene-loaded handler the project removes. No camera tracking is done;
// a test or the player sets a trackable's status with SetStatus.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NO_POSE, DETECTED, TRACKED, EXTENDED_TRACKED }

        readonly List<ITrackableEventHandler> m_Handlers = new List<ITrackableEventHandler>();
        Status m_Status = Status.NO_POSE;

        public string TrackableName { get { return name; } }

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
        {
            m_Handlers.Add(handler);
            handler.OnTrackableStateChanged(m_Status, m_Status);
        }

        public bool UnregisterTrackableEventHandler(ITrackableEventHandler handler) { return m_Handlers.Remove(handler); }

        public void SetStatus(Status newStatus)
        {
            Status previous = m_Status;
            m_Status = newStatus;
            foreach (ITrackableEventHandler h in m_Handlers.ToArray()) h.OnTrackableStateChanged(previous, newStatus);
        }
    }

    public class VuforiaRuntime
    {
        static void AttachVuforiaToMainCamera(Scene scene, LoadSceneMode mode) { }
    }
}
