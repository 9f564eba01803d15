using System;
using System.IO.Compression;

namespace Cyravex.Rule
{
    /// <summary>
    /// A sender with an action of an rule, e.g. insert a fact regarding to its action.
    /// </summary>
    public interface IFactSenderWithAction : IFactSender
    {
        /// <summary>
        /// Gets the action to perform on sent fact.
        /// </summary>
        FactSenderAction Action { get; }
    }
}
