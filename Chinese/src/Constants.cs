namespace Chinese
{
    /// <summary>
    /// Fixed values shared by several views.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Short pause, in milliseconds, before acting on quick successive inputs.
        /// </summary>
        public const int DelayFast = 250;
    }
}
