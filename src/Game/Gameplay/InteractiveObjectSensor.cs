/*
 * Player component that picks at most one interactive object the camera is aimed at and reports
 * changes through Enter and Leave messages. OnSpawn reads distances from the director's settings.
 * OnUpdate then works every m_ScanInterval seconds: it searches for a target when none is active,
 * and otherwise checks whether the active one still holds. Both paths cast a sphere and a ray
 * along the camera's forward on one layer. In tutorial levels it also sends enter and leave
 * messages when a collectable is close in front.
 */
using System.Collections.Generic;
using Game.Settings;
using UnityEngine;

namespace Game.Gameplay
{
    public class InteractiveObjectSensor : AgentComponent
    {
        [SerializeField]
        private float m_SphereCastRadius = 0.1f;

        private Player m_Player;
        private float m_InteractiveDistance;
        private float m_ScanDistance;
        private float m_ScanDistanceSqr;
        /// <summary>
        /// Seconds between scans; at 60 frames per second roughly nine frames pass between scans.
        /// </summary>
        private float m_ScanInterval = 0.15f;
        private float m_PickupZoneDistance;
        private float m_RaycastMaxDistance;
        private float m_NextScanTime;
        private float m_NextCollectableReport;
        private bool m_IsInPickupZone;
        private CollectableInteractiveObject m_LastCollectable;
        private InteractiveObject m_ActiveInteraction;
        /// <summary>
        /// Reused hit buffer: a sphere cast fills at most 20 entries, and further hits are dropped.
        /// </summary>
        private RaycastHit[] m_Hits = new RaycastHit[20];
        /// <summary>
        /// Interactive objects resolved from the latest sphere cast, rebuilt on each cast.
        /// </summary>
        private List<InteractiveObject> m_ObjectsToCheck = new List<InteractiveObject>(8);
        /// <summary>
        /// Mask for layer index 8 only; every cast here, including line-of-sight checks, ignores
        /// all other layers.
        /// </summary>
        private readonly int InteractiveLayerMask = 1 << 8;

        protected override void OnSpawn(Agent agent)
        {
            base.OnSpawn(agent);
            m_Player = agent as Player;
            InteractiveObjectSettings gameSettings = m_Player.GameplayDirector.GameSettings.InteractiveObjects;
            m_InteractiveDistance = gameSettings.InteractiveDistance;
            // Casts reach 1.5 times the interaction distance, so an interaction distance of 2
            // gives casts of 3 units.
            m_RaycastMaxDistance = m_InteractiveDistance * 1.5f;
            m_ScanDistance = gameSettings.ScanDistance;
            // Kept squared so range checks compare against sqrMagnitude without a square root: a
            // scan distance of 4 gives 16.
            m_ScanDistanceSqr = m_ScanDistance * m_ScanDistance;
            m_PickupZoneDistance = gameSettings.PickupZoneDistance;
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            m_NextCollectableReport -= Time.deltaTime;
            // Countdown: while it is above zero, each frame only subtracts deltaTime. Once it
            // reaches zero or below, it is reset to the interval and the work below runs.
            if (m_NextScanTime > 0f)
            {
                m_NextScanTime -= Time.deltaTime;
                return;
            }
            m_NextScanTime = m_ScanInterval;

            // The timer is reset before these checks, so a missing player or director just waits
            // for the next interval.
            if (m_Player == null)
            {
                return; 
            }

            if (m_Player.GameplayDirector == null)
            {
                return;
            }

            if (m_ActiveInteraction == null)
            {
                ScanForInteraction();
            }
            else
            {
                UpdateActiveInteractionState();
            }

            CheckPickupZone();
        }

        private void ScanForInteraction()
        {
            List<InteractiveObject> interactiveObjects = m_Player.GameplayDirector.InteractiveObjects;
            Camera camera = m_Player.Camera;
            Vector3 fromPosition = camera.transform.position;
            Vector3 forward = camera.transform.forward;
            // The loop only gates the casts, which do not depend on the loop's object. They run
            // for each object that is shown, not held, within scan distance and in front, until a
            // collectable is chosen.
            for (int i = 0; i < interactiveObjects.SafeCount(); i++)
            {
                InteractiveObject interactiveObject = interactiveObjects[i];
                if (!interactiveObject.ShowInteraction)
                {
                    continue;
                }

                if (IsPlayerHoldingItem(interactiveObject))
                {
                    continue;
                }

                // The offset serves both the range test and the facing test below. A negative dot
                // product there means more than 90 degrees off the camera's forward; an object
                // exactly to the side, with dot 0, still counts as in front.
                Vector3 direction = interactiveObject.Position - fromPosition;
                if (direction.sqrMagnitude > m_ScanDistanceSqr)
                {
                    continue;
                }

                //Not in front of us
                if (Vector3.Dot(forward, direction) < 0)
                {
                    continue;
                }

                m_ObjectsToCheck.Clear();
                int hitCount = Physics.SphereCastNonAlloc(fromPosition, m_SphereCastRadius, forward,
                    m_Hits, m_RaycastMaxDistance, InteractiveLayerMask);

                if (hitCount == 0)
                {
                    continue;
                }

                CollectSphereCastObjects(hitCount);
                InteractiveObject targetLookingAt = GetTargetLookingAt();
                CollectableInteractiveObject targetLookingAtCollectable = targetLookingAt as CollectableInteractiveObject;
                CollectableInteractiveObject sphereCastCollectable = GetCollectableItem(m_ObjectsToCheck);
                // Priority: a collectable hit directly by the ray wins, then a sphere-cast
                // collectable with clear line of sight, then any object the ray hit.
                if (targetLookingAtCollectable != null)
                {
                    SetActiveInteraction(targetLookingAtCollectable);
                    return;
                }

                if (sphereCastCollectable != null && sphereCastCollectable != m_ActiveInteraction && CheckIsVisible(sphereCastCollectable))
                {
                    SetActiveInteraction(sphereCastCollectable);
                    return;
                }

                if (targetLookingAt != null)
                {
                    // Choosing a non-collectable does not end the loop, so later objects can still
                    // lead to a collectable being chosen.
                    SetActiveInteraction(targetLookingAt);
                }
            }
        }

