/*
 * Drives a configuration wizard over product-definition graphs: it loads graphs from XML delivery
 * files, restores stored graph path values onto them, runs a conditioned-action processor to apply
 * rules, and turns the result into devices or articles through business commands. Many public
 * methods first check that the passed IXGraph is an IProductDefinitionGraph and then read groups,
 * options, default values and ordered articles from it. One processor field is shared across
 * calls: the private graph loader replaces it, and EditOption, graph expansion, value extraction
 * and option updates run it, so a graph must be loaded through that loader before those calls. The
 * other loaders build their own processor and hand it back with the graph. Selection state comes
 * from the business and application state machines, texts from the locale and product services,
 * and navigation goes out as messenger messages.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Cyravex.Base.AppComponents;
using Cyravex.Base.Exceptions;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Compare;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.Commands.Helpers;
using Cyravex.Base.Prism.SelectionTool.Messages;
using Cyravex.Base.Services;
using Cyravex.Base.Services.Resources;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Windows.Prism;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Base.ValueObjects.ModuleAccessories;
using Cyravex.Business.Model;
using Cyravex.Business.ProductDefinition.Debugging;
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Business.ProductDefinition.Helper.Ipc;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Associations;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.ProductDefinition.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.States;
using Cyravex.Business.ValueObjects;
using Cyravex.ComponentModel;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.DesignPatterns;
using Cyravex.FrameworkExtension.Graph;
using Cyravex.Globalization;
using Cyravex.Graph;
using Cyravex.Graph.Algorithms;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;
using Cyravex.State;

using Cyravex.Text;
using Cyravex.Transaction;
using Cyravex.Units;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;
using Article = Cyravex.Business.ProductDefinition.Model.Article.Article;
using SelectionToolArticle = Cyravex.Business.SelectionTool.Model.Article;
using DeviceFamily = Cyravex.Business.SelectionTool.Model.DeviceFamily;
using IdentifiableAssociation = Cyravex.Business.SelectionTool.Model.IdentifiableAssociation;
using OptionTypes = Cyravex.Base.Services.OptionTypes;
using Expression = Cyravex.Business.ProductDefinition.Model.ConditionedActions.Expression;

namespace Cyravex.Base.Prism.SelectionTool.Services
{
    /// <summary>
    /// This class implements a service for the special ConfigurationWizard application.
    /// This service deals mostly with the communication with the managed-object-structure.
    /// The service does not have it's own structure instead we are using the managed
    /// structure to perform the configuration.
    /// </summary>
    public class ConfigurationWizardService : IConfigurationWizardService, IGraphPathValueConfigurationWizardService
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ConfigurationWizardService(IChangeTrackingService changeTrackingService, IProductService productService,
            ILocaleTextService localeTextService, ILocaleAppComponent localeAppComponent, ILogger logger,
            ISolutionGraph solutionGraph, IMessenger messenger, IXmlResourceService xmlResourceService,
            INavigationManager navigationManager, IInfoWaitingPopUpService infoWaitingPopUpService, IDialogService dialogService)
        {
            _changeTrackingService = changeTrackingService;
            _productService = productService;
            _localeAppComponent = localeAppComponent;
            _localeTextService = localeTextService;
            _logger = logger;
            _solutionGraph = solutionGraph;
            _messenger = messenger;
            _xmlResourceService = xmlResourceService;
            _navigationManager = navigationManager;
            _infoWaitingPopUpService = infoWaitingPopUpService;
            _dialogService = dialogService;

            // The two state machine clients come from the global service locator rather than the
            // constructor, so both must be registered there before this service is built; the
            // business client is queried later for the current project and the current selection.
            _applicationStateMachineClient = ServiceLocator.Current.GetInstance<IStateMachineClientApplication>();
            _businessStateMachineClient = ServiceLocator.Current.GetInstance<IStateMachineClientBusiness>();
        }
        #region Attributes

        /// <summary>
        /// Prefixed to a product type entry's AdditionalType to form the text id whose localized
        /// text becomes the name of a created device.
        /// </summary>
        private const string DeviceNamePrefix = "IndustrialCommunication.IWLAN.";
        private const string DialogTextCreateDevicesTitle = "DeviceCreationWizardDialogFrame.InfoDialog.CreateDevicesTitle";
        private const string DialogTextCreateDevicesText = "DeviceCreationWizardDialogFrame.InfoDialog.CreateDevicesText";
        private const string DialogInfoDialogCreateSummaryDevice = "DeviceCreationWizardDialogFrame.InfoDialog.CreateSummaryDevice";
        /// <summary>
        /// Placeholder inside a localized group text that GetLocaleText replaces with the instance
        /// index taken from a template instance group's name.
        /// </summary>
        private const string TemplateInstanceIndexPlaceholder = "{TemplateInstanceIndex}";
        /// <summary>
        /// Marker that separates a template instance group's name from its instance index;
        /// everything after its first occurrence is taken as the index. The Contains check in
        /// GetLocaleText repeats the same literal, so a change here must be made there too.
        /// </summary>
        private const string UniqueTemplateInstanceIdent = "#-;-#";

        private readonly IStateMachineClientApplication _applicationStateMachineClient;
        private readonly IStateMachineClientBusiness _businessStateMachineClient;
        private readonly IChangeTrackingService _changeTrackingService;
        private readonly IDialogService _dialogService;
        private readonly IInfoWaitingPopUpService _infoWaitingPopUpService;
        private readonly ILocaleAppComponent _localeAppComponent;
        private readonly ILocaleTextService _localeTextService;
        private readonly ILogger _logger;
        private readonly IMessenger _messenger;
        private readonly INavigationManager _navigationManager;
        private readonly IProductService _productService;
        private readonly ISolutionGraph _solutionGraph;
        private readonly IXmlResourceService _xmlResourceService;
        /// <summary>
        /// Processor shared by the methods that act on the currently loaded graph: EditOption,
        /// ExpandProductDefinitionGraph, GetGraphPathValues, GetGraphPathValuesFromGraph (and so
        /// CreateArticle), TryCleanProductDefinitionGraph and UpdateSelectedOptions. It stays null
        /// until the private GetProductDefinitionGraph overload creates one for a freshly loaded
        /// graph, and each such load replaces it, so those methods need a graph loaded that way
        /// first.
        /// </summary>
        private ConditionedActionProcessor _conditionedActionProcessor;

        #endregion

        #region IConfigurationWizardService

        /// <summary>
        /// Fixed application id; GetLocaleText passes the same literal when it normalizes text ids.
        /// </summary>
        public string ApplicationName
        {
            get { return "ConfigurationWizard"; }
        }

        /// <summary>
        /// Runs after an option edit and looks for an assistant group to merge in. Nothing happens
        /// when the option's group is itself an assistant group or has one among the ancestors
        /// GetParents finds. Otherwise the first child of that group that is an assistant, visible
        /// and active is handed to ExpandProductDefinitionGraph, which loads anything only when
        /// that child is a product type group; no such child means no change.
        /// </summary>
        private void AddProductDefinitionGraph(IProductDefinitionGraph productDefinitionGraph, Option option)
        {
            if (null == productDefinitionGraph)
            {
                throw new ArgumentNullException("productDefinitionGraph");
            }
            if (null == option)
            {
                throw new ArgumentNullException("option");
            }

            var productGroup = productDefinitionGraph.GetGroup(option);
            if (GetParents(productDefinitionGraph, productGroup, group => group.IsAssistentType).Any() || productGroup.IsAssistentType)
            {
                return;
            }

            var assistantGroup = productDefinitionGraph.GetGroupsFromParent(productGroup)
                .FirstOrDefault(item => item.IsAssistentType && item.Visible && item.Active);
            if (null == assistantGroup)
            {
                return;
            }
            ExpandProductDefinitionGraph(productDefinitionGraph, assistantGroup);
        }

        /// <summary>
        /// Maps any value to the three-state enum by parsing its string form with bool.TryParse,
        /// which accepts True and False in any letter case. Examples traced through the branches:
        /// true or "TRUE" give True, "false" gives False, while null, "1" or 3 fail the parse and
        /// give Null.
        /// </summary>
        public object ConvertToBooleanEnum(object value)
        {
            var result = true;
            bool nullableValueBool;

            if (value == null || !bool.TryParse(value.ToString(), out nullableValueBool))
            {
                return NullableBoolValues.Null;
            }

            if (nullableValueBool)
            {
                if (nullableValueBool == result)
                {
                    return NullableBoolValues.True;
                }
            }
            else
            {
                return NullableBoolValues.False;
            }

            return NullableBoolValues.Null;
        }

        /// <summary>
        /// Inverse of ConvertToBooleanEnum: a boxed NullableBoolValues becomes true, false or null.
        /// Any other argument, including null and a plain bool, throws ArgumentException, so
        /// callers must pass the enum value itself.
        /// </summary>
        public object ConvertToNullableBoolean(object value)
        {
            if (!(value is NullableBoolValues))
            {
                throw new ArgumentException("value must be of type NullableBoolValues.");
            }

            switch ((NullableBoolValues) value)
            {
                case NullableBoolValues.True:
                    return true;
                case NullableBoolValues.False:
                    return false;
                case NullableBoolValues.Null:
                    return null;
                default:
                    throw new ArgumentException("Unsupported NullableBoolValues enum value.");
            }
        }

        /// <summary>
        /// Creates articles for a target
        /// </summary>
        public void CreateArticle(IXGraph graph, IEnumerable<IArticle> articles, IBusinessObject target)
        {
            // Both checks test the runtime type, so a non-null graph that is no
            // IProductDefinitionGraph, or a target that is no Device, also ends here with
            // ArgumentNullException.
            if (!(graph is IProductDefinitionGraph))
            {
                throw new ArgumentNullException("graph");
            }
            if (!(target is Device))
            {
                throw new ArgumentNullException("target");
            }

            IProductDefinitionGraph productDefinitionGraph = (IProductDefinitionGraph) graph;
            IEnumerable<IArticle> articlesEnum = articles;
            // A null article sequence becomes an empty list, which yields an empty Mlfbs sequence
            // and so a device update without articles; a non-null sequence is materialized once so
            // the projection in the command reads a fixed list.
            List<IArticle> articlesList = articlesEnum != null ? articlesEnum.ToList() : null;
            if (articlesList == null)
            {
                articlesList = new List<IArticle>();
            }
            articles = articlesList;
            // Each article is sent with quantity 1. Graph path values are read through the shared
            // processor, so the graph must be the one that processor was built for. The incomplete
            // flag is judged from the start group GetStartGroup finds for the device, and that
            // lookup also marks the group visible and active.
            new UpdateConfigurationWizardArticlesCommand
            {
                Device = (Device) target,
                Mlfbs = articles.Select(article => Tuple.Create(article.Mlfb, 1)),
                GraphPathValues = GetGraphPathValuesFromGraph(productDefinitionGraph),
                IsIncomplete = IsConfigurationIncomplete(productDefinitionGraph, target)
            }.Execute(null);
        }

        /// <summary>
        /// Creates a devices including the corresponding articles for a project.
        /// </summary>
        /// <param name="graph">The productdefinition-graph.</param>
        /// <param name="businessObject">The product-type for which the device should be created.</param>
        /// <param name="articles">The articles created for the product-type.</param>
        /// <param name="target">The project where the device will be created.</param>
        public void CreateProductTypeWithArticles(IXGraph graph, IBusinessObject businessObject, IEnumerable<IArticle> articles, IBusinessObject target)
        {
            if (!(graph is IProductDefinitionGraph))
            {
                throw new ArgumentNullException("graph");
            }
            IProductDefinitionGraph productDefinitionGraph = (IProductDefinitionGraph) graph;
            if (!(businessObject is Group))
            {
                throw new ArgumentNullException("businessObject");
            }
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            ProductDefinition rootElement = productDefinitionGraph.GetProductDefinition();
            if (!graph.IsRootNode(rootElement))
            {
                throw new ConfigurationWizardServiceException("rootElement is not root element");
            }

            // The family id comes from the root ProductDefinition; it selects the XML file for
            // every later load in this method, and its name keys the localized caption of the
            // summary question.
            var deviceFamily = new DeviceFamily(rootElement.ProductFamily.ToString());
            Project currentProject = null;
            // The project is looked up in this order: the current business state if it is a
            // family- or type-selected state, then the target itself if it is a Project, then a
            // stored family-selected state. Only when all three yield nothing does the method
            // throw, and the passed target is then replaced by the found project.
            var currentState = _businessStateMachineClient.GetCurrentState();

            if (currentState is DeviceFamilySelectedState)
            {
                currentProject = (currentState as DeviceFamilySelectedState).Project;
            }
            else if (currentState is DeviceTypeSelectedState)
            {
                currentProject = (currentState as DeviceTypeSelectedState).Project;
            }
            if (null == currentProject)
            {
                currentProject = target as Project;
            }
            if (null == currentProject)
            {
                var deviceFamilySelectedState = _businessStateMachineClient.GetState<DeviceFamilySelectedState>();
                if (null != deviceFamilySelectedState)
                {
                    currentProject = deviceFamilySelectedState.Project;
                }
            }
            if (null == currentProject)
            {
                throw new ConfigurationWizardServiceException("current project could not be found");
            }
            target = currentProject;

            // GetProductType climbs from the group to its nearest product type group. That type's
            // WizardCreationMode property picks the path: PluggedModules adds articles to an
            // existing device through one of the two article helpers, chosen by the type name, and
            // returns; an empty value or ConfigurationWithArticles continues below; any other
            // value throws before the waiting popup starts.
            var productType = GetProductType((Group)businessObject);
            var mode = _productService.GetPropertyValueById(productType.Name, "WizardCreationMode");
            if(mode.AsString() == "PluggedModules")
            {
                if (productType.Name == "SiplusRic")
                {
                    CreateSiplusRicArticles(productDefinitionGraph, currentProject, productType);
                }
                else
                {
                    CreateTelecontrolArticles(productDefinitionGraph, currentProject, productType);                    
                }
                return;
            }
            else if (!String.IsNullOrEmpty(mode.AsString()) && mode.AsString() != "ConfigurationWithArticles")
            {
                throw new ConfigurationWizardServiceException("WizardCreationMode unsupported or undefined.");
            }

            // The popup is started inside the try, so the finally stops it on every exit,
            // including the exceptions thrown below and any thrown while the command executes.
            try
            {
                var titleText = GetLocaleText(DialogTextCreateDevicesTitle, TextTypes.General);
                var infoText = GetLocaleText(DialogTextCreateDevicesText, TextTypes.General);
                _infoWaitingPopUpService.StartWaitingPopUp(titleText, infoText, null, null);

                var productTypeGroup = (Group)businessObject;
                Group sumDevicePType = null;

                // When the passed group is no product type, or is an assistant, the real one is
                // searched in the whole graph: the first product type with ProductTypeInformations
                // entries becomes the device template, and the first mapping product type, if any,
                // supplies the type id used to load the per-device graphs.
                if (!productTypeGroup.ProductType || productTypeGroup.IsAssistentType)
                {
                    var allPTs = productDefinitionGraph.GetAllProductTypes().ToList();
                    productTypeGroup = allPTs.FirstOrDefault(pType => pType.ProductTypeInformations.Count > 0);
                    sumDevicePType = allPTs.FirstOrDefault(pType => pType.IsMapping);
                }
                if (null == productTypeGroup || !productTypeGroup.ProductType)
                {
                    throw new ConfigurationWizardServiceException("group is no product type group.");
                }
                var deviceType = productTypeGroup.Name;
                if (sumDevicePType != null)
                {
                    deviceType = sumDevicePType.Name;
                }

                var createDevicesCommand = new CreateDevicesWithGraphPathValuesCommand
                {
                    Target = currentProject, DeviceType = productTypeGroup.Name
                };

                // Values are captured once from the current graph through the shared processor and
                // reused for every device built below, so the later graph loads do not change
                // them.
                var graphPathValues = GetGraphPathValues(productDefinitionGraph, _conditionedActionProcessor).ToList();

                var productTypes = productTypeGroup.ProductTypeInformations;
                // With ProductTypeInformations entries present, either one summary device or one
                // device per entry is built; without them the else branch builds a single device
                // from the family graph.
                if (productTypes.Any())
                {
                    // query the user if a summary device is wanted
                    bool createSumDevice = false;
                    // Pause and Resume bracket the only user prompt in this method, so the waiting
                    // popup is not running while the message box is open, whatever the answer.
                    _infoWaitingPopUpService.Pause();
                    Group startGroup;
                    if (((Group) businessObject).ProductType)
                    {
                        startGroup = (Group)businessObject;
                    }
                    else
                    {
                        startGroup = GetParent(productDefinitionGraph, (Group) businessObject,
                            group => group.ProductType);
                    }
                    if (startGroup != null)
                    {
                        // The summary question is asked only when the counts of all entries add up
                        // to more than one and the start group carries the one fixed name compared
                        // here; entries with counts 1 and 1 (sum 2) qualify, a single entry with
                        // count 1 does not. A Yes adds one device holding all ordered articles of
                        // the current graph, named after the start group and marked complete, and
                        // switches the command's DeviceType to that name.
                        if (productTypes.Sum(item => item.Count) > 1 && startGroup.Name == "Anlagenkonfiguration"
                            && _dialogService.ShowMessageBox(null, GetLocaleText(DialogInfoDialogCreateSummaryDevice, TextTypes.General), GetLocaleText(deviceFamily.Name, TextTypes.Text), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                        {
                            createSumDevice = true;
                            var mlfbs = productDefinitionGraph.GetOrderedArticles().Select(article => article.Mlfb);
                            var deviceWithGraphPathValues = new DeviceWithGraphPathValues(1, graphPathValues, mlfbs, startGroup.Name, false);
                            createDevicesCommand.Devices.Add(deviceWithGraphPathValues);
                            createDevicesCommand.DeviceType = startGroup.Name;
                        }
                    }
                    _infoWaitingPopUpService.Resume();
                    // Without a summary device each entry gets its own freshly loaded graph, so
                    // entries never share option state with each other or with the current graph.
                    if (!createSumDevice)
                    {
                        foreach (var productTypeInformation in productTypes)
                        {
                            _logger.Info("Creating Device for ProductType: " + productTypeInformation.AdditionalType, this);
                            // The graph is loaded under deviceType, the mapping product type's
                            // name when one was found and the template group's name otherwise; an
                            // entry whose template group id is missing from that graph is skipped
                            // without a log message.
                            var pdGraph = DeserializeProductDefinitionGraph(deviceFamily.Name, ProductLevels.ProductType, deviceType);

                            var loadedProductTypeGroup = pdGraph.GetAllProductTypes().FirstOrDefault(grp => grp.Id == productTypeGroup.Id);
                            if (null != loadedProductTypeGroup)
                            {
                                loadedProductTypeGroup.AdditionalType = productTypeInformation.AdditionalType; // important! set the ProductTypeInformation to the productTypeGroup
                                loadedProductTypeGroup.Visible = true;
                                var count = productTypeInformation.Count;
                                // Restores the captured values onto the fresh graph, switches it
                                // to module level and runs the mapping with this entry's index;
                                // the values read back are then replayed onto a second graph
                                // loaded under the template group's name, with its own processor.
                                var graphPathValuesForProductType = GetGraphPathValuesForProductType(pdGraph, graphPathValues, productTypeInformation.Index).ToList();

                                var productDefinitionGraphForMapping = GetProductDefinitionGraphForMapping(ProductLevels.ProductType, deviceFamily.Name, productTypeGroup.Name, graphPathValuesForProductType,
                                    out var processor, out var restoreError);
                                if (null != productDefinitionGraphForMapping)
                                {
                                    if (restoreError)
                                    {
                                        _logger.Warning("Failed to restore GraphPathValues for " + productTypeGroup.Name, this);
                                    }
                                    else
                                    {
                                        _logger.Info("Successfully restored GraphPathValues for " + productTypeGroup.Name, this);
                                    }

                                    var mlfbs = productDefinitionGraphForMapping.GetOrderedArticles().Select(art => art.Mlfb).ToList();

                                    // The device name is the localized text of the prefix plus
                                    // AdditionalType. Client entries, matched case-insensitively
                                    // through ToLower, get a one-based suffix from their
                                    // zero-based Index, so indexes 0 and 1 give names ending in _1
                                    // and _2; other types keep the bare text.
                                    var name = GetLocaleText(DeviceNamePrefix + loadedProductTypeGroup.AdditionalType, TextTypes.Text);
                                    if (!string.IsNullOrEmpty(productTypeInformation.AdditionalType) && productTypeInformation.AdditionalType.ToLower() == "client")
                                    {
                                        name += "_" + (productTypeInformation.Index + 1);
                                    }

                                    // Final values and the incomplete flag come from the mapped
                                    // graph and its own processor; count copies the entry's count,
                                    // so one entry can stand for several identical devices.
                                    var graphPathValuesFinal = GetGraphPathValues(productDefinitionGraphForMapping, processor);
                                    var isIncomplete = IsIncomplete(productDefinitionGraphForMapping, productDefinitionGraphForMapping.GetSelectedProductType());

                                    var deviceWithGraphPathValues = new DeviceWithGraphPathValues(count, graphPathValuesFinal, mlfbs, name, isIncomplete);
                                    createDevicesCommand.Devices.Add(deviceWithGraphPathValues);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Without entries the family graph is loaded under deviceType, the captured
                    // values are applied, and one device with count 1 is added, named after
                    // deviceType and flagged incomplete through the literal true.
                    var pdGraph = GetGraphForFamily(deviceFamily.Name, deviceType, graphPathValues, out var processor);
                    var graphPathValuesFinal = GetGraphPathValues(pdGraph, processor);
                    var mlfbs = pdGraph.GetOrderedArticles().Select(art => art.Mlfb).ToList();
                    var deviceWithGraphPathValues = new DeviceWithGraphPathValues(1, graphPathValuesFinal, mlfbs, deviceType, true);
                    createDevicesCommand.Devices.Add(deviceWithGraphPathValues);
                }

                // All collected devices are created in one command execution; when the summary
                // question was declined and no entry produced a graph, the device list is empty.
                createDevicesCommand.Execute(null);
            }
            finally
            {
                _infoWaitingPopUpService.StopWaitingPopUp();
            }
        }

        /// <summary>
        /// Adds only the first ordered article of the graph, with no accessories, to the project
        /// under the device type id of the group's first ProductTypeInformations entry. A group
        /// without entries or a graph without articles ends the method without creating anything.
        /// </summary>
        private void CreateSiplusRicArticles(IProductDefinitionGraph productDefinitionGraph, Project project, Group productTypeGroup)
        {
            var productTypeInformation = productTypeGroup.ProductTypeInformations.FirstOrDefault();
            if (productTypeInformation == null)
            {
                return;
            }

            var articles = productDefinitionGraph.GetOrderedArticles().ToList();
            if (!articles.Any())
            {
                return;
            }

            var command = new CreateArticlesInExistingDeviceCommand
                {
                    Modules =
                    {
                        new ArticleWithAccessories(articles.First().Mlfb, new List<string>())
                    },
                    Project = project,
                    DeviceTypeId = productTypeInformation.AdditionalType
                };
            command.Execute(null);
        }

        /// <summary>
        /// Uses the graph's mandatory articles as modules and every other ordered article as an
        /// accessory of the first module. Example: ordered articles A (mandatory), B (optional), C
        /// (mandatory) give module A with accessory B, then module C with none. One literal type id
        /// instead goes through the device-creation helper with only the first module's article
        /// number, so accessories and further modules are not passed there.
        /// </summary>
        private void CreateTelecontrolArticles(IProductDefinitionGraph productDefinitionGraph, Project project, Group productTypeGroup)
        {
            var productTypeInformation = productTypeGroup.ProductTypeInformations.FirstOrDefault();
            if (productTypeInformation == null)
            {
                return;
            }

            var articles = productDefinitionGraph.GetOrderedArticles().ToList();
            var modules = articles.Where(article => article.ArticleType == ArticleTypes.Mandatory).ToList();
            if (!modules.Any())
            {
                return;
            }

            var mlfb = modules.First().Mlfb;
            var productTypeId = productTypeInformation.AdditionalType;

            switch (productTypeId)
            {
                case "CompactRtu":
                    CreateDeviceCommandHelper.ExecuteCreateDeviceCommand(_productService, project, productTypeId, mlfb);
                    break;

                default:
                    var addDeviceCommand = new CreateArticlesInExistingDeviceCommand
                    {
                        Modules =
                        {
                            new ArticleWithAccessories(mlfb, articles.Except(modules).Select(accessory => accessory.Mlfb))
                        }
                    };
                    addDeviceCommand.Modules.AddRange(modules.Skip(1).Select(module => new ArticleWithAccessories(module.Mlfb, Enumerable.Empty<string>())));
                    addDeviceCommand.Project = project;
                    addDeviceCommand.DeviceTypeId = productTypeId;
                    addDeviceCommand.Execute(null);
                    break;
            }
        }

        /// <summary>
        /// Resolves the XML file of a product family and deserializes the part chosen by typeId and
        /// level. A non-empty path from the resource service is used as returned; only the
        /// fallback, the data location concatenated directly with the family id, is checked for
        /// existence, and a missing fallback file yields null, which callers treat as no graph.
        /// </summary>
        private IProductDefinitionGraph DeserializeProductDefinitionGraph(string productFamilyId, ProductLevels productLevel, string typeId)
        {
            var inputFile = _xmlResourceService.GetPathOfProductDefinitionGraph(productFamilyId);
            if (string.IsNullOrEmpty(inputFile))
            {
                inputFile = _xmlResourceService.GetDataLocation() + productFamilyId;
                if (!File.Exists(inputFile))
                {
                    return null;
                }
            }

            return new DeliveryXmlSerializer().Deserialize(inputFile, typeId, productLevel);
        }


        /// <summary>
        /// Applies one user edit and returns the graph's new ordered articles. Inside an assistant
        /// product type, TryCleanProductDefinitionGraph sets the value, swaps in a freshly loaded
        /// family graph and re-points the meta info at its nodes, and the processor then runs in
        /// OptionValue mapping mode; otherwise the value is set directly and the processor runs
        /// normally. Both paths use the shared processor; afterwards the completion state of the
        /// option's parent group is refreshed and an assistant group may be merged in.
        /// </summary>
        public IEnumerable<IArticle> EditOption(IXGraph graph, IBusinessObject option, IBusinessObject optionValue, object newValue, int count)
        {
            if (!(graph is IProductDefinitionGraph))
            {
                throw new ArgumentNullException("graph");
            }
            if (!(option is Option))
            {
                throw new ArgumentNullException("option");
            }
            if (!graph.ExistsNode((IXNode) option))
            {
                throw new ConfigurationWizardServiceException("option is not a part of graph");
            }

            IProductDefinitionGraph productDefinitionGraph = (IProductDefinitionGraph) graph;

            var metaInfo = new SetOptionMetaInfo
            {
                ProductDefinitionGraph = productDefinitionGraph,
                Option = option as Option,
                OptionValue = optionValue as OptionValue,
                NewValue = newValue,
                Count = count
            };

            if (TryCleanProductDefinitionGraph(productDefinitionGraph, metaInfo))
            {
                _conditionedActionProcessor.Process(metaInfo.ProcessorInputElement, out _, MappingMode.OptionValue);
            }
            else
            {
                ProcessorValueHelper.SetOptionValue(productDefinitionGraph, metaInfo.Option, metaInfo.NewValue, metaInfo.OptionValue, metaInfo.Count, true);
                _conditionedActionProcessor.Process(metaInfo.ProcessorInputElement);
            }

            RefreshGroupCompletionState(productDefinitionGraph, productDefinitionGraph.GetGroup(metaInfo.Option));
            AddProductDefinitionGraph(productDefinitionGraph, metaInfo.Option);
            return productDefinitionGraph.GetOrderedArticles();
        }

        /// <summary>
        /// Merges a product type's own graph into the loaded one. Only product type groups are
        /// expanded, and only when the first root node is a ProductDefinition with a non-empty
        /// family.
        /// </summary>
        private void ExpandProductDefinitionGraph(IXGraph graph, IBusinessObject businessObject)
        {
            if (!(graph is IProductDefinitionGraph))
            {
                throw new ArgumentNullException("graph");
            }
            if (!(businessObject is Group))
            {
                throw new ArgumentNullException("businessObject");
            }

            var group = (Group) businessObject;
            if (!group.ProductType)
            {
                return;
            }

            var pd = graph.RootNodes.FirstOrDefault() as ProductDefinition;
            var productFamily = pd?.ProductFamily.ToString();

            if (string.IsNullOrEmpty(productFamily))
            {
                return;
            }

            // The product-type graph is loaded with the group name as its type id and merged in. A
            // failed load (null) leaves the graph as it is.
            var pdGraph = DeserializeProductDefinitionGraph(productFamily, ProductLevels.ProductType, group.Name);
            if (null == pdGraph)
            {
                return;
            }

            // The filter names which nodes MergeNodes takes over: input elements other than
            // articles, conditioned actions, logical operators and expressions. Replace is then
            // called with the loaded graph first and the current graph second, the same order
            // TryCleanProductDefinitionGraph uses.
            MergeTool.MergeNodes(graph as ProductDefinitionGraph, pdGraph, node => (node is InputElement) && !(node is Article) && !(node is ConditionedAction) && !(node is LogicalOperator) && !(node is Expression));
            XGraphHelper.Replace(pdGraph, graph);

            // The shared processor drops its current mapping mode, processes the whole graph once
            // (null input) and is reset, in that order.
            _conditionedActionProcessor.ResetCurrentMappingMode();
            _conditionedActionProcessor.Process(null);
            _conditionedActionProcessor.Reset();
        }

        /// <summary>
        /// Any application state other than the two module-selected states, including a null state,
        /// counts as the wizard view.
        /// </summary>
        public ApplicationViewStates GetApplicationViewState()
        {
            IState currentState = _applicationStateMachineClient.GetCurrentState();

            if (currentState is ModuleInPortalSelectedState)
            {
                return ApplicationViewStates.ModuleInPortal;
            }
            if (currentState is ModuleInProjectSelectedState)
            {
                return ApplicationViewStates.ModuleInProject;
            }
            return ApplicationViewStates.Wizard;
        }

        public IArticle GetArticle(IXGraph graph, IBusinessObject businessObject)
        {
            if (!(graph is IProductDefinitionGraph))
            {
                throw new ArgumentNullException("graph");
            }
            if (!(businessObject is ArticleOptionValue))
            {
                throw new ArgumentNullException("businessObject");
            }

            return ((IProductDefinitionGraph) graph).GetArticle((ArticleOptionValue) businessObject);
        }

        /// <summary>
        /// Throws unless the graph is a product definition graph and the object an
        /// ArticleOptionValue; the count is read from the association that links that value to its
        /// article.
        /// </summary>
        public int GetArticleCount(IXGraph graph, IBusinessObject businessObject)
        {
            if (!(graph is IProductDefinitionGraph))
            {
                throw new ArgumentNullException("graph");
            }
            if (!(businessObject is ArticleOptionValue))
            {
                throw new ArgumentNullException("businessObject");
            }

            return ((IProductDefinitionGraph) graph).GetArticleAssociation((ArticleOptionValue) businessObject).Count;
        }

        public IEnumerable<IArticle> GetArticles(IXGraph graph)
        {
            if (!(graph is IProductDefinitionGraph))
            {
                throw new ArgumentNullException("graph");
            }
            IProductDefinitionGraph productDefinitionGraph = (IProductDefinitionGraph) graph;
            return productDefinitionGraph.GetOrderedArticles();
        }

        /// <summary>
        /// Unlike the neighbouring overloads, arguments are rejected only when null. Products are
        /// answered from the solution graph, groups on a product definition graph return that
        /// group's ordered articles, and any other combination yields an empty list rather than
        /// null.
        /// </summary>
        public IEnumerable<IArticle> GetArticles(IXGraph graph, IBusinessObject businessObject)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }
            if (businessObject == null)
            {
                throw new ArgumentNullException("businessObject");
            }
            if (businessObject is IProduct)
            {
                return _solutionGraph.GetArticles<SelectionToolArticle>(businessObject as Device, false);
            }
            if (businessObject is Group && graph is IProductDefinitionGraph)
            {
                Group targetGroup = (Group) businessObject;
                IProductDefinitionGraph productDefinitionGraph = (IProductDefinitionGraph) graph;
                return productDefinitionGraph.GetOrderedArticles(targetGroup);
            }
            return new List<IArticle>();
        }

        /// <summary>
        /// The assistant container is the first child group of the root whose Name is exactly
        /// Assistant; null when there is none.
        /// </summary>
        private IBusinessObject GetAssistant(IXGraph productDefinitionGraph)
        {
            if (!(productDefinitionGraph is IProductDefinitionGraph))
            {
                throw new InvalidCastException("IXGraph could not cast to IProductDefinitionGraph");
            }

            IProductDefinitionGraph pdGraph = (IProductDefinitionGraph) productDefinitionGraph;
            var rootNode = pdGraph.GetProductDefinition();
            return pdGraph.GetGroupsFromParent(rootNode).FirstOrDefault(group => group.Name == "Assistant");
        }

        /// <summary>
        /// Returns the container's child groups ordered by Sorting, or an empty sequence when the
        /// graph has no container.
        /// </summary>
        public IEnumerable<IBusinessObject> GetAssistantGroups(IXGraph productDefinitionGraph)
        {
            if (!(productDefinitionGraph is IProductDefinitionGraph))
            {
                throw new InvalidCastException("IXGraph could not cast to IProductDefinitionGraph");
            }
            IProductDefinitionGraph pdGraph = (IProductDefinitionGraph) productDefinitionGraph;
            Group assistant = GetAssistant(pdGraph) as Group;

            if (assistant == null)
            {
                return Enumerable.Empty<IBusinessObject>();
            }

            return pdGraph.GetGroupsFromParent(assistant).Where(group => group != null).OrderBy(group => group.Sorting);
        }

        /// <summary>
        /// Article options yield their default article and list options their default value; every
        /// other option type yields null.
        /// </summary>
        public IBusinessObject GetDefaultValue(IXGraph graph, IBusinessObject option)
        {
            if (!(graph is IProductDefinitionGraph))
            {
                throw new ArgumentNullException("graph");
            }
            if (option == null)
            {
                throw new ArgumentNullException("option");
            }
            if (option is ArticleOption)
            {
                return ((IProductDefinitionGraph) graph).GetDefaultArticle((ArticleOption) option);
            }
            if (option is OptionList)
            {
                return ((IProductDefinitionGraph) graph).GetDefaultOptionValue((OptionList) option);
            }
            return null;
        }

        /// <summary>
        /// Derives the family name that picks the XML graph. Products whose type is in one fixed
        /// device-type set map to a literal name without asking the product service; catalog
        /// filters read their DataSource property, other catalog items use the helper's family Id.
        /// Anything else gives an empty string, which makes the graph loaders return null.
        /// </summary>
        private string GetFamilyNameFromBusinessObject(IBusinessObject businessObject)
        {
            if (businessObject is IProduct)
            {
                var productType = ((IProduct) businessObject).ProductType;
                if (DeviceTypes.Sirius.All.Contains(productType))
                {
                    return "Sirius";
                }

                return _productService.GetDeviceFamily(productType).Name;
            }

            if (businessObject is IProductFamily)
            {
                return ((IProductFamily) businessObject).Name;
            }
            if (businessObject is IProductType)
            {
                return _productService.GetDeviceFamily(((IProductType)(businessObject)).ProductType).Name;
            }

            if (businessObject is CatalogItem)
            {
                var catalogItem = (CatalogItem)businessObject;

                if (catalogItem.CatalogItemType == "Filter")
                {
                    return _productService.GetPropertyValueById(catalogItem.Id, "DataSource").AsString();
                }

                return CatalogItemHelper.TryGetDeviceFamily(catalogItem)?.Id;
            }

            return string.Empty;
        }

        /// <summary>
        /// Loads the product-type graph of a family, applies copies of the given value pairs with a
        /// new processor and processes once; the processor goes back through the out parameter so
        /// callers read values with the same instance.
        /// </summary>
        private IProductDefinitionGraph GetGraphForFamily(string productFamily, string productType, IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string,object>>> familyGraphPathValues, out ConditionedActionProcessor processor)
        {
            var familyPDGraph = DeserializeProductDefinitionGraph(productFamily, ProductLevels.ProductType, productType);

            var graphPathValues = familyGraphPathValues.Select(familyGraphPathValue => new KeyValuePair<string, IScalarTypeDictionary<string, object>>(familyGraphPathValue.Key, familyGraphPathValue.Value)).ToList();
            processor = new ConditionedActionProcessor(familyPDGraph, _logger, _productService);
            SetProductDefinitionGraphValues(familyPDGraph, graphPathValues, processor);

            processor.Process(null);
            return familyPDGraph;
        }

        public IBusinessObject GetGraphic(IXGraph graph, IBusinessObject option)
        {
            if (!(graph is IProductDefinitionGraph))
            {
                throw new ArgumentNullException("graph");
            }
            if (option == null)
            {
                throw new ArgumentNullException("option");
            }
            if (option is GraphicOption)
            {
                return ((IProductDefinitionGraph) graph).GetGraphic((GraphicOption) option);
            }
            return null;
        }

        /// <summary>
        /// Picks the device's self-association, the outgoing association whose source and target
        /// are both this device, which carries its stored graph path properties; null for
        /// non-devices or when no such association exists.
        /// </summary>
        private static IdentifiableAssociation GetGraphPathEdgeFromBusinessObject(IBusinessObject businessObject, ISolutionGraph solutionGraph)
        {
            if (!(businessObject is Device))
            {
                return null;
            }
            var device = (Device) businessObject;
            return solutionGraph.GetOutgoingAssociations(device).FirstOrDefault(
                a => a.Source as Device == device && a.Target as Device == device);
        }

        private static IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string,object>>> GetGraphPathValues(IdentifiableAssociation association)
        {
            return IdentifiableAssociationHelper.GetGraphPathProperties(association);
        }

        /// <summary>
        /// Reads values back in UseUserValueAndDefaultValue mode through a ProcessableGraph that
        /// pairs the graph with the given processor.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> GetGraphPathValues(IXGraph graph, ConditionedActionProcessor processor)
        {
            if (!(graph is IProductDefinitionGraph))
            {
                throw new ArgumentNullException("graph");
            }

            var processableGraph = new ProcessableGraph((IProductDefinitionGraph) graph, processor);
            return GraphPathValueHelper.GetGraphPathValues(processableGraph, GraphPathValuesSelectMode.UseUserValueAndDefaultValue);
        }

        /// <summary>
        /// Uses the shared processor, not the one the passed processable graph carries.
        /// </summary>
        public IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> GetGraphPathValues(IProcessableGraph graph)
        {
            return GetGraphPathValues(graph.Graph, _conditionedActionProcessor);
        }

        /// <summary>
        /// Produces module-level values for one product type entry on a freshly loaded graph, using
        /// its own processor so the shared one stays untouched. The set-and-process pair runs
        /// twice, so the second set sees the graph as the first processing left it. The graph's
        /// ProductLevel is then changed to ModuleType and the processor runs with InitMapping and
        /// Ipc modes and the entry's index, which may be null.
        /// </summary>
        private IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> GetGraphPathValuesForProductType(
            IProductDefinitionGraph productTypeDefinitionGraph, IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> familyGraphPathValues, int? index)
        {
            var graphPathValues = familyGraphPathValues.Select(familyGraphPathValue => new KeyValuePair<string, IScalarTypeDictionary<string, object>>(familyGraphPathValue.Key, familyGraphPathValue.Value)).ToList();
            var deviceTypeProcessor = new ConditionedActionProcessor(productTypeDefinitionGraph, _logger, _productService);

            SetProductDefinitionGraphValues(productTypeDefinitionGraph, graphPathValues, deviceTypeProcessor);
            deviceTypeProcessor.Process(null);

            SetProductDefinitionGraphValues(productTypeDefinitionGraph, graphPathValues, deviceTypeProcessor);
            deviceTypeProcessor.Process(null);

            productTypeDefinitionGraph.ProductLevel = ProductLevels.ModuleType;
            deviceTypeProcessor.Process(null, out _, MappingMode.InitMapping | MappingMode.Ipc, index);

            return GetGraphPathValues(productTypeDefinitionGraph, deviceTypeProcessor);
        }

        public IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> GetGraphPathValuesFromGraph(IXGraph graph)
        {
            return GetGraphPathValues(graph, _conditionedActionProcessor);
        }

        /// <summary>
        /// Same as GetGraphPathValuesFromGraph but with a processor built for this graph, so it
        /// also works for graphs the shared processor was not created for.
        /// </summary>
        public IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> GetGraphPathValuesFromGraphWithNewProcessor(IXGraph graph)
        {
            var productDefinitionGraph = graph as IProductDefinitionGraph;
            if (!(graph is IProductDefinitionGraph))
            {
                throw new ArgumentException(string.Format("{0} is not IProductDefinitionGraph", "graph"));
            }

            var processor = new ConditionedActionProcessor(productDefinitionGraph, _logger, _productService);
            return GetGraphPathValues(graph, processor);
        }

        /// <summary>
        /// Children of a root ProductDefinition are taken unfiltered. Under a group, template
        /// groups are dropped; a group that has a template group (an instance) is kept only while
        /// Visible, any other group always. Example: children T (template), I1 (instance, visible),
        /// I2 (instance, hidden), P (plain) give I1 and P. The list is ordered by Sorting; any
        /// other object type gives an empty list.
        /// </summary>
        public IEnumerable<IBusinessObject> GetGroups(IXGraph graph, IBusinessObject businessObject, ReturnGroupTypes returnGroupType = ReturnGroupTypes.Normal)
        {
            var productDefinitionGraph = graph as ProductDefinitionGraph;
            if (productDefinitionGraph == null)
            {
                throw new ArgumentNullException("graph");
            }
            var groups = new List<Group>();

            if (businessObject is ProductDefinition)
            {
                groups = productDefinitionGraph.GetGroupsFromParent((ProductDefinition) businessObject).ToList();
            }

            if (businessObject is Group)
            {
                foreach (var group in productDefinitionGraph.GetGroupsFromParent((Group) businessObject).Where(group => !group.Template))
                {
                    if (productDefinitionGraph.GetTemplateGroup(group) != null)
                    {
                        if (group.Visible)
                        {
                            groups.Add(group);
                        }
                    }
                    else
                    {
                        groups.Add(group);
                    }
                }
            }

            groups = groups.OrderBy(grp => grp.Sorting).ToList();

            // Each filter is reached by two enum names. Templates were already removed for group
            // parents, so the template filters can only match groups that came from a
            // ProductDefinition parent. Values not listed return null.
            switch (returnGroupType)
            {
                case ReturnGroupTypes.Normal:
                case ReturnGroupTypes.AllGroups:
                case ReturnGroupTypes.Both:
                    return groups;
                case ReturnGroupTypes.All:
                case ReturnGroupTypes.AllGroupsAndNoTemplate:
                    return groups.Where(group => !group.Template);
                case ReturnGroupTypes.Subgroups:
                case ReturnGroupTypes.OnlyNormalGroup:
                    return groups.Where(group => !group.IsSubGroup);
                case ReturnGroupTypes.TemplateSubgroups:
                case ReturnGroupTypes.OnlyNormalGroupAndTemplate:
                    return groups.Where(group => group.Template && !group.IsSubGroup);
                case ReturnGroupTypes.NormalSubgroups:
                case ReturnGroupTypes.OnlyNormalGroupAndNoTemplate:
                    return groups.Where(group => !group.Template && !group.IsSubGroup);
                case ReturnGroupTypes.Templates:
                case ReturnGroupTypes.OnlySubGroupAndTemplate:
                    return groups.Where(group => group.Template && group.IsSubGroup);
                case ReturnGroupTypes.TemplatesWithInstances:
                case ReturnGroupTypes.OnlySubGroup:
                    return groups.Where(group => group.IsSubGroup);
                case ReturnGroupTypes.Instances:
                case ReturnGroupTypes.OnlySubGroupAndNoTemplate:
                    return groups.Where(group => !group.Template && group.IsSubGroup);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Article options return the second item of each ordered tuple; any exception while
        /// reading them is logged wrapped in a ConfigurationWizardServiceException and turned into
        /// an empty list. List options return their values, graphic options their areas, other
        /// options an empty list.
        /// </summary>
        public IEnumerable<IBusinessObject> GetListValues(IXGraph graph, IBusinessObject option)
        {
            if (!(graph is IProductDefinitionGraph))
            {
                throw new ArgumentNullException("graph");
            }
            if (option == null)
            {
                throw new ArgumentNullException("option");
            }
            if (option is OptionList)
            {
                return ((IProductDefinitionGraph) graph).GetOptionListValuesFromOption((OptionList) option);
            }
            if (option is ArticleOption)
            {
                try
                {
                    var articleList = ((IProductDefinitionGraph) graph).GetOrderedArticles((ArticleOption) option).ToList();
                    if (!articleList.Any())
                    {
                        return new List<IBusinessObject>();
                    }
                    return articleList.Select(item => item.Item2);
                }
                catch (Exception ex)
                {
                    _logger.Error(
                        new ConfigurationWizardServiceException(
                            "ArticleOption as no relation between 'ArticleOptionValue' and 'Article' (look at inner exception)",
                            ex), this);
                    return new List<IBusinessObject>();
                }
            }
            if (option is GraphicOption)
            {
                return ((IProductDefinitionGraph) graph).GetGraphicAreas((GraphicOption) option);
            }
            return new List<IBusinessObject>();
        }

        /// <summary>
        /// Resolves display text by object kind. Articles use the product service's id text for
        /// their article number. Other business objects use a normalized text id built from
        /// application, family, product type and element text id, and only input elements can yield
        /// text; other business objects return null, as does any object that is neither an article,
        /// a business object nor a string.
        /// </summary>
        public string GetLocaleText(object obj, TextTypes textType, string preferredProductFamily = null)
        {
            if (obj is IArticle)
            {
                var article = (IArticle)obj;

                return _productService.GetIdText(article.Mlfb, _localeAppComponent.CurrentCulture);
            }
            if (obj is IBusinessObject)
            {
                // Description and long text requests switch the normalization to the description
                // form of the id.
                var shouldDescriptionIdBeUsed = textType == TextTypes.Description || textType == TextTypes.LongText;
                var currentBusinessObject = GetSelectedBusinessObject();
                var productFamilyName = preferredProductFamily;

                // When no family is preferred, it comes from the current selection: a selected
                // device's family through the product service, or a selected family's name;
                // otherwise it stays null.
                if (currentBusinessObject is Device && productFamilyName == null)
                {
                    var device = (Device) currentBusinessObject;
                    productFamilyName = _productService.GetDeviceFamily(device.DeviceTypeId).Name;
                }

                if (currentBusinessObject is DeviceFamily && productFamilyName == null)
                {
                    productFamilyName = ((DeviceFamily) currentBusinessObject).Name;
                }

                string text = null;

                if (obj is InputElement)
                {
                    var inputElement = obj as InputElement;
                    var textId = inputElement.TextId;
                    var productTypeGroup = GetProductType(inputElement);

                    var productTypeName = (null != productTypeGroup) ? productTypeGroup.Name : string.Empty;

                    // The product type part is the nearest product type group above the element,
                    // or empty when the element is the root or no such group exists.
                    var normalizedTextId = TextIdHelper.NormalizedTextsProgramId("ConfigurationWizard", productFamilyName, productTypeName, textId, shouldDescriptionIdBeUsed);

                    text = _localeTextService.GetText(normalizedTextId, _localeAppComponent.CurrentCulture);

                    // A lookup that returns the id itself counts as a missing translation, so the
                    // caller gets null instead of the raw id.
                    if (text == normalizedTextId)
                    {
                        text = null;
                    }
                    // Template instance groups get their index inserted: for a group named
                    // Port#-;-#3 with the text Port {TemplateInstanceIndex}, the part after the
                    // first marker, 3, replaces the placeholder, giving Port 3.
                    if (!string.IsNullOrEmpty(text) && obj is Group)
                    {
                        var group = obj as Group;
                        if (group.Name.Contains("#-;-#"))
                        {
                            var ident = group.Name;
                            var index = ident.IndexOf(UniqueTemplateInstanceIdent, StringComparison.InvariantCultureIgnoreCase);
                            var instanceIndex = ident.Substring(index + UniqueTemplateInstanceIdent.Length);
                            text = text.Replace(TemplateInstanceIndexPlaceholder, instanceIndex);
                        }
                    }
                }
                return text;
            }
            if (obj is string)
            {
                var id = (string) obj;

                // Plain string ids are looked up by text type: general and resource texts through
                // the locale service, technical, id, description and technical value texts through
                // the product service; any other type returns the id unchanged.
                switch (textType)
                {
                    case TextTypes.General:
                    case TextTypes.Resource:
                        return _localeTextService.GetText(id, _localeAppComponent.CurrentCulture);
                    case TextTypes.TechnicalText:
                    case TextTypes.Technical:
                        return _productService.GetTechnicalText(id, _localeAppComponent.CurrentCulture);
                    case TextTypes.Text:
                        return _productService.GetIdText(id, _localeAppComponent.CurrentCulture);
                    case TextTypes.Description:
                        return _productService.GetDescription(id, _localeAppComponent.CurrentCulture);
                    case TextTypes.TechnicalValue:
                        return _productService.GetTechnicalValueText(id);
                    default:
                        return id;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null rather than an empty sequence when the object is no group.
        /// </summary>
        public IEnumerable<IBusinessObject> GetOptions(IXGraph graph, IBusinessObject businessObject)
        {
            if (!(graph is IProductDefinitionGraph))
            {
                throw new ArgumentNullException("graph");
            }
            if (businessObject is Group)
            {
                return ((IProductDefinitionGraph) graph).GetOptionsFromGroup((Group) businessObject);
            }
            return null;
        }

        /// <summary>
        /// A null predicate accepts every option. The options are snapshotted with ToList, but the
        /// filter runs lazily each time the result is enumerated.
        /// </summary>
        public IEnumerable<IBusinessObject> GetOptions(IXGraph graph, Func<IBusinessObject, bool> predicate)
        {
            if (!(graph is IProductDefinitionGraph))
            {
                throw new ArgumentNullException("graph");
            }
            if (predicate == null)
            {
                predicate = option => true;
            }
            return ((IProductDefinitionGraph) graph).GetInputElements<Option>().ToList().Where(option => predicate(option));
        }

        /// <summary>
        /// Null for non-options; otherwise the option type enum's name as text.
        /// </summary>
        public string GetOptionType(IBusinessObject option)
        {
            if (!(option is Option))
            {
                return null;
            }
            return ((Option) option).OptionType.ToString();
        }

        public IEnumerable<IArticle> GetOrderedArticles(IXGraph graph)
        {
            var productDefinitionGraph = graph as IProductDefinitionGraph;
            if (!(graph is IProductDefinitionGraph))
            {
                throw new ArgumentNullException("graph");
            }
            return productDefinitionGraph.GetOrderedArticles();
        }

        /// <summary>
        /// Searches the child's incoming nodes breadth-first and returns the first group matching
        /// the predicate in that search order, or null.
        /// </summary>
        private static Group GetParent(IProductDefinitionGraph graph, Group child, Func<Group, bool> predicate)
        {
            if (null == child)
            {
                throw new ArgumentNullException("child");
            }
            return Search<IXGraph, IXNode, IXEdge>.BreathFirst.IncomingNodes(graph, child, null).OfType<Group>().Where(predicate).FirstOrDefault();
        }

        /// <summary>
        /// Same search, returning every matching group lazily; a null predicate matches all groups.
        /// </summary>
        private static IEnumerable<Group> GetParents(IProductDefinitionGraph graph, Group child, Func<Group, bool> predicate = null)
        {
            if (null == child)
            {
                throw new ArgumentNullException("child");
            }
            if (predicate == null)
            {
                predicate = g => true;
            }
            return Search<IXGraph, IXNode, IXEdge>.BreathFirst.IncomingNodes(graph, child, null).OfType<Group>().Where(predicate);
        }

        /// <summary>
        /// Builds a single list selection option for a performance list: its value list pairs each
        /// option value's shortened text id with its name, ordered by Sorting, and the
        /// AssistantValueKey property records the key the answer is stored under.
        /// </summary>
        private static IEnumerable<IBusinessObject> GetPerformanceSelectionOptionFromListOption(IProductDefinitionGraph productDefinitionGraph, OptionList listOption, string optionValueKey)
        {
            var selectionOption = new ListOption(listOption.TextId)
            {
                Name = listOption.Name,
                ValueList = productDefinitionGraph.GetOptionValues(listOption).OrderBy(olv => olv.Sorting).Select(olv => new KeyValuePair<string, object>(MutilatedTextId(olv, listOption.TextId), olv.Name)).ToList()
            };
            selectionOption.Properties.Add("AssistantValueKey", optionValueKey);
            return new[] {selectionOption};
        }

        /// <summary>
        /// Builds one boolean selection option per list value, named after that value and carrying
        /// the same AssistantValueKey.
        /// </summary>
        private static IEnumerable<IBusinessObject> GetPlainSelectionOptionFromListOption(IProductDefinitionGraph productDefinitionGraph, OptionList listOption, string optionValueKey)
        {
            var selectionOptions = productDefinitionGraph.GetOptionListValuesFromOption(listOption)
                .Select(olv => new BooleanOption(olv.TextId, string.Empty, string.Empty) {Name = olv.Name}).ToList();
            selectionOptions.ForEach(so => so.Properties.Add("AssistantValueKey", optionValueKey));
            return selectionOptions;
        }

        public IBusinessObject GetProductDefinition(IXGraph graph)
        {
            if (!(graph is IProductDefinitionGraph))
            {
                throw new ArgumentNullException("graph");
            }
            return ((ProductDefinitionGraph) graph).GetProductDefinition();
        }

        /// <summary>
        /// Loads a graph for stored values and makes it the current one: defaults are set, values
        /// applied once with the previous shared processor, which is then reset and replaced by a
        /// new processor for this graph; that processor runs, the values are applied again and
        /// processed, and restoreError reports the second application. Completion of every
        /// top-level group is then recomputed. Missing names, values or file return null and leave
        /// the shared processor as it was.
        /// </summary>
        private IProductDefinitionGraph GetProductDefinitionGraph(ProductLevels productLevel,
            string productFamilyName, string productTypeName, IList<KeyValuePair<string, IScalarTypeDictionary<string,object>>> graphPathValues, out bool restoreError)
        {
            restoreError = false;
            if (string.IsNullOrEmpty(productTypeName) || string.IsNullOrEmpty(productFamilyName) ||
                graphPathValues == null)
            {
                return null;
            }
            var productDefinitionGraph = DeserializeProductDefinitionGraph(productFamilyName, productLevel,
                productTypeName);
            if (null == productDefinitionGraph)
            {
                return null;
            }

            ProcessorValueHelper.SetDefaultValues(productDefinitionGraph, MappingMode.InitMapping | MappingMode.ProductDefinitionGraph);
            SetProductDefinitionGraphValues(productDefinitionGraph, graphPathValues, _conditionedActionProcessor);
            _conditionedActionProcessor?.Reset();
            _conditionedActionProcessor = new ConditionedActionProcessor(productDefinitionGraph, _logger, _productService);
            _conditionedActionProcessor.Process(null);

            restoreError = SetValuesAndProcess(_conditionedActionProcessor, productDefinitionGraph, graphPathValues);
            UpdateGroupCompletionState(productDefinitionGraph);

            return productDefinitionGraph;
        }

        /// <summary>
        /// Reads the stored values from the device's self-association and loads through the
        /// shared-processor overload; only the graph is returned, without its processor.
        /// </summary>
        public IXGraph GetProductDefinitionGraph(IBusinessObject businessObject, out bool restoreError)
        {
            var association = GetGraphPathEdgeFromBusinessObject(businessObject, _solutionGraph);
            var graphPathValues = GetGraphPathValues(association).ToList();
            return GetProductDefinitionGraph(businessObject, graphPathValues, out restoreError).Graph;
        }

        /// <summary>
        /// Derives level, family and type name from the object and wraps the loaded graph with the
        /// shared processor the load just installed; the wrapper is built even when the load
        /// returned null.
        /// </summary>
        public IProcessableGraph GetProductDefinitionGraph(IBusinessObject businessObject, IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPathValues, out bool restoreError)
        {
            restoreError = false;
            if (businessObject == null)
            {
                return null;
            }
            var productLevel = GetProductLevelFromBusinessObject(businessObject);
            var productFamilyName = GetFamilyNameFromBusinessObject(businessObject);
            var productTypeName = GetProductTypeNameFromBusinessObject(businessObject);
            return new ProcessableGraph(
                GetProductDefinitionGraph(productLevel, productFamilyName, productTypeName,
                    graphPathValues.ToList(), out restoreError), _conditionedActionProcessor);
        }

        /// <summary>
        /// Same derivation, but the graph gets its own processor, the shared one is left alone and
        /// the restore result is discarded.
        /// </summary>
        public IProcessableGraph GetProductDefinitionGraph(IBusinessObject businessObject, IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPathValues)
        {
            if (businessObject == null)
            {
                return null;
            }
            var productLevel = GetProductLevelFromBusinessObject(businessObject);
            var productFamilyName = GetFamilyNameFromBusinessObject(businessObject);
            var productTypeName = GetProductTypeNameFromBusinessObject(businessObject);

            return GetProductDefinitionGraphWithNewProcessor(productLevel, productFamilyName, productTypeName,
                graphPathValues.ToList(), out _);
        }

        /// <summary>
        /// Loads a product-type graph straight from a file by root element id, sets defaults and
        /// processes once with its own processor; no stored values are applied, and null comes back
        /// when nothing was deserialized.
        /// </summary>
        public IProcessableGraph GetProductDefinitionGraph(string filePath, string rootElementId)
        {
            var productDefinitionGraph = new DeliveryXmlSerializer().Deserialize(filePath, rootElementId, ProductLevels.ProductType);

            if (null == productDefinitionGraph)
            {
                return null;
            }

            ProcessorValueHelper.SetDefaultValues(productDefinitionGraph, MappingMode.InitMapping | MappingMode.ProductDefinitionGraph);

            var conditionedActionProcessor = new ConditionedActionProcessor(productDefinitionGraph, _logger, _productService);
            conditionedActionProcessor.Process(null);
            return new ProcessableGraph(productDefinitionGraph, conditionedActionProcessor);
        }

        /// <summary>
        /// Like the shared-processor loader, but the new processor is returned through the out
        /// parameter and reset before its first run, and the shared processor is not touched;
        /// processor stays null when the load fails.
        /// </summary>
        IProductDefinitionGraph GetProductDefinitionGraphForMapping(ProductLevels productLevel,
            string productFamilyName, string productTypeName, IList<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPathValues, out ConditionedActionProcessor processor, out bool restoreError)
        {
            processor = null;
            restoreError = false;
            if (string.IsNullOrEmpty(productTypeName) || string.IsNullOrEmpty(productFamilyName) ||
                graphPathValues == null)
            {
                return null;
            }
            var productDefinitionGraph = DeserializeProductDefinitionGraph(productFamilyName, productLevel,
                productTypeName);
            if (null == productDefinitionGraph)
            {
                return null;
            }
            ProcessorValueHelper.SetDefaultValues(productDefinitionGraph, MappingMode.InitMapping | MappingMode.ProductDefinitionGraph);
            processor = new ConditionedActionProcessor(productDefinitionGraph, _logger, _productService);
            SetProductDefinitionGraphValues(productDefinitionGraph, graphPathValues, processor);
            processor.Reset();
            processor.Process(null);

            restoreError = SetValuesAndProcess(processor, productDefinitionGraph, graphPathValues);
            UpdateGroupCompletionState(productDefinitionGraph);

            return productDefinitionGraph;
        }

        /// <summary>
        /// Returns only the graph from a load with its own processor, or null when the object is
        /// null or the load fails.
        /// </summary>
        public IXGraph GetProductDefinitionGraphWithGraphPathValues(IBusinessObject businessObject, IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPathValues, out bool restoreError)
        {
            restoreError = false;
            if (businessObject == null)
            {
                return null;
            }
            var productLevel = GetProductLevelFromBusinessObject(businessObject);
            var productFamilyName = GetFamilyNameFromBusinessObject(businessObject);
            var productTypeName = GetProductTypeNameFromBusinessObject(businessObject);
            return GetProductDefinitionGraphWithNewProcessor(productLevel, productFamilyName, productTypeName, graphPathValues.ToList(), out restoreError)?.Graph;
        }

        /// <summary>
        /// Sets defaults, applies values with a new processor, processes, then applies and
        /// processes again; unlike the shared-processor loader it does not recompute group
        /// completion states.
        /// </summary>
        ProcessableGraph GetProductDefinitionGraphWithNewProcessor(ProductLevels productLevel,
            string productFamilyName, string productTypeName, IList<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPathValues, out bool restoreError)
        {
            restoreError = false;
            if (string.IsNullOrEmpty(productTypeName) || string.IsNullOrEmpty(productFamilyName) ||
                graphPathValues == null)
            {
                return null;
            }
            var productDefinitionGraph = DeserializeProductDefinitionGraph(productFamilyName, productLevel,
                productTypeName);
            if (null == productDefinitionGraph)
            {
                return null;
            }
            ProcessorValueHelper.SetDefaultValues(productDefinitionGraph, MappingMode.InitMapping | MappingMode.ProductDefinitionGraph);
            var newProcessor = new ConditionedActionProcessor(productDefinitionGraph, _logger, _productService);
            SetProductDefinitionGraphValues(productDefinitionGraph, graphPathValues, newProcessor);
            newProcessor.Process(null);

            restoreError = SetValuesAndProcess(newProcessor, productDefinitionGraph, graphPathValues);
            return new ProcessableGraph(productDefinitionGraph, newProcessor);
        }

        /// <summary>
        /// Products, product types and groups map to product-type level, families to family level,
        /// catalog items by whether Source equals Family; any other object defaults to family
        /// level.
        /// </summary>
        private static ProductLevels GetProductLevelFromBusinessObject(IBusinessObject businessObject)
        {
            if (businessObject is IProduct || businessObject is IProductType)
            {
                return ProductLevels.ProductType;
            }
            if (businessObject is IProductFamily)
            {
                return ProductLevels.ProductFamily;
            }
            if (businessObject is Group)
            {
                return ProductLevels.ProductType;
            }
            if (businessObject is CatalogItem)
            {
                return ((CatalogItem) businessObject).Source == "Family"
                    ? ProductLevels.ProductFamily
                    : ProductLevels.ProductType;
            }
            return ProductLevels.ProductFamily;
        }

        /// <summary>
        /// Walks up through the first incoming edge of each element until a product type group is
        /// met. The root ProductDefinition, a source that is no InputElement or an element without
        /// incoming edges end the walk with null; an element with several parents follows only its
        /// first edge.
        /// </summary>
        private static Group GetProductType(InputElement inputElement)
        {
            if (null == inputElement || inputElement is ProductDefinition)
            {
                return null;
            }

            var group = inputElement as Group;
            if (null != group && group.ProductType)
            {
                return group;
            }

            var incomingEdge = inputElement.GetIncomingEdges().FirstOrDefault();
            if (null == incomingEdge)
            {
                return null;
            }
            return GetProductType(incomingEdge.Source as InputElement);
        }

        /// <summary>
        /// Type name used as the deserializer's type id: product type for products and product
        /// types, the family's own name for families, the group name for groups, the catalog item's
        /// family name; empty for anything else, which makes the loaders return null.
        /// </summary>
        private static string GetProductTypeNameFromBusinessObject(IBusinessObject businessObject)
        {
            var productTypeName = string.Empty;
            if (businessObject is IProduct)
            {
                productTypeName = ((IProduct) businessObject).ProductType;
            }
            else if (businessObject is IProductFamily)
            {
                productTypeName = ((IProductFamily) businessObject).Name;
            }
            else if (businessObject is Group)
            {
                productTypeName = ((Group) businessObject).Name;
            }
            else if (businessObject is IProductType)
            {
                productTypeName = ((IProductType) businessObject).ProductType;
            }
            else if (businessObject is CatalogItem)
            {
                productTypeName = CatalogItemHelper.TryGetDeviceFamily((CatalogItem) businessObject)?.Name;
            }
            return productTypeName;
        }

        /// <summary>
        /// Reads the first selected object of the current business state when that state is a
        /// SelectionState. Devices and families come back as they are, a device type gives its
        /// family, a rack gives null and any other identifiable object its parent device in the
        /// solution graph.
        /// </summary>
        public IBusinessObject GetSelectedBusinessObject()
        {
            if (null == _businessStateMachineClient)
            {
                return null;
            }
            var curDeviceState = _businessStateMachineClient.GetCurrentState() as SelectionState;
            if (null != curDeviceState)
            {
                var selectedObject = curDeviceState.SelectedObjects.FirstOrDefault();

                if (selectedObject is Device)
                {
                    return (Device) selectedObject;
                }
                if (selectedObject is DeviceFamily)
                {
                    return (DeviceFamily) selectedObject;
                }
                if (selectedObject is DeviceType)
                {
                    return ((DeviceType)(selectedObject)).DeviceFamily;
                }
                if (selectedObject is Rack)
                {
                    return null;
                }
                if (selectedObject is Identifiable)
                {
                    return _solutionGraph.GetParent<Device>(selectedObject as Identifiable);
                }
            }
            return null;
        }

        /// <summary>
        /// Converts each option of an assistant group into selection options and pairs each with
        /// its source option. The key prefix is generated from the parent group's name and this
        /// group's name, and OptionToSelectionOption appends each option's compressed name to it.
        /// </summary>
        public IEnumerable<Tuple<IBusinessObject, IBusinessObject>> GetSelectionOptionFromAssistantGroup(IXGraph graph, IBusinessObject businessObject)
        {
            var productDefinitionGraph = graph as IProductDefinitionGraph;
            if (null == productDefinitionGraph)
            {
                throw new ConfigurationWizardServiceException("Graph is not an IProductDefinitionGraph");
            }
            var group = businessObject as Group;
            var idPrefix = IpcAssistantPropertiesHelper.GenerateIpcOptionKey(productDefinitionGraph.GetParentGroup(group).Name, group?.Name);
            var result = new List<Tuple<IBusinessObject, IBusinessObject>>();
            foreach (var option in productDefinitionGraph.GetOptionsFromGroup(group))
            {
                result.AddRange(OptionToSelectionOption(option, productDefinitionGraph, idPrefix).Select(selectionOption => new Tuple<IBusinessObject, IBusinessObject>(option, selectionOption)));
            }
            return result;
        }

        #region UnsupportedOptions

        /// <summary>
        /// Only performance bool options are supported; any other bool option throws
        /// ArgumentException. The result is one boolean selection option named after the option.
        /// </summary>
        private IEnumerable<IBusinessObject> GetSelectionOptionFromBoolOption(OptionBool optionBool, string optionValueKey)
        {
            if (!IpcAssistantPropertiesHelper.IsPerformanceOption(optionBool))
            {
                throw new ArgumentException("Option type not yet supported as plain option: " + optionBool.GetType());
            }
            var selectionOption = new BooleanOption(optionBool.TextId, string.Empty, string.Empty) {Name = optionBool.Name};
            selectionOption.Properties.Add("AssistantValueKey", optionValueKey);
            return new[] {selectionOption};
        }

        /// <summary>
        /// Performance lists become one list option holding all values; other lists become one
        /// boolean option per value.
        /// </summary>
        private static IEnumerable<IBusinessObject> GetSelectionOptionFromListOption(IProductDefinitionGraph productDefinitionGraph, OptionList listOption, string optionValueKey)
        {
            if (IpcAssistantPropertiesHelper.IsPerformanceOption(listOption))
            {
                return GetPerformanceSelectionOptionFromListOption(productDefinitionGraph, listOption, optionValueKey);
            }
            return GetPlainSelectionOptionFromListOption(productDefinitionGraph, listOption, optionValueKey);
        }

        /// <summary>
        /// Limits and step size are written with the invariant culture, so 2.5 becomes 2.5 whatever
        /// the UI culture; Value stays null, so no number is preselected.
        /// </summary>
        private IEnumerable<IBusinessObject> GetSelectionOptionFromNumberOption(OptionNumber numberOption, string optionValueKey)
        {
            var selectionOption = new SpinnerOption(numberOption.TextId)
            {
                Name = numberOption.Name,
                Max = numberOption.MaxValue.ToString(CultureInfo.InvariantCulture),
                Min = numberOption.MinValue.ToString(CultureInfo.InvariantCulture),
                Value = null,
                StepSize =  numberOption.DefaultStepSize.ToString(CultureInfo.InvariantCulture)
            };
            selectionOption.Properties.Add("AssistantValueKey", optionValueKey);
            return new[] { selectionOption };
        }

        #endregion

        /// <summary>
        /// Finds the group the wizard starts in. For a family it is the first root child by
        /// Sorting; for a product or product type it is the first group whose Name equals its
        /// product type, which is made visible and active as a side effect. Other objects give
        /// null.
        /// </summary>
        public IBusinessObject GetStartGroup(IXGraph graph, IBusinessObject selectedBusinessObject)
        {
            if (!(graph is IProductDefinitionGraph))
            {
                throw new ArgumentNullException("graph");
            }
            if (selectedBusinessObject == null)
            {
                return null;
            }
            var pdGraph = (IProductDefinitionGraph) graph;
            if (selectedBusinessObject is IProductFamily)
            {
                var rootNode = pdGraph.GetProductDefinition();
                return rootNode == null ? null : GetGroups(pdGraph, rootNode).FirstOrDefault();
            }
            if (selectedBusinessObject is IProduct)
            {
                var group = pdGraph.GetInputElements<Group>()
                    .FirstOrDefault(
                        g => g.Name == ((IProduct) selectedBusinessObject).ProductType);
                if (null != group)
                {
                    group.Visible = true;
                    group.Active = true;
                }
                return group;
            }
            if (selectedBusinessObject is IProductType)
            {
                var group = pdGraph.GetInputElements<Group>()
                    .FirstOrDefault(
                        g => g.Name == ((IProductType) selectedBusinessObject).ProductType);
                if (null != group)
                {
                    group.Visible = true;
                    group.Active = true;
                }
                return group;
            }
            return null;
        }

        /// <summary>
        /// TaskScheduler.FromCurrentSynchronizationContext throws InvalidOperationException when
        /// the calling thread has no synchronization context, so this must be called from a thread
        /// that has one, such as the UI thread.
        /// </summary>
        public ITechnicalCompareArea GetTechnicalCompareArea(bool shouldArticleCompare,
            IEnumerable<object> additionalInfos, Action<string> itemSelectedAction)
        {
            return TechnicalCompareFactory.GetTechnicalCompareArea(true, new object[] { TaskScheduler.FromCurrentSynchronizationContext(), TechnicalCompareOptions.TrustGraph }, itemSelectedAction);
        }

        public IEnumerable<Tuple<string, ValueWithUnit>> GetTechnicalDatas(string id)
        {
            return _productService.GetTechnicalDatas(id);
        }

        /// <summary>
        /// Flattens the technical structure through SubStructure into one list.
        /// </summary>
        public IEnumerable<TechnicalStructureObject> GetTechnicalStructure(string productGroupId)
        {
            if (string.IsNullOrEmpty(productGroupId))
            {
                throw new ArgumentNullException("productGroupId");
            }
            return _productService.GetTechnicalStructure(productGroupId).DepthFlatten(item => item.SubStructure).ToList();
        }

        private bool IsConfigurationIncomplete(IProductDefinitionGraph graph, IBusinessObject target)
        {
            var startGroup = GetStartGroup(graph, target) as Group;
            return IsIncomplete(graph, startGroup);
        }

        /// <summary>
        /// A graph of any other type counts as incomplete.
        /// </summary>
        public bool IsConfigurationIncomplete(IXGraph graph, IBusinessObject target)
        {
            var productDefinitionGraph = graph as IProductDefinitionGraph;
            return productDefinitionGraph == null || IsConfigurationIncomplete(productDefinitionGraph, target);
        }

        /// <summary>
        /// A missing start group counts as complete, an incomplete start group as incomplete.
        /// Otherwise any recursive subgroup that is incomplete, active and visible makes the result
        /// true, but only when the helper reports its parents visible, so an incomplete subgroup
        /// under a hidden parent is ignored.
        /// </summary>
        private static bool IsIncomplete(IProductDefinitionGraph graph, Group startGroup)
        {
            if (null == startGroup)
            {
                return false;
            }

            if (startGroup.Status == CompletionState.incomplete)
            {
                return true;
            }

            // Search for incomplete sub groups of this node:
            return graph.GetGroupsRecursive(startGroup)
                .Where(group => group.Status == CompletionState.incomplete && group.Active && group.Visible)
                .Any(incompleteGroup => ProductDefinitionGraphHelper.IsParentVisible(graph, incompleteGroup));
        }

        /// <summary>
        /// Several enum names map to each model type; Checkbox, OptionBool and Boolean, for
        /// example, all test for OptionBool. Values not listed throw; a null option gives false for
        /// every listed value.
        /// </summary>
        public bool IsOptionType(IBusinessObject option, OptionTypes type)
        {
            switch (type)
            {
                case OptionTypes.ArticleList:
                case OptionTypes.ArticleOption:
                case OptionTypes.ArticleOptionValue:
                case OptionTypes.Article:
                    return option is ArticleOption;
                case OptionTypes.CheckboxList:
                case OptionTypes.OptionList:
                case OptionTypes.ListOptionValue:
                case OptionTypes.List:
                    return option is OptionList;
                case OptionTypes.Checkbox:
                case OptionTypes.OptionBool:
                case OptionTypes.Boolean:
                    return option is OptionBool;
                case OptionTypes.TextInput:
                case OptionTypes.OptionNumber:
                case OptionTypes.Interval:
                case OptionTypes.Number:
                    return option is OptionNumber;
                case OptionTypes.TextLabel:
                case OptionTypes.OptionText:
                    return option is OptionText;
                case OptionTypes.Header:
                case OptionTypes.OptionHeader:
                    return option is HeaderOption;
                case OptionTypes.Graphic:
                case OptionTypes.OptionGraphic:
                case OptionTypes.GraphicOptionValue:
                    return option is GraphicOption;
                case OptionTypes.Information:
                case OptionTypes.OptionInformation:
                case OptionTypes.IconOptionValue:
                    return option is InformationOption;
                default:
                    throw new ConfigurationWizardServiceException("unknown option type");
            }
        }

        /// <summary>
        /// Same mapping for option values; values not listed throw ArgumentOutOfRangeException.
        /// </summary>
        public bool IsOptionValueType(IBusinessObject optionValue, OptionValueTypes type)
        {
            switch (type)
            {
                case OptionValueTypes.OptionList:
                    return optionValue is OptionListValue;
                case OptionValueTypes.Article:
                case OptionValueTypes.ArticleOption:
                    return optionValue is ArticleOptionValue;
                case OptionValueTypes.Graphic:
                case OptionValueTypes.GraphicArea:
                case OptionValueTypes.InvisibleForCount:
                    return optionValue is GraphicArea;
                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }

        /// <summary>
        /// Removes the option's text id plus a dot from the value's text id: Opt.Speed with option
        /// id Opt gives Speed. Replace removes every occurrence, not only a leading one.
        /// </summary>
        private static string MutilatedTextId(OptionValue olv, string textId)
        {
            var mutilatedTextId = olv.TextId.Replace(textId + ".", "");
            return mutilatedTextId;
        }

        /// <summary>
        /// Builds the answer key from the group prefix, a dot and the compressed option name.
        /// Lists, numbers and bools are converted; any other option type throws ArgumentException,
        /// which ends the whole group's conversion.
        /// </summary>
        private IEnumerable<IBusinessObject> OptionToSelectionOption(Option option, IProductDefinitionGraph productDefinitionGraph, string optionValueKeyForGroup)
        {
            var optionValueKey = optionValueKeyForGroup + "." + IpcAssistantPropertiesHelper.CompressedName(option.Name);
            if (option is OptionList)
            {
                return GetSelectionOptionFromListOption(productDefinitionGraph, option as OptionList, optionValueKey);
            }
            if (option is OptionNumber)
            {
                return GetSelectionOptionFromNumberOption(option as OptionNumber, optionValueKey);
            }
            if (option is OptionBool)
            {
                return GetSelectionOptionFromBoolOption(option as OptionBool, optionValueKey);
            }

            throw new ArgumentException("Option type not supported: " + option.GetType());
        }

        /// <summary>
        /// Recomputes completion from the group's parent group when it has one, else from the group
        /// itself; non-groups are ignored.
        /// </summary>
        private void RefreshGroupCompletionState(IXGraph graph, IBusinessObject group)
        {
            var selectedGroup = group as Group;
            if (null == selectedGroup)
            {
                return;
            }
            var groupToRefresh = graph.GetParent<Group>(selectedGroup) ?? selectedGroup;
            ProductDefinitionGraphHelper.UpdateGroupCompletionState(graph as IProductDefinitionGraph, groupToRefresh);
        }

        /// <summary>
        /// Hands the module message to the application state machine, which then moves to that module.
        /// </summary>
        public void RegistOnApplicationStateMachine(object moduleInfo)
        {
            _applicationStateMachineClient.Process(moduleInfo);
        }

        /// <summary>
        /// Null observers are ignored; the filter travels with the observer to the change tracking
        /// manager.
        /// </summary>
        public void RegistOnChangedTrackingService(IObserver observer, Func<object, object, IEnumerable<IEnumerable<object>>> notificationFilter)
        {
            if (null == observer)
            {
                return;
            }
            _changeTrackingService.Manager.Attach(observer, notificationFilter);
        }

        /// <summary>
        /// A null sender is replaced by this service. Next and back-to-creating messages are
        /// published in any case, carrying the project device properties view model when one
        /// exists; order list messages are published only when that view exists. Other message
        /// types do nothing.
        /// </summary>
        public void SendMessage(MessageTypes messageType, object sender, object additionalInformation)
        {
            if (null == sender)
            {
                sender = this;
            }
            switch (messageType)
            {
                case MessageTypes.GoBackConfigurationToCreatingDevice:
                case MessageTypes.GoNextMessage:
                {
                        var view = _navigationManager.GetViewModelForModule("ProjectDeviceProperties");
                        _messenger.Publish(view == null
                            ? new GoNextTechMessage(sender, null, null)
                            : new GoNextTechMessage(sender, (view as ModuleViewModelBase), null));
                        break;
                }
                case MessageTypes.GoBackConfigurationToDeviceSummary:
                case MessageTypes.GoToOrderListMessage:
                case MessageTypes.ActivateOrderListView:
                {
                    var view = _navigationManager.GetViewModelForModule("OrderList");
                    if (view != null)
                        _messenger.Publish(new GoNextTechMessage(sender, (view as ModuleViewModelBase), null));
                    break;
                }
            }
        }

        /// <summary>
        /// Only string, double and bool are stored; the test is on the boxed runtime type, so an
        /// int such as 5 throws while 5.0 is stored.
        /// </summary>
        public void SetDefaultValue(IBusinessObject option, object value)
        {
            if (value is string)
            {
                option.SetProperty("DefaultValue", (string) value);
            }
            else if (value is double)
            {
                option.SetProperty("DefaultValue", (double) value);
            }
            else if (value is bool)
            {
                option.SetProperty("DefaultValue", (bool) value);
            }
            else
            {
                throw new ConfigurationWizardServiceException("undefined valuetype");
            }
        }

        /// <summary>
        /// The helper's result is the flag callers treat as a restore error.
        /// </summary>
        private bool SetProductDefinitionGraphValues(IProductDefinitionGraph graph,
            IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPathValues, ConditionedActionProcessor processor)
        {
            return GraphPathValueHelper.SetProductDefinitionGraphValues(graph, graphPathValues, processor, _logger);
        }

        /// <summary>
        /// Applies the values, then runs the processor over the whole graph; the returned flag
        /// comes from the application step.
        /// </summary>
        private bool SetValuesAndProcess(ConditionedActionProcessor processor, IProductDefinitionGraph productDefinitionGraph, IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPathValuesList)
        {
            var restoreError = SetProductDefinitionGraphValues(productDefinitionGraph, graphPathValuesList, processor);
            processor.Process(null);
            return restoreError;
        }

        /// <summary>
        /// Reads a boolean flag property of the type's family. No family or no property gives
        /// false; the value must parse with bool.TryParse, so True gives true while yes or 1 give
        /// false.
        /// </summary>
        public bool ShowKompaTool(string deviceType)
        {
            var deviceFamily = _productService.GetDeviceFamily(deviceType);
            if (deviceFamily == null)
            {
                return false;
            }
            var showKompaTool = _productService.GetPropertyValueById(deviceFamily.Name, "ShowKompaTool");
            if (showKompaTool == null)
            {
                return false;
            }
            return Boolean.TryParse(showKompaTool.AsString(), out var show) && show;
        }

        /// <summary>
        /// Only the two wizard-end message types are handled, both mapped to
        /// WizardEndedTechMessage; other types and null actions are ignored.
        /// </summary>
        public void SubscribeMessage(MessageTypes messageType, Action<Message> action)
        {
            if (null == action)
            {
                return;
            }
            switch (messageType)
            {
                case MessageTypes.WizardEnded:
                case MessageTypes.WizardEndingMessage:
                    _messenger.Subscribe<WizardEndedTechMessage>(action);
                    break;
            }
        }

        /// <summary>
        /// Checks, if the current graph options can be resetted to get back to standard options.
        /// For this the current graph will be replaced by a new deserialized graph if all options
        /// that are used for generating rules are in standard mode.
        /// </summary>
        /// <param name="productDefinitionGraph">The current product definition graph.</param>
        /// <returns>True, if the graph was cleaned. False if not.</returns>
        private bool TryCleanProductDefinitionGraph(IProductDefinitionGraph productDefinitionGraph, SetOptionMetaInfo metaInfo)
        {
            if (null == productDefinitionGraph)
            {
                throw new ArgumentNullException("productDefinitionGraph");
            }
            if (null == metaInfo.Option)
            {
                throw new ArgumentNullException("Option");
            }

            // Cleaning happens only when the edited option lies outside any assistant group, the
            // selected product type is an assistant type and it is visible or active; every other
            // case returns false and EditOption sets the value itself.
            var productGroup = productDefinitionGraph.GetGroup(metaInfo.Option);
            var isAssistantGroupAvailable = GetParents(productDefinitionGraph, productGroup, group => group.IsAssistentType);
            if (isAssistantGroupAvailable == null || isAssistantGroupAvailable.Any() || productGroup.IsAssistentType)
            {
                return false;
            }

            var productType = productDefinitionGraph.GetSelectedProductType();
            if (productType == null)
            {
                return false;
            }

            if (!productType.IsAssistentType)
            {
                return false;
            }
            if (!productType.Visible && !productType.Active)
            {
                return false;
            }

            var pdRoot = productDefinitionGraph.GetProductDefinition();

            if (null == pdRoot)
            {
                throw new Exception("current product definition graph has no root element of type 'ProductDefinition'.");
            }

            // The family-level graph is loaded fresh. The new value is set on the current graph
            // first, its values are read back with the shared processor and applied to the fresh
            // graph, and only then does Replace run, so the edit is carried over.
            var startGraph = DeserializeProductDefinitionGraph(pdRoot.ProductFamily.ToString(), ProductLevels.ProductFamily, pdRoot.ProductFamily.ToString());

            ProcessorValueHelper.SetOptionValue(productDefinitionGraph, metaInfo.Option, metaInfo.NewValue, metaInfo.OptionValue, metaInfo.Count, true);
            SetProductDefinitionGraphValues(startGraph, GetGraphPathValues(productDefinitionGraph, _conditionedActionProcessor), _conditionedActionProcessor);

            XGraphHelper.Replace(startGraph, productDefinitionGraph);

            if (null == metaInfo.Option)
            {
                throw new Exception("option not set!");
            }

            // The meta info is re-pointed by id at the fresh graph's nodes, which the processor
            // call in EditOption then uses; an id not found there becomes null.
            metaInfo.Option = startGraph.GetInputElement(metaInfo.Option.Id) as Option;

            if (null != metaInfo.OptionValue)
            {
                metaInfo.OptionValue = startGraph.GetInputElement(metaInfo.OptionValue.Id) as OptionValue;
            }
            return true;
        }

        /// <summary>
        /// Null observers are ignored.
        /// </summary>
        public void UnregistOnChangedTrackingService(IObserver observer)
        {
            if (null == observer)
            {
                return;
            }
            _changeTrackingService.Manager.Detach(observer);
        }

        /// <summary>
        /// Mirrors SubscribeMessage: either wizard-end type removes the action from
        /// WizardEndedTechMessage.
        /// </summary>
        public void UnsubscribeMessage(MessageTypes messageType, Action<Message> action)
        {
            if (null == action)
            {
                return;
            }
            switch (messageType)
            {
                case MessageTypes.WizardEnded:
                case MessageTypes.WizardEndingMessage:
                    _messenger.Unsubscribe<WizardEndedTechMessage>(action);
                    break;
            }
        }

        /// <summary>
        /// Recomputes the completion state of each top-level group under the root.
        /// </summary>
        private static void UpdateGroupCompletionState(IProductDefinitionGraph productDefinitionGraph)
        {
            var pd = productDefinitionGraph.GetProductDefinition();
            foreach (var group in productDefinitionGraph.GetGroupsFromParent(pd))
            {
                ProductDefinitionGraphHelper.UpdateGroupCompletionState(productDefinitionGraph, @group);
            }
        }

        /// <summary>
        /// Resets the options the graph reports as selected, before stored values are applied
        /// again. Types are matched exactly with GetType, so subclasses of these option types are
        /// not reset. Bool, number and text options fall back to their defaults; list, article and
        /// graphic options lose their value and every option value selection; article options get
        /// DefaultCount 0; count associations return to their default count.
        /// </summary>
        private static void ClearSelectedOptions(IXGraph graph)
        {
            if (!(graph is IProductDefinitionGraph))
            {
                throw new ArgumentNullException("graph");
            }
            var productDefinitionGraph = (IProductDefinitionGraph) graph;

            var results = GraphPathValueHelper.GetSelectedObjects(productDefinitionGraph, GraphPathValuesSelectMode.UseUserValueAndDefaultValue).ToList();

            #region Reset OptionBool default values

            results.Where(t => t.Key.GetType() == typeof (OptionBool)).Select(t => t.Key).OfType<OptionBool>().ForEach(option =>
            {
                option.Value = option.DefaultValue.ToString();
                option.UserValue = null;
            });

            #endregion

            #region Reset OptionNumber default values

            // Number defaults are written with the invariant culture, so 2.5 is stored as 2.5 in
            // any UI culture.
            results.Where(t => t.Key.GetType() == typeof (OptionNumber)).Select(t => t.Key).OfType<OptionNumber>().ForEach(option =>
            {
                option.Value = option.DefaultValue.ToString(CultureInfo.InvariantCulture);
                option.UserValue = null;
            });

            #endregion

            #region Reset OptionText default values

            results.Where(t => t.Key.GetType() == typeof (OptionText)).Select(t => t.Key).OfType<OptionText>().ForEach(option =>
            {
                option.Value = option.DefaultValue;
                option.UserValue = null;
            });

            #endregion

            foreach (var result in results.Where(
                t => t.Key.GetType() == typeof (OptionList) || t.Key.GetType() == typeof (ArticleOption) || t.Key.GetType() == typeof (GraphicOption)))
            {
                if (result.Key is Option)
                {
                    ((Option) result.Key).Value = null;
                    ((Option) result.Key).UserValue = null;
                }
                if (result.Key is ArticleOption)
                {
                    (result.Key as ArticleOption).DefaultCount = 0;
                }
                foreach (var olv in result.Value.OfType<OptionValue>())
                {
                    olv.Selected = false;
                    olv.UserSelected = false;
                }
            }

            results.Where(t => t.Key.GetType() == typeof (CountAssociation)).Select(t => t.Key).OfType<
                CountAssociation>().ForEach(option =>
                {
                    option.Count = option.DefaultCount;
                });
        }

        /// <summary>
        /// Rebuilds the selection from a device: clears the selected options, applies the device's
        /// stored extension values with the shared processor when an extension exists, and
        /// processes in both cases, so the shared processor must belong to this graph.
        /// </summary>
        public void UpdateSelectedOptions(IXGraph productDefinitionGraph, IBusinessObject businessObject)
        {
            if (!(productDefinitionGraph is IProductDefinitionGraph))
            {
                throw new ArgumentNullException("productDefinitionGraph");
            }
            var pdGraph = (IProductDefinitionGraph) productDefinitionGraph;
            if (!(businessObject is Device))
            {
                throw new ArgumentNullException("businessObject");
            }
            var device = (Device) businessObject;
            var solutionGraphAssociation = DeviceHelper.GetDeviceExtension(_solutionGraph, device);

            ClearSelectedOptions(productDefinitionGraph);
            if (null == solutionGraphAssociation)
            {
                _conditionedActionProcessor.Process(null);
            }
            else
            {
                SetProductDefinitionGraphValues(pdGraph, GetGraphPathValues(solutionGraphAssociation), _conditionedActionProcessor);
                _conditionedActionProcessor.Process(null);
            }
        }

        #endregion
    }
}
