using System;
using System.Collections.Generic;

namespace Cyravex.Collections.Generic
{
    /// <summary>
    /// Interface for collections that contain only scalar types and
    /// can therefore verify most of the input correctness.
    /// </summary>
    public interface IScalarTypeCollection<T> : ICollection<T>
    {
		/// <summary>
		/// With several handlers attached, invoking the event yields only the last handler's
		/// result.
		/// </summary>
		event Func<T, bool> CheckScalarType;
    }
}
