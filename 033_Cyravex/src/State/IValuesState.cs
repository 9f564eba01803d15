/*
 * A resettable state holding an untyped list of values.
 */
using System.Collections;

namespace Cyravex.State
{
    public partial interface IValuesState : IState, IResetable
    {
        IList Values { get; }
    }
}
