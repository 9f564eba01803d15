/*
 * Empty subclass, distinguished from its base only by its type.
 */
namespace Cyravex.Base.SelectionTool.States
{

    public class ModuleInProjectSelectedState : ApplicationModuleSelectedState
    {
    }
}
