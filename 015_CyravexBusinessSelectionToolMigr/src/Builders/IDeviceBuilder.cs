/*
 * Contract for builders that produce a migrated device's solution graph.
 */
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Migration.Builders
{
    internal interface IDeviceBuilder
    {
        ISolutionGraph GetTargetDeviceGraph();
    }
}
