/*
 * Cache entry with a string ID and a settable callback that returns it to its cache.
 */
namespace Game
{
	public interface ICacheableObject
	{
		#region Properties

		string ID { get; }
		ReturnToCacheDelegate ReturnToCache { set; }

		#endregion
	}
}
