/*
 * Decides when scary objects may fire and fires the ones that trigger on proximity. OnInitialize
 * builds one cooldown entry per activation type, and OnStartGameplay loads and shuffles the
 * level's objects. OnUpdate then counts down a randomized scan interval and fires at most one
 * object per scan. CanActivate is the gate other code asks before an object fires. It checks the
 * player, the object's own readiness, the shared per-type cooldown and the enemy conditions. It
 * pushes that type's cooldown forward only when every check passes.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game.Gameplay
{
    public class ScaryObjectManager : GameplayManager
    {
        [SerializeField]
        private FloatRange m_ScanInterval;

        /// <summary>
        /// Scan order for OnUpdate, refilled and shuffled by LoadObjects at each gameplay start, so
        /// the first eligible object differs between runs.
        /// </summary>
        private List<ScaryObject> m_ScaryObjects = new List<ScaryObject>(32);
        /// <summary>
        /// One entry per activation type, so all objects of the same type share a single cooldown
        /// and block each other.
        /// </summary>
        private List<Data> m_ActivationData = new List<Data>(4);

        /// <summary>
        /// Seconds left until the next scan, redrawn from m_ScanInterval after each scan and at
        /// initialize and gameplay start.
        /// </summary>
        private float m_ScanTime;

        public bool CanActivate(ScaryObject scaryObject)
        {
            Player player = GameplayDirector.Player;

            if (player == null) return false;
            if (!player.IsAlive) return false;
            if (!scaryObject.IsActivationReady) return false;

            // Sounds can be activated multiple times
            if(scaryObject is SoundScaryObject) return true;

            float time = Time.timeSinceLevelLoad;

            // Find hits an entry because OnInitialize added one for every enum value. Data is a
            // class, so the write to NextActivation below changes the stored entry.
            Data data = m_ActivationData.Find(obj => obj.Type == scaryObject.ActivationType);

            if (data.NextActivation > time) return false;

            // The enemy check runs before the cooldown moves, so a refusal here does not use up
            // the reuse time. A pass may already have cleared the enemy's target or teleported it.
            if (!IsEnemyInSafeDistance(scaryObject)) return false;

            // Example: ReuseTime 20 at time 100 sets NextActivation to 120, and every object of
            // that type is refused until then. Entries of type Once keep whatever value they hold.
            if (data.Type != ScaryObject.EActivationType.Once)
            {
                data.NextActivation = time + data.ReuseTime;
            }

            return true;
        }

        protected override void OnInitialize(GameplayDirector director)
        {
            base.OnInitialize(director);
            m_ScanTime = m_ScanInterval.GetValue();

            foreach (ScaryObject.EActivationType type in System.Enum.GetValues(typeof(ScaryObject.EActivationType)))
            {
                Data data = new Data
                {
                    Type = type,
                    ReuseTime = director.GameSettings.GetScaryObjectReuseTime(type),
                    NextActivation = 0f
                };

                m_ActivationData.Add(data);
            }
        }

        protected override void OnStartGameplay()
        {
            base.OnStartGameplay();

            LoadObjects();
            m_ScanTime = m_ScanInterval.GetValue();
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            if (GameplayDirector == null) return;
            if (!GameplayDirector.IsGameRunning) return;

            m_ScanTime -= Time.deltaTime;

            if (m_ScanTime > 0f) return;
            m_ScanTime = m_ScanInterval.GetValue();

            // Self-activating objects are skipped here and fire through their own path. The return
            // after the first activation limits each scan to one object.
            for (int i = 0; i < m_ScaryObjects.SafeCount(); i++)
            {
                ScaryObject obj = m_ScaryObjects[i];

                if (obj.IsSelfActivation) continue;
                if (!obj.IsInRange(GameplayDirector.Player.Position)) continue;
                if (!obj.IsActivationReady) continue;

                // No collider caused this activation, so null is passed in place of the player
                // collider.
                obj.Activate(null);

                return;
            }
        }

        private void LoadObjects()
        {
            // Reset collections
            m_ScaryObjects.Clear();

            // Get and shuffle objects
            m_ScaryObjects.AddRange(GameplayDirector.ScaryObjects);
            m_ScaryObjects.Shuffle();
        }

        /// <summary>
        /// Tells whether the enemy allows the object to fire. When the answer is yes, it also
        /// applies the object's CleanTarget and TeleportEnemy options, so calling it has side
        /// effects.
        /// </summary>
        private bool IsEnemyInSafeDistance(ScaryObject obj)
        {
            Enemy enemy = GameplayDirector.SpawnManager.Enemy;

            // Enenmy is not ready
            if (!enemy.isActiveAndEnabled) return true;
            if (!enemy.IsAlive) return true;

            // No custom values, jump to the next check
            ScaryObject.EnemyCondition enemyCondition = obj.EnemyConditions;
            // An object with zero MinDistance and no floor requirement has no enemy condition and
            // always passes.
            if (enemyCondition.MinDistance <= 0f && !enemyCondition.IsDifferentFloor) return true;

            var enemyPos = enemy.Position;
            float heightDifference = Mathf.Abs((enemyPos - GameplayDirector.SpawnManager.Player.Position).y);

            // Different floor, no need to calculate distance
            bool isOnSameFloor = enemyCondition.IsDifferentFloor && heightDifference < 1.6f;
            if (isOnSameFloor) return false;

            // Check distance
            bool isInMinDistance = Vector3.Distance(enemyPos, GameplayDirector.Player.Position) < enemyCondition.MinDistance;
            // Example: with MinDistance 8, an enemy 5 away refuses and one 10 away passes.
            if (isInMinDistance) return false;

            // Clean
            if (enemyCondition.CleanTarget)
            {
                enemy.ClearTarget();
            }

            // Teleport Enemy
            if (enemyCondition.TeleportEnemy)
            {
                GameplayDirector.SpawnManager.TeleportEnemyToFarestSpawnpoint();
            }

            return true;
        }

        private class Data
        {
            public ScaryObject.EActivationType Type;
            public float NextActivation;
            public float ReuseTime;
        }
    }
}
