/*
 * Ammo pickup that enemies cannot take. Taking it hides the object and adds ammo to the player's
 * weapons.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public class AmmoInteractiveObject : CollectableInteractiveObject, IStorableItem
    {
        [Space]
        [Header("Ammo Interactive Object")]
        [SerializeField] private int m_RefillAmmount = 1;
        /// <summary>
        /// Does not call the base OnTake, so the ammo is hidden instead of being parented to the
        /// player's item holder.
        /// </summary>
        protected override void OnTake(Player player)
        {
            gameObject.SetActive(false);
            // Settings below one are raised to one, so a zero or negative setting still gives one
            // unit.
            int ammoRefill = Mathf.Max(1, m_RefillAmmount);
            player.WeaponManager.AddAmmos(ammoRefill, true);
        }
        protected override bool OnCanInteract(Agent agent)
        {
            return !(agent is Enemy);
        }
    }
}
