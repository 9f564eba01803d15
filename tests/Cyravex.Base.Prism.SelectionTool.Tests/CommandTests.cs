/*
 * Exercises the program's command service and the helpers the commands work through, against the
 * small project that a fresh ProgramServices builds for each test and disposes afterwards. Several
 * tests first send selection messages through the business processor, because CanExecute and
 * Execute fall back on the current selection when given no parameter. They then check the graph,
 * the clipboard or the undo manager. Where a business command would open a transaction, RunStep
 * calls its non-public ExecuteInternal through reflection, and the tests inspect the returned
 * CommandResult's facts and transaction context. Other tests call the helpers beneath a command
 * directly and check names, positions and slot contents.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Cyravex.Base.Prism.SelectionTool.Commands;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Base.Services;
using Cyravex.Base.Text;
using Cyravex.Base.ValueObjects.PatchGroups;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Graph;
using Cyravex.SelectionTool.Platform.File;
using Cyravex.Undo;
using Cyravex.Windows.Clipboard;
using Microsoft.Practices.Unity;
using System.Xml.Linq;
using Xunit;

namespace Cyravex.Base.Prism.SelectionTool.Tests
{
    /// <summary>
    /// The commands as the program runs them, made by the command service on the small project.
    /// A business command that gets past its checks opens its transaction in 017's
    /// SolutionGraphAppComponent, which Mono can't build (see <see cref="ProgramServices"/>): there
    /// the checks, CanExecute and the services the command works through are what runs.
    /// </summary>
    public class CommandTests : IDisposable
    {
        /// <summary>
        /// xUnit constructs the class anew for every test, so each test gets its own services and
        /// project, with the Plc, its Cpu and an EmptySlot that the tests select, copy and change.
        /// </summary>
        private readonly ProgramServices _program = new ProgramServices();

        public void Dispose()
        {
            _program.Dispose();
        }

        [Fact]
        public void TheCommandService_MakesANewCommandEachTime_AndWrapsWhatCanNotBeMade()
        {
            var commands = _program.Commands;
            var changes = 0;
            // Counts raises of ContextChanged. The final assertion expects exactly one, caused by
            // the single copy executed below. Fetching commands and the failed creation must
            // therefore raise none.
            commands.ContextChanged += () => changes++;

            // Two requests for the same type give two distinct objects, so properties set on a
            // fetched command, such as Network or Article later on, belong to that instance only.
            Assert.NotSame(commands.GetCommand<CopyCommand>(), commands.GetCommand<CopyCommand>());
            Assert.IsType<PasteCommand>(commands.GetCommand(typeof(PasteCommand)));
            // BusinessCommand itself cannot be made. The non-generic GetCommand reports this as a
            // TargetInvocationException, the wrapper reflection puts around the
            // CommandServiceException thrown inside.
            Assert.IsType<CommandServiceException>(Assert.Throws<TargetInvocationException>(() => commands.GetCommand(typeof(BusinessCommand))).InnerException);

            // The copy is given the PLC as its parameter, with no selection made, and that
            // execution alone accounts for the one context change counted.
            commands.GetCommand<CopyCommand>().Execute(_program.Plc);
            Assert.Equal(1, changes);
        }

        [Fact]
        public void CopyAndPaste_PutIndependentCopiesOfTheSelectedDeviceIntoItsProject()
        {
            // The copy command reads what to copy from the selection held by the business
            // processor, so this message must come before CanExecute. The later test shows copy
            // refused with no selection.
            _program.Business.Process(new DevicesSelectedMessage(this, _program.Plc));
            var copy = _program.Commands.GetCommand<CopyCommand>();
            Assert.True(copy.CanExecute(null));
            copy.Execute(null);

            // The copy lands on the registered clipboard as a sequence of graph wrappers; one
            // selected device gives exactly one wrapper.
            var copied = _program.Container.Resolve<IClipboard>().GetData<IEnumerable<ClipboardGraphWrapper>>().Single();
            var copiedDevice = (Device)copied.RootNodes.Single();
            Assert.NotSame(_program.Plc, copiedDevice);
            // Renaming the original after copying leaves the copy named PLC_1, so the clipboard
            // holds its own graph rather than a reference to the live device.
            _program.Plc.Name = "PLC_renamed";
            Assert.Equal("PLC_1", copiedDevice.Name);

            // Beneath the paste (its CanExecute asks 034's ClipboardService whether the system
            // clipboard holds text, which needs WPF): the insert strategy puts a new copy of each
            // copied graph into the selected device's project.
            var insertStrategy = _program.Container.Resolve<IInsertStrategy>();
            // For a copied device, the target resolves to the project the original lives in.
            var target = insertStrategy.GetTarget(copiedDevice);
            Assert.Same(_program.Project, target);
            // Each DeserializeGraph call yields a separate graph, so two inserts add two devices.
            // ToList enumerates the result of Insert before the devices are counted.
            insertStrategy.Insert(new[] { copied.DeserializeGraph(), copied.DeserializeGraph() }, target).ToList();
            var devices = _program.Graph.GetDevices(_program.Project).ToList();
            // The renamed original plus two pasted copies that both keep PLC_1: the insert does
            // not rename. Sorting makes the order of GetDevices irrelevant.
            Assert.Equal(new[] { "PLC_1", "PLC_1", "PLC_renamed" }, devices.Select(device => device.Name).OrderBy(name => name));
            // Each of the three devices has one module in its racks and the three modules are
            // distinct, so the pasted copies share no module with each other or with the original.
            Assert.Equal(3, devices.Select(device => _program.Graph.GetModulesPluggedInRacks(device).Single()).Distinct().Count());
        }

        [Fact]
        public void ACopiedModule_IsPastedIntoTheSelectedEmptySlot()
        {
            // Taken before anything moves, so the original CPU's place can be checked after the
            // paste.
            var cpuSlot = _program.Graph.GetSlot(_program.Cpu);
            _program.Business.Process(new DevicesSelectedMessage(this, _program.Plc));
            // Selecting the device and then its CPU slot makes the CPU module the object copied.
            _program.Business.Process(new SlotsSelectedMessage(this, cpuSlot));
            _program.Commands.GetCommand<CopyCommand>().Execute(null);
            var copied = _program.Container.Resolve<IClipboard>().GetData<IEnumerable<ClipboardGraphWrapper>>().Single();

            // Selecting the empty slot after copying makes it the place GetTarget resolves for a
            // copied module.
            _program.Business.Process(new SlotsSelectedMessage(this, _program.EmptySlot));
            var insertStrategy = _program.Container.Resolve<IInsertStrategy>();
            // Exactly one object is inserted for the one graph given.
            Assert.Single(insertStrategy.Insert(new[] { copied.DeserializeGraph() }, insertStrategy.GetTarget(copied.RootNodes.Single())).ToList());
            var pasted = (Article)_program.EmptySlot.Target;
            Assert.Equal(_program.Cpu.Mlfb, pasted.Mlfb);
            // The pasted article has the CPU's order number but is a new object, and the CPU stays
            // in its own slot.
            Assert.NotSame(_program.Cpu, pasted);
            Assert.Same(_program.Cpu, cpuSlot.Target);
        }

        [Fact]
        public void CopyWithoutACopyableObject_IsNotOffered_OrLeavesNoGraphToPaste()
        {
            var copy = _program.Commands.GetCommand<CopyCommand>();
            // No parameter and no selection: copy is not offered.
            Assert.False(copy.CanExecute(null));
            _program.Business.Process(new DevicesSelectedMessage(this, _program.Plc));
            // After the device, a catalogue item is selected. Copy is refused although the device
            // alone was copyable, so the latest selection decides and a catalogue item is not
            // copied.
            _program.Business.Process(new CatalogIdentifiableSelectedMessage(this, new CatalogItem("S7_1500", "S7-1500"), new List<Cyravex.Business.Model.IArticle>()));
            Assert.False(copy.CanExecute(null));

            // A network is not copied: the clipboard is left without a graph.
            var network = SolutionFactory.CreateNetwork("Ethernet");
            SolutionHelper.AddNetwork(_program.Graph, _program.Graph.GetSolution(), network);
            // A parameter is used instead of the selection. A network passes CanExecute, yet
            // Execute leaves an empty sequence on the clipboard.
            Assert.True(copy.CanExecute(network));
            copy.Execute(network);
            Assert.Empty(_program.Container.Resolve<IClipboard>().GetData<IEnumerable<ClipboardGraphWrapper>>());
        }

        [Fact]
        public void CutAndDelete_NeedASelection_AndSpareTheSolutionAndEmptySlots()
        {
            var remove = _program.Commands.GetCommand<RemoveCommand>();
            var cut = _program.Commands.GetCommand<CutCommand>();
            Assert.False(remove.CanExecute(null));
            Assert.False(cut.CanExecute(null));
            // With neither a parameter nor a selection, both commands throw with the same message
            // instead of doing nothing.
            Assert.Equal("SelectionState expected", Assert.Throws<CommandException>(() => remove.Execute(null)).Message);
            Assert.Equal("SelectionState expected", Assert.Throws<CommandException>(() => cut.Execute(null)).Message);

            // Given as parameter, a device may be removed; the solution root and an empty slot may
            // not.
            Assert.True(remove.CanExecute(_program.Plc));
            Assert.False(remove.CanExecute(_program.Graph.GetSolution()));
            Assert.False(remove.CanExecute(_program.EmptySlot));

            // Cut follows the selection in the same way. The solution and an empty slot are
            // refused, while the slot that holds the CPU is accepted.
            _program.Business.Process(new ProjectsSelectedMessage(this, _program.Graph.GetSolution()));
            Assert.False(cut.CanExecute(null));
            _program.Business.Process(new SlotsSelectedMessage(this, _program.EmptySlot));
            Assert.False(cut.CanExecute(null));
            _program.Business.Process(new SlotsSelectedMessage(this, _program.Graph.GetSlot(_program.Cpu)));
            Assert.True(cut.CanExecute(null));
        }

        [Fact]
        public void UndoAndRedo_AreOfferedOnlyWithAStepToTake()
        {
            var undo = _program.Commands.GetCommand<UndoCommand>();
            var redo = _program.Commands.GetCommand<RedoCommand>();
            Assert.False(undo.CanExecute(null));
            Assert.False(redo.CanExecute(null));

            // A step as the solution graph app component records one when a transaction completes.
            var manager = _program.Container.Resolve<IUndoRedoService>().Manager;
            // The text id is the one a device creation would carry; the group records the current
            // graph.
            var step = new RecordedObjectsPatchGroup<IGraph, PatchGroupState>(new GraphPatchFactory()) { State = new PatchGroupState { TextId = "SGA.DeviceCreate" } };
            step.AddFromPatchValue(_program.Graph);
            // Adding the group to the manager is enough for undo to be offered; redo is offered
            // only once a step has been undone.
            manager.AddPatchGroup(step);
            Assert.True(undo.CanExecute(null));
            Assert.False(redo.CanExecute(null));

            // After the undo the step moves to the redo side: undo is off and redo on.
            manager.Undo();
            Assert.False(undo.CanExecute(null));
            Assert.True(redo.CanExecute(null));

            // Clearing the graph takes redo away again, so whether redo is offered depends on the
            // graph as well as on the manager.
            _program.Graph.Clear();
            Assert.False(redo.CanExecute(null));
        }

        [Fact]
        public void ANewProject_IsNamedWithTheProgramText()
        {
            // NewProject and Resolve are static and work on the program's shared services, not on
            // this test's _program.
            ProgramServices.NewProject();
            var graph = ProgramServices.Resolve<ISolutionGraph>();

            // As the create project command and a new file name the first project of the solution.
            Assert.Equal("Project 1", BusinessCommandHelper.CreateProjectName(ProgramServices.Resolve<ITextAppComponent>(), graph, graph.GetSolution()));
        }

        [Fact]
        public void NewProjectsAndDevices_GetNamesUniqueAmongTheirSiblings_OfAtMost80Characters()
        {
            // As the create project command names the project it adds under the solution.
            Assert.True(_program.Commands.GetCommand<CreateProjectCommand>().CanExecute(null));
            // The requested name is already taken by a sibling under the solution, so the helper
            // appends a suffix. The first suffix used is _2.
            Assert.Equal("Line 1_2", BusinessCommandHelper.CreateIdentifiableName(_program.Graph, _program.Graph.GetSolution(), "Line 1", false));

            // As the create device command names the device it adds to the project.
            var english = new CultureInfo("en");
            // With no device of this kind in the project yet, the name is the product's text
            // unchanged.
            Assert.Equal("S7-1500", BusinessCommandHelper.CreateDeviceName(_program.Products, _program.Graph, _program.Project, "S7_1500", english));
            _program.Graph.CreateDevice(_program.Project, "S7-1500", "S7_1500");
            var name = BusinessCommandHelper.CreateDeviceName(_program.Products, _program.Graph, _program.Project, "S7_1500", english);
            // Once one device holds S7-1500, AdjustDeviceName makes the next name unique as
            // S7-1500_2.
            Assert.Equal("S7-1500_2", BusinessCommandHelper.AdjustDeviceName(_program.Graph, _program.Project, name));

            var longName = new string('x', 85);
            var shortened = BusinessCommandHelper.AdjustDeviceName(_program.Graph, _program.Project, longName);
            // 85 characters exceed the limit of 80: the name is cut to 77 characters and three
            // dots are added, 80 in all.
            Assert.Equal(new string('x', 77) + "...", shortened);
            _program.Graph.CreateDevice(_program.Project, shortened, "S7_1500");
            // That 80-character name is now taken, so the next one drops one more character: 76
            // plus three dots, 79 in all, which differs from the existing one.
            Assert.Equal(new string('x', 76) + "...", BusinessCommandHelper.AdjustDeviceName(_program.Graph, _program.Project, longName));
        }

        [Fact]
        public void CommandsMissingWhatTheyWorkOn_StopBeforeAnyTransaction()
        {
            var addArticle = _program.Commands.GetCommand<AddArticleToDeviceCommand>();
            // Nothing to add and no device: CanExecute is false, and Execute returns without
            // throwing.
            Assert.False(addArticle.CanExecute(null));
            addArticle.Execute(null);

            var addInterface = _program.Commands.GetCommand<AddNetworkInterfaceCommand>();
            // Only Article is set. Execute stops before changing anything: the CPU has no
            // interface and the project still has its single device.
            addInterface.Article = _program.Cpu;
            addInterface.Execute(null);
            Assert.Empty(_program.Graph.GetNetworkInterfaces(_program.Cpu));
            Assert.Single(_program.Graph.GetDevices(_program.Project));
        }

        [Fact]
        public void AnAddedNetworkInterface_BringsItsPorts_OnlyOnce_AndOneWithoutPositionTakesTheNext()
        {
            // Beneath the add network interface command.
            var networkInterface = SolutionFactory.CreateNetworkInterface("X1", "Profinet", 3, false);
            // Two ports at positions 1 and 2 for an interface placed at position 3 of its article.
            var ports = new[] { SolutionFactory.CreatePort("P1", networkInterface, "RJ45", 1), SolutionFactory.CreatePort("P2", networkInterface, "RJ45", 2) };
            ArticleHelper.AddNetworkInterfaceAndPorts(_program.Graph, _program.Cpu, networkInterface, ports);
            // Once added to the CPU, the interface leads back to the device the CPU sits in.
            Assert.Same(_program.Plc, _program.Graph.GetDeviceForNetworkInterface(networkInterface));
            Assert.Equal(new[] { "P1", "P2" }, _program.Graph.GetPorts(networkInterface).Select(port => port.Name).OrderBy(name => name));
            // Adding the same interface a second time throws, even with no ports given.
            Assert.Throws<SolutionGraphException>(() => ArticleHelper.AddNetworkInterfaceAndPorts(_program.Graph, _program.Cpu, networkInterface, null));

            var second = SolutionFactory.CreateNetworkInterface("X2", "Profinet", null, false);
            ArticleHelper.AddNetworkInterfaceAndPorts(_program.Graph, _program.Cpu, second, null);
            // An interface given without a position takes the next one: X1 is at 3, so X2 gets 4.
            Assert.Equal(4, second.PositionInArticle);
        }

        [Fact]
        public void ConnectingInterfaces_WantsOneBus_ProfinetCountingAsEthernet()
        {
            var profinet = AddInterface(_program.Cpu, "Profinet");
            var ethernet = AddInterface(_program.Graph.CreateModule(_program.Graph.CreateDevice(_program.Project, "PC_1", "S7_1500"), "CP"), "Ethernet");
            var connect = _program.Commands.GetCommand<ConnectNetworkInterfacesCommand>();
            // With no interfaces given, connecting is not offered.
            Assert.False(connect.CanExecute(null));
            connect.NetworkInterfaces.Add(profinet);
            connect.NetworkInterfaces.Add(ethernet);
            // Profinet and Ethernet count as the same bus, so this pair may be connected without a
            // network being named.
            Assert.True(connect.CanExecute(null));

            var network = SolutionFactory.CreateNetwork("Ethernet");
            SolutionHelper.AddNetwork(_program.Graph, _program.Graph.GetSolution(), network);
            connect.Network = network;
            // A named Ethernet network of the solution keeps the command offered.
            Assert.True(connect.CanExecute(null));

            // Beneath the command: each interface joins the network, which then connects both devices.
            _program.Graph.Connect(profinet, network);
            _program.Graph.Connect(ethernet, network);
            Assert.Equal(new[] { "PC_1", "PLC_1" }, _program.Graph.GetConnectedDevices(network).Select(device => device.Name).OrderBy(name => name));
            // Once both interfaces are on the network, connecting them to it again is no longer
            // offered.
            Assert.False(connect.CanExecute(null));

            connect.Network = SolutionFactory.CreateNetwork("Profibus");
            // A network of another bus makes CanExecute throw rather than return false.
            Assert.Throws<CommandException>(() => connect.CanExecute(null));
            connect.Network = null;
            connect.NetworkInterfaces.Add(SolutionFactory.CreateNetworkInterface("X3", "Profibus", 3, false));
            // With no network set, mixing a Profibus interface in with the others throws in the
            // same way.
            Assert.Throws<CommandException>(() => connect.CanExecute(null));
        }

        [Fact]
        public void ANewNetworkName_SkipsEveryNumberTaken_AlsoPastNine()
        {
            // As the connect command names the network it creates for the interfaces.
            var english = new CultureInfo("en");
            var text = _program.Products.GetText("Ethernet", english);
            // Ten networks take the suffixes _1 to _10. The next name must be _11, so the free
            // number is not found by looking at a single trailing digit.
            for (var number = 1; number <= 10; number++)
            {
                var network = SolutionFactory.CreateNetwork("Ethernet");
                network.Name = text + "_" + number;
                SolutionHelper.AddNetwork(_program.Graph, _program.Graph.GetSolution(), network);
            }

            Assert.Equal(text + "_11", SolutionProductHelper.CreateNetworkName(_program.Graph, _program.Products, "Ethernet", english));
        }

        [Fact]
        public void SaveSaveAsAndOpen_WriteTheProjectAsATiaFile_AndReadItBack()
        {
            // Beneath the file commands, whose context is 024's AppComponent (not built under Mono):
            // save writes a clone of the graph with 035's TIA file serializer to a stream, save as
            // to a file, and open reads the file back.
            var stream = new MemoryStream();
            // The serializer is given a clone, so writing cannot change the live graph. The
            // document's root element is tiaselectiontool.
            new TiaFileSerializer { SolutionGraph = (ISolutionGraph)_program.Graph.Clone() }.Serialize(stream);
            Assert.Equal("tiaselectiontool", XElement.Load(stream).Name);
            var file = Path.GetTempFileName();
            new TiaFileSerializer { SolutionGraph = (ISolutionGraph)_program.Graph.Clone() }.Serialize(file);
            var opened = new TiaFileSerializer();
            // A fresh serializer reads the temporary file back into a new graph, and the file is
            // then removed.
            opened.Deserialize(file);
            File.Delete(file);

            var graph = opened.SolutionGraph;
            var device = graph.GetDevices(graph.GetProjects(graph.GetSolution()).Single()).Single();
            // The single device keeps its Id, and slot "1" of its rack again holds an article with
            // the CPU's order number.
            Assert.Equal(_program.Plc.Id, device.Id);
            var cpuSlot = graph.GetSlots(graph.GetRacks(device, false).Single()).Single(slot => slot.Name == "1");
            Assert.Equal(_program.Cpu.Mlfb, ((Article)cpuSlot.Target).Mlfb);
            // An element that is not a saved document is refused with TiaFileSerializerException.
            Assert.Throws<TiaFileSerializerException>(() => opened.Deserialize(new XElement("graph")));
        }

        [Fact]
        public void DeletingADevice_TakesItsModulesAndItsPlaceInTheNetwork()
        {
            var pc = _program.Graph.CreateDevice(_program.Project, "PC_1", "S7_1500");
            var network = SolutionFactory.CreateNetwork("Ethernet");
            SolutionHelper.AddNetwork(_program.Graph, _program.Graph.GetSolution(), network);
            _program.Graph.Connect(AddInterface(_program.Cpu, "Profinet"), network);
            _program.Graph.Connect(AddInterface(_program.Graph.CreateModule(pc, "CP"), "Ethernet"), network);

            // Beneath the remove command (its transaction needs 017): how it removes a device.
            List<Device> changedDevices;
            // Network properties are reset before removal, and the devices this changes come back
            // in changedDevices.
            BusinessCommandHelper.ResetAllNetworkProperties(_program.Graph, _program.Plc, out changedDevices);
            // Removing the PLC also takes its CPU, and the network then connects only the PC.
            _program.Graph.Remove(_program.Plc);
            Assert.Same(pc, _program.Graph.GetDevices(_program.Project).Single());
            Assert.False(_program.Graph.ExistsIdentifiable(_program.Cpu));
            Assert.Same(pc, _program.Graph.GetConnectedDevices(network).Single());
        }

        [Fact]
        public void DevicesDeletedTogether_AreAllReportedToTheRules()
        {
            var pc = _program.Graph.CreateDevice(_program.Project, "PC_1", "S7_1500");
            _program.Business.Process(new DevicesSelectedMessage(this, new[] { _program.Plc, pc }));
            // The facts given to the rules must hold every removed device, not only the first one
            // selected.
            var facts = RunStep(_program.Commands.GetCommand<RemoveCommand>()).Facts;
            Assert.Contains(_program.Plc, facts);
            Assert.Contains(pc, facts);

            var first = _program.Graph.CreateDevice(_program.Project, "PC_2", "S7_1500");
            var second = _program.Graph.CreateDevice(_program.Project, "PC_3", "S7_1500");
            // The network view's remove takes its devices as the parameter instead of from the
            // selection.
            facts = RunStep(_program.Commands.GetCommand<RemoveFromNetworkConfiguratorCommand>(), new[] { first, second }).Facts;
            Assert.Contains(first, facts);
            Assert.Contains(second, facts);
        }

        [Fact]
        public void DevicesRemovedOrCutTogetherInTheNetworkView_AreAllBroughtBackByUndo()
        {
            var pc = _program.Graph.CreateDevice(_program.Project, "PC_1", "S7_1500");
            // The action lists both removed devices, and the inverse recreates both in the same
            // order, so one undo brings back the pair.
            var removal = RunStep(_program.Commands.GetCommand<RemoveFromNetworkConfiguratorCommand>(), new[] { _program.Plc, pc }).TransactionContext;
            Assert.Equal(new[] { _program.Plc, pc }, ((DevicesRemovedMessage)removal.Action).Devices);
            Assert.Equal(new[] { _program.Plc, pc }, ((DevicesCreatedMessage)removal.InverseAction).Devices);

            var first = _program.Graph.CreateDevice(_program.Project, "PC_2", "S7_1500");
            var second = _program.Graph.CreateDevice(_program.Project, "PC_3", "S7_1500");
            var cut = RunStep(_program.Commands.GetCommand<CutFromNetworkConfiguratorCommand>(), new[] { first, second }).TransactionContext;
            // Cut in the network view has the same inverse, creating both devices again.
            Assert.Equal(new[] { first, second }, ((DevicesCreatedMessage)cut.InverseAction).Devices);
        }

        [Fact]
        public void CopiesMultipliedPastTheFreeSlots_GoOntoTheDevice_WithTheGivenProperties()
        {
            // As the catalogue's multiply placement does: the first copy into the selected slot, the
            // second (no free slot left) onto the device.
            var properties = new Dictionary<string, object> { { "Comment", "Tank 1" } };
            // A multiplier of 2 with one free slot: the first copy fills EmptySlot, and the second
            // has no slot and sits on the device. Both carry the given properties.
            var copies = BusinessCommandHelper.CreateArticlesToSlot(_program.EmptySlot, _program.Products, _program.Graph, "6ES7521-1BH00-0AB0", properties, null, 2).ToList();
            Assert.Equal(2, copies.Count);
            Assert.Same(copies[0], _program.EmptySlot.Target);
            Assert.Null(_program.Graph.GetSlot(copies[1]));
            Assert.All(copies, copy => Assert.Equal("Tank 1", copy.Properties["Comment"]));
        }

        [Fact]
        public void ArticlesCreatedOnADevice_AreUndoneAsRemoved()
        {
            // The program's product service, which the command creates the articles with.
            Assert.NotNull(_program.Products);
            var create = _program.Commands.GetCommand<CreateArticlesToDeviceCommand>();
            create.Device = _program.Plc;
            create.Articles.Add(new ArticleMetaInfo { Mlfb = "6ES7521-1BH00-0AB0", Multiplier = 2, Properties = new Dictionary<string, object>(), Accessories = new string[0] });

            var transaction = RunStep(create).TransactionContext;
            // One article entry with multiplier 2 gives two created articles, and the inverse
            // removes the same two.
            Assert.Equal(2, ((ArticleCreatedMessage)transaction.Action).Identifiables.Count());
            Assert.Equal(2, Assert.IsType<ArticleRemovedMessage>(transaction.InverseAction).Identifiables.Count());
        }

        [Fact]
        public void MovingRightFromAnEmptyFirstSlot_IsRefused()
        {
            var device = _program.Graph.CreateDevice(_program.Project, "PLC_2", "S7_1500");
            var rack = _program.Graph.CreateRack(device, "6ES7590-1AB60-0AA0");
            var first = SolutionFactory.CreateSlot("0", 0);
            var second = SolutionFactory.CreateSlot("1", 1);
            // A new rack with slot 0 left empty and slot 1 holding a CPU.
            _program.Graph.AddSlot(rack, first, second);
            var cpu = _program.Graph.CreateModule(second, "6ES7511-1AK02-0AB0");

            var move = _program.Commands.GetCommand<MoveModulesRightCommand>();
            move.Slot = first;
            // Moving right from the empty first slot changes nothing: the CPU stays in slot 1.
            move.Execute(null);
            Assert.Same(cpu, second.Target);
        }

        /// <summary>
        /// The step a business command runs in its transaction, which is not opened here (017).
        /// </summary>
        private static CommandResult RunStep(BusinessCommand command, object parameter = null)
        {
            // The cast expects ExecuteInternal to return a CommandResult, and any exception from
            // it arrives wrapped in TargetInvocationException.
            return (CommandResult)typeof(BusinessCommand).GetMethod("ExecuteInternal", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(command, new[] { parameter });
        }

        private NetworkInterface AddInterface(Article module, string networkType)
        {
            // Each call adds a new interface named X1 at position 1, without ports, to the given
            // module.
            var networkInterface = SolutionFactory.CreateNetworkInterface("X1", networkType, 1, false);
            ArticleHelper.AddNetworkInterfaceAndPorts(_program.Graph, module, networkInterface, null);
            return networkInterface;
        }
    }
}
