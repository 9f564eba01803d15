using System.Collections.Generic;
using System;

namespace Cyravex.Collections.Generic
{
    /// <summary>
    /// Represents a counter that iterates from one value to the other.
    /// </summary>
    /// <typeparam name="T">Value type.</typeparam>
    public interface ICounter<T> where T : struct
    {
        /// <summary>
        /// Event that is invoked when the counter's <see cref="ICounter{T}.To"/> boundary
        /// is exceeded.
        /// </summary>
        event Action OverFlow;

        void Inc();
        void Reset();

        /// <summary>
        /// Current moves from From toward To as Inc is called. Going past To raises OverFlow.
        /// </summary>
        T Current { get; }
        T From { get; }
        T To { get; }
        Counter.Modes Mode { get; set; }
        IEnumerable<T> Sequence { get; }
    }
}
