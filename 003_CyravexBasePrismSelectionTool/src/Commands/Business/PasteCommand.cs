/*
 * Pastes clipboard content into the solution graph as a command that can be rolled back.
 * CanExecuteInternal checks the current business state against the clipboard, which holds either
 * serialized graph wrappers or a '#'-separated string of "id;type" pairs. ExecuteInternal
 * deserializes the graphs and lets InsertStrategy insert them at targets derived from each root
 * node. It then renames, timestamps or wires the inserted nodes according to the type of the first
 * copied node. The nodes it keeps are stored in _insertedIdentifiableList so that
 * ActionAfterTransactionContextAction can publish them later in an ItemPastedMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Collections;
using Cyravex.Graph;
using Cyravex.Messaging;
using Cyravex.State;
using Cyravex.Windows.Clipboard;
using Cyravex.Transaction;
using Cyravex.Business.SelectionTool.States;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class PasteCommand : ClipboardCommand
    {
        #region Fields

        /// <summary>
        /// Transaction context action used for the handled node types; ExecuteInternal replaces it
        /// with an empty string for any other type.
        /// </summary>
        private const string AccessoryPaste = "SGA.AccessoryPaste";

        /// <summary>
        /// Written by ExecuteInternal just before its final emptiness check and read by
        /// ActionAfterTransactionContextAction; it stays null until an execution gets that far.
        /// </summary>
        private IEnumerable<IIdentifiable<string>> _insertedIdentifiableList;

        #endregion

        #region Properties

        protected override string CommandActionContext
        {
            get { return "Paste"; }
        }

        #endregion

        #region Protected Functions

        protected override void ActionAfterTransactionContextAction()
        {
            // Publishes whatever list the most recent ExecuteInternal stored, so this must run
            // after that call.
            Messenger.Publish(new ItemPastedMessage(this, _insertedIdentifiableList));
        }

        /// <summary>
        /// Returns true only when the clipboard has data, the state is SelectionState or
        /// BusinessWaitingForInputState, and the clipboard content suits that state; any exception
        /// while reading the clipboard is logged and gives false.
        /// </summary>
        protected override bool CanExecuteInternal(object parameter)
        {
            //check if there are any objects to paste
            if (!Clipboard.ExistsData)
            {
                return false;
            }

            var currentState = StateMachineClientBusiness.GetCurrentState();
            var selectionState = currentState as SelectionState;
            // In BusinessWaitingForInputState only Project or Solution graphs, or Folder and
            // Solution ids, are accepted.
            var projectWaitingSelected = currentState is BusinessWaitingForInputState;
            
            //check if the state allows pasting at all
            if (selectionState == null && !projectWaitingSelected)
            {
                return false;
            }

            try
            {
                //clipboard contains cut/copied objects
                var copiedObjects = Clipboard.GetData<IEnumerable<ClipboardGraphWrapper>>();

                if (copiedObjects != null)
                {
                    // Materialized once so the emptiness test and the later First and Select calls
                    // read the same items.
                    var copiedObjectsList = copiedObjects.ToList();
                    if (!copiedObjectsList.Any())
                    {
                        return false;
                    }

                    //can only paste one class at any moment
                    var node = copiedObjectsList.First().RootNodes.FirstOrDefault();
                    
                    //solutioncommand
                    if (projectWaitingSelected && !(node is Project))
                    {
                        return false;
                    }

                    // A Solution root is accepted only in the waiting state and never reaches the
                    // InsertStrategy checks.
                    if (node is Solution)
                    {
                        return projectWaitingSelected;
                    }

                    //check if the type of data can be inserted at all
                    if (!InsertStrategy.CanInsert(node))
                    {
                        return false;
                    }

                    //check if the target where the data should be inserted is allowed
                    if (!copiedObjectsList.Select(g => g.RootNodes.FirstOrDefault()).OfType<Identifiable>().Select(n => InsertStrategy.GetTarget(n)).Any(t => t != null))
                    {
                        return false;
                    }


                    return true;
                }
                //clipboard contains a string with identifiable ids
                var ids = Clipboard.GetData<string>();
                if (!string.IsNullOrEmpty(ids))
                {
                    var objectsToCopy = new List<KeyValuePair<string, string>>();
                    ids.Split(new[] { '#' }).ForEach(id =>
                    {
                        var idAndType = id.Split(new[] { ';' });
                        if (idAndType.Length != 2 || string.IsNullOrEmpty(idAndType[0]) || string.IsNullOrEmpty(idAndType[1]))
                        {
                            return;
                        }
                        objectsToCopy.Add(new KeyValuePair<string, string>(idAndType[0], idAndType[1]));
                    });

                    if (projectWaitingSelected)
                    {
                        if (objectsToCopy.Any(objectToCopy => (objectToCopy.Value != "Folder" && objectToCopy.Value != "Solution")))
                        {
                            return false;
                        }
                    }
                    else if (!(currentState is ProjectsSelectedState) || objectsToCopy.Any(objectToCopy => (objectToCopy.Value != "Project" && objectToCopy.Value != "Device")))
                    {
                        return false;
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Info(ex, this);
            }
            return false;
        }

        /// <summary>
        /// Execution needs graph wrappers, so an id string that passes CanExecute is still rejected
        /// here.
        /// </summary>
        protected override bool CheckExecuteParameter()
        {
            return CanExecute(null) && Clipboard.GetData<IEnumerable<ClipboardGraphWrapper>>() != null;
        }

        /// <summary>
        /// Finds the child's TParent parent and collects the names of its other TChild children.
        /// The child is excluded so that its own name does not count as a clash. NameHelper then
        /// builds the name from the localized "APP.Copy" text.
        /// </summary>
        private string CreateUniqueName<TParent, TChild>(TChild child)
            where TParent : Identifiable
            where TChild : Identifiable
        {
            var parentToCheck = SolutionGraph.GetParent<TParent>(child);
            var siblings =
                SolutionGraph.GetDirectChildren<TChild>(parentToCheck)
                    .Where(p => p != child)
                    .Select(p => p.Name);
            var copy = TextAppComponent.GetText("APP.Copy");
            return NameHelper.CreateName(child.Name, copy, siblings);
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            //clipboard contains cut/copied objects
            IEnumerable<IGraph> copiedObjects = Clipboard.GetData<IEnumerable<ClipboardGraphWrapper>>().Select(c => c.DeserializeGraph());

            var copiedNodes = new List<Identifiable>(copiedObjects.Select(g => g.RootNodes.FirstOrDefault()).OfType<Identifiable>().ToList());

            //get targets
            var targets = copiedNodes.Select(n => InsertStrategy.GetTarget(n)).Distinct().ToList();

            List<object> insertedGraphs = InsertStrategy.Insert(copiedObjects, targets.ToArray()).ToList();
           
            if (!insertedGraphs.Any())
            {
                // Nothing was inserted, so the transaction is rolled back.
                return new CommandResult { Rollback = true };
            }

            IEnumerable<Identifiable> savedDeviceList = Enumerable.Empty<Identifiable>();

            //sort them nicely
            var rootNodes = insertedGraphs.OfType<IGraph>().Select(g => g.RootNodes.FirstOrDefault());

            Identifiable parentToChangeLastWriteTime = null;
            String transactionContextAction = AccessoryPaste;
            // The branch is chosen by the first copied node, but the lists inside each branch come
            // from the inserted root nodes.
            var node = copiedNodes.FirstOrDefault();

            //when mixed devices and projects
            //create network connection between them
            if (rootNodes.OfType<Project>().Any() && rootNodes.OfType<Device>().Any())
            {
                var projects = rootNodes.OfType<Project>().ToList();
                var devices = rootNodes.OfType<Device>().ToList();
                parentToChangeLastWriteTime = SolutionGraph.GetSolution();
                if (projects.Count == devices.Count)
                {
                    for (int x = 0; x < devices.Count; x++)
                    {       
                        var device = devices[x];
                        device.LastWriteTime = DateTime.Now;
                        // The name is made unique among the Device children of the device's parent
                        // Project.
                        device.Name = CreateUniqueName<Project, Device>(device);

                        List<Device> devicesToRewire;
                        // The devices returned in devicesToRewire are not used here.
                        BusinessCommandHelper.ResetAllNetworkProperties(SolutionGraph, device, out devicesToRewire);

                        var project = projects[x];
                        project.LastWriteTime = DateTime.Now;
                        project.Name = CreateUniqueName<Project, Project>(project);

                        SolutionGraph.Add(new Connection{ ConnectionType = "Sizer" }, device, project);
                    }

                    var list = new List<Identifiable>();
                    list.AddRange(devices);
                    list.AddRange(projects);
                    savedDeviceList = list;
                }            
            }
            //pasted devices
            //set their lastwrite time
            //assign them to another project
            else if (node is Device)
            {
                // Sorting by name fixes the order in which copies get their unique names, and it
                // makes the first entry the one used for the messages below.
                var devices = rootNodes.OfType<Device>().OrderBy(d => d.Name).ToList();
                // Falls back to the first device's parent Project when the first target is not a
                // Project.
                var parentProject = targets.FirstOrDefault() as Project ?? SolutionGraph.GetParent<Project>(devices.First());
                if (null != parentProject)
                {
                    parentProject.LastWriteTime = DateTime.Now;
                }

                parentToChangeLastWriteTime = parentProject;
                foreach (var device in devices)
                {
                    device.LastWriteTime = DateTime.Now;
                    device.Name = CreateUniqueName<Project, Device>(device);
                    
                    List<Device> devicesToRewire;
                    BusinessCommandHelper.ResetAllNetworkProperties(SolutionGraph, device, out devicesToRewire);
                }
                savedDeviceList = devices;
            }

            else if (node is Article)
            {
                var articles = rootNodes.OfType<Article>().ToList();
                savedDeviceList = articles;
                var firstArticle = articles.FirstOrDefault();
                // Articles are neither renamed nor timestamped; only the parent Device of the
                // first article gets its write time updated.
                parentToChangeLastWriteTime = SolutionGraph.GetParent<Device>(firstArticle);
            }
            //pasted projects
            //set their lastwrite time
            else if (node is Project && !(node is Solution))
            {
                var projects = rootNodes.OfType<Project>().ToList();
                foreach (var project in projects)
                {
                    project.LastWriteTime = DateTime.Now;
                    // Siblings here are the other Project children of the project's Project-typed
                    // parent.
                    project.Name = CreateUniqueName<Project, Project>(project);
                }
                savedDeviceList = projects;
                parentToChangeLastWriteTime = SolutionGraph.GetSolution(); 
            }
            else
            {
                // No node list is built on this path, so the emptiness check below rolls it back.
                transactionContextAction = string.Empty;
            }

            // Runs before the emptiness check, with a parent that may be null.
            BusinessCommandHelper.UpdateLastWriteTime(SolutionGraph, parentToChangeLastWriteTime);

            _insertedIdentifiableList = savedDeviceList;

            // An empty savedDeviceList, for example with unequal project and device counts or an
            // unhandled node type, rolls the paste back.
            if (!_insertedIdentifiableList.Any())
            {
                return new CommandResult { Rollback = true };
            }

            var identifiableCreatedMessage = new IdentifiableCreatedMessage(this, _insertedIdentifiableList.First());
            var identifiableRemovedMessage = new IdentifiableRemovedMessage(this, _insertedIdentifiableList.First());
            // Both messages carry only the first inserted node.
            var transactionContext = new TransactionContext(transactionContextAction, identifiableCreatedMessage, identifiableRemovedMessage);

            return new CommandResult
            {
                TransactionContext = transactionContext,
                Facts = new[] { parentToChangeLastWriteTime }
            };
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Returns the first root node of the first clipboard wrapper, or null when the clipboard
        /// is empty, holds no wrappers or cannot be read.
        /// </summary>
        public Identifiable GetObjectToCopy()
        {
            try
            {
                if (!Clipboard.ExistsData)
                {
                    return null;
                }
                var copiedObjects = Clipboard.GetData<IEnumerable<ClipboardGraphWrapper>>();
                if (copiedObjects == null)
                {
                    return null;
                }
                var copiedObjectsList = copiedObjects.ToList();
                if (!copiedObjectsList.Any())
                {
                    return null;
                }
                return copiedObjectsList.First().RootNodes.FirstOrDefault() as Identifiable;
            }
            catch (Exception ex)
            {
                Logger.Info(ex, this);
                return null;
            }
        }

        /// <summary>
        /// Returns the clipboard id string, or an empty string when there is none or reading fails.
        /// </summary>
        public string GetStringToCopy()
        {
            try
            {
                if (!Clipboard.ExistsData)
                {
                    return string.Empty;
                }
                
                var copiedObjects = Clipboard.GetData<string>();

                if (string.IsNullOrEmpty(copiedObjects))
                {
                    return string.Empty;
                }
                return copiedObjects;
            }
            catch (Exception ex)
            {
                Logger.Info(ex, this);
                return string.Empty;
            }
        }

        #endregion
    }
}
