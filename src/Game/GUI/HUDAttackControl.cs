/*
 * HUD button that makes the player attack, either on a click or when the WeaponShoot input is
 * pressed. Arming any weapon shows the button and disarming hides it, whatever weapon is passed.
 * With a gamepad, the button hint follows the same visibility.
 */
using UnityEngine;

namespace Game.GUI
{
    public class HUDAttackControl : HUDButtonControl
    {
        #region  public methods

        public void ArmWeapon(HDK_FireWeapon weapon)
        {
            Show();
        }

        public void DisarmWeapon(HDK_FireWeapon weapon)
        {
            Hide();
        }
        #endregion

        # region unity methods

        protected override void OnButtonClicked()
        {
            base.OnButtonClicked();

            WeaponAttack();
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            // Check pc input
            if (IsInputButtonDown("WeaponShoot"))
            {
                WeaponAttack();
            }
        }

        # endregion

        #region protected methods
        protected override void OnShow()
        {
            base.OnShow();

            if (ControllerType == EControllerType.Gamepad)
            {
                ShowHint(true);
            }
        }

        protected override void OnHide()
        {
            base.OnHide();

            if (ControllerType == EControllerType.Gamepad)
            {
                HideHint();
            }
        }
        #endregion

        # region Private methods

        private void WeaponAttack()
        {
            // Needs Frontend.GameplayDirector and its Player to be set, since neither is checked
            // for null.
            Frontend.GameplayDirector.Player.Attack();
        }

        #endregion
    }
}
