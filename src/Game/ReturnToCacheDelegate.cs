/*
 * Callback type that hands a cacheable item back to its cache.
 */
namespace Game
{
	public delegate void ReturnToCacheDelegate(ICacheableObject item);
}
