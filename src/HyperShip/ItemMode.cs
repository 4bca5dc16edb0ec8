/*
 * Two item actions: Add with value 1 and Remove with value 2.
 */
namespace HyperShip
{
    public enum ItemMode
    {
        Add = 1,
        Remove
    }

}
