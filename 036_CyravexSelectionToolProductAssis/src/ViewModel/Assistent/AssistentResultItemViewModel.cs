/*
 * Builds one node of the assistant's result tree and keeps it in step with the shared
 * AssistentModel. A top-level device node (Parent null) fills its Articles with its plain articles
 * and then adds folder nodes for connection boxes, starter kits and SIPLUS articles. Every node
 * below a device, including those inside folders, gets that device as its Parent. Checking a node
 * adds its identifier to the model's CompareItems, pushes the state down to its children and
 * recomputes the folder and device above it. Selecting a node writes it into the model. Every node
 * then watches the model's PropertyChanged to mirror which node is selected, so Dispose must run
 * to detach it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.SelectionTool.Product.Assistent.Helpers;
using Cyravex.SelectionTool.Product.Assistent.Model;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;
using Cyravex.Business.SelectionTool.Specific.StarterKits;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Product.Assistent.ViewModel.Assistent
{
    public class AssistentResultItemViewModel : ViewModelBase
    {
        /// <summary>
        /// Text id that GetInfoIconInformation returns for articles that belong to both the Siplus
        /// and the PowerSupply article groups.
        /// </summary>
        private const string SiplusSitopAttentionTextId = "Assistent.Sitop.Attention.Siplus";
        /// <summary>
        /// Created lazily by the Articles getter, so it is never null when read through the
        /// property.
        /// </summary>
        private ObservableCollection<AssistentResultItemViewModel> _articles;
        private AssistentModel _assistentModel;
        private string _identifiable;
        private string _identifiableDeviceType;
        private bool _identifiableIsChecked;
        private bool _identifiableIsExpanded;
        private bool _identifiableIsSelected;
        private string _infoIconInformation;
        private IProductService _productService;

        /// <summary>
        /// The constructor subscribes to the model's PropertyChanged, which Dispose undoes. Only a
        /// root node (Parent null) builds sub-articles, and its children and folders are all
        /// created with a non-null parent, so the tree is never more than device, folder and
        /// article deep.
        /// </summary>
        public AssistentResultItemViewModel(string identifiable, string identifiableDeviceType,
            AssistentModel assistentModel, AssistentResultItemViewModel parent, string infoIconInfomation)
        {
            _identifiable = identifiable;
            _identifiableDeviceType = identifiableDeviceType;
            _assistentModel = assistentModel;
            _assistentModel.PropertyChanged += OnPropertyChanged;
            Parent = parent;
            _infoIconInformation = infoIconInfomation;
            _productService = _assistentModel.ProductService;

            CreateDeviceTypeCommand = new DelegateCommand(
                OnCreateDeviceTypeCommandExecute,
                OnCreateDeviceTypeCommandCanExecute);

            // Only the presence of the ShowArticles key on the device family is tested, not its
            // value.
            if (_assistentModel.DecisionGraph.GetDeviceFamily().Properties.GetKeyValue("ShowArticles") != null &&
                Parent == null)
            {
                CreateSubArticles();
            }

            // Folder nodes get their children only after construction, so this never expands them,
            // which is why their creators set IdentifiableIsExpanded in the initializer.
            if (Articles.Any())
            {
                IdentifiableIsExpanded = true;
            }

            // A node created for an identifier already in CompareItems starts checked, with no
            // cascade and no change event.
            CheckCompareState();
        }

        /// <summary>
        /// A leaf node is always active. A node with children, including folders such as
        /// StarterKits, is active only if the helper allows creation for its identifier. This gates
        /// compare-list changes, selection and the create command.
        /// </summary>
        public bool Activ
        {
            get
            {
                return !Articles.Any() || AssistantResultHelper.IsCreationAllowedByAssistent(_productService, _identifiable);
            }
        }

        public ObservableCollection<AssistentResultItemViewModel> Articles
        {
            get { return _articles ?? (_articles = new ObservableCollection<AssistentResultItemViewModel>()); }
        }

        public DelegateCommand CreateDeviceTypeCommand { get; private set; }

        public string Identifiable
        {
            get { return _identifiable; }
            set
            {
                _identifiable = value;
                RaisePropertyChanged(() => Identifiable);
            }
        }

        public string IdentifiableDeviceType
        {
            get { return _identifiableDeviceType; }
            set
            {
                _identifiableDeviceType = value;
                RaisePropertyChanged(() => IdentifiableDeviceType);
            }
        }

        public bool IdentifiableIsChecked
        {
            get { return _identifiableIsChecked; }
            set
            {
                _identifiableIsChecked = value;

                // The Contains test keeps CompareItems free of duplicates. An inactive node never
                // adds or removes itself but still passes its state to children and parents.
                if (_identifiableIsChecked)
                {
                    if (!_assistentModel.CompareItems.Contains(Identifiable) && Activ)
                    {
                        _assistentModel.CompareItems.Add(Identifiable);
                    }
                }
                else
                {
                    if (_assistentModel.CompareItems.Contains(Identifiable) && Activ)
                    {
                        _assistentModel.CompareItems.Remove(Identifiable);
                    }
                }

                // Each child's own setter then calls back into this node through
                // ChangedCheckStateByChild. Example: checking a device with children A and B sets
                // A first, the device is recomputed as unchecked because B is not yet checked,
                // then B is set and the device is recomputed as checked.
                if (Articles.Any())
                {
                    foreach (var article in Articles)
                    {
                        article.IdentifiableIsChecked = value;
                    }
                }

                // Items inside the SIPLUS, connection box and starter kit folders are created with
                // the device node as parent, not the folder. Their folder is therefore recomputed
                // first, then the device node from its own children.
                if (Parent != null)
                {
                    // Null for a direct child of the device node; otherwise the folder whose
                    // Articles hold this node.
                    var folder = Parent.Articles.FirstOrDefault(article => article.Articles.Contains(this));
                    if (folder != null)
                    {
                        folder.ChangedCheckStateByChild(value);
                    }
                    Parent.ChangedCheckStateByChild(value);
                }

                RaisePropertyChanged(() => IdentifiableIsChecked);
            }
        }

        public bool IdentifiableIsExpanded
        {
            get { return _identifiableIsExpanded; }
            set
            {
                _identifiableIsExpanded = value;
                RaisePropertyChanged(() => IdentifiableIsExpanded);
            }
        }

        public bool IdentifiableIsSelected
        {
            get { return _identifiableIsSelected; }
            // The value is never stored here. The local flag changes only when the model reports
            // SelectedDeviceTypeChanged. Passing false, or selecting an inactive node, leaves the
            // model untouched.
            set
            {
                if (value && Activ)
                {
                    _assistentModel.SelectedDeviceType = this;
                    _assistentModel.SelectedItem = Identifiable;
                }
            }
        }

        public string IdentifiableName
        {
            // Localized display text for the identifier in the model's current culture.
            get { return _productService.GetIdText(Identifiable, _assistentModel.LocaleAppComponent.CurrentCulture); }
        }

        public string InfoIconInfomation
        {
            get { return _infoIconInformation; }
            set
            {
                _infoIconInformation = value;
                RaisePropertyChanged(() => InfoIconInfomation);
            }
        }

        public bool IsVisible
        {
            get { return ShowArticlesOrFolder(); }
        }

        public AssistentResultItemViewModel Parent { get; private set; }

        /// <summary>
        /// The folder's identifier is the device type with "_ConnectionBox" appended, so
        /// MobilePanel2nd becomes MobilePanel2nd_ConnectionBox. The articles inside it get this
        /// device node as Parent, not the folder.
        /// </summary>
        private void AddConnectionBoxArticles(IEnumerable<string> connectionBoxArticles, string deviceType)
        {
            if (string.IsNullOrEmpty(deviceType))
            {
                return;
            }

            // Materialized once because the sequence is read twice, by Any and by the loop.
            var connectionBoxArticlesList = connectionBoxArticles.ToList();
            if (!connectionBoxArticlesList.Any())
            {
                return;
            }

            var connectionBoxFolder = new AssistentResultItemViewModel($"{deviceType}_ConnectionBox", deviceType, _assistentModel, this, null)
            {
                IdentifiableIsExpanded = true
            };
            Articles.Add(connectionBoxFolder);

            foreach (var connectionBoxMlfb in connectionBoxArticlesList)
            {
                var additionalInformation = GetInfoIconInformation(connectionBoxMlfb);
                connectionBoxFolder.Articles.Add(new AssistentResultItemViewModel(connectionBoxMlfb, deviceType, _assistentModel, this, additionalInformation));
            }
        }

        /// <summary>
        /// The folder is added even when the device type has no articles. Each call adds its own
        /// folder, and all of them carry the identifier StarterKits, which ShowArticlesOrFolder
        /// relies on.
        /// </summary>
        private void AddStarterKitsArticles(string starterKitsDeviceType)
        {
            if (string.IsNullOrEmpty(starterKitsDeviceType))
            {
                return;
            }
            var starterKits = _productService.GetArticlesForDeviceType(starterKitsDeviceType);

            var starterKitsFolder = new AssistentResultItemViewModel("StarterKits", starterKitsDeviceType, _assistentModel, this, null)
            {
                IdentifiableIsExpanded = true
            };
            Articles.Add(starterKitsFolder);

            // Add Starter Kits elements
            foreach (var starterKitMlfb in starterKits)
            {
                var additionalInformation = GetInfoIconInformation(starterKitMlfb);
                starterKitsFolder.Articles.Add(new AssistentResultItemViewModel(starterKitMlfb, starterKitsDeviceType, _assistentModel, this, additionalInformation));
            }
        }

        /// <summary>
        /// The parent is checked only if every child is checked. With no children it ends up
        /// unchecked. The field is set directly so the change does not cascade back down to the
        /// children. A child that is unchecked also takes the parent out of the compare list.
        /// </summary>
        private void ChangedCheckStateByChild(bool childIsChecked)
        {
            var isChecked = false;

            foreach (var item in Articles)
            {
                if (item.IdentifiableIsChecked)
                {
                    isChecked = true;
                }
                else
                {
                    isChecked = false;
                    break;
                }
            }

            _identifiableIsChecked = isChecked;
            if (!isChecked && !childIsChecked && _assistentModel.CompareItems.Contains(Identifiable) && Activ)
            {
                _assistentModel.CompareItems.Remove(Identifiable);
            }
            RaisePropertyChanged(() => IdentifiableIsChecked);
        }

        /// <summary>
        /// The setter already cascades to the direct children. The explicit recursion sets every
        /// descendant again, so children end up with the same state but their setters run more than
        /// once.
        /// </summary>
        public void ChangedIdentifiableCheckedState(bool checkState)
        {
            IdentifiableIsChecked = checkState;
            Articles.ForEach(article => article.ChangedIdentifiableCheckedState(checkState));
        }

        /// <summary>
        /// Writes the field directly, so neither CompareItems nor the tree's other nodes are
        /// touched.
        /// </summary>
        private void CheckCompareState()
        {
            if (string.IsNullOrEmpty(Identifiable))
            {
                return;
            }

            if (_assistentModel.CompareItems.Contains(Identifiable))
            {
                _identifiableIsChecked = true;
            }
        }

        /// <summary>
        /// Articles end up in this order: plain articles, then the connection box folder, then one
        /// folder per starter kit device type, and finally the SIPLUS folder. Only the first
        /// project and the device whose DeviceTypeId equals this node's identifier are used; if
        /// either is missing, the node stays childless.
        /// </summary>
        private void CreateSubArticles()
        {
            var project = _assistentModel.ResultAssistentSubGraph.GetProjects(_assistentModel.ResultAssistentSubGraph.GetSolution()).FirstOrDefault();
            if (null == project)
            {
                return;
            }

            var device = _assistentModel.ResultAssistentSubGraph.GetDevices(project).FirstOrDefault(item => item.DeviceTypeId == Identifiable);
            if (null == device)
            {
                return;
            }

            // Build tree with articles possibly separated by siplus
            var allArticles = _assistentModel.ResultAssistentSubGraph.GetArticles(device).Select(a => a.Mlfb).ToList();
            // Except yields distinct values, so an article number that repeats among the
            // non-SIPLUS articles is shown once, while the SIPLUS list keeps any repeats.
            var siplusGroupArticles = allArticles.Where(IsSiplus).ToList();

            foreach (var article in allArticles.Except(siplusGroupArticles))
            {
                var attention = GetInfoIconInformation(article);
                Articles.Add(new AssistentResultItemViewModel(article, _identifiableDeviceType, _assistentModel, this, attention));
            }

            var connectionBoxArticles = GetConnectionBoxArticlesForDeviceType(_productService, device.DeviceTypeId);
            AddConnectionBoxArticles(connectionBoxArticles, device.DeviceTypeId);

            // An empty string from AsString is skipped inside AddStarterKitsArticles.
            foreach (ValueWithUnit deviceType in StarterKitsHelper.GetStarterKitsDeviceTypes(_productService, device.DeviceTypeId))
            {
                AddStarterKitsArticles(deviceType.AsString(null, false));
            }

            // The SIPLUS folder is added only when at least one article is in the Siplus group.
            if (!siplusGroupArticles.Any())
            {
                return;
            }

            var siplusFolder = new AssistentResultItemViewModel("SIPLUS", _identifiableDeviceType, _assistentModel, this, null)
            {
                IdentifiableIsExpanded = true
            };
            Articles.Add(siplusFolder);

            foreach (var article in siplusGroupArticles)
            {
                var attention = GetInfoIconInformation(article);
                siplusFolder.Articles.Add(new AssistentResultItemViewModel(article, _identifiableDeviceType, _assistentModel, this, attention));
            }
        }

        /// <summary>
        /// Reset on each child calls that child's Dispose, so teardown walks the whole subtree.
        /// Unhooking the model's event removes the model's reference to this node through its
        /// handler.
        /// </summary>
        public override void Dispose()
        {
            foreach (var assistentResultItemViewModel in Articles)
            {
                assistentResultItemViewModel.Reset();
            }
            Articles.Clear();

            Identifiable = null;
            _assistentModel.PropertyChanged -= OnPropertyChanged;
            _assistentModel = null;
            Parent = null;
            _productService = null;
            CreateDeviceTypeCommand = null;
            base.Dispose();
        }

        private IEnumerable<string> GetConnectionBoxArticlesForDeviceType(IProductService productService, string deviceTypeId)
        {
            // Only the device type id MobilePanel2nd gets connection box articles, and they are
            // fetched without edition filtering.
            if (deviceTypeId == "MobilePanel2nd")
            {
                return productService.GetArticlesForDeviceType("ConnectionBox", false, EditionsFilterMode.NotFilterEditions);
            }

            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// Null means the article gets no info icon text. Only articles in both the Siplus and
        /// PowerSupply groups get the attention text id.
        /// </summary>
        private string GetInfoIconInformation(string mlfb)
        {
            if (string.IsNullOrEmpty(mlfb))
            {
                return null;
            }

            var articleGroupNames = _productService.GetArticleGroupNames(mlfb).ToList();
            if (articleGroupNames.Contains("Siplus") &&
                articleGroupNames.Contains("PowerSupply"))
            {
                return SiplusSitopAttentionTextId;
            }

            return null;
        }

        private bool IsSiplus(string mlfb)
        {
            return _assistentModel.ProductService.IsMemberOfArticleGroup(mlfb, "Siplus");
        }

        private bool OnCreateDeviceTypeCommandCanExecute()
        {
            // Returns false once Dispose has cleared the model.
            return _assistentModel != null;
        }

        private void OnCreateDeviceTypeCommandExecute()
        {
            // Checked again here because executing a command does not itself query CanExecute.
            if (!Activ)
            {
                return;
            }

            _assistentModel.CreateDeviceTypeExecute();
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each node compares the selected node's identifier with its own, so nodes sharing an
            // identifier, such as several StarterKits folders, all report selected. A null
            // selection leaves the flags as they were and raises nothing.
            switch (e.PropertyName)
            {
                case "SelectedDeviceTypeChanged":
                    if (_assistentModel.SelectedDeviceType == null)
                    {
                        break;
                    }
                    if (_assistentModel.SelectedDeviceType is AssistentResultItemViewModel)
                    {
                        _identifiableIsSelected = ((AssistentResultItemViewModel) _assistentModel.SelectedDeviceType).Identifiable == Identifiable;
                    }
                    RaisePropertyChanged(() => IdentifiableIsSelected);
                    break;
                default:
                    break;
            }
        }

        public override void Reset()
        {
            Dispose();
            base.Reset();
        }

        /// <summary>
        /// Non-members see every node. For members, a StarterKits folder is visible only if one of
        /// its kits is available, so an empty one is hidden. Any other node is hidden only when it
        /// is itself a starter kit that is not available.
        /// </summary>
        private bool ShowArticlesOrFolder()
        {
            if (!_assistentModel.CommercialService.IsMember())
            {
                return true;
            }

            if (Identifiable != null && Identifiable == "StarterKits")
            {
                return Articles.Any(article => StarterKitsHelper.IsStarterKitAvailable(_productService, _assistentModel.NonPersistentProductService, article.Identifiable));
            }

            return Identifiable == null || !StarterKitsHelper.IsStarterKit(Identifiable, _productService) || StarterKitsHelper.IsStarterKitAvailable(_productService, _assistentModel.NonPersistentProductService, Identifiable);
        }
    }
}
