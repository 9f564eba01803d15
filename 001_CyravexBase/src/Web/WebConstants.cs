namespace Cyravex.Base.Web
{
    /// <summary>
    /// Constants of the web connection.
    /// </summary>
    public static class WebConstants
    {
        /// <summary>
        /// The server environments the connection code selects (see WebConnectionConstants).
        /// </summary>
        public enum Environments
        {
            Live,
            Stage,
            Freeze,
            Cyravex,
            CyravexLocalhost
        }
    }
}
