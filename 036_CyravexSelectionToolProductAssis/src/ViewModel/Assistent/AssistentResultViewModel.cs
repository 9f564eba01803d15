/*
 * Builds the assistant's list of result device types from a sub-graph of the model's decision
 * graph, keeping the earlier selection and the compare check marks across rebuilds. The
 * constructor hooks model events, refreshes the model's device result and builds the list once;
 * ResultView rebuilds it later when the model allows. Opening or closing the technical comparer
 * shows or hides the compare boxes and resets the check states. Reset detaches from the model and
 * disposes each item.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Cyravex.Base;
using Cyravex.Business.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;
using Cyravex.SelectionTool.Product.Assistent.Helpers;
using Cyravex.SelectionTool.Product.Assistent.Model;
using Cyravex.ServiceLocation;
using Cyravex.Base.Locale;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.Assistent.ViewModel.Assistent
{
    public class AssistentResultViewModel : ViewModelBase
    {
        private AssistentModel _assistentModel;
        private int _deviceCount;
        private ObservableCollection<AssistentResultItemViewModel> _deviceTypeList;
        private bool _showCompareBoxes;

        public AssistentResultViewModel(AssistentModel assistentModel)
        {
            _assistentModel = assistentModel;
            _assistentModel.PropertyChanged += OnAssistentModelPropertyChanged;
            _assistentModel.TechnicalComparerDisplayedChanged += OnTechnicalComparerDisplayedChanged;
            _assistentModel.DeviceResultRefresh(true);
            CreateDeviceTypeList();
        }

        public ICommand DeleteButtonClick { get; private set; }

        public int DeviceCount
        {
            // Counts the distinct entries of the current list; ResultView raises the change after
            // each rebuild.
            get { return DeviceTypeList.Distinct().Count(); }
            set { _deviceCount = value;}
        }

        public ObservableCollection<AssistentResultItemViewModel> DeviceTypeList
        {
            // Created lazily, so a read after Reset returns a new empty collection.
            get { return _deviceTypeList ?? (_deviceTypeList = new ObservableCollection<AssistentResultItemViewModel>()); }
        }

        public bool ShowCompareBoxes
        {
            get { return _showCompareBoxes; }
            set
            {
                _showCompareBoxes = value;
                RaisePropertyChanged(() => ShowCompareBoxes);
            }
        }

        private void CreateDeviceTypeList()
        {
            // The sub-graph is built for the current locale culture and stored on the model before
            // the first project of its solution is taken.
            _assistentModel.ResultAssistentSubGraph = _assistentModel.DecisionGraphEvaluationService
                .CreateSubGraph(_assistentModel.DecisionGraph, ServiceLocator.Current.GetInstance<ILocaleAppComponent>().CurrentCulture
                    ,_assistentModel.SingleDeviceType);
            var project = _assistentModel.ResultAssistentSubGraph.GetProjects(_assistentModel.ResultAssistentSubGraph.GetSolution()).FirstOrDefault();

            // Without a project the existing list is left as it is.
            if (project != null)
            {
                foreach (var device in DeviceTypeList)
                {
                    device.Reset();
                }    
                
                // The selected identifiable is read before Clear so it can be restored on the new
                // items.
                var selectedIdentifiable = AssistantResultHelper.GetSelectedResultElement(DeviceTypeList);
                DeviceTypeList.Clear();

                var deviceFamly = _assistentModel.DecisionGraph.GetDeviceFamily();

                // Devices are ordered by the product service's sort value for their type within
                // the graph's device family, or with a null family name when the graph has none.
                foreach (var device in _assistentModel.ResultAssistentSubGraph.GetDevices(project).OrderBy(d => _assistentModel.ProductService.GetDeviceTypeSort(d.DeviceTypeId, null == deviceFamly ? null : deviceFamly.Name)))
                {
                    // Types marked hidden for the assistant are left out, so they can be neither
                    // shown nor selected.
                    if (!IsHideInAssistent(device.DeviceTypeId))
                    {
                        DeviceTypeList.Add(new AssistentResultItemViewModel(device.DeviceTypeId, device.DeviceTypeId, _assistentModel, null, null));
                    }
                }
                
                // If the earlier selection is still a top-level item or a direct article it is
                // selected again; otherwise the first-child chain is.
                AssistantResultHelper.SelectResultElement(DeviceTypeList, selectedIdentifiable);
            }
            if (!DeviceTypeList.Any())
            {
                _assistentModel.SelectedDeviceType = null;
            }
        }

        public override void Dispose()
        {
            Reset();
        }

        private bool IsHideInAssistent(string deviceTypeId)
        {
            return _assistentModel.ProductService.GetPropertyValueById(deviceTypeId, "HideDeviceTypeInAssistent", false).AsBool();
        }

        private void OnAssistentModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void OnTechnicalComparerDisplayedChanged(bool isDisplayed)
        {
            // When the comparer closes after an item was picked in it, that item is selected
            // before the check states are reset.
            if (!string.IsNullOrEmpty(_assistentModel.ItemSelectedInTechnicalCompare) && !isDisplayed)
            {
                SelectedItem(_assistentModel.ItemSelectedInTechnicalCompare);
            }

            ShowCompareBoxes = isDisplayed;
            // Only top-level items change: all are unchecked when the boxes are hidden, and only
            // the one matching the model's SelectedItem is checked when they are shown.
            if (!ShowCompareBoxes)
            {
                DeviceTypeList.ForEach(item =>
                {
                    item.ChangedIdentifiableCheckedState(false);});
            }
            else
            {
                DeviceTypeList.ForEach(item =>
                {
                    item.ChangedIdentifiableCheckedState(_assistentModel.SelectedItem == item.Identifiable);
                });
            }
        }

        public override void Reset()
        {
            if (_assistentModel != null)
            {
                _assistentModel.PropertyChanged -= OnAssistentModelPropertyChanged;
                _assistentModel.TechnicalComparerDisplayedChanged -= OnTechnicalComparerDisplayedChanged;
            }

            foreach (var model in DeviceTypeList)
            {
                model.Dispose();
            }

            DeviceTypeList.Clear();
            _deviceTypeList = null;
            _assistentModel = null;
            
        }

        public void ResultView()
        {
            // Nothing is rebuilt unless the model reports DeviceResultCanRefresh; the compare
            // marks are restored after the rebuild because they are set on the newly created
            // items.
            if (_assistentModel.DeviceResultCanRefresh)
            {
                CreateDeviceTypeList();
                SetOldCompareItems();
                RaisePropertyChanged(() => DeviceCount);
            }
        }

        private void SelectedItem(string itemSelectedInTechnicalCompare)
        {
            if (string.IsNullOrEmpty(itemSelectedInTechnicalCompare))
            {
                return;
            }

            // Expands each top-level item and its articles into themselves plus their own
            // articles, covering three levels; Distinct drops the articles that both expansions
            // yield.
            var article = DeviceTypeList.SelectMany(dtl => dtl.Articles.Concat(new[] {dtl})).SelectMany(
                      dtl => dtl.Articles.Concat(new[] {dtl})).Distinct().FirstOrDefault(item => item.Identifiable == itemSelectedInTechnicalCompare);

            if (article != null)
            {
                article.IdentifiableIsSelected = true;
            }
        }

        private void SetOldCompareItems()
        {
            // The identifiers are copied before the model's collection is cleared, so the check
            // marks are rebuilt from the old state.
            var compareItems = _assistentModel.CompareItems.ToList();
            _assistentModel.CompareItems.Clear();

            foreach (var deviceType in DeviceTypeList)
            {
                // A listed device type ends the search for that type, so its articles are not
                // checked even when listed too; only direct articles are examined.
                if (compareItems.Contains(deviceType.Identifiable))
                {
                    deviceType.IdentifiableIsChecked = true;
                }
                else
                {
                    foreach (var article in deviceType.Articles)
                    {
                        if (!compareItems.Contains(article.Identifiable))
                        {
                            continue;
                        }
                        article.IdentifiableIsChecked = true;
                    }
                }
            }
        }
    }
}
