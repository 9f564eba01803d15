namespace Cyravex.Collections.Generic
{
    /// <summary>
    /// Shared definitions of the <see cref="ICounter{T}"/> implementations.
    /// </summary>
    public static class Counter
    {
        /// <summary>
        /// How a counter behaves when it is incremented past its upper boundary.
        /// </summary>
        public enum Modes
        {
            /// <summary>
            /// Starts again at the lower boundary and raises the overflow event.
            /// </summary>
            Cycle
        }
    }
}
