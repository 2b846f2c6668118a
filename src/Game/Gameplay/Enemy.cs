/*
 * Wraps the zombie AI state machine and NavMesh agent of an enemy. OnInitialized caches the state
 * machine and weapon, turns off automatic off-mesh link traversal and subscribes to noise
 * messages. Because links are not crossed automatically, OnUpdate starts one coroutine per link,
 * which opens a usable door and then crosses. m_OffMeshLinkCoroutine is non-null while that
 * coroutine runs. Spawning and respawning place the enemy with TeleportTo, which also drops its
 * target and threats, and noise messages become audio threats.
 */
using System.Collections;
using Game.Gameplay.AI;
using UnityEngine;
using UnityEngine.AI;

namespace Game.Gameplay
{
    public class Enemy : Agent
    {

        public Transform LookAt { get { return m_LookAt; } }

        [SerializeField] private Transform m_LookAt;

        public Weapon Weapon { get; private set; }

        public override float Speed
        {
            get { return m_AIStateMachine.speed; }
        }

        /// <summary>
        /// Does nothing while the agent component or its object is disabled.
        /// </summary>
        public void Stop()
        {
            if (!NavMeshAgent.isActiveAndEnabled)
            {
                return;
            }
            NavMeshAgent.isStopped = true;
        }

        public void Resume()
        {
            if (!NavMeshAgent.isActiveAndEnabled)
            {
                return;
            }
            NavMeshAgent.isStopped = false;
        }

        public void TeleportTo(Vector3 position)
        {
            // Target, threats and state are cleared even when the sample below fails and the enemy
            // is not moved.
            ClearTarget();
            // A pending link traversal is cancelled and the link completed so the agent is free to
            // warp.
            if (NavMeshAgent.isOnOffMeshLink)
            {
                if (m_OffMeshLinkCoroutine != null)
                {
                    StopCoroutine(m_OffMeshLinkCoroutine);
                    m_OffMeshLinkCoroutine = null;
                }
                NavMeshAgent.CompleteOffMeshLink();
            }

            NavMeshHit hit;
            // Looks for the nearest NavMesh point within 1.5 units in the agent's areas; if there
            // is none, the enemy stays where it is.
            if (!NavMesh.SamplePosition(position, out hit, 1.5f, NavMeshAgent.areaMask))
            {
                return;
            }

            NavMeshAgent.Warp(hit.position);
            // Warp moves the agent and the transform is also set explicitly. Toggling the
            // component off and on restarts the agent at its new position.
            NavMeshAgent.transform.position = hit.position;
            NavMeshAgent.enabled = false;
            NavMeshAgent.enabled = true;
        }

        public void Kill()
        {
            m_AIStateMachine.Kill();
        }

        public void ClearTarget()
        {
            m_AIStateMachine.ClearTarget();
            m_AIStateMachine.AudioThreat.Clear();
            m_AIStateMachine.VisualThreat.Clear();
            m_AIStateMachine.ClearState();
        }

        public override float Health
        {
            get { return m_AIStateMachine.health; }
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();

            m_AIStateMachine = GetComponent<HDK_AIZombieStateMachine>();

            // With this off, the agent halts at each off-mesh link and OnUpdate drives the
            // crossing.
            NavMeshAgent.autoTraverseOffMeshLink = false;

            // Null when no Weapon is among Components; OnAttack checks for this.
            Weapon = Components.Find(obj => obj is Weapon) as Weapon;

            Messages.Subscribe(MessageID.Noise.Appeared, this, OnNoiseAppeared);
        }

        protected override void OnSpawn(SpawnPoint spawnPoint)
        {
            base.OnSpawn(spawnPoint);

            TeleportTo(spawnPoint.Position);
        }

        protected override void OnRespawn(SpawnPoint spawnPoint)
        {
            base.OnRespawn(spawnPoint);

            TeleportTo(spawnPoint.Position);
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            // A traversal starts only while the agent is on a link and none is running, so later
            // frames on the same link do not start another.
            if (!NavMeshAgent.isOnOffMeshLink)
            {
                return;
            }

            if (m_OffMeshLinkCoroutine != null)
            {
                return;
            }

            m_OffMeshLinkCoroutine = StartCoroutine(TraverseOffMeshLink_Coroutine());
        }

        protected override void OnAttack()
        {
            base.OnAttack();

            if (Weapon == null)
            {
                return;
            }

            Weapon.Attack();
        }

        protected override void OnTaunt(int type)
        {
            base.OnTaunt(type);

            // Taunting also attacks.
            Attack();
        }

        private void OnNoiseAppeared(object sender, object data)
        {
            // The sender must implement IAttractivePoint; its collider and position become the
            // audio threat.
            var attractivePoint = sender as IAttractivePoint;
            var collider = attractivePoint.Transform.GetComponent<Collider>();

            var position = attractivePoint.Transform.position;
            NavMeshHit hit;
            // Snaps the noise position to the NavMesh within 2 units; otherwise the raw position
            // is used.
            if (NavMesh.SamplePosition(position, out hit, 2.0f, NavMeshAgent.areaMask))
            {
                position = hit.position;
            }

            // For example, an enemy at the origin hearing a noise at (3, 0, 4) records a distance
            // of 5.
            var distance = Vector3.Distance(Position, position);
            m_AIStateMachine.AudioThreat.Set(AITargetType.Audio, collider, position, distance);
        }

        private IEnumerator TraverseOffMeshLink_Coroutine()
        {
            var data = NavMeshAgent.currentOffMeshLinkData;
            var door = data.offMeshLink == null ? null : data.offMeshLink.GetComponentInChildren<OpenableInteractiveObject>();
            // A link without a door usable by AI is not traversed, and the agent stays on the
            // link. The field is cleared a frame later, once OnUpdate has stored this coroutine in
            // it, so that a later frame retries.
            if (door == null || !door.IsUsableByAI)
            {
                yield return null;
                m_OffMeshLinkCoroutine = null;
                yield break;
            }

            if (door.IsOpen)
            {
                yield return TraverseOffMeshLink(data);
            }
            else
            {
                // A closed door is opened through Interact. If Interact refuses, the field is
                // cleared a frame later so a later frame retries.
                if (!door.Interact(this))
                {
                    yield return null;
                    m_OffMeshLinkCoroutine = null;
                    yield break;
                }

                // Gives the door one second to open before crossing.
                yield return new WaitForSeconds(1.0f);
                yield return TraverseOffMeshLink(data);
            }
        }

        private IEnumerator TraverseOffMeshLink(OffMeshLinkData data)
        {
            yield return AIUtils.TraverseOffMeshLink(this, data);
            // Cleared only after the crossing completes, so OnUpdate does not start another
            // traversal in the meantime.
            m_OffMeshLinkCoroutine = null;
        }

        private void OnDrawGizmos()
        {
            if (NavMeshAgent == null)
            {
                return;
            }

            Gizmos.color = Color.red;
            var forwardTransform = NavMeshAgent.transform;
            // Debug line from one unit above the agent to two units ahead of it.
            Gizmos.DrawLine(forwardTransform.position + Vector3.up, forwardTransform.position + forwardTransform.forward * 2.0f);
        }

        private HDK_AIZombieStateMachine m_AIStateMachine;
        private Coroutine m_OffMeshLinkCoroutine;
    }
}
