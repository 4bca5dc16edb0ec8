/*
 * Two block actions: Add with value 1 and Remove with value 2.
 */
namespace HyperShip
{
    public enum BlockMode
    {
        Add = 1, 
        Remove = 2
    }
}
