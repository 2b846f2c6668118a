/*
 * Collectable that stands for a weapon. Taking it hides the pickup and gives the player
 * m_WeaponTarget as the drawn gun. Dropping it turns kinematic off, moves the pickup to the camera
 * position, shows it again and puts the gun away before the base drop runs.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public class WeaponInteractiveObject : CollectableInteractiveObject
    {
        [SerializeField]
        private GameObject m_WeaponTarget;

        protected override void OnTake(Player player)
        {
            gameObject.SetActive(false);

            player.WeaponManager.SetWeapon(m_WeaponTarget);
            player.WeaponManager.DrawGun();
        }

        protected override void OnDrop(Player player)
        {
            SetIsKinematic(false);

            transform.position = player.Camera.transform.position;
            gameObject.SetActive(true);

            player.WeaponManager.gun_Putdown(false, true);
            base.OnDrop(player);
        }
    }
}
