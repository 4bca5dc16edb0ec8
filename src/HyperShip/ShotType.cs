namespace HyperShip
{
    /// <summary>
    /// Shot types
    /// </summary>
    public enum ShotType
    {
        /// <summary>
        /// Zero-based, so a default value is Laser1.
        /// </summary>
        Laser1 = 0, 
        Laser2,
        Laser3,
        Laser4,
        PowerShot
    }
}
