/*
 * Opens an existing-device selector dialog through the application state machine, then takes the
 * selector's result message and puts the chosen modules and accessories either into an existing
 * device or into a newly built device with a rack and slots. ExecuteInternal subscribes to the
 * result message before processing the dialog message. The handler unsubscribes and stores a
 * CommandResult in _commandResult, which ExecuteInternal reads once Process returns. New devices
 * are assembled in a temporary graph and merged into SolutionGraph as a subgraph under Project,
 * while existing devices are edited in place. After the transaction context action, the touched
 * device is published as selected.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Base.SelectionTool.Helper;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    /// <summary>
    /// Adds the selected modules and accessories to an existing device or to a newly created one.
    /// </summary>
    internal class CreateArticlesInExistingDeviceCommand : BusinessCommand
    {
        /// <summary>
        /// Transaction context name shared by both creation paths: the new-device subgraph and the
        /// existing-device modules.
        /// </summary>
        private const string ModuleCreate = "SGA.ModuleCreate";

        /// <summary>
        /// Device created or extended by this command; set in AddSubGraphToTarget or
        /// CreatePluggedModulesInExistingDevice and read in ActionAfterTransactionContextAction.
        /// </summary>
        private Device _changedDevice;
        private IList<ArticleWithAccessories> _modules;
        /// <summary>
        /// Written only by the selector result handler; while it stays null, ExecuteInternal
        /// returns a rollback result.
        /// </summary>
        private CommandResult _commandResult;

        protected override string CommandActionContext
        {
            get { return "Create plugged Modules"; }
        }

        /// <summary>
        /// Filters the devices offered in the selector, picks rack and slot types for a new device,
        /// and switches on name-ordered slots for S7_1200.
        /// </summary>
        public string DeviceTypeId { get; set; }

        /// <summary>
        /// Created lazily so callers can add items before execution; an item counts as a module
        /// when its article type is "M", otherwise as a memory card or other accessory.
        /// </summary>
        public IList<ArticleWithAccessories> Modules
        {
            get { return _modules ?? (_modules = new List<ArticleWithAccessories>()); }
        }

        public Project Project { get; set; }

        /// <summary>
        /// Publishes the device touched by this command as the selected device once the transaction
        /// context action has run.
        /// </summary>
        protected override void ActionAfterTransactionContextAction()
        {
            var message = new DevicesSelectedMessage(this, _changedDevice);
            StateMachineClientBusiness.Process(message);
        }

        protected override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Accepts the four module-selected states; any other state, including one that the as-cast
        /// turns into null, raises CommandException.
        /// </summary>
        protected override bool CheckExecuteParameter()
        {
            var state = StateMachineClientApplication.GetCurrentState() as ApplicationModuleSelectedState;
            if (state is ModuleInPortalSelectedState || state is ModuleInPortalWizardSelectedState)
            {
                return true;
            }

            if (state is ModuleInProjectSelectedState || state is ModuleInDialogSelectedState)
            {
                return true;
            }

            throw new CommandException("Unhandled applicationState.");
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            // The subscription must come before Process below, because the selector's answer
            // arrives as this message; the handler removes the subscription itself on its first
            // call.
            Messenger.Subscribe<SelectExistingDeviceResultTechMessage>(OnSelectExistingDeviceResultTechMessage);

            var state = StateMachineClientApplication.GetCurrentState() as ApplicationModuleSelectedState;

            // Portal and portal-wizard states map to "Portal", the project state maps to
            // "Project", and a dialog state passes on its own View.
            string view;
            if (state is ModuleInPortalSelectedState || state is ModuleInPortalWizardSelectedState)
            {
                view = "Portal";
            }
            else if (state is ModuleInProjectSelectedState)
            {
                view = "Project";
            }
            else if (state is ModuleInDialogSelectedState)
            {
                view = ((ModuleInDialogSelectedState)state).View;
            }
            else
            {
                throw new CommandException("Unhandled applicationState.");
            }

            var dialogState = state as ModuleInDialogSelectedState;
            // A dialog state supplies its BackgroundAppModule; all other states supply their own
            // AppModule.
            string appModule = dialogState != null ? dialogState.BackgroundAppModule : state.AppModule;

            // The selector gets a new Project("") and, as additional information, the device type
            // and the matching devices of this command's Project.
            var message = new DialogModuleSelectedTechMessage(this, "ExistingDeviceSelector", appModule, view, new Project(""), null)
            {
                AdditionalInformation = GetExitingDeviceSelectorAdditionalInformation()
            };
            StateMachineClientApplication.Process(message);

            // _commandResult is non-null only if the handler produced a result before this point;
            // otherwise the command reports a rollback.
            var result = _commandResult;
            if (result == null)
            {
                result = new CommandResult { Rollback = true };
            }

            return result;
        }

        private void OnSelectExistingDeviceResultTechMessage(SelectExistingDeviceResultTechMessage message)
        {
            Messenger.Unsubscribe<SelectExistingDeviceResultTechMessage>(OnSelectExistingDeviceResultTechMessage);

            // When both are null the selector produced nothing, so _commandResult stays unset and
            // ExecuteInternal rolls back.
            if (message.Device == null && message.DeviceName == null)
            {
                return;
            }

            // A device takes precedence over a name: with a device, the modules go into it; with
            // only a name, a new device is built and CreateDeviceName handles an empty name.
            _commandResult = message.Device == null
                ? CreatePluggedModuleInNewDevice(message.DeviceName)
                : CreatePluggedModulesInExistingDevice(message.Device);
        }

        private object[] GetExitingDeviceSelectorAdditionalInformation()
        {
            var devices = ProjectHelper.GetDevices(SolutionGraph, Project, false);
            // The array order is fixed: device type id first, then this project's devices of that
            // type. The Where sequence is lazy and is evaluated whenever the receiver enumerates
            // it.
            return new object[] { DeviceTypeId, devices.Where(device => device.DeviceTypeId == DeviceTypeId) };
        }

        /// <summary>
        /// Used only for the temporary graph of a new device; each accessory is created from its
        /// MLFB, marked for ordering and attached to the module one at a time.
        /// </summary>
        private static void AddAccessoriesToArticle(IEnumerable<string> accessoryMlfbs, ISolutionGraph solutionGraph, Article module)
        {
            foreach (var accessory in accessoryMlfbs.Select(SolutionFactory.CreateAccessory))
            {
                accessory.IsOrder = true;
                ArticleHelper.AddAccessory(solutionGraph, module, new[] { accessory });
            }
        }

        /// <summary>
        /// Only the first CPU receives the card. Memory cards already on that CPU are joined with
        /// the given device-level cards, and all of them are removed before the new card is added,
        /// so the new card replaces them.
        /// </summary>
        private void AddRicToCpu(IEnumerable<Module> cpus, IEnumerable<Accessory> deviceRicOrMmcCardAccessories, Accessory accessory)
        {
            var cpu = cpus.FirstOrDefault();
            var existingCards = ModuleHelper.GetAccessories(SolutionGraph, cpu)
                .Where(acc => ProductService.IsMemberOfArticleGroup(acc.Mlfb, "MemoryCard"))
                .Concat(deviceRicOrMmcCardAccessories)
                .ToList();

            // With no existing cards the card is simply added; both branches end in the same
            // AddAccessory call.
            if (!existingCards.Any())
            {
                ArticleHelper.AddAccessory(SolutionGraph, cpu, new[] { accessory });
                return;
            }

            SolutionGraphHelper.Remove(SolutionGraph, existingCards);
            ArticleHelper.AddAccessory(SolutionGraph, cpu, new[] { accessory });
        }

        /// <summary>
        /// Follows the same replacement rule as AddRicToCpu, but puts the card directly on the
        /// device, which is the path used when the device has no CPU.
        /// </summary>
        private void AddRicToDevice(Device device, IEnumerable<Accessory> deviceRicOrMmcCardAccessories, Article accessory)
        {
            var existingCards = deviceRicOrMmcCardAccessories.ToList();

            if (!existingCards.Any())
            {
                DeviceHelper.AddArticle(SolutionGraph, device, new[] { accessory });
                return;
            }

            SolutionGraphHelper.Remove(SolutionGraph, existingCards);
            DeviceHelper.AddArticle(SolutionGraph, device, new[] { accessory });
        }

        /// <summary>
        /// Takes the first Device among the subgraph's root nodes (First throws if there is none),
        /// links it to Project, and merges the whole subgraph into SolutionGraph.
        /// </summary>
        private CommandResult AddSubGraphToTarget(ISolutionGraph subGraph)
        {
            var device = subGraph.RootNodes.OfType<Device>().First();
            var association = new IdentifiableAssociation
            {
                Source = Project,
                Target = device
            };
            SolutionGraph.AddSubGraph(subGraph, association);
            BusinessCommandHelper.UpdateLastWriteTime(SolutionGraph, Project);

            var devices = new[] { device };
            _changedDevice = device;

            var createdMessage = new DevicesCreatedMessage(this, devices);
            var removedMessage = new DevicesRemovedMessage(this, devices);
            // The created and removed messages both carry the single new device and are handed to
            // the transaction context under ModuleCreate.
            var transactionContext = new TransactionContext(ModuleCreate, createdMessage, removedMessage);

            return new CommandResult
            {
                TransactionContext = transactionContext,
                Facts = devices,
                UnhandleErrors = true
            };
        }

        /// <summary>
        /// Adds an article that found no free slot directly to the device. The article and each
        /// accessory copy the device's IsOrder flag and get network interfaces and ports.
        /// </summary>
        private Article CreateArticlesToDevice(Device targetDevice, IArticle module, IEnumerable<string> accessories)
        {
            var accessoryMlfbs = accessories as IList<string> ?? accessories.ToList();

            // Only module.Mlfb is used here, so the caller's module object itself is not the
            // article placed in the graph.
            var article = SolutionProductHelper.CreateArticle(module.Mlfb, ProductService, targetDevice.DeviceTypeId);
            DeviceHelper.AddArticle(SolutionGraph, targetDevice, new[] { article });
            article.IsOrder = targetDevice.IsOrder;
            SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(article, SolutionGraph, ProductService);

            foreach (var accessory in accessoryMlfbs.Select(SolutionFactory.CreateAccessory))
            {
                ArticleHelper.AddAccessory(SolutionGraph, article, new[] { accessory });
                accessory.IsOrder = targetDevice.IsOrder;
                SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(accessory, SolutionGraph, ProductService);
            }

            BusinessCommandHelper.UpdateLastWriteTime(SolutionGraph, targetDevice);
            return article;
        }

        /// <summary>
        /// Copies the device and what its outgoing edges reach from the temporary graph into a
        /// fresh graph, which AddSubGraphToTarget then merges into SolutionGraph.
        /// </summary>
        private CommandResult CreateDeviceFromTempGraph(ISolutionGraph solutionGraph, Device device)
        {
            var subGraph = SolutionFactory.CreateGraph();
            new GraphFactory().CreateSubGraphFromOutgoingEdges(solutionGraph, subGraph, device, default(AggregationType), null);
            return AddSubGraphToTarget(subGraph);
        }

        /// <summary>
        /// A null or empty name from the selector is replaced by one generated from the device
        /// type's short text, the "{0}_{1}" pattern and the existing device names of Project.
        /// </summary>
        private string CreateDeviceName(string deviceName)
        {
            if (!string.IsNullOrEmpty(deviceName))
            {
                return deviceName;
            }

            string deviceTypeText = ProductService.GetTextShort(DeviceTypeId, LocaleAppComponent.CurrentCulture);
            return ModelHelper.CreateGraphElementName(SolutionGraph.GetDevices(Project), "{0}_{1}", deviceTypeText, true);
        }

        /// <summary>
        /// Passes the module's properties as a key/value dictionary with quantity 1, and drops null
        /// entries returned by CreateArticlesToSlot.
        /// </summary>
        private IEnumerable<Article> CreatePluggedModule(Slot plugableSlot, IArticle module, IEnumerable<string> accessoryMlfbs)
        {
            var properties = module.Properties.ToDictionary(property => property.Key, property => property.Value);
            return BusinessCommandHelper
                .CreateArticlesToSlot(plugableSlot, ProductService, SolutionGraph, module.Mlfb, properties, accessoryMlfbs, 1)
                .Where(item => item != null);
        }

        /// <summary>
        /// The new device is built in a separate temporary solution and project, so SolutionGraph
        /// is untouched until CreateDeviceFromTempGraph runs. A CommandException is thrown when the
        /// device type has no rack.
        /// </summary>
        private CommandResult CreatePluggedModuleInNewDevice(string deviceName)
        {
            string name = CreateDeviceName(deviceName);
            string rackMlfb = Mlfbs.GetRacksForDeviceType(DeviceTypeId, ProductService).FirstOrDefault();
            if (rackMlfb == null)
            {
                throw new CommandException("No Rack found");
            }

            var solutionGraph = SolutionFactory.CreateGraphWithSolutionAndProject("tempSolution", "tempProject");
            var solution = solutionGraph.GetSolution();
            var project = solutionGraph.GetProjects(solution).FirstOrDefault();
            var device = SolutionFactory.CreateDevice(name, DeviceTypeId);
            ProjectHelper.AddDevice(solutionGraph, project, new[] { device });

            var slots = CreateRackAndSlots(rackMlfb, solutionGraph, device);
            // For S7_1200 the slots are tried in name order instead of the order returned by
            // CreateRackAndSlots, which changes which slot the first-fit search below picks.
            if (device.DeviceTypeId == "S7_1200")
            {
                slots = slots.OrderBy(slot => slot.Name);
            }

            // Materialised once so every module searches the same slots; a slot taken by an
            // earlier module is then rejected by IsPluggable.
            var slotList = slots.ToList();
            foreach (var item in Modules)
            {
                if (ProductService.GetArticleType(item.Mlfb) == "M")
                {
                    var module = SolutionFactory.CreateModule(item.Mlfb);
                    module.IsOrder = true;

                    // First fit: for example, with slot A occupied and slot B free and allowed,
                    // the module goes into B; if no slot fits, the module is attached to the
                    // device unplugged.
                    var freeSlot = slotList.FirstOrDefault(slot => IsPluggable(solutionGraph, slot, module));
                    if (freeSlot != null)
                    {
                        SlotHelper.AddArticle(solutionGraph, freeSlot, module);
                    }
                    else
                    {
                        DeviceHelper.AddArticle(solutionGraph, device, new Article[] { module });
                    }

                    AddAccessoriesToArticle(item.AccessoryMlfbs, solutionGraph, module);
                    SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(module, solutionGraph, ProductService);
                }
                else
                {
                    // In a new device every non-module item, including a memory card, is attached
                    // to the device as an ordered accessory; there is no memory-card replacement
                    // on this path.
                    var accessory = SolutionFactory.CreateAccessory(item.Mlfb);
                    accessory.IsOrder = true;
                    DeviceHelper.AddArticle(solutionGraph, device, new Article[] { accessory });
                }
            }

            return CreateDeviceFromTempGraph(solutionGraph, device);
        }

        /// <summary>
        /// Returns the articles created for modules and other non-card items; memory cards are
        /// placed on the device or a CPU but are not included in the returned list.
        /// </summary>
        private List<Article> CreatePluggedModules(Device device)
        {
            var createdArticles = new List<Article>();
            var racks = DeviceHelper.GetRacks(SolutionGraph, device, false).ToList();

            foreach (var item in Modules)
            {
                if (ProductService.GetArticleType(item.Mlfb) == "M")
                {
                    // This module object only feeds the slot check and supplies MLFB and
                    // properties; the helpers create the articles that are actually added.
                    var module = SolutionFactory.CreateModule(item.Mlfb);
                    module.IsOrder = true;

                    bool plugged = false;
                    // Racks are tried in order, and the first rack with a fitting slot ends the
                    // search for this module.
                    foreach (var rack in racks)
                    {
                        var slots = RackHelper.GetSlots(SolutionGraph, rack);
                        if (DeviceTypeId == "S7_1200")
                        {
                            slots = slots.OrderBy(slot => slot.Name);
                        }

                        var freeSlot = slots.FirstOrDefault(slot => IsPluggable(SolutionGraph, slot, module));
                        if (freeSlot != null)
                        {
                            createdArticles.AddRange(CreatePluggedModule(freeSlot, module, item.AccessoryMlfbs));
                            plugged = true;
                            break;
                        }
                    }

                    if (!plugged)
                    {
                        createdArticles.Add(CreateUnpluggedModule(device, module, item.AccessoryMlfbs));
                    }
                }
                else if (ProductService.IsMemberOfArticleGroup(item.Mlfb, "MemoryCard"))
                {
                    // deviceMemoryCards below is a lazy query, evaluated inside AddRicToCpu or
                    // AddRicToDevice, so it reflects the graph at that moment, including cards
                    // placed by earlier items.
                    var cpus = DeviceHelper.GetModules(SolutionGraph, device, false)
                        .Where(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Cpu"))
                        .ToList();
                    var openControllers = cpus.Where(cpu => ProductService.IsMemberOfArticleGroup(cpu.Mlfb, "OpenController"));
                    var deviceMemoryCards = DeviceHelper.GetArticles<Accessory>(SolutionGraph, device, false)
                        .Where(acc => ProductService.IsMemberOfArticleGroup(acc.Mlfb, "MemoryCard"));

                    var memoryCard = SolutionFactory.CreateAccessory(item.Mlfb);
                    memoryCard.IsOrder = true;

                    // When any CPU is an open controller, the memory card is not added and the
                    // loop moves on to the items after this one in Modules.
                    if (openControllers.Any())
                    {
                        continue;
                    }

                    // Without a CPU the card replaces the device-level memory cards; with CPUs it
                    // replaces the cards on the first CPU together with the device-level ones.
                    if (!cpus.Any())
                    {
                        AddRicToDevice(device, deviceMemoryCards, memoryCard);
                    }
                    else
                    {
                        AddRicToCpu(cpus, deviceMemoryCards, memoryCard);
                    }
                }
                else
                {
                    // Items that are neither modules nor memory cards are still created through
                    // CreateModule and added to the device unplugged.
                    var module = SolutionFactory.CreateModule(item.Mlfb);
                    createdArticles.Add(CreateUnpluggedModule(device, module, item.AccessoryMlfbs));
                }
            }

            return createdArticles;
        }

        private CommandResult CreatePluggedModulesInExistingDevice(Device device)
        {
            var createdArticles = CreatePluggedModules(device);

            // Only the Module-typed entries of createdArticles appear in the created and removed
            // messages.
            var createdMessage = new ModuleCreatedMessage(this, createdArticles.OfType<Module>());
            var removedMessage = new ModuleRemovedMessage(this, createdArticles.OfType<Module>());
            var transactionContext = new TransactionContext(ModuleCreate, createdMessage, removedMessage);

            _changedDevice = device;

            var result = new CommandResult();
            result.TransactionContext = transactionContext;
            result.Facts = new[] { device };
            result.UnhandleErrors = true;
            return result;
        }

        /// <summary>
        /// Creates one central rack named "Rack_1" with automatic length; ProposedOrderQuantity is
        /// 0 for S7_1200 and ET200_SP and 1 for any other type.
        /// </summary>
        private IEnumerable<Slot> CreateRackAndSlots(string rackMlfb, ISolutionGraph solutionGraph, Device device)
        {
            var rack = SolutionFactory.CreateRack(rackMlfb);
            rack.Name = "Rack_1";
            rack.RackType = "Central";
            rack.Properties.Add("RackLength", "Auto");
            rack.IsOrder = true;
            rack.ProposedOrderQuantity = DeviceTypeId == "S7_1200" || DeviceTypeId == "ET200_SP" ? 0 : 1;
            DeviceHelper.AddRack(solutionGraph, device, rack, 0);

            var slotTypes = ProductService.GetSlotTypes(rackMlfb, DeviceTypeId, rack.RackType)
                .OrderBy(item => item.SlotPositionInRack);
            // If no slot types exist for the "Central" rack type, the query is repeated without a
            // rack type filter; either way slots are created in SlotPositionInRack order.
            if (!slotTypes.Any())
            {
                slotTypes = ProductService.GetSlotTypes(rackMlfb, DeviceTypeId, null)
                    .OrderBy(item => item.SlotPositionInRack);
            }

            foreach (var slot in slotTypes.Select(SolutionFactory.CreateSlot))
            {
                RackHelper.AddSlot(solutionGraph, rack, new[] { slot });
            }

            // Returns the rack's slots as read back from the graph, materialised as a list.
            return RackHelper.GetSlots(solutionGraph, rack).ToList();
        }

        private Article CreateUnpluggedModule(Device device, IArticle module, IEnumerable<string> accessoryMlfbs)
        {
            return CreateArticlesToDevice(device, module, accessoryMlfbs);
        }

        private bool IsPluggable(ISolutionGraph solutionGraph, Slot slot, Article module)
        {
            bool isFree = !SlotHelper.HasModuleOrAccessory(solutionGraph, slot);
            bool isAllowed = ProductService.AllowToSelectSlot(slot, module.Mlfb, true, DeviceTypeId, solutionGraph);
            // The non-short-circuit & means AllowToSelectSlot is also called for occupied slots; a
            // slot qualifies only when it is both free and allowed.
            return isFree & isAllowed;
        }
    }
}
