/*
 * Checks the pistol in the House scene: taking it, shooting on Hard difficulty, ammo, dropping it
 * and the state after a death. Aim turns the player's view toward a point with look commands, Take
 * aims at a named item and presses Interact, and WithThePistol reaches play and takes the pistol,
 * either directly in House or through the start screen on Hard.
 */
using System.Globalization;
using Game.Gameplay;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class WeaponTests
    {
        static Player Player { get { return Object.FindObjectOfType<Player>(); } }
        static HDK_FireWeapon Gun { get { return Player.GetComponentInChildren<HDK_FireWeapon>(true); } }
        static Enemy Zombie { get { return GameObject.Find("Zombie").GetComponent<Enemy>(); } }

        /// <summary>Turns the view toward a point with the look pad (15 degrees a unit).</summary>
        static string Aim(Session s, Vector3 point)
        {
            Transform camera = Player.Camera.transform;
            Vector3 to = point - camera.position;
            // Yaw is the signed angle between the body's forward and the flattened direction to
            // the point. The look pad turns 15 degrees a unit, so a point 30 degrees to the right
            // becomes look 2 0.
            float yaw = Vector3.SignedAngle(Player.transform.forward, new Vector3(to.x, 0, to.z), Vector3.up);
            // Pitch is the change from the camera's current x angle to the point's elevation. The
            // elevation is negated because a positive x angle looks down, and DeltaAngle keeps the
            // result within -180 to 180.
            float pitch = Mathf.DeltaAngle(camera.eulerAngles.x, -(float)System.Math.Asin(to.normalized.y) * Mathf.Rad2Deg);
            // Invariant culture keeps a dot as the decimal point in the command text.
            return s.Run(string.Format(CultureInfo.InvariantCulture, "look {0} 0\nlook 0 {1}\nwait 0.2", yaw / 15, -pitch / 15));
        }

        static string Take(Session s, string item)
        {
            Aim(s, GameObject.Find(item).transform.position);
            return s.Run("press Interact\nwait 0.2");
        }

        static Session WithThePistol(bool hard = false)
        {
            var s = new Session(hard ? "StartScreen" : "House");
            // On the start screen, entry 2 of the difficulty list is Hard, as the shooting test
            // checks.
            s.Run(hard ? "wait 0.5\ntap ButtonNormal\nset DropdownDifficulty 2\ntap ButtonPlay\nwait 5" : "wait 4.3");
            Take(s, "Pistol");
            return s;
        }

        [Fact]
        public void TakingTheWeaponDrawsItAndShowsTheAttackControl()
        {
            var s = new Session("House");
            s.Run("wait 4.3");
            Assert.Contains("[audio] Pistol: one-shot PistolTake", Take(s, "Pistol"));
            Assert.Null(GameObject.Find("Pistol"));
            Assert.Same(Gun.gameObject, Player.WeaponManager.currentGun);
            Assert.Same(Gun, Player.WeaponManager.CurrentFireWeapon);
            Assert.True(Gun.gameObject.activeInHierarchy);
            Assert.Contains("ButtonAttack: button", s.Run("show"));
        }

        [Fact]
        public void AHitKnocksTheEnemyDownUntilItReturnsFarthestAwayAMissLeavesItAndNoAmmoNoShot()
        {
            var s = WithThePistol(true);
            Assert.Equal(EDifficulty.Hard, Object.FindObjectOfType<GameplayDirector>().Difficulty.Type);
            Aim(s, new Vector3(-3, 1.6f, 0));
            Zombie.TeleportTo(new Vector3(-3, 0, -2.5f));
            Assert.Contains("[audio] Gun: play Shot", s.Run("tap ButtonAttack"));
            // One hit spends a round, leaves one, and drops the enemy's health to zero.
            Assert.Equal(1, Gun.ammo);
            Assert.Equal(0f, Zombie.Health);
            Assert.Contains("TextMessage: \"The enemy is down for 20 seconds\"", s.Run("wait 0.1\nshow"));

            s.Run("wait 19.5");
            // Half a second before the 20 seconds are up the enemy has already been moved to (4,
            // 0, 4.5), and at the end its health is back to 100.
            Assert.Equal(new Vector3(4, 0, 4.5f), Zombie.transform.position);
            s.Run("wait 0.5");
            Assert.Equal(100f, Zombie.Health);

            Aim(s, new Vector3(-6, 1.6f, -5));
            Assert.Contains("[audio] Gun: play Shot", s.Run("press WeaponShoot"));
            Assert.Equal(0, Gun.ammo);
            Assert.Equal(100f, Zombie.Health);
            // A miss spends the last round and leaves health at 100. With no ammo, neither shoot
            // input fires.
            Assert.DoesNotContain("Shot", s.Run("press WeaponShoot\ntap ButtonAttack"));
        }

        [Fact]
        public void AmmoAddsItsRoundsAndLeavesTheHandFree()
        {
            var s = new Session("House");
            s.Run("wait 4.3");
            Assert.Contains("[audio] Ammo: one-shot AmmoTake", Take(s, "Ammo"));
            Assert.Null(GameObject.Find("Ammo"));
            Assert.Null(Player.HoldingItem);
            Assert.DoesNotContain("ButtonDrop", s.Run("show"));
            Take(s, "Pistol");
            // Taking the ammo first leaves nothing in the hand, and the pistol taken after it
            // holds 5 rounds.
            Assert.Equal(5, Gun.ammo);
        }

        [Fact]
        public void DroppingPutsTheWeaponDownAndItFallsFromTheCameraToTheFloor()
        {
            var s = WithThePistol();
            Vector3 camera = Player.Camera.transform.position;
            s.Run("tap ButtonDrop");
            var pistol = GameObject.Find("Pistol");
            Assert.Null(Player.WeaponManager.currentGun);
            Assert.False(Gun.gameObject.activeInHierarchy);
            Assert.DoesNotContain("ButtonAttack", s.Run("show"));
            // A dropped pistol starts above 1 unit and within half a unit of the camera, then
            // lands at 0.05 with its drop sound.
            Assert.True(pistol.transform.position.y > 1f && Vector3.Distance(camera, pistol.transform.position) < 0.5f);
            Assert.Contains("[audio] Pistol: one-shot PistolDrop", s.Run("wait 1"));
            Assert.Equal(0.05f, pistol.transform.position.y, 2);
        }

        [Fact]
        public void AfterADeathTheWeaponIsPutDownBeforeTheNextRound()
        {
            var s = WithThePistol();
            Player.TakeDamage(Player.Health);
            string round = s.Run("wait 4.5\nshow");
            // 4.5 seconds after the death the next round has started, with the pistol back in the
            // scene and not in the hand.
            Assert.Contains("Attempt 2", round);
            Assert.Null(Player.WeaponManager.currentGun);
            Assert.DoesNotContain("ButtonAttack", round);
            Assert.NotNull(GameObject.Find("Pistol"));
        }
    }
}
