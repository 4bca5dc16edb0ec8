namespace HyperShip
{
    /// <summary>
    /// Shot Status
    /// </summary>
    public enum ShotStatus
    {        
        /// <summary>
        /// Explicit values; zero is no valid status.
        /// </summary>
        Active = 1,
        InActive = 2
    }
}