        /// <summary>
        /// Keeps the active target only while it stays in range, in front, not held, and still the
        /// object the casts settle on. When something else should win, it only clears the target,
        /// and the next scan, with nothing active, picks the new one.
        /// </summary>
        private void UpdateActiveInteractionState()
        {
            Camera camera = m_Player.Camera;
            Vector3 fromPosition = camera.transform.position;
            Vector3 forward = camera.transform.forward;
            Vector3 direction = m_ActiveInteraction.Position - fromPosition;

            if (IsPlayerHoldingItem(m_ActiveInteraction))
            {
                CleanActiveInteraction();
                return;
            }

            if (direction.sqrMagnitude > m_ScanDistanceSqr)
            {
                CleanActiveInteraction();
                return;
            }

            //Not in front of us
            if (Vector3.Dot(forward, direction) < 0)
            {
                CleanActiveInteraction();
                return;
            }

            int hitCount = Physics.SphereCastNonAlloc(fromPosition, m_SphereCastRadius, forward,
                m_Hits, m_RaycastMaxDistance, InteractiveLayerMask);

            if (hitCount == 0)
            {
                CleanActiveInteraction();
                return;
            }

            CollectSphereCastObjects(hitCount);
            InteractiveObject targetLookingAt = GetTargetLookingAt();
            CollectableInteractiveObject targetLookingAtCollectable = targetLookingAt as CollectableInteractiveObject;
            CollectableInteractiveObject sphereCastCollectable = GetCollectableItem(m_ObjectsToCheck);
            if (targetLookingAtCollectable != null)
            {
                // The ray sees a collectable directly, so the active target stays only if it is
                // that collectable.
                if (targetLookingAtCollectable != m_ActiveInteraction)
                {
                    CleanActiveInteraction();
                }

                return;
            }
            
            
            //Active object is what we are looking at
            if (sphereCastCollectable == m_ActiveInteraction)
            {
                return;
            }

            //New item to activate
            if (sphereCastCollectable != null && sphereCastCollectable != m_ActiveInteraction && CheckIsVisible(sphereCastCollectable))
            {
                // Cleared rather than switched; ScanForInteraction adopts the new collectable on
                // the next interval.
                CleanActiveInteraction();
                return;
            }
            
            if (targetLookingAt == null)
            {
                CleanActiveInteraction();
            }
             
            // For a non-collectable target, the ray must still hit the active object itself.
            if (targetLookingAt != m_ActiveInteraction)
            {
                CleanActiveInteraction();
            }
        }

        private void CollectSphereCastObjects(int count)
        {
            m_ObjectsToCheck.Clear();
            // Only the first count entries are read, because later buffer slots still hold hits
            // from earlier casts.
            for (int i = 0; i < count; i++)
            {
                RaycastHit raycastHit = m_Hits[i];
                GameObject go = raycastHit.collider.gameObject;
                // The InteractiveObject may sit on the hit collider's object or on its direct
                // parent; anything nested deeper is not found.
                InteractiveObject interactiveObject = go.GetComponent<InteractiveObject>();
                if (interactiveObject == null && go.transform.parent != null)
                {
                    interactiveObject = go.transform.parent.GetComponent<InteractiveObject>();
                }

                if (interactiveObject == null)
                {
                    continue;
                }

                // The item in the player's hand is skipped so it is never offered as a target.
                if (IsPlayerHoldingItem(interactiveObject))
                {
                    continue;
                }

                m_ObjectsToCheck.Add(interactiveObject);
            }
        }


        private static CollectableInteractiveObject GetCollectableItem(List<InteractiveObject> items)
        {
            // Returns the first collectable in list order, or null when there is none, including
            // for an empty list.
            for (int i = 0; i < items.Count; i++)
            {
                CollectableInteractiveObject collectableInteractiveObject =
                    items[i] as CollectableInteractiveObject;
                if (collectableInteractiveObject != null)
                {
                    return collectableInteractiveObject;
                }
            }

            return null;
        }

