/*
 * Runs the in-game HUD. Initialize caches the HUD controls found among this object's children,
 * hides most of them, and subscribes handlers to gameplay messages; the handlers show, hide or
 * update those controls. Each frame, Update polls gamepad pause and crouch input, keeps the crouch
 * prompt in step, and locks the cursor during keyboard and mouse play while the game is not
 * paused. Entering a hiding place hides the active frontend behaviours and records them in
 * m_ItemsToHide, so leaving shows that same set again; paralysis hides everything and discards the
 * record. Initialize must run before Update or any message, because both use Frontend and the
 * cached controls without null checks.
 */
using Game.Gameplay;
using Game.Localization;
using Game.Settings;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.GUI
{
    /// <summary>
    /// Deinitialize must remove every subscription that Initialize adds, using the same message id,
    /// receiver and handler, so that no handler runs after teardown.
    /// </summary>
    public class InGameScreen : MonoBehaviour, IScreenController
    {
        /// <summary>
        /// Holds the behaviours hidden by HideActiveControls so that ShowHiddenControls can show
        /// them again. Each hide call appends to it; ShowHiddenControls and paralysis clear it.
        /// </summary>
        private List<GUIBehaviour> m_ItemsToHide = new List<GUIBehaviour>(8);
        /// <summary>
        /// Reusable exclusion list passed to HideActiveControls; it is rebuilt each time the player
        /// enters a hiding place.
        /// </summary>
        private List<GUIBehaviour> m_IgnoredBehaviours = new List<GUIBehaviour>(4);

        private HUDHideControl m_HUDHideControl;
        private HUDMessageControl m_HUDMessageControl;
        private HUDPauseControl m_HUDPauseControl;
        private HUDInteractionControl m_HUDInteractionControl;
        private HUDDropControl m_HUDDropControl;
        private HUDAttackControl m_HUDAttackControl;
        private HUDTrapEscapeControl m_HUDTrapEscapeControl;
        private HUDCrouchControl m_HUDCrouchControl;
        private HUDCrosshairControl m_HUDCrosshairControl;

        /// <summary>
        /// Hint type of the hint zone the player last entered, or None after an exit; the gamepad
        /// crouch prompt shows only while this equals Crouch.
        /// </summary>
        private EHintZone m_HintRequest;

        public Frontend Frontend { get; private set; }

        void IScreenController.Initialize(Frontend frontend)
        {
            Frontend = frontend;

            // Passing true includes inactive children, so controls whose objects start disabled
            // are still found. Each control must exist, because later calls use them without null
            // checks.
            m_HUDHideControl = GetComponentInChildren<HUDHideControl>(true);
            m_HUDMessageControl = GetComponentInChildren<HUDMessageControl>(true);
            m_HUDPauseControl = GetComponentInChildren<HUDPauseControl>(true);
            m_HUDInteractionControl = GetComponentInChildren<HUDInteractionControl>(true);
            m_HUDDropControl = GetComponentInChildren<HUDDropControl>(true);
            m_HUDAttackControl = GetComponentInChildren<HUDAttackControl>(true);
            m_HUDTrapEscapeControl = GetComponentInChildren<HUDTrapEscapeControl>(true);
            m_HUDCrouchControl = GetComponentInChildren<HUDCrouchControl>(true);
            m_HUDCrosshairControl = GetComponentInChildren<HUDCrosshairControl>(true);

            // The crosshair control is not hidden here; ShowDefaultHUDControls sets it up when the
            // player spawns.
            m_HUDPauseControl.Hide();
            m_HUDHideControl.Hide();
            m_HUDMessageControl.Hide();
            m_HUDInteractionControl.Hide();
            m_HUDDropControl.Hide();
            m_HUDAttackControl.Hide();
            m_HUDTrapEscapeControl.Hide();
            m_HUDCrouchControl.Hide();

            // Any subscription added here needs a matching Unsubscribe in Deinitialize.
            Messages.Subscribe(MessageID.Player.Spawned, this, OnPlayerSpawned);
            Messages.Subscribe(MessageID.Player.Respawned, this, OnPlayerRespawned);
            Messages.Subscribe(MessageID.Player.Paralyzed, this, OnPlayerParalyzed);
            Messages.Subscribe(MessageID.HidingPlace.AreaEnter, this, OnHidingPlaceAreaEnter);
            Messages.Subscribe(MessageID.HidingPlace.AreaLeave, this, OnHidingPlaceAreaLeave);
            Messages.Subscribe(MessageID.HidingPlace.Enter, this, OnHidingPlaceEnter);
            Messages.Subscribe(MessageID.HidingPlace.Leave, this, OnHidingPlaceLeave);
            Messages.Subscribe(MessageID.Game.Message, this, OnMessageReceived);
            Messages.Subscribe(MessageID.HUD.PauseMenuRequest, this, OnPauseMenuRequest);
            Messages.Subscribe(MessageID.HUD.DropItemRequest, this, OnDropItemRequest);
            Messages.Subscribe(MessageID.InteractiveObject.Enter, this, OnInteractionEnter);
            Messages.Subscribe(MessageID.InteractiveObject.Activated, this, OnInteractionActivated);
            Messages.Subscribe(MessageID.InteractiveObject.Leave, this, OnInteractionLeave);
            Messages.Subscribe(MessageID.Player.ItemTaken, this, OnItemTaken);
            Messages.Subscribe(MessageID.Player.ItemDropped, this, OnItemDropped);
            Messages.Subscribe(MessageID.Enemy.KnockedDown, this, OnEnemyKnockedDown);
            Messages.Subscribe(MessageID.Weapon.Armed, this, OnWeaponArmed);
            Messages.Subscribe(MessageID.Weapon.Disarmed, this, OnWeaponDisarmed);
            Messages.Subscribe(MessageID.Trap.Triggered, this, OnTrapTriggered);
            Messages.Subscribe(MessageID.Hint.ZoneEnter, this, OnHintZoneEnter);
            Messages.Subscribe(MessageID.Hint.ZoneExit, this, OnHintZoneExit);
        }

        void IScreenController.Deinitialize()
        {
            Messages.Unsubscribe(MessageID.Player.Spawned, this, OnPlayerSpawned);
            Messages.Unsubscribe(MessageID.Player.Respawned, this, OnPlayerRespawned);
            Messages.Unsubscribe(MessageID.Player.Paralyzed, this, OnPlayerParalyzed);
            Messages.Unsubscribe(MessageID.HidingPlace.AreaEnter, this, OnHidingPlaceAreaEnter);
            Messages.Unsubscribe(MessageID.HidingPlace.AreaLeave, this, OnHidingPlaceAreaLeave);
            Messages.Unsubscribe(MessageID.HidingPlace.Enter, this, OnHidingPlaceEnter);
            Messages.Unsubscribe(MessageID.HidingPlace.Leave, this, OnHidingPlaceLeave);
            Messages.Unsubscribe(MessageID.Game.Message, this, OnMessageReceived);
            Messages.Unsubscribe(MessageID.HUD.PauseMenuRequest, this, OnPauseMenuRequest);
            Messages.Unsubscribe(MessageID.HUD.DropItemRequest, this, OnDropItemRequest);
            Messages.Unsubscribe(MessageID.InteractiveObject.Enter, this, OnInteractionEnter);
            Messages.Unsubscribe(MessageID.InteractiveObject.Activated, this, OnInteractionActivated);
            Messages.Unsubscribe(MessageID.InteractiveObject.Leave, this, OnInteractionLeave);
            Messages.Unsubscribe(MessageID.Player.ItemTaken, this, OnItemTaken);
            Messages.Unsubscribe(MessageID.Player.ItemDropped, this, OnItemDropped);
            Messages.Unsubscribe(MessageID.Enemy.KnockedDown, this, OnEnemyKnockedDown);
            Messages.Unsubscribe(MessageID.Weapon.Armed, this, OnWeaponArmed);
            Messages.Unsubscribe(MessageID.Weapon.Disarmed, this, OnWeaponDisarmed);
            Messages.Unsubscribe(MessageID.Trap.Triggered, this, OnTrapTriggered);
            Messages.Unsubscribe(MessageID.Hint.ZoneEnter, this, OnHintZoneEnter);
            Messages.Unsubscribe(MessageID.Hint.ZoneExit, this, OnHintZoneExit);
        }

        /// <summary>
        /// The per-frame order is pause polling, then crouch prompt and input, then the cursor
        /// lock.
        /// </summary>
        private void Update()
        {
            UpdateOptionsButton();
            UpdateCrouchState();
            UpdateEditorControls();

            // The lock is reapplied every frame, so a cursor released by a pause view is captured
            // again as soon as play resumes with keyboard and mouse.
            if (InputUtils.IsKeyboardMouseControl() && !InputUtils.IsGamePaused())
            {
                InputUtils.LockCorsor();
            }
        }

        /// <summary>
        /// Opens the pause menu from the gamepad PauseMenu button only when the game is running, a
        /// player exists, the player is not paralyzed, and the player is not locked inside a hiding
        /// place.
        /// </summary>
        private void UpdateOptionsButton()
        {
            // This is only for Gamepad inputs. Kbm inputs can pause the game at any moment

            if (Frontend.ControllerType != EControllerType.Gamepad) { return; }
            if (Frontend.GameplayDirector == null) { return; }
            if (!Frontend.GameplayDirector.IsGameRunning) { return; }

            var player = Frontend.GameplayDirector.Player;

            if (player == null) { return; }
            if (player.IsParalyzed) { return; } // Prevent pause during gameover
            // A hidden player with no HidingPlace reference passes this guard and can still pause.
            if (player.IsHidden && player.HidingPlace != null)
            {
                if (!player.HidingPlace.CanLeave) { return; } // Prevent pause while entering/leaving hiding places
            }

            if (Input.GetButtonDown("PauseMenu"))
            {
                ShowPauseMenu();
            }
        }

        #region Event Listeners

        // SYSTEM ---------------------------------------------------------
        private void OnPlayerSpawned(object sender, object data)
        {
            // data is expected to be the Player; any other type becomes null through the as cast,
            // and that null is then handed to the crouch control.
            ShowDefaultHUDControls(data as Player);
        }

        private void OnPlayerRespawned(object sender, object data)
        {
            ShowDefaultHUDControls(data as Player);
        }

        // HIDE CONTROLS --------------------------------------------------

        private void OnHidingPlaceAreaEnter(object sender, object data)
        {
            // sender is the hiding place whose surrounding area the player entered; the hide
            // control receives it.
            m_HUDHideControl.Show(sender as HidingPlace);
        }

        private void OnHidingPlaceAreaLeave(object sender, object data)
        {
            m_HUDHideControl.Hide();
        }

        private void OnHidingPlaceEnter(object sender, object data)
        {
            // The list is cleared first because it is shared across entries. The hide, message and
            // pause controls stay visible while the player is hidden.
            m_IgnoredBehaviours.Clear();
            m_IgnoredBehaviours.Add(m_HUDHideControl);
            m_IgnoredBehaviours.Add(m_HUDMessageControl);
            m_IgnoredBehaviours.Add(m_HUDPauseControl);

            // Every other active behaviour is hidden and appended to m_ItemsToHide so
            // OnHidingPlaceLeave can restore it.
            HideActiveControls(m_IgnoredBehaviours);
        }

        private void OnHidingPlaceLeave(object sender, object data)
        {
            ShowHiddenControls();
        }

        /// <summary>
        /// data is expected to be a MessageSettings; any other type reaches Show as null.
        /// </summary>
        private void OnMessageReceived(object sender, object data)
        {
            m_HUDMessageControl.Show(data as MessageSettings);
        }

        // PAUSE MENU -----------------------------------------------------

        private void OnPauseMenuRequest(object sender, object data)
        {
            ShowPauseMenu();
        }

        // INTERACTIVE OBJECTS --------------------------------------------

        private void OnDropItemRequest(object sender, object data)
        {
            // Assumes a running director and a player exist when the drop request arrives.
            Frontend.GameplayDirector.Player.DropItem();
        }

        private void OnInteractionEnter(object sender, object data)
        {
            // While the player is hidden, neither the interaction prompt nor the crosshair
            // interaction state appears.
            if (Frontend.GameplayDirector.Player.IsHidden) { return; }

            m_HUDInteractionControl.Show(sender as InteractiveObject, data as Player);
            m_HUDCrosshairControl.ShowInteraction(true);
        }

        private void OnInteractionActivated(object sender, object data)
        {
            var interactive = sender as InteractiveObject;

            // Objects with no activation text produce no message.
            if (interactive.ActivationText.IsNullOrEmpty()) { return; }

            m_HUDMessageControl.Show(interactive.ActivationText, 3.0f);
        }

        private void OnInteractionLeave(object sender, object data)
        {
            m_HUDInteractionControl.Hide();
            m_HUDCrosshairControl.ShowInteraction(false);
        }

        private void OnItemTaken(object sender, object data)
        {
            // Items that implement IStorableItem do not show the drop prompt; any other taken item
            // does.
            if (data is IStorableItem) { return; }

            m_HUDDropControl.Show();
        }

        private void OnItemDropped(object sender, object data)
        {
            // Dropping hides the drop prompt and tells the interaction control, so its prompt can
            // react to the player's empty hands.
            m_HUDDropControl.Hide();
            m_HUDInteractionControl.OnPlayerItemDropped();
        }

        private void OnEnemyKnockedDown(object sender, object data)
        {
            // data must be a boxed int, or the cast throws. The count is passed to FormatWith on
            // the localized template; for example, 3 knocked-down enemies yields that template
            // filled with 3.
            var amount = (int)data;
            var settings = Frontend.GameplayDirector.GameSettings;
            var message = LocalizationManager.Instance.GetText(settings.Texts.EnemyKnockedDownTextID)
                .FormatWith(amount);

            m_HUDMessageControl.Show(message, 5.0f);
        }

        private void OnWeaponArmed(object sender, object data)
        {
            // sender is expected to be the weapon being armed; arming and disarming both pass the
            // weapon to the attack control.
            m_HUDAttackControl.ArmWeapon(sender as HDK_FireWeapon);
        }

        private void OnWeaponDisarmed(object sender, object data)
        {
            m_HUDAttackControl.DisarmWeapon(sender as HDK_FireWeapon);
        }

        private void OnTrapTriggered(object sender, object data)
        {
            // sender is expected to be the trap that was triggered.
            m_HUDTrapEscapeControl.TrapTriggered(sender as Trap);
        }

        private void OnPlayerParalyzed(object sender, object data)
        {
            // A null ignore list hides every active behaviour, including the pause and message
            // controls. Clearing m_ItemsToHide afterwards means a later hiding-place Leave shows
            // nothing again.
            HideActiveControls(null);
            m_ItemsToHide.Clear();
        }
        #endregion

        #region Request Responses

        /// <summary>
        /// Crouches the current player on request, and does nothing when no player exists.
        /// </summary>
        private void OnCrouchRequest(object sender, object data)
        {
            var player = Frontend.GameplayDirector.Player;

            if (player == null) { return; }

            player.Crouch(false);
        }

        private void OnHintZoneEnter(object sender, object data)
        {
            // sender must be a HintZone; its type stays current until an exit message arrives.
            var hintZone = sender as HintZone;

            m_HintRequest = hintZone.HintType;
        }

        private void OnHintZoneExit(object sender, object data)
        {
            // Any exit resets the hint to None, whichever zone sent it.
            m_HintRequest = EHintZone.None;
        }
        #endregion

        /// <summary>
        /// For non-keyboard input, shows the gamepad pause view when the controller type is Gamepad
        /// and PauseView otherwise, without checking whether it is already shown. Keyboard and
        /// mouse input uses the standalone pause view.
        /// </summary>
        private void ShowPauseMenu()
        {
            if (!InputUtils.IsKeyboardMouseControl())
            {
                if(Frontend.ControllerType == EControllerType.Gamepad)
                { 
                    Frontend.Show<NintendoPauseView>();
                    return;
                }
                else
                {
                    Frontend.Show<PauseView>();
                    return;
                }
            }

            // Stops the standalone pause view from being shown a second time while it is already
            // displayed.
            if (Frontend.IsDisplayed<StandalonePauseView>()) { return; }

            Frontend.Show<StandalonePauseView>();
        }

        /// <summary>
        /// Handles the gamepad crouch button and decides whether the crouch prompt is visible; it
        /// does nothing while no game runs, or while the player is missing, hidden or paralyzed.
        /// </summary>
        private void UpdateCrouchState()
        {
            if (Frontend.GameplayDirector == null) { return; }
            if (!Frontend.GameplayDirector.IsGameRunning) { return; }

            var player = Frontend.GameplayDirector.Player;

            if (player == null) { return; }
            if (player.IsHidden) { return; }
            if (player.IsParalyzed) { return; }

            // The prompt is wanted when the player is standing, or crouching with room to stand. A
            // crouching player under a low ceiling with CanStand false gives false.
            var isActive = !player.IsCrouching || player.IsCrouching && player.CanStand;

            if (Frontend.ControllerType == EControllerType.Gamepad)
            {
                // Requiring timeScale above zero ignores the button while game time is frozen.
                if (Input.GetButtonDown("Crouch") && Time.timeScale > 0.0f)
                {
                    player.Crouch(false);
                }

                // On gamepad, the prompt additionally needs the player to be inside a Crouch hint
                // zone. This path reaches Show or Hide every frame.
                isActive &= m_HintRequest == EHintZone.Crouch;
            }
            else if (isActive == m_HUDCrouchControl.isActiveAndEnabled) { return; }

            // For keyboard and mouse, the branch above returns early when visibility already
            // matches, so Show and Hide run only when it changes.
            if (isActive)
            {
                m_HUDCrouchControl.Show();
                return;
            }

            m_HUDCrouchControl.Hide();
        }

        /// <summary>
        /// Hides each frontend behaviour that is non-null, active and enabled and not in the
        /// ignored list, and records it for later restoring.
        /// </summary>
        private void HideActiveControls(List<GUIBehaviour> ignored)
        {
            var behaviours = Frontend.Behaviours;
            var count = behaviours.SafeCount();

            for (int i = 0; i < count; ++i)
            {
                var behaviour = behaviours[i];

                if (behaviour == null) { continue; }
                // Only visible behaviours are recorded, so behaviours that were already hidden
                // stay hidden when ShowHiddenControls runs.
                if (!behaviour.isActiveAndEnabled) { continue; }
                if (ignored != null && ignored.Contains(behaviour)) { continue; }

                m_ItemsToHide.Add(behaviour);
                behaviour.Hide();
            }
        }

        /// <summary>
        /// Shows every behaviour recorded by HideActiveControls, then clears the record so the next
        /// hide starts empty.
        /// </summary>
        private void ShowHiddenControls()
        {
            var count = m_ItemsToHide.SafeCount();

            for (int i = 0; i < count; ++i)
            {
                m_ItemsToHide[i].Show();
            }

            m_ItemsToHide.Clear();
        }

        /// <summary>
        /// Points the crouch control at the new player and turns on the basic crosshair. With a
        /// gamepad, the crouch and pause controls stay hidden, and UpdateCrouchState later decides
        /// whether the crouch prompt shows.
        /// </summary>
        private void ShowDefaultHUDControls(Player player)
        {
            m_HUDCrouchControl.Player = player;
            m_HUDCrosshairControl.ShowBasic(true);
            if(Frontend.ControllerType != EControllerType.Gamepad)
            {
                m_HUDCrouchControl.Show();
                m_HUDPauseControl.Show();
            }

        }

        private void UpdateEditorControls()
        {
        }
    }
}
