/*
 * Puts cloned subgraphs of the selected devices on the clipboard. CanExecute and Execute both
 * first reduce the parameter to its Device items. In Execute each item is then mapped by its type
 * to a subgraph of the solution graph, which is cloned, repaired and wrapped for the clipboard;
 * items without a subgraph are skipped. The command service is told about the context change after
 * the clipboard is set. The clipboard, command service and insert strategy are resolved on first
 * use and cached.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Graph;
using Cyravex.Windows;
using Cyravex.Windows.Clipboard;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    /// <summary>
    /// Command for copying or cutting a slot, network, subnetwork to the clipboard
    /// </summary>
    public class CopyFromNetworkConfiguratorCommand : BaseCommand
    {
        private IClipboard _clipboard;
        ICommandService _commandService;
        private IEnumerable<Device> _devices;
        private IInsertStrategy _insertStrategy;

        private IClipboard Clipboard
        {
            get { return _clipboard ?? (_clipboard = ServiceLocator.GetInstance<IClipboard>()); }
        }

        private ICommandService CommandService
        {
            get
            {
                return _commandService ?? (_commandService = ServiceLocator.GetInstance<ICommandService>());
            }
        }

        private IInsertStrategy InsertStrategy
        {
            get
            {
                return _insertStrategy ?? (_insertStrategy = ServiceLocator.GetInstance<IInsertStrategy>());
            }
        }

        /// <inheritdoc><cref>BaseCommand.CanExecute</cref></inheritdoc>
        public override bool CanExecute(object parameter)
        {
            // CanExecute also stores the devices, and it returns true only when at least one
            // Device is present.
            SetDevices(parameter);
            return _devices != null && _devices.Any();
        }

        private static IGraph CloneGraph(IGraph graph)
        {
            // The clone must be an ISolutionGraph, otherwise the cast throws.
            var clonedGraph = (ISolutionGraph)graph.Clone();

            // The clone is repaired before it is wrapped, so the clipboard receives the repaired
            // graph.
            CloneGraphHelper.RepairGraphAfterClone(clonedGraph);

            return clonedGraph;
        }

        /// <inheritdoc><cref>BaseCommand.Execute</cref></inheritdoc>
        public override void Execute(object parameter)
        {
            SetDevices(parameter);
            var clipboardData = GetClipboardData(_devices);
            Clipboard.SetData(clipboardData);

            CommandService.RaiseContextChanged();
        }

        IEnumerable<ClipboardGraphWrapper> GetClipboardData(IEnumerable<IIdentifiable<string>> selectedObjects)
        {
            var data = new List<ClipboardGraphWrapper>();

            // Each selected object adds at most one wrapper to the list.
            foreach (var obj in selectedObjects)
            {
                var subGraph = GetSubGraph(obj);

                if (subGraph != null)
                {
                    var clonedGraph = CloneGraph(subGraph);
                    data.Add(new ClipboardGraphWrapper(clonedGraph));
                }
            }

            return data;
        }

        IGraph GetSubGraph(IIdentifiable<string> selectedObject)
        {
            if (selectedObject is Slot)
            {
                var slot = selectedObject as Slot;

                // A slot is copied through the article it targets, and nothing is copied when
                // there is no such article or the insert strategy rejects it.
                var article = slot.Target as Article;

                if (article == null || !InsertStrategy.CanInsert(article))
                    return null;

                var factory = new SolutionGraphFactory();
                return factory.CreateSubGraphFromOutgoingEdges(SolutionGraph, article);
            }
            else if (selectedObject is Network)
            {
                // Networks yield no subgraph and so are never copied.
                return null;
            }
            else if (selectedObject is Identifiable)
            {
                //get all subelements of the selected object that are contained in the insert handling and copy them
                //this allows to copy a complete maintenance certificate (including measures, ...) or a group (all modules ...)
                if (InsertStrategy.CanInsert(selectedObject) || selectedObject is Solution)
                    return SolutionGraph.CreateSubGraphFromOutgoingEdges(selectedObject as Identifiable);
            }

            return null;
        }

        private void SetDevices(object parameter)
        {
            // A null parameter keeps the devices from the previous call, while a parameter that is
            // not an enumerable of objects leaves an empty list.
            if (parameter == null)
                return;

            _devices = new List<Device>();
            var parameters = parameter as IEnumerable<object>;
            if (parameters == null)
                return;

            // OfType is evaluated lazily, so the device sequence reflects the parameter collection
            // each time it is enumerated.
            _devices = parameters.OfType<Device>();
        }
    }
}
