/*
 * Twenty awardment kinds, numbered 0 to 19 in declaration order. Awardments adds them in a
 * different order, and the save file follows that list order, not these values.
 */
namespace HyperShip
{
    /// <summary>
    /// The different awards
    /// </summary>   
    public enum AwardmentType
    {
        ReachMaxSpeed = 0, 
        DestroyGiantAsteroid,
        CompleteAllWaves,
        Collect1000Coins,
        Collect2000Coins,
        Score150k,
        CompleteWavesTwice,
        TenGreenCoins,
        DestorySpaceMines,
        FiveXMultiplier,
        Reach1200Speed,
        CompleteAllHardCoreWaves,
        Reach1500Speed,
        Collect200CoinDown,
        ItTakesTwo,
        FunSloth,
        NoFiring,
        ThreeBombs,
        CompleteAllCoinDownWaves,
        SpaceBees
    }
}
