/*
 * Runs the first-play tutorial as a list of hint entries, one per ETutorialType, and shows the
 * current hint in a TutorialView. After a start delay, each update picks the first entry that is
 * neither on demand nor finished; the take-item hint is offered only while the player stands in a
 * pickup zone. An entry finishes through player input or message handlers, many of which
 * unsubscribe themselves, or by timing out when its settings give a display duration. Once every
 * entry is finished, completion is stored in user settings and later sessions skip the setup.
 */
using System.Collections.Generic;
using Game.GUI;
using Game.Settings;
using UnityEngine;
using UnityEngine.Events;

namespace Game.Gameplay
{
    public class TutorialManager : GameplayManager
    {
        /// <summary>
        /// Runtime state for one tutorial entry: it wraps the entry's settings with a timeout and a
        /// manual finished flag.
        /// </summary>
        private class TutorialInfo
        {
            public TutorialData Settings;
            public int DisplayCount;

            /// <summary>
            /// float.MinValue means no timeout has started yet.
            /// </summary>
            public float Expiration = float.MinValue;

            private bool m_IsFinished;

            public TutorialInfo(TutorialData settings)
            {
                Settings = settings;
            }

            public ETutorialType Type
            {
                get { return Settings.Type; }
            }

            public bool IsFinished
            {
                // Reading this can finish a timed entry as a side effect. The setter only sets the
                // manual flag, which later reads still return.
                get { return GetIsFinished(); }
                set { m_IsFinished = value; }
            }

            public void SetExpiration()
            {
                // A DisplayDuration of zero or less means the entry never times out and has to be
                // finished by an event.
                if (Settings.DisplayDuration <= 0.0f)
                    return;

                // The timeout is armed once, so selecting the same entry again does not extend it.
                if (Expiration > 0.0f)
                    return;

                // Example: a DisplayDuration of 5 armed 12 seconds after the level loads gives an
                // Expiration of 17.
                Expiration = Settings.DisplayDuration + Time.timeSinceLevelLoad;
            }

            private bool GetIsFinished()
            {
                // A timed entry finishes once the level clock reaches Expiration. With Expiration
                // 17, a read at 16.9 returns the manual flag, and a read at 17 sets the flag true
                // for good.
                if (Settings.DisplayDuration > 0.0f)
                {
                    if (Expiration == float.MinValue)
                        return m_IsFinished;

                    if (Expiration > Time.timeSinceLevelLoad)
                        return m_IsFinished;

                    m_IsFinished = true;
                }

                return m_IsFinished;
            }
        }

        /// <summary>
        /// Defaults, kept when the tutorial settings give zero or negative values.
        /// </summary>
        private float m_MinMovementTime = 2.0f;
        private float m_MinLookRotation = 360.0f;
        private float m_StartDelay = 2f;

        /// <summary>
        /// The entry being shown, or null when no entry is current.
        /// </summary>
        private TutorialInfo m_Current;

        /// <summary>
        /// Seconds left before an entry may be chosen; it is reset to m_StartDelay on
        /// initialization and at each gameplay start.
        /// </summary>
        private float m_StartTime;
        private float m_MovementTime;
        /// <summary>
        /// Sum of the camera angle changes, in degrees, across look inputs; compared with
        /// m_MinLookRotation.
        /// </summary>
        private float m_LookRotation;

        private Vector3 m_LastLookDirection;

        private List<TutorialInfo> m_Tutorials = new List<TutorialInfo>(8);
        private TutorialView m_TutorialView;

        /// <summary>
        /// Set by pickup zone messages. The collectable is the one that shines while the take-item
        /// hint is offered.
        /// </summary>
        private bool m_IsInPickupZone;

        private bool m_IsTutorialFinished;
        private CollectableInteractiveObject m_CollectableInRange;

        public bool IsTutorialFinished
        {
            get { return m_IsTutorialFinished; }
            // Writes go through SetIsTutorialFinished, which saves the value. OnInitialize sets
            // the field directly so that loading it does not write it back.
            private set { SetIsTutorialFinished(value); }
        }

        public bool IsTutorialRunning(ETutorialType type)
        {
            // True only while the given type is the current entry and not finished; reading
            // IsFinished here can expire a timed entry.
            return m_Current != null && m_Current.Type == type && !m_Current.IsFinished;
        }

        #region GameplayManager Overrides

