/*
 * Message identifiers for the message bus, grouped into nested static classes by subject. Each
 * identifier joins its group's private root to a dotted suffix: Player.ItemTaken, for example, is
 * "player.item.taken". Because the strings themselves are the identifiers, changing a root or a
 * suffix changes every identifier built from it.
 */
namespace Game
{
	/// <summary>
	/// Provides the just formatted message bus identifiers.
	/// </summary>
	public static class MessageID
	{
		public static class Player
		{
			#region Root

			/// <summary>
			/// C# runs static initializers in textual order, so Root must stay above the fields
			/// that use it. Placed below them, it would still be null and Spawned would become just
			/// ".spawned".
			/// </summary>
			private static readonly string Root      = "player";

			#endregion

			#region Messages

			public static readonly string Spawned    = Root + ".spawned";
			public static readonly string Respawned  = Root + ".respawned";
			public static readonly string Paralyzed  = Root + ".paralyzed";
			public static readonly string Died       = Root + ".died";
			public static readonly string Despawned  = Root + ".despawned";
			public static readonly string ItemTaken  = Root + ".item.taken";
			public static readonly string ItemDropped = Root + ".item.dropped";
			public static readonly string Crouch = Root + ".crouch";

			#endregion
		}

		/// <summary>
		/// Requests raised from the HUD, such as "hud.pausemenu.request" and
		/// "hud.dropitem.request".
		/// </summary>
		public  static class HUD
		{
			#region Root

			private static readonly string Root = "hud";

			#endregion

			#region Messages

			public static readonly string PauseMenuRequest = Root + ".pausemenu.request";
			public static readonly string DropItemRequest = Root + ".dropitem.request";

			#endregion
		}

		public static class Weapon
		{
			#region Root

			private static readonly string Root = "weapon";

			#endregion

			#region Messages

			/// <summary>
			/// Weapon state changes "weapon.armed" and "weapon.disarmed".
			/// </summary>
			public static readonly string Armed = Root + ".armed";
			public static readonly string Disarmed = Root + ".disarmed";

			#endregion
		}

		public static class Enemy
		{
			#region Root

			private static readonly string Root = "enemy";

			#endregion

			#region Messages

			public static readonly string Spawned = Root + ".spawned";
			public static readonly string Attack = Root + ".attack";
			public static readonly string KnockedDown = Root + ".koncked.down";
			public static readonly string Reanimated = Root + ".reanimated";

			#endregion
		}

		public static class Game
		{
			#region Root

			private static readonly string Root = "game";

			#endregion

			#region Messages

			/// <summary>
			/// Outcome and message identifiers "game.finished", "game.failed" and "game.message";
			/// this class shares its name with the enclosing namespace.
			/// </summary>
			public static readonly string Finished = Root + ".finished";
			public static readonly string Failed = Root + ".failed";
			public static readonly string Message = Root + ".message";

			#endregion
		}

		public static class HidingPlace
		{
			#region Root

			private static readonly string Root = "hidingPlace";

			#endregion

			#region Messages

			public static readonly string AreaEnter = Root + ".area.enter";
			public static readonly string AreaLeave = Root + ".area.leave";
			/// <summary>
			/// The area pair and the plain pair share the root: "hidingPlace.area.enter" versus
			/// "hidingPlace.enter".
			/// </summary>
			public static readonly string Enter = Root + ".enter";
			public static readonly string Leave = Root + ".leave";

			#endregion
		}

		public static class InteractiveObject
		{
			#region Root

			private static readonly string Root = "interactiveObject";

			#endregion

			#region Messages

			public static readonly string Enter               = Root + ".enter";
			public static readonly string Leave               = Root + ".leave";
			public static readonly string Activated           = Root + ".activated";
			/// <summary>
			/// Pickup zone messages add a further level, as in
			/// "interactiveObject.pickup.zone.enter".
			/// </summary>
			public static readonly string PickupZoneEnter     = Root + ".pickup.zone.enter";
			public static readonly string PickupZoneLeave     = Root + ".pickup.zone.leave";

			#endregion
		}

		public static class Noise
		{
			#region Root

			private static readonly string Root = "noise";

			#endregion

			#region Messages

			/// <summary>
			/// The only noise message, "noise.appeared".
			/// </summary>
			public static readonly string Appeared = Root + ".appeared";

			#endregion
		}

		public static class Trap
		{
			#region Root

			private static readonly string Root = "trap";

			#endregion

			#region Messages

			/// <summary>
			/// The only trap message, "trap.triggered".
			/// </summary>
			public static readonly string Triggered = Root + ".triggered";

			#endregion
		}

		public static class Trigger
		{
			#region Root

			private static readonly string Root = "trigger";

			#endregion

			#region Messages

			/// <summary>
			/// Generic trigger pair "trigger.enter" and "trigger.exit".
			/// </summary>
			public static readonly string Enter = Root + ".enter";
			public static readonly string Exit = Root + ".exit";

			#endregion
		}

		public static class Options
		{
			#region Root

			private static readonly string Root = "options";

			#endregion

			#region Messages

			/// <summary>
			/// The only option message, "options.look.sensitivity.changed".
			/// </summary>
			public static readonly string LookSensitivityChanged = Root + ".look.sensitivity.changed";

			#endregion
		}

		public static class Hint
		{
			#region Root

			private static readonly string Root = "hint";

			#endregion

			#region Messages

			public static readonly string ZoneEnter = Root + ".zone.enter";
			/// <summary>
			/// Hint.ZoneExit and Tutorial.ZoneExit differ only by root: "hint.zone.exit" and
			/// "tutorial.zone.exit".
			/// </summary>
			public static readonly string ZoneExit = Root + ".zone.exit";

			#endregion
		}

		public static class Tutorial
		{
			#region Root

			private static readonly string Root = "tutorial";

			#endregion

			#region Messages

			public static readonly string ZoneExit = Root + ".zone.exit";
			public static readonly string TriggerEnter = Root + ".triger.enter";

			#endregion
		}
	}
}
