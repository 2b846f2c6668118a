namespace Game.Gameplay
{
    /// <summary>
    /// Marks a player item that goes to the inventory when taken instead of being held, so it
    /// never becomes the held item and has no drop prompt.
    /// </summary>
    public interface IStorableItem
    {
    }
}
