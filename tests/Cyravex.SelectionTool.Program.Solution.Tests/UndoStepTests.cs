/*
 * Records one transaction of solution graph changes through ChangeTrackingService, turns the
 * recorded objects into a patch group, and checks that undo reverts every change and redo restores
 * it. The order matters: the graph is registered as a subject before it changes, the transaction
 * commits before RecordedObjects is read, and the group is added to the undo manager before Undo
 * runs. A last check shows that the patch factory rejects a record that is not a graph change.
 */
using System.Collections.Specialized;
using System.Linq;
using Cyravex.Base.SelectionTool.ChangeTracking;
using Cyravex.Base.Services;
using Cyravex.Base.ValueObjects.PatchGroups;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Transaction;
using Cyravex.Undo;
using Xunit;

namespace Cyravex.SelectionTool.Program.Solution.Tests
{
    /// <summary>
    /// The undo step a change of the solution leaves, built as SolutionGraphAppComponent builds it
    /// when a transaction completes.
    /// </summary>
    public class UndoStepTests
    {
        [Fact]
        public void PluggingADevice_LeavesOneUndoStepThatTakesItOutAndRedoPlugsItBack()
        {
            // RaiseAggregatesObjectChanged is switched on here, so the graph reports the changes
            // to the tracking it is registered with.
            ISolutionGraph graph = new SolutionGraph { RaiseAggregatesObjectChanged = true };
            var tracking = new ChangeTrackingService();
            tracking.Manager.RegisterSubject(graph);
            // The solution and project exist before the transaction begins, so undo leaves them in
            // place.
            var project = graph.CreateProject(graph.CreateSolution("S"), "P");

            var transaction = tracking.Manager.Transaction;
            // Creating the device, renaming it and setting a project property happen in one
            // transaction, so a single undo step reverts all three.
            transaction.Begin("SGA.DeviceCreate");
            var device = graph.CreateDevice(project, "PLC", "S7-1500");
            device.Name = "PLC_1";
            project.Properties.SetKeyValue("Editor", "me");
            transaction.Commit(new TransactionContext("SGA.DeviceCreate"));

            // The group is filled from the graph first and then from the transaction's recorded
            // objects.
            var group = new RecordedObjectsPatchGroup<IGraph, PatchGroupState>(new GraphPatchFactory());
            group.AddFromPatchValue(graph);
            group.AddFromRecordedObjects(transaction.RecordingStrategy.RecordedObjects);
            var manager = new UndoRedoService().Manager;
            manager.AddPatchGroup(group);
            tracking.Manager.StopNotify = true;

            // Undo removes the device, restores the name it was created with, and drops the
            // property.
            manager.Undo();
            Assert.Empty(graph.GetDevices(project));
            Assert.Equal("PLC", device.Name);
            Assert.False(project.Properties.ContainsKey("Editor"));

            // Redo plugs back the very same device instance, with the rename and the property.
            manager.Redo();
            Assert.Same(device, graph.GetDevices(project).Single());
            Assert.Equal("PLC_1", device.Name);
            Assert.Equal("me", project.Properties.GetKeyValue("Editor"));

            // A record that is neither a graph element nor a change of one makes no patch.
            Assert.Throws<GraphException>(() => new GraphPatchFactory().CreatePatch(group.Patches.First(), (object)null, PatchFactoryAction.Add, new object[] { "x", NotifyCollectionChangedAction.Add }));
        }
    }
}
