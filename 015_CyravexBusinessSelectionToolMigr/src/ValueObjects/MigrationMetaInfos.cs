/*
 * Bundles the context for one device migration: source device and graph, target project, type and
 * name, mappings, services, logger and info manager.
 */
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using System.Collections.Generic;

namespace Cyravex.Business.SelectionTool.Migration.ValueObjects
{
    internal class MigrationMetaInfos  {
        internal string TargetDeviceType { get; set; }
        internal string MigratedDeviceName { get; set; }

        internal InfoManager InfoManager { get; set; }
        internal ILogger Logger { get; set; }
        internal Device SourceDevice { get; set; }
        internal ISolutionGraph SourceSolutionGraph { get; set; }
        internal Project DestinationProject { get; set; }
        internal IDictionary<string, MigrationTargetInfo> MigrationMappings { get; set; }
        internal IDeviceFactoryService DeviceFactoryService { get; set; }
        internal IProductService ProductService { get; set; }

        /// <summary>
        /// Each instance starts with its own new SolutionGraph, so this property is non-null before
        /// anything assigns it.
        /// </summary>
        internal ISolutionGraph MigratedSolutionGraph { get; set; } = new SolutionGraph();
    }
}
