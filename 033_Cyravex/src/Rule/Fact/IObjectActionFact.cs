using System.Collections.Generic;

namespace Cyravex.Rule.Fact
{
    /// <summary>
    /// Represents an <see cref="IFact"/> which describes the state of an object.
    /// </summary>
    public interface IObjectActionFact<TObject> : IObjectFact<TObject>, IFact
    {
        /// <summary>
        /// Gets the properties of an action.
        /// </summary>
        /// <returns></returns>
        Dictionary<string, object> Properties { get; }
    }
}