        protected override void OnInitialize(GameplayDirector director)
        {
            base.OnInitialize(director);

            // m_StartTime gets the default delay here, before the settings below may change
            // m_StartDelay; OnStartGameplay later applies the configured delay.
            m_StartTime = m_StartDelay;

            m_IsTutorialFinished = UserSettings.GetIsTutorialFinished();
            // If the tutorial was completed in an earlier session, no entries are built and no
            // listeners registered, and OnUpdate returns early as well.
            if (IsTutorialFinished)
                return;

            TutorialSettings settings = SettingsManager.Instance.GameSettings.GetTutorialSettings();
            m_MinMovementTime = settings.MinMovementTime <= 0.0f ? m_MinMovementTime : settings.MinMovementTime;
            m_MinLookRotation = settings.MinLookRotation <= 0.0f ? m_MinLookRotation : settings.MinLookRotation;
            m_StartDelay = settings.StartDelay <= 0.0f ? m_StartDelay : settings.StartDelay;

            // Entries are built before listeners register because the handlers look entries up by
            // type.
            GenerateTutorial();
            RegisterListeners();
        }

        protected override void OnStartGameplay()
        {
            base.OnStartGameplay();

            m_StartTime = m_StartDelay;
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            if (!GameplayDirector.IsGameRunning)
                return;

            if (IsTutorialFinished)
                return;

            // m_StartTime counts down from the delay set at each start of gameplay.
            m_StartTime -= Time.deltaTime;
            // With a 2-second delay, SetNextTutorial first runs once about 2 seconds of frame time
            // have passed. It then runs every frame, since m_StartTime keeps falling below zero.
            if (m_StartTime > 0.0f)
                return;

            SetNextTutorial();
        }

        #endregion

        #region Internal

        private void GenerateTutorial()
        {
            // One entry per enum value, in declaration order, which is also the order in which
            // GetNextTutorial offers them. A type with no data gets an entry whose Settings is
            // null, and GetNextTutorial skips that entry.
            foreach (ETutorialType type in System.Enum.GetValues(typeof(ETutorialType)))
            {
                TutorialData data = SettingsManager.Instance.GameSettings.GetTutorialData(type);
                m_Tutorials.Add(new TutorialInfo(data));
            }
        }

        private void SetNextTutorial()
        {
            if (IsTutorialFinished)
                return;

            // This runs before the finished check so that a take-item hint left on screen after
            // the player leaves the pickup zone is dropped and replaced straight away.
            CheckPickupZone();

            // A current entry that is not finished stays on screen; an entry with a
            // DisplayDuration is replaced after it times out.
            if (m_Current != null && !m_Current.IsFinished)
                return;

            TutorialInfo current = GetNextTutorial();
            // When there is nothing left to show, the view is cleared but IsTutorialFinished is
            // left unchanged; completion is decided only in FinishTutorial.
            if (current == null)
            {
                m_Current = null;
                ResetViewData();
                return;
            }

            m_Current = current;
            m_Current.SetExpiration();

            SetViewData(m_Current.Settings);
        }

        private void RegisterListeners()
        {
            // Movement and look progress comes from input callbacks, while every other step comes
            // from message subscriptions.
            InputController controller = GameplayDirector.InputController;
            controller.RegisterMoveListener(OnPlayerMove);
            controller.RegisterLookListener(OnPlayerLook);

            Messages.Subscribe(MessageID.Player.Crouch, this, OnPlayerCrouch);
            Messages.Subscribe(MessageID.Player.ItemTaken, this, OnItemTaken);
            Messages.Subscribe(MessageID.Player.ItemDropped, this, OnItemDropped);
            Messages.Subscribe(MessageID.Player.Spawned, this, OnPlayerSpawned);
            Messages.Subscribe(MessageID.Player.Respawned, this, OnPlayerRespawned);

            Messages.Subscribe(MessageID.InteractiveObject.PickupZoneEnter, this, OnPickupZoneEnter);
            Messages.Subscribe(MessageID.InteractiveObject.PickupZoneLeave, this, OnPickupZoneLeave);

            Messages.Subscribe(MessageID.HidingPlace.Enter, this, OnHidingPlaceActivated);

            Messages.Subscribe(MessageID.Tutorial.TriggerEnter, this, OnTutorialTriggerEnter);
        }