        private InteractiveObject GetTargetLookingAt()
        {
            Camera camera = m_Player.Camera;
            Vector3 fromPosition = camera.transform.position;
            Vector3 forward = camera.transform.forward;
            RaycastHit raycastHit;
            // Unlike the sphere cast, this thin ray returns only the first object on the exact aim
            // line within the cast distance.
            if (!Physics.Raycast(fromPosition, forward, out raycastHit, m_RaycastMaxDistance, InteractiveLayerMask))
            {
                return null;
            }

            GameObject go = raycastHit.collider.gameObject;
            InteractiveObject interactiveObject = go.GetComponent<InteractiveObject>();
            if (interactiveObject == null && go.transform.parent != null)
            {
                interactiveObject = go.transform.parent.GetComponent<InteractiveObject>();
            }

            return interactiveObject;
        }

        private bool IsPlayerHoldingItem(InteractiveObject obj)
        {
            // Only objects that are player items can be held; anything else is never treated as
            // held.
            IPlayerItem playerItem = obj as IPlayerItem;
            if (playerItem == null)
            {
                return false;
            }

            return m_Player.HoldingItem == playerItem;
        }

        private bool CheckIsVisible(InteractiveObject obj)
        {
            Vector3 position = m_Player.Camera.transform.position;
            Vector3 direction = obj.Position - position;

            RaycastHit raycastHit;
            // The ray stops at the object's Position and hits only layer 8, so only colliders on
            // that layer can block the view. If nothing is hit on the way, or the first hit
            // resolves to another object, the object counts as not visible.
            if (!Physics.Raycast(position, direction,out raycastHit,direction.magnitude,InteractiveLayerMask))
            {
                return false;
            }

            GameObject go = raycastHit.collider.gameObject;
            InteractiveObject interactiveObject = go.GetComponent<InteractiveObject>();
            if (interactiveObject == null && go.transform.parent != null)
            {
                interactiveObject = go.transform.parent.GetComponent<InteractiveObject>();
            }

            return interactiveObject == obj;
        }

        private void SetActiveInteraction(InteractiveObject interactiveObject)
        {
            // Re-selecting the current target sends nothing, and finished objects are never
            // selected.
            if (m_ActiveInteraction == interactiveObject)
            {
                return;
            }

            if (!interactiveObject.ShowInteraction)
            {
                return;
            }

            m_ActiveInteraction = interactiveObject;
            Messages.Send(MessageID.InteractiveObject.Enter, m_ActiveInteraction, m_Player);
        }

        private void CleanActiveInteraction()
        {
            // The Leave message carries the object being dropped, so it must be sent before the
            // field is cleared.
            Messages.Send(MessageID.InteractiveObject.Leave, m_ActiveInteraction);
            m_ActiveInteraction = null;
        }

        private void CheckPickupZone()
        {
            // Pickup-zone tracking runs only in tutorial levels.
            if (!m_Player.GameplayDirector.IsTutorial)
            {
                return;
            }

            List<InteractiveObject> interactiveObjects = m_Player.GameplayDirector.InteractiveObjects;
            Camera camera = m_Player.Camera;
            Vector3 fromPosition = camera.transform.position;
            Vector3 forward = camera.transform.forward;

            bool isInZone = false;
            // The first collectable that is shown, does not have UseSpawnSystem set, lies within
            // m_PickupZoneDistance and is in front counts. This test uses the true distance, not
            // the squared one.
            for (int i = 0; i < interactiveObjects.SafeCount(); i++)
            {
                CollectableInteractiveObject interactiveObject = interactiveObjects[i] as CollectableInteractiveObject;
                if (interactiveObject == null)
                {
                    continue;
                }

                if (!interactiveObject.ShowInteraction)
                {
                    continue;
                }

                if (interactiveObject.UseSpawnSystem)
                {
                    continue; 
                }

                Vector3 direction = interactiveObject.Position - fromPosition;
                if (direction.magnitude > m_PickupZoneDistance)
                {
                    continue;
                }

                //Not in front of us
                if (Vector3.Dot(forward, direction) < 0)
                {
                    continue;
                }

                isInZone = true;
                m_LastCollectable = interactiveObject;
                break;
            }

            // Messages are sent only on a change: entering sends PickupZoneEnter once, staying
            // sends nothing, and leaving sends PickupZoneLeave with the last collectable found
            // before clearing it.
            if (isInZone && !m_IsInPickupZone)
            {
                Messages.Send(MessageID.InteractiveObject.PickupZoneEnter,this,m_LastCollectable);
            }
            else if (!isInZone && m_IsInPickupZone)
            {
                Messages.Send(MessageID.InteractiveObject.PickupZoneLeave, this, m_LastCollectable);
                m_LastCollectable = null;
                
            }

            m_IsInPickupZone = isInZone;
        }
    }
}
