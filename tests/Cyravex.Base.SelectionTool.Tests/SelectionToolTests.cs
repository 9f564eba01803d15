/*
 * Unit tests for the selection tool's base layer, each building its own objects. They cover a
 * state machine driven by messages, change tracking over a solution graph inside transactions, a
 * file-message subscription service, and the grouping of signed process input lines. They also
 * cover the printing and naming helpers and the checks made by message constructors. No test
 * relies on another, so they may run in any order.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using Cyravex.Base.Printing;
using Cyravex.Base.SelectionTool.ChangeTracking;
using Cyravex.Base.SelectionTool.Helper;
using Cyravex.Base.SelectionTool.IO;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.State;
using Cyravex.Transaction;
using Xunit;

namespace Cyravex.Base.SelectionTool.Tests
{
    public class SelectionToolTests
    {
        [Fact]
        public void ApplicationStatesTakeModuleValuesFromMessages()
        {
            // The machine only moves along transitions added here, so every state must be
            // registered before a transition names it.
            var machine = new StateMachine();
            var loaded = new ApplicationLoadedState();
            var dialog = new ModuleInDialogSelectedState();
            var error = new ApplicationClosingOnErrorState();
            foreach (var state in new IState[] { new InitialState(), new FinalState(), loaded, dialog, error })
            {
                machine.AddState(state);
            }
            // A null transition needs no message, so the first Process call without arguments
            // moves the machine from the initial state to the loaded state. The messages below
            // rely on starting there.
            machine.AddTransition(new NullTransition(machine.GetState<InitialState>(), loaded));
            machine.AddTransition(new Transition<DialogModuleSelectedTechMessage>(loaded, dialog));
            machine.AddTransition(new Transition<ApplicationClosingOnErrorTechMessage>(dialog, error));
            machine.Process();

            // The dialog message carries the application module, background module, view and
            // sub-module, and the state copies each one. The view enum arrives as its name,
            // "Project".
            machine.Process(new DialogModuleSelectedTechMessage(this, "Feedback", "Projects", StateProperties.Views.Project, null, "Sub"));
            Assert.Same(dialog, machine.CurrentState);
            Assert.Equal(new[] { "Feedback", "Projects", "Project", "Sub" }, new[] { dialog.AppModule, dialog.BackgroundAppModule, dialog.View, dialog.SubModule });

            // This message only matches the transition out of the dialog state, and the error
            // state keeps the module it names.
            machine.Process(new ApplicationClosingOnErrorTechMessage(this, "Feedback"));
            Assert.Same(error, machine.CurrentState);
            Assert.Equal("Feedback", error.LastApplicationModule);
        }

        [Fact]
        public void ChangeTrackingRecordsAddedAndRemovedDevicesAsPairs()
        {
            var service = new ChangeTrackingService();
            var graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "Project");
            var project = graph.GetProjects(graph.GetSolution()).Single();
            // Registering the graph lets the manager's transaction record changes made to it
            // between Begin and Commit.
            service.Manager.RegisterSubject(graph);
            var transaction = service.Manager.Transaction;

            transaction.Begin("add");
            var device = graph.CreateDevice(project, "D1", "S71500");
            transaction.Commit(new TransactionContext("add", null, null));
            // Each recorded entry is a pair of the changed object and the collection action. Both
            // the pair length and the Add entry for the new device are checked.
            var added = transaction.RecordingStrategy.RecordedObjects.Select(r => r.ToList()).ToList();
            Assert.All(added, r => Assert.Equal(2, r.Count));
            Assert.Contains(added, r => r[0] == device && (NotifyCollectionChangedAction)r[1] == NotifyCollectionChangedAction.Add);

            transaction.Begin("remove");
            // Removing the node inside a second transaction is recorded as a Remove pair for the
            // same device instance.
            graph.RemoveNode(device);
            transaction.Commit(new TransactionContext("remove", null, null));
            Assert.Contains(transaction.RecordingStrategy.RecordedObjects.Select(r => r.ToList()),
                r => r[0] == device && (NotifyCollectionChangedAction)r[1] == NotifyCollectionChangedAction.Remove);
        }

        [Fact]
        public void FileOperationSubscribersGetTheFileMessagesTheyFilterFor()
        {
            var service = new FileOperationSubscriptionService();
            var saved = new List<string>();
            // The second delegate is a filter, so only save messages reach the first one and the
            // new-file message published below is dropped.
            service.Subscribe(m => saved.Add(m.File), m => m is FileSaveTechMessage);

            service.Publish(new FileNewTechMessage(this) { File = "new.sst" });
            service.Publish(new FileSaveTechMessage(this) { File = "a.sst", IsAutoSave = true });

            Assert.Equal(new[] { "a.sst" }, saved);
        }

        [Fact]
        public void ProcessManagerGroupsSignedLinesAndDetectsCompleteData()
        {
            // There are seven lines: one unsigned, one without an underscore, a begin marker and a
            // commit marker for signature a, and data lines. Only four entries are kept.
            var lines = new[] { "SIG=a_JBEGIN", "SIG=a_x", "unsigned", "SIG=b_y", "SIG=a=c_z", "SIG=nounderscore", "SIG=a_JCOMMIT" };
            var reader = new ProcessInputReader(new StringReader(string.Join(Environment.NewLine, lines)));
            var manager = new ProcessManager(reader);
            // Read feeds every line to the manager that was given this reader, so the manager's
            // collection is filled only after this call.
            reader.Read();

            Assert.Equal(4, manager.InputCollection.Count);
            // Signature a has both its begin and commit markers and counts as complete. Signature
            // b has data but no markers, and an unknown signature is never complete.
            Assert.True(manager.IsDataComplete("SIG=a"));
            Assert.False(manager.IsDataComplete("SIG=b"));
            Assert.False(manager.IsDataComplete("SIG=none"));
            // With false, only the data of signature a comes back, without its begin and commit
            // markers.
            Assert.Equal(new[] { "x" }, manager.GetDatasOfSignature("SIG=a", false).Select(kv => kv.Value));

            // Removing a signature drops all of its entries and keeps the others.
            manager.RemoveDatasOfSignature("SIG=a");
            Assert.Equal(new[] { "SIG=b" }, manager.InputCollection.Select(kv => kv.Key));
        }

        [Fact]
        public void PrintingNamesDevicesWithTheirProject()
        {
            var graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "Plant A");
            var device = graph.CreateDevice(graph.GetProjects(graph.GetSolution()).Single(), "Drive1", "S71500");

            // A device inside a project is named with the project in brackets, while a device
            // never added to the graph is named alone.
            Assert.Equal("Drive1 (Plant A)", PrintingHelper.GetIdentifiableText(device, graph));
            Assert.Equal("Loose", PrintingHelper.GetIdentifiableText(new Device("Loose", "S71500"), graph));
        }

        [Fact]
        public void GraphElementNamesSkipTakenNumbers()
        {
            var existing = new[] { new Node { Name = "Net" }, new Node { Name = "Net2" }, new Node { Name = "Project1" } };

            // "Net" and "Net2" are taken, so numbering moves on to "Net3". A free base name such
            // as "Other" comes back unchanged.
            Assert.Equal("Net3", ModelHelper.CreateGraphElementName(existing, "{0}{1}", "Net", false));
            Assert.Equal("Other", ModelHelper.CreateGraphElementName(existing, "{0}{1}", "Other", false));
            // With the last argument true the name is numbered even though a plain "Project" is
            // free, and because "Project1" is taken the result is "Project2".
            Assert.Equal("Project2", ModelHelper.CreateGraphElementName(existing, "{0}{1}", "Project", true));
        }

        [Fact]
        public void MessagesMarkCancelledConversionsAndRejectMissingPrintProviders()
        {
            // A null result dictionary marks the conversion as cancelled, while an empty
            // dictionary does not.
            Assert.True(new ConvertMlfbsResultTechMessage(this, null).IsConverterAbort);
            Assert.False(new ConvertMlfbsResultTechMessage(this, new Dictionary<string, object>()).IsConverterAbort);
            // Building the print dialog result without a print provider throws
            // ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => new PrintDialogResultTechMessage(this, null, PrintDialogResultTechMessage.Modes.Print, null));
        }
    }
}
