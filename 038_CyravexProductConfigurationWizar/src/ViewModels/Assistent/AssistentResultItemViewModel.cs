using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Helper;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Product.ConfigurationWizardAssistent.Core;
using Cyravex.Windows.Prism;

namespace Cyravex.Product.ConfigurationWizardAssistent.ViewModels.Assistent
{
    /// <summary>
    /// One result of the assistant: a device type, or one CPU configuration of it with its order
    /// number and its performance rating against the requirement of the active filters.
    /// </summary>
    public class AssistentResultItemViewModel : ViewModelBase
    {
        private readonly ConfigurationWizardAssistentModel _configurationWizardAssistentModel;
        private bool _identifiableIsChecked;
        private ObservableCollection<AssistentResultItemViewModel> _articles;

        /// <summary>
        /// A device type result. While a performance option is among the filters, its CPU
        /// configurations are listed as articles, each rated against the performance requirement.
        /// </summary>
        public AssistentResultItemViewModel(string identifiable, string deviceType, double performanceRequirement,
            ConfigurationWizardAssistentModel configurationWizardAssistentModel, IConfigurationWizardService configurationWizardService)
        {
            Identifiable = identifiable;
            DeviceType = deviceType;
            _configurationWizardAssistentModel = configurationWizardAssistentModel;
            Name = configurationWizardService.GetLocaleText(identifiable, TextTypes.Text);
            _identifiableIsChecked = _configurationWizardAssistentModel.CompareItems.Contains(Identifiable);

            if (!_configurationWizardAssistentModel.ContainsPerformanceOption)
            {
                return;
            }
            foreach (var article in ConfigurationWizardAssistentHelper.GetArticlesForCpuConfigurations(configurationWizardService, deviceType))
            {
                var passMarkRating = IpcAssistentPerformanceCalculationHelper.PassMarkRatingForMlfb(ServiceHelper.IpcService, deviceType, article.Mlfb);
                Articles.Add(new AssistentResultItemViewModel(article, deviceType, new PerformanceItem(article, performanceRequirement, passMarkRating), configurationWizardAssistentModel));
            }
        }

        private AssistentResultItemViewModel(Article article, string deviceType, PerformanceItem performanceItem,
            ConfigurationWizardAssistentModel configurationWizardAssistentModel)
        {
            Identifiable = article.Mlfb;
            DeviceType = deviceType;
            Mlfb = article.Mlfb;
            Name = article.Name;
            // The share of the CPU's rating left above the requirement, between 0 and 1.
            Rating = performanceItem.PerformanceRating / performanceItem.PerformanceRatingMax;
            _configurationWizardAssistentModel = configurationWizardAssistentModel;
            _identifiableIsChecked = _configurationWizardAssistentModel.CompareItems.Contains(Identifiable);
        }

        /// <summary>
        /// The CPU configurations of a device type; empty for a configuration itself.
        /// </summary>
        public ObservableCollection<AssistentResultItemViewModel> Articles
        {
            get { return _articles ?? (_articles = new ObservableCollection<AssistentResultItemViewModel>()); }
        }

        public string DeviceType { get; private set; }

        public string Identifiable { get; private set; }

        /// <summary>
        /// Checked results are compared in the technical compare.
        /// </summary>
        public bool IdentifiableIsChecked
        {
            get { return _identifiableIsChecked; }
            set
            {
                _identifiableIsChecked = value;
                if (value && !_configurationWizardAssistentModel.CompareItems.Contains(Identifiable))
                {
                    _configurationWizardAssistentModel.CompareItems.Add(Identifiable);
                }
                if (!value)
                {
                    _configurationWizardAssistentModel.CompareItems.Remove(Identifiable);
                }
                RaisePropertyChanged(() => IdentifiableIsChecked);
            }
        }

        public bool IdentifiableIsSelected
        {
            get { return _configurationWizardAssistentModel.SelectedDeviceType == this; }
            set
            {
                if (value)
                {
                    _configurationWizardAssistentModel.SelectedDeviceType = this;
                }
                else if (IdentifiableIsSelected)
                {
                    _configurationWizardAssistentModel.SelectedDeviceType = null;
                }
                RaisePropertyChanged(() => IdentifiableIsSelected);
            }
        }

        /// <summary>
        /// The order number of a CPU configuration; null for a device type, whose order number is
        /// derived from the filters when it is created.
        /// </summary>
        public string Mlfb { get; private set; }

        public string Name { get; private set; }

        /// <summary>
        /// The performance rating of a CPU configuration; null for a device type.
        /// </summary>
        public double? Rating { get; private set; }

        /// <summary>
        /// This result or one of its CPU configurations with the given identifiable; null when none
        /// has it.
        /// </summary>
        public AssistentResultItemViewModel Find(string identifiable)
        {
            return Identifiable == identifiable ? this : Articles.FirstOrDefault(article => article.Identifiable == identifiable);
        }
    }
}
