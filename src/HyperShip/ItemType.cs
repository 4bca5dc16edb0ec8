/*
 * Ten item kinds numbered from one in declaration order, so FunSloth is 10.
 */
namespace HyperShip
{
    /// <summary>
    /// Item types
    /// </summary>
    public enum ItemType
{
    YellowCoin = 1, 
    RedCoin,
    PowerShot,
    SlowDown,
    DestroyAll,
    Shield,
    MaxSpeed,
    GreenCoin,
    Invinsible,
    FunSloth
    }
}
