using Game;
using UnityEngine;

/// <summary>
/// The player's weapon slot. SetWeapon chooses the weapon object, DrawGun shows it and arms its
/// HDK_FireWeapon (Weapon.Armed), gun_Putdown hides it again (Weapon.Disarmed). Ammo picked up
/// with no gun drawn is kept and loaded into the next gun drawn.
/// </summary>
public class HDK_WeaponsManager : MonoBehaviour
{
    private GameObject m_Weapon;
    private int m_ReserveAmmo;

    public GameObject currentGun { get; private set; }

    public HDK_FireWeapon CurrentFireWeapon { get; private set; }

    public void SetWeapon(GameObject weaponTarget)
    {
        m_Weapon = weaponTarget;
    }

    public void DrawGun()
    {
        if (m_Weapon == null || m_Weapon == currentGun)
        {
            return;
        }

        gun_Putdown(false, false);

        currentGun = m_Weapon;
        currentGun.SetActive(true);
        CurrentFireWeapon = currentGun.GetComponentInChildren<HDK_FireWeapon>(true);
        if (CurrentFireWeapon == null)
        {
            return;
        }

        CurrentFireWeapon.ammo += m_ReserveAmmo;
        m_ReserveAmmo = 0;
        Messages.Send(MessageID.Weapon.Armed, CurrentFireWeapon);
    }

    /// <summary>
    /// Hides the drawn gun. removeWeapon also empties the slot (the weapon was dropped); drawNext
    /// then draws the weapon in the slot, if it is a different one.
    /// </summary>
    public void gun_Putdown(bool drawNext, bool removeWeapon)
    {
        if (currentGun != null)
        {
            currentGun.SetActive(false);
            if (CurrentFireWeapon != null)
            {
                Messages.Send(MessageID.Weapon.Disarmed, CurrentFireWeapon);
            }

            if (removeWeapon && m_Weapon == currentGun)
            {
                m_Weapon = null;
            }
            currentGun = null;
            CurrentFireWeapon = null;
        }

        if (drawNext)
        {
            DrawGun();
        }
    }

    /// <summary>
    /// Adds to the drawn gun when toCurrentWeapon is set and a gun is drawn; otherwise to the
    /// reserve for the next gun.
    /// </summary>
    public void AddAmmos(int amount, bool toCurrentWeapon)
    {
        if (toCurrentWeapon && CurrentFireWeapon != null)
        {
            CurrentFireWeapon.ammo += amount;
            return;
        }

        m_ReserveAmmo += amount;
    }
}
