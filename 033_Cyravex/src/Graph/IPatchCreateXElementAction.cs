/*
 * Action contract that runs against a patch with a location, value and target and returns a patch
 * value.
 */
namespace Cyravex.Graph
{
    using Cyravex.Undo;

    public interface IPatchCreateXElementAction<TPatchValue, in TLocation, in TActionValue, in TTarget>
    {
        TPatchValue Execute(AbstractPatch<TPatchValue> patch, TLocation location, TActionValue value, TTarget target);
    }
}
