namespace Sollador.DataSpider.WebStudio.Models.GlobalResource
{
    /// <summary>
    /// Indicates the pooling type of Repository Settings.
    /// </summary>
    public enum PoolType
    {
        /// <summary>
        /// No.
        /// </summary>
        Disabled  = 0,

        /// <summary>
        /// Enabled, and the Max Pool is zero (0).
        /// </summary>
        Unlimited = 1,

        /// <summary>
        /// Enabled, and the Max Pool is not zero.
        /// </summary>
        Limited   = 2
    }
}