        private void UnregisterListeners()
        {
            // Mirror of RegisterListeners: removes each input listener and message subscription
            // added there.
            InputController controller = GameplayDirector.InputController;
            controller.UnregisterMoveListener(OnPlayerMove);
            controller.UnregisterLookListener(OnPlayerLook);

            Messages.Unsubscribe(MessageID.Player.Crouch, this, OnPlayerCrouch);
            Messages.Unsubscribe(MessageID.Player.ItemTaken, this, OnItemTaken);
            Messages.Unsubscribe(MessageID.Player.ItemDropped, this, OnItemDropped);
            Messages.Unsubscribe(MessageID.Player.Spawned, this, OnPlayerSpawned);
            Messages.Unsubscribe(MessageID.Player.Respawned, this, OnPlayerRespawned);

            Messages.Unsubscribe(MessageID.InteractiveObject.PickupZoneEnter, this, OnPickupZoneEnter);
            Messages.Unsubscribe(MessageID.InteractiveObject.PickupZoneLeave, this, OnPickupZoneLeave);

            Messages.Unsubscribe(MessageID.HidingPlace.Enter, this, OnHidingPlaceActivated);
            Messages.Unsubscribe(MessageID.Tutorial.TriggerEnter, this, OnTutorialTriggerEnter);
        }

        private TutorialInfo GetNextTutorial()
        {
            //Check system tutorials
            foreach (TutorialInfo tutorial in m_Tutorials)
            {
                if (tutorial.Settings == null)
                    continue;

                // On-demand entries are skipped here; they reach the screen only through the
                // pickup zone branch below or through handlers that set m_Current directly.
                if (tutorial.Settings.IsOnDemand)
                    continue;

                if (tutorial.IsFinished)
                    continue;

                return tutorial;
            }

            //Check item tutorial
            bool isTakeItemPending = m_IsInPickupZone;
            // The take-item hint is considered only while the player is in a pickup zone, and the
            // collectable in range shines while the hint is offered.
            if (isTakeItemPending)
            {
                TutorialInfo info = GetTutorialInfo(ETutorialType.TakeItem);
                if (!info.IsFinished)
                {
                    if (m_CollectableInRange != null)
                        m_CollectableInRange.Shine(true);

                    return info;
                }
            }

            return null;
        }

        private TutorialInfo GetTutorialInfo(ETutorialType type)
        {
            // Linear search that returns the first entry of the given type, or null if there is
            // none.
            for (int i = 0; i < m_Tutorials.Count; i++)
            {
                TutorialInfo tutorial = m_Tutorials[i];
                if (tutorial.Type == type)
                    return tutorial;
            }

            return null;
        }

        private void FinishTutorial(ETutorialType type)
        {
            TutorialInfo info = GetTutorialInfo(type);
            // The entry is marked finished even when it is not the one shown, so it is skipped
            // when its turn comes.
            info.IsFinished = true;

            // Only the view is cleared here; m_Current keeps the finished entry until
            // SetNextTutorial replaces it.
            if (info == m_Current)
                ResetViewData();

            //Check for tutorial completion
            foreach (TutorialInfo tutorial in m_Tutorials)
            {
                if (!tutorial.IsFinished)
                    return;
            }

            IsTutorialFinished = true;
        }

        private void SetViewData(TutorialData settings)
        {
            // The view is shown again when it is missing or disabled. ResetViewData also comes
            // through here, passing null settings.
            if (m_TutorialView == null || !m_TutorialView.isActiveAndEnabled)
                m_TutorialView = GameplayDirector.Scene.Frontend.Show<TutorialView>();

            m_TutorialView.Data = settings;
        }

        private void ResetViewData()
        {
            SetViewData(null);
        }

        private void CheckPickupZone()
        {
            if (m_Current == null)
                return;

            // Dropping the take-item entry once the player leaves the zone lets the next selection
            // pick another entry or clear the view.
            if (!m_IsInPickupZone && m_Current.Type == ETutorialType.TakeItem)
                m_Current = null;
        }

        #endregion

        #region Event's Handlers

        private void OnPlayerMove(Vector2 move)
        {
            // Only calls with non-zero input count toward the goal.
            if (move == Vector2.zero)
                return;

            // Time.deltaTime is added on each call, so with m_MinMovementTime 2 the hint finishes
            // after about two seconds of movement in total, which need not be continuous.
            m_MovementTime += Time.deltaTime;
            if (m_MovementTime < m_MinMovementTime)
                return;

            FinishTutorial(ETutorialType.Movement);
            // Unsubscribing stops the counting once the goal is reached.
            GameplayDirector.InputController.UnregisterMoveListener(OnPlayerMove);
        }

