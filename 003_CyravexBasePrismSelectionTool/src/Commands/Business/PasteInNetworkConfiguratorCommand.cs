/*
 * Pastes clipboard graphs of devices, articles or projects into the solution graph from the
 * network configurator. CanExecuteInternal requires clipboard data, a business state that waits
 * for input, and clipped roots that include a device and an item the insert strategy accepts.
 * ExecuteInternal remembers the open configurator, inserts the clips at their targets, then
 * renames, timestamps and resets the copies by the kind of the first root. The pasted items are
 * stored so ActionAfterTransactionContextAction can publish them and reopen the remembered
 * configurator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.States;
using Cyravex.Graph;
using Cyravex.Transaction;
using Cyravex.Windows.Clipboard;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class PasteInNetworkConfiguratorCommand : ClipboardCommand
    {
        private const string AccessoryPaste = "SGA.AccessoryPaste";
        private string _currentConfigurator;
        /// <summary>
        /// Set by ExecuteInternal to the pasted items and read after the transaction for the
        /// ItemPastedMessage.
        /// </summary>
        private IEnumerable<IIdentifiable<string>> _insertedIdentifiableList;

        protected override string CommandActionContext
        {
            get
            {
                return "Paste";
            }
        }

        protected override void ActionAfterTransactionContextAction()
        {
            Messenger.Publish(new ItemPastedMessage(this, _insertedIdentifiableList));
            new ShowNetworkConfiguratorCommand().Execute(_currentConfigurator);
        }

        protected override bool CanExecuteInternal(object parameter)
        {
            // is there any content in the clipboard?
            if (!Clipboard.ExistsData)
            {
                return false;
            }

            if (!(StateMachineClientBusiness.GetCurrentState() is BusinessWaitingForInputState))
            {
                return false;
            }

            IEnumerable<ClipboardGraphWrapper> clips = Clipboard.GetData<IEnumerable<ClipboardGraphWrapper>>();
            if (clips == null)
            {
                return false;
            }

            List<ClipboardGraphWrapper> clipboardGraphWrappers = clips.ToList();
            if (!clipboardGraphWrappers.Any())
            {
                return false;
            }

            // Only the first root node of each clipped graph is examined; a clip without roots
            // contributes null, which is not a Device.
            List<INode> roots = clipboardGraphWrappers.Select(g => g.RootNodes.FirstOrDefault()).ToList();

            if (!roots.Any(root => root is Device))
            {
                return false;
            }

            if (!roots.Any(root => InsertStrategy.CanInsert(root)))
            {
                return false;
            }

            if (!roots.Select(n => InsertStrategy.GetTarget(n)).Any())
            {
                return false;
            }

            return true;
        }

        protected override bool CheckExecuteParameter()
        {
            return CanExecute(null);
        }

        /// <summary>
        /// Makes the name unique among the TChild siblings under the child's TParent parent,
        /// leaving out the child itself, with the localized "APP.Copy" text passed to NameHelper.
        /// Each call reads the current graph, so a copy renamed earlier in a loop counts as an
        /// existing name for the next one.
        /// </summary>
        private string CreateUniqueName<TParent, TChild>(TChild child) where TParent : Identifiable where TChild : Identifiable
        {
            var parent = SolutionGraph.GetParent<TParent>(child);

            IEnumerable<string> existingNames = SolutionGraph.GetDirectChildren<TChild>(parent, false).Where(p => p != child).Select(p => p.Name);
            return NameHelper.CreateName(child.Name, TextAppComponent.GetText("APP.Copy"), existingNames);
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            RememberCurrentConfigurator();
            IEnumerable<IGraph> clipGraphs = Clipboard.GetData<IEnumerable<ClipboardGraphWrapper>>().Select(c => c.DeserializeGraph());
            var roots = clipGraphs.Select(g => g.RootNodes.FirstOrDefault()).OfType<Identifiable>().ToList();

            // Distinct keeps one entry per target even when several roots go to the same place.
            List<object> targets = roots.Select(n => InsertStrategy.GetTarget(n)).Distinct().ToList();
            List<object> copies = InsertStrategy.Insert(clipGraphs, targets.ToArray()).ToList();

            if (!copies.Any())
            {
                return new CommandResult {Rollback = true};
            }

            IEnumerable<Identifiable> copiedIdentifiables = Enumerable.Empty<Identifiable>();

            IEnumerable<INode> graphNodes = copies.OfType<IGraph>().Select(g => g.RootNodes.FirstOrDefault());

            Identifiable topMostModifiedParent = null;

            string transactionContextAction = AccessoryPaste;

            // The first root alone picks the branch below, and the OfType filters drop copies of
            // any other kind.
            var firstRoot = roots.FirstOrDefault();

            if (firstRoot is Device)
            {
                // Sorting by name fixes the renaming order: for copies "A" and "B", "A" is renamed
                // first, and its new name is among those "B" must avoid.
                var clonedDevicesOrdered = graphNodes.OfType<Device>().OrderBy(d => d.Name).ToList();
                // This is the first insert target when that is a Project, otherwise the parent
                // project of the first sorted device.
                var clonedProject = targets.FirstOrDefault() as Project ?? SolutionGraph.GetParent<Project>(clonedDevicesOrdered.First());

                if (null != clonedProject)
                {
                    clonedProject.LastWriteTime = DateTime.Now;
                }

                topMostModifiedParent = clonedProject;

                foreach (var newDevice in clonedDevicesOrdered)
                {
                    newDevice.LastWriteTime = DateTime.Now;
                    newDevice.Name = CreateUniqueName<Project, Device>(newDevice);

                    List<Device> connectedDevices;
                    BusinessCommandHelper.ResetAllNetworkProperties(SolutionGraph, newDevice, out connectedDevices);
                }

                copiedIdentifiables = clonedDevicesOrdered;
            }
            else if (firstRoot is Article)
            {
                var clonedArticleList = graphNodes.OfType<Article>().ToList();
                copiedIdentifiables = clonedArticleList;
                var clonedArticle = clonedArticleList.FirstOrDefault();

                // For articles, the device holding the first copy is the parent whose write time
                // is updated and which is reported as the fact.
                topMostModifiedParent = SolutionGraph.GetParent<Device>(clonedArticle);
            }
            else if (firstRoot is Project && !(firstRoot is Solution))
            {
                var clonedProjects = graphNodes.OfType<Project>().ToList();

                foreach (Project clonedProject in clonedProjects)
                {
                    clonedProject.LastWriteTime = DateTime.Now;
                    clonedProject.Name = CreateUniqueName<Project, Project>(clonedProject);
                }

                copiedIdentifiables = clonedProjects;

                topMostModifiedParent = SolutionGraph.GetSolution();
            }
            else
            {
                // An empty action name goes with an empty copy list, which leads to the rollback
                // below.
                transactionContextAction = string.Empty;
            }

            BusinessCommandHelper.UpdateLastWriteTime(SolutionGraph, topMostModifiedParent);

            _insertedIdentifiableList = copiedIdentifiables;

            // No copy of a handled kind, for example with an unknown first root kind, rolls the
            // paste back.
            if (!_insertedIdentifiableList.Any())
            {
                return new CommandResult {Rollback = true};
            }

            // The created and removed messages both refer only to the first pasted item, whatever
            // its kind.
            var firstClonedDevice = _insertedIdentifiableList.First();
            var itemCreatedMessage = new IdentifiableCreatedMessage(this, firstClonedDevice);
            var itemRemovedMessage = new IdentifiableRemovedMessage(this, firstClonedDevice);

            var transactionContext = new TransactionContext(transactionContextAction, itemCreatedMessage, itemRemovedMessage);

            return new CommandResult {TransactionContext = transactionContext, Facts = new[] { topMostModifiedParent }};
        }

        /// <summary>
        /// Returns the first root of the first clip as an Identifiable. Returns null when the
        /// clipboard is empty, holds no clip list, or that root is missing or not Identifiable.
        /// </summary>
        public Identifiable GetObjectToCopy()
        {
            // is there any content in the clipboard?
            if (!Clipboard.ExistsData)
            {
                return null;
            }

            IEnumerable<ClipboardGraphWrapper> clips = Clipboard.GetData<IEnumerable<ClipboardGraphWrapper>>();
            if (clips == null)
            {
                return null;
            }

            List<ClipboardGraphWrapper> clipboardGraphWrappers = clips.ToList();
            if (!clipboardGraphWrappers.Any())
            {
                return null;
            }

            return clipboardGraphWrappers.First().RootNodes.FirstOrDefault() as Identifiable;
        }

        private void RememberCurrentConfigurator()
        {
            var selectedModuleState = StateMachineClientApplication.GetCurrentState() as ModuleInProjectSelectedState;
            // Null unless the application state is ModuleInProjectSelectedState. The value is
            // passed to ShowNetworkConfiguratorCommand after the transaction.
            _currentConfigurator = selectedModuleState?.AppModule;
        }
    }
}
