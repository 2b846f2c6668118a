// The House's weapon (README, "Weapons"): a pistol pickup whose weapon target, the gun with its
// shot sound, waits inactive under the player's weapon manager, and an ammo pickup.
using Game.Gameplay;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    public static partial class Scenes
    {
        static partial void HouseWeapons(HouseParts h)
        {
            GameObject gun = Obj("Gun", h.Player.GetComponentInChildren<HDK_WeaponsManager>(), new Vector3(0.2f, -0.2f, 0.4f));
            gun.SetActive(false);
            Add<HDK_FireWeapon>(gun, "ammo", 2, "m_ShotSound", Audio(gun, Clip("Shot", 0.3f)));
            Transform hall = h.Rooms["Hall"];
            var size = new Vector3(0.3f, 0.1f, 0.2f);
            var pistol = Usable<WeaponInteractiveObject>("Pistol", hall, -4.2f, 0.05f, -3.8f, size, null, "m_WeaponTarget", gun);
            var ammo = Usable<AmmoInteractiveObject>("Ammo", hall, -1.8f, 0.05f, -3.8f, size, null, "m_RefillAmmount", 3);
            foreach (var (item, text) in new[] { ((InteractiveObject)pistol, 300), (ammo, 301) })
            {
                Add<Rigidbody>(item.gameObject);
                Set(item, "m_ItemID", item.name.ToLower(), "m_ItemNameTextID", text, "m_TakeSound", Clip(item.name + "Take"), "m_DropSound", Clip(item.name + "Drop"));
            }
        }
    }
}
