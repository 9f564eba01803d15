namespace Cyravex.Collections.Generic
{
    using System.Collections.Generic;

    /// <summary>
    /// A list of scalar values, so it can be stored as a graph element property.
    /// </summary>
    public interface IScalarTypeList<T> : IList<T>, IScalarTypeCollection<T>
    {
    }
}
