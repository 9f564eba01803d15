/*
 * Declares an updater that turns a sequence of software device meta infos into a sequence of graph
 * elements.
 */
using System.Collections.Generic;
using Cyravex.Graph;

namespace Cyravex.Business.SelectionTool.Specific.DeviceCreation
{
    public interface ISoftwareForHardwareUpdater
    {
        IEnumerable<GraphElement> Update(IEnumerable<SoftwareDeviceMetaInfos> metaInfos);
    }
}
