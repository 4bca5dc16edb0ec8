namespace HyperShip
{
    /// <summary>
    /// The perfered colors of the fade in and fade out overlay  
    /// The overlay is cleared when the timer reaches zero  
    /// </summary>
    public enum ColorOverlayType
    {
        /// <summary>
        /// Values are explicit from zero.
        /// </summary>
        Red = 0,
        Blue = 1,
        Green = 2
    }
}
