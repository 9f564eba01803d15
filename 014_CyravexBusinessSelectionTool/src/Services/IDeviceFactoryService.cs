/*
 * Hands out device builders: an IDeviceFactory for a device type id and graph, and an
 * IDeviceModifier for an existing device.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Graph;

// ReSharper disable once CheckNamespace

namespace Cyravex.Business.SelectionTool.Services
{
    public interface IDeviceFactoryService
    {
        IDeviceFactory GetFactory(string deviceTypeId, ISolutionGraph solutionGraph);

        IDeviceModifier GetDeviceModifier(ISolutionGraph solutionGraph, Device device);
    }
}
