/*
 * Factory signature: given a string id, it returns a cacheable object.
 */
namespace Game
{
	public delegate ICacheableObject CreateItemDelegate(string id);
}