        private void OnPlayerLook(Vector2 look)
        {
            Vector3 lookDir = GameplayDirector.Player.Camera.transform.forward;
            // Angle between the current and the previous camera forward vectors, from 0 to 180
            // degrees. The baseline direction is first set when the player spawns.
            float rotation = Vector3.Angle(lookDir, m_LastLookDirection);

            m_LookRotation += Mathf.Abs(rotation);
            // Example: with m_MinLookRotation 360, four look events that each turn 90 degrees
            // bring the total to 360 and finish the hint.
            if (m_LookRotation < m_MinLookRotation)
            {
                m_LastLookDirection = lookDir;
                return;
            }

            FinishTutorial(ETutorialType.Look);
            GameplayDirector.InputController.UnregisterLookListener(OnPlayerLook);
        }

        private void OnPlayerCrouch(object sender, object data)
        {
            FinishTutorial(ETutorialType.Crouch);
            // The subscription is removed after the first crouch, so the hint finishes once.
            Messages.Unsubscribe(MessageID.Player.Crouch, this, OnPlayerCrouch);
        }

        private void OnItemTaken(object sender, object data)
        {
            FinishTutorial(ETutorialType.TakeItem);

            // The shine is switched off only when the taken item is the one that was highlighted.
            CollectableInteractiveObject item = data as CollectableInteractiveObject;
            if (item == m_CollectableInRange)
                item.Shine(false);

            // Taking an item shows the drop-item hint at once, outside the usual selection order.
            TutorialInfo dropItem = GetTutorialInfo(ETutorialType.DropItem);
            if (!dropItem.IsFinished)
            {
                m_Current = dropItem;
                SetViewData(m_Current.Settings);
            }

            // After an item is taken, pickup zone tracking and the take-item handler are no longer
            // needed.
            Messages.Unsubscribe(MessageID.Player.ItemTaken, this, OnItemTaken);
            Messages.Unsubscribe(MessageID.InteractiveObject.PickupZoneEnter, this, OnPickupZoneEnter);
            Messages.Unsubscribe(MessageID.InteractiveObject.PickupZoneLeave, this, OnPickupZoneLeave);
        }

        private void OnItemDropped(object sender, object data)
        {
            FinishTutorial(ETutorialType.DropItem);
            Messages.Unsubscribe(MessageID.Player.ItemDropped, this, OnItemDropped);
        }

        private void OnPlayerSpawned(object sender, object data)
        {
            if (IsTutorialFinished)
                return;

            // Baseline camera direction from which look rotation is measured.
            m_LastLookDirection = GameplayDirector.Player.Camera.transform.forward;
        }

        private void OnPlayerRespawned(object sender, object data)
        {
            if (IsTutorialFinished)
                return;
        }

        private void OnPickupZoneEnter(object sender, object data)
        {
            m_IsInPickupZone = true;
            // Data that is not a collectable leaves m_CollectableInRange null while
            // m_IsInPickupZone is true.
            m_CollectableInRange = data as CollectableInteractiveObject;
        }

        private void OnPickupZoneLeave(object sender, object data)
        {
            m_IsInPickupZone = false;

            // A Leave without an Enter carrying a collectable finds no reference to switch off.
            if (m_CollectableInRange != null)
                m_CollectableInRange.Shine(false);
            m_CollectableInRange = null;
        }

        private void OnHidingPlaceActivated(object sender, object data)
        {
            // This subscription is never removed, so each entry into a hiding place calls
            // FinishTutorial again.
            FinishTutorial(ETutorialType.Hide);
        }

        private void OnTutorialTriggerEnter(object sender, object data)
        {
            // The handler unsubscribes on the first trigger message, whatever its type, so later
            // tutorial triggers are ignored.
            Messages.Unsubscribe(MessageID.Tutorial.TriggerEnter, this, OnTutorialTriggerEnter);

            // The message data is the ETutorialType that TutorialTrigger sends.
            ETutorialType type = (ETutorialType) data;
            TutorialInfo info = GetTutorialInfo(type);
            if (info.IsFinished)
                return;

            // Only a Hide trigger brings its hint forward: it replaces whatever is current and
            // arms the hint's timeout.
            if (info.Type == ETutorialType.Hide)
            {
                ResetViewData();

                m_Current = info;
                m_Current.SetExpiration();

                SetViewData(m_Current.Settings);
            }
        }

        private void SetIsTutorialFinished(bool isFinished)
        {
            m_IsTutorialFinished = isFinished;
            // Saving the value here is what makes OnInitialize skip the tutorial in later
            // sessions.
            UserSettings.SetIsTutorialFinished(isFinished);
        }

        #endregion
    }
}
