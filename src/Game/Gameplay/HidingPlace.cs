/*
 * Spot the player can hide in: its trigger volume tracks when the player is near, and Use and
 * Leave mark hiding and coming out. Every change is announced through Messages with this place as
 * the payload, and Player holds the player only while they are inside the trigger. Initialize must
 * run before Leave, since it records the camera holder's local rotation that Leave restores; it
 * also collects the active AIWaypoint children. An optional ScaryObject can fire on Use, and while
 * it runs CanLeave reports false.
 */
using Game.Gameplay;
using Game.Gameplay.AI;
using UnityEngine;

namespace Game.Gameplay
{
    [RequireComponent(typeof(BoxCollider))]
    public class HidingPlace : BaseBehaviour, IGameplayObject
    {
        private GameplayDirector m_Director;

        [SerializeField]
        private Transform m_CameraHolder;

        [SerializeField]
        private ScaryObject m_ScaryObject;

        private Quaternion m_CameraHolderRotation;
        private bool m_IsInitialized;
        public Player Player { get; private set; }
        public AIWaypoint[] AIWaypoints { get; private set; }
        public Transform CameraHolder { get { return m_CameraHolder; } }

        public bool CanLeave
        {
            get
            {
                return GetCanLeave();
            }
        }

        bool IGameplayObject.IsInitialized
        {
            get { return m_IsInitialized; }
        }

        GameplayDirector IGameplayObject.GameplayDirector
        {
            get { return m_Director; }
        }

        void IGameplayObject.Initialize(GameplayDirector director)
        {
            m_Director = director;
            // Passing false leaves inactive child waypoints out of the array.
            AIWaypoints = GetComponentsInChildren<AIWaypoint>(false);
            m_CameraHolderRotation = m_CameraHolder.localRotation;
            m_IsInitialized = true;
        }

        void IGameplayObject.Deinitialize()
        {

        }

        void IGameplayObject.Reset()
        {

        }

        public void Use()
        {
            // The scary object is activated before receivers of the Enter message run.
            TryActivateScaryObject();
            Messages.Send(MessageID.HidingPlace.Enter, this);

        }

        public void Leave()
        {
            Messages.Send(MessageID.HidingPlace.Leave,this);
            // Undoes any turning of the camera holder done while hidden, returning it to the
            // rotation recorded in Initialize.
            m_CameraHolder.localRotation = m_CameraHolderRotation;
        }

        private void OnTriggerEnter(Collider other)
        {
            if (!other.CompareTag("Player"))
            {
                return;
            }

            Player = other.GetComponent<Player>();
            Messages.Send(MessageID.HidingPlace.AreaEnter, this);
        }

        private void OnTriggerExit(Collider other)
        {
            if (!other.CompareTag("Player"))
            {
                return;
            }

            // The message is sent while Player is still set, and Player is cleared only
            // afterwards.
            Messages.Send(MessageID.HidingPlace.AreaLeave, this);
            Player = null;
        }

        private void TryActivateScaryObject()
        {
            if (m_ScaryObject == null)
            {
                return;
            }

            if (!m_ScaryObject.IsActivationReady)
            {
                return;
            }

            // No collider is passed here, because Use is not tied to a physics contact.
            m_ScaryObject.Activate(null);
        }

        private bool GetCanLeave()
        {
            // True when there is no scary object or it is not running; InteractionScaryObject, for
            // one, never reports running.
            return m_ScaryObject == null || !m_ScaryObject.IsRunning;
        }

        private void OnDrawGizmos()
        {
            BoxCollider[] colliders = GetComponents<BoxCollider>();
            BoxCollider trigger = null;
            // Only the first trigger BoxCollider on this object is drawn; without one nothing is
            // drawn.
            for (int i = 0; i < colliders.SafeLength(); i++)
            {
                if (colliders[i].isTrigger)
                {
                    trigger = colliders[i];
                    break;
                }
            }

            if (trigger == null)
            {
                return;
            }

            Gizmos.color = new Color(0f, 255f, 0f, 0.25f);
            // The gizmo matrix puts the box in this transform's space, so the collider's local
            // center and size draw with its position, rotation and scale.
            Gizmos.matrix = Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale);
            Gizmos.DrawCube(trigger.center, trigger.size);

        }
    }
}
