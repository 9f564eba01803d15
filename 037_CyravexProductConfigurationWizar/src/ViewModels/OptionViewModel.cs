/*
 * Wraps one option business object for the configuration wizard and turns edits into calls on the
 * model's service. The constructor seeds the current value. ManageMultiOption then builds the
 * child ValueViewModel list for list, article and graphic options and picks the selected entry,
 * while other option types keep a null list and a single scalar value. Setting OptionValue runs
 * EditOption on the product definition graph; it then either raises an option-changed notice in
 * assistant mode or creates articles for the selected business object. Refresh reloads the
 * children or the scalar value, and Dispose releases the children and clears the fields.
 */
namespace Cyravex.Product.ConfigurationWizard.ViewModels
{
	#region namespaces

	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Cyravex.Base.Services;
	using Cyravex.Business.Model;
	using Cyravex.Collections;
	using Cyravex.Collections.Generic;
	using Cyravex.Product.ConfigurationWizard.Core;
	using Cyravex.Windows.Prism;

	using Microsoft.Practices.Prism.Commands;

	#endregion

	public class OptionViewModel : ViewModelBase
	{
		#region fields

		private ConfigurationWizardModel _configurationWizardModel;
		private object _oldOptionValue;
		private IBusinessObject _option;
		private IEnumerable<ValueViewModel> _optionListValues;
		private object _optionValue;
		private ValueViewModel _selectedValue;

		#endregion

		#region constructor...

		public OptionViewModel(ConfigurationWizardModel configurationWizardModel, IBusinessObject optionObject)
		{
			this._configurationWizardModel = configurationWizardModel;
			this._option = optionObject;

			// A null or empty stored value falls back to the option's DefaultValue property.
			// Either way, both fields receive the same starting value.
			string optionPropValue = ConfigurationWizardHelper.GetOptionValue(this._option);
			if (String.IsNullOrEmpty(optionPropValue))
			{
				this._oldOptionValue = this._option.Properties.GetKeyValue("DefaultValue");
				// The fields are written directly rather than through OptionValue, so construction
				// does not call EditOption.
				this._optionValue = this._oldOptionValue;
			}
			else
			{
				this._oldOptionValue = optionPropValue;
				this._optionValue = this._oldOptionValue;
			}

			this.ManageMultiOption();
			this.CreateCommands();

			this.RaisePropertyChanged(() => this.OptionValue);
		}

		#endregion

		#region properties

		/// <summary>
		/// Returns null when the model, its graph or its service is missing, or when GetGraphic
		/// finds no graphic object.
		/// </summary>
		public string GraphicContent
		{
			get
			{
				if (this._configurationWizardModel == null || this._configurationWizardModel.ProductDefinitionGraph == null
				    || this._configurationWizardModel.ConfigurationWizardService == null)
				{
					return null;
				}

				IBusinessObject graphicBusinessObject =
					this._configurationWizardModel.ConfigurationWizardService.GetGraphic(
						this._configurationWizardModel.ProductDefinitionGraph, this._option);

				if (graphicBusinessObject == null)
				{
					return null;
				}

				return ConfigurationWizardHelper.PropertyStringValue(graphicBusinessObject,
				                                                     ConfigurationWizardConstants.OptionProperties.Keys.GraphicContent);
			}
		}

		public bool IsOptionActiv
		{
			get { return ConfigurationWizardHelper.GetActivStatus(this._option); }
		}

		public bool IsOptionVisible
		{
			get { return ConfigurationWizardHelper.GetVisibleStatus(this._option); }
		}

		protected internal IBusinessObject Option
		{
			get { return this._option; }
		}

		public string OptionDescription
		{
			get
			{
				return this._configurationWizardModel.ConfigurationWizardService.GetLocaleText(this._option, TextTypes.Description);
			}
		}

		/// <summary>
		/// Only Boolean options have an icon type; every other type yields the string "None".
		/// </summary>
		public string OptionIconType
		{
			get
			{
				if (!this._configurationWizardModel.ConfigurationWizardService.IsOptionType(this._option, OptionTypes.Boolean))
				{
					return "None";
				}

				return ConfigurationWizardHelper.GetIconType(this._option);
			}
		}

		public IEnumerable<ValueViewModel> OptionListValues
		{
			get { return this._optionListValues; }
			set
			{
				this._optionListValues = value;
				this.RaisePropertyChanged(() => this.OptionListValues);
			}
		}

		/// <summary>
		/// For any option that is not of type Number, MaxValue, MinValue and StepSize all read as
		/// 0.
		/// </summary>
		public double OptionMaxNumericValue
		{
			get
			{
				if (this._configurationWizardModel.ConfigurationWizardService.IsOptionType(this._option, OptionTypes.Number))
				{
					return ConfigurationWizardHelper.PropertyDoubleValue(this._option, "MaxValue");
				}

				return 0;
			}
		}

		public double OptionMinNumericValue
		{
			get
			{
				if (this._configurationWizardModel.ConfigurationWizardService.IsOptionType(this._option, OptionTypes.Number))
				{
					return ConfigurationWizardHelper.PropertyDoubleValue(this._option, "MinValue");
				}

				return 0;
			}
		}

		/// <summary>
		/// Only List and Article options have a selection mode. Other types give null, which never
		/// equals "SingleCount" in ManageMultiOption.
		/// </summary>
		public string OptionSelectionMode
		{
			get
			{
				bool isSingleOption = this._configurationWizardModel.ConfigurationWizardService.IsOptionType(this._option,
				                                                                                             OptionTypes.List);
				bool isArticleOption = this._configurationWizardModel.ConfigurationWizardService.IsOptionType(this._option,
				                                                                                              OptionTypes.Article);

				if (isSingleOption || isArticleOption)
				{
					return ConfigurationWizardHelper.GetSelectionMode(this._option);
				}

				return null;
			}
		}

		public double OptionStepSizeValue
		{
			get
			{
				if (this._configurationWizardModel.ConfigurationWizardService.IsOptionType(this._option, OptionTypes.Number))
				{
					return ConfigurationWizardHelper.PropertyDoubleValue(this._option, "StepSize");
				}

				return 0;
			}
		}

		public string OptionText
		{
			get
			{
				return this._configurationWizardModel.ConfigurationWizardService.GetLocaleText(this._option, TextTypes.Text);
			}
		}

		public string OptionType
		{
			get { return this._configurationWizardModel.ConfigurationWizardService.GetOptionType(this._option); }
		}

		public object OptionValue
		{
			get { return this._optionValue; }
			// Every assignment, even of an unchanged value, calls ChangedOptionListValueState
			// before the change notification, so bindings see the new value only after the service
			// has processed it.
			set
			{
				this._optionValue = value;
				this.ChangedOptionListValueState();

				this.RaisePropertyChanged(() => this.OptionValue);
			}
		}

		public ValueViewModel SelectedValue
		{
			get { return this._selectedValue; }
			// Marking the new value selected runs that value's own ChangedOptionListValueState if
			// it was not selected yet. Setting null only clears the field and deselects nothing.
			set
			{
				this._selectedValue = value;

				if (this._selectedValue != null)
				{
					this._selectedValue.IsSelected = true;
				}
				this.RaisePropertyChanged(() => this.SelectedValue);
			}
		}

		public DelegateCommand ShowDescriptionCommand { get; private set; }

		public DelegateCommand ShowNewTechnicalCompareCommand { get; set; }

		public bool ShowTechnicalCompare
		{
			get
			{
				return ConfigurationWizardHelper.PropertyBoolValue(this.Option,
				                                                   ConfigurationWizardConstants.OptionProperties.Keys.
				                                                   ShowTechnicalCompare);
			}
		}

		public DelegateCommand ShowTechnicalCompareCommand { get; private set; }

		public string State
		{
			get { return ConfigurationWizardHelper.GetStatus(this._option); }
		}

		/// <summary>
		/// The three branches cover every case, so the text always comes from one of three resource
		/// keys: required without a value, required with a value, or not required. The Value
		/// property is read as a string, and null counts as empty.
		/// </summary>
		public string StateText
		{
			get
			{
				bool required = ConfigurationWizardHelper.PropertyBoolValue(this.Option,
				                                                            ConfigurationWizardConstants.OptionProperties.Keys.
				                                                            Required);
				string value = ConfigurationWizardHelper.PropertyStringValue(this.Option,
				                                                             ConfigurationWizardConstants.OptionProperties.Keys.Value);

				string description = "";
				if (required && string.IsNullOrEmpty(value))
				{
					description = this._configurationWizardModel.ConfigurationWizardService.GetLocaleText(
						"ConfigurationWizard_Option_Required_WithoutValue", TextTypes.Resource);
				}
				else if (required && !string.IsNullOrEmpty(value))
				{
					description = this._configurationWizardModel.ConfigurationWizardService.GetLocaleText(
						"ConfigurationWizard_Option_Required_WithValue", TextTypes.Resource);
				}
				else if (!required)
				{
					description = this._configurationWizardModel.ConfigurationWizardService.GetLocaleText(
						"ConfigurationWizard_Option_NotRequired", TextTypes.Resource);
				}

				return description;
			}
		}

		#endregion

		#region methods...

		private void ChangedOptionListValueState()
		{
			if (this._option == null)
			{
				return;
			}

			// EditOption runs before the mode check, so the option is edited in both modes. The
			// articles it returns are used only outside assistant mode.
			IEnumerable<IArticle> resultArticles = this._configurationWizardModel.ConfigurationWizardService.EditOption(
				this._configurationWizardModel.ProductDefinitionGraph, this._option, null, this.OptionValue, 0);

			if (this._configurationWizardModel != null && this._configurationWizardModel.IsAssistent)
			{
				//raise option changed
				ConfigurationWizardHelper.RaiseOptionChanged(this._option);
			}
			else
			{
				// Outside assistant mode, nothing more happens without a graph and a selected
				// business object, although EditOption above has already run.
				if (this._configurationWizardModel == null || this._configurationWizardModel.ProductDefinitionGraph == null ||
				    this._configurationWizardModel.SelectedBusinessObject == null)
				{
					return;
				}

				// The flag is set before CreateArticle, so it is already true while that call
				// runs.
				this._configurationWizardModel.GraphChangedByOption = true;
				this._configurationWizardModel.ConfigurationWizardService.CreateArticle(
					this._configurationWizardModel.ProductDefinitionGraph, resultArticles,
					this._configurationWizardModel.SelectedBusinessObject);
			}
		}

		private void CreateCommands()
		{
			this.ShowTechnicalCompareCommand = new DelegateCommand(this.OnShowNewTechnicalCompareCommandExecute,
			                                                       this.OnShowNewTechnicalCompareCommandCanExecute);
			this.ShowDescriptionCommand = new DelegateCommand(this.OnShowDescriptionCommandExecute,
			                                                  this.OnShowDescriptionCommandCanExecute);
		}

		/// <summary>
		/// Adds one empty entry, backed by a null list value, only when the option's AllowEmptyItem
		/// property is true. Because the caller adds it before the real values, it heads the list.
		/// </summary>
		private void CreateEmptyElement(List<ValueViewModel> optionListValues, bool isListOption, bool isArticleOption)
		{
			if (optionListValues == null)
			{
				return;
			}

			if (
				!ConfigurationWizardHelper.PropertyBoolValue(this._option,
				                                            ConfigurationWizardConstants.OptionProperties.Keys.AllowEmptyItem))
			{
				return;
			}

			if (isListOption)
			{
				optionListValues.Add(new ListValueViewModel(this._configurationWizardModel, null, this._option));
			}

			if (isArticleOption)
			{
				optionListValues.Add(new ArticleValueViewModel(this._configurationWizardModel, null, this._option));
			}
		}

		/// <summary>
		/// Each child is disposed and the remaining fields are cleared, so properties that read the
		/// model or the option cannot be used afterwards.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();

			if (this._optionListValues != null)
			{
				foreach (ValueViewModel value in this._optionListValues)
				{
					value.Dispose();
				}

				this._optionListValues = null;
			}

			this._configurationWizardModel = null;
			this._oldOptionValue = null;
			this._option = null;
			this._optionValue = null;
		}

		private void ManageMultiOption()
		{
			bool isListOption = this._configurationWizardModel.ConfigurationWizardService.IsOptionType(this._option, OptionTypes.List);
			bool isArticleOption = this._configurationWizardModel.ConfigurationWizardService.IsOptionType(this._option,
			                                                                                             OptionTypes.Article);
			bool isGraphicOption = this._configurationWizardModel.ConfigurationWizardService.IsOptionType(this._option,
			                                                                                            OptionTypes.Graphic);

			// The default value is fetched before the type check, so the service is asked for it
			// even for options that end up with no list.
			object defaultValue =
				this._configurationWizardModel.ConfigurationWizardService.GetDefaultValue(
					this._configurationWizardModel.ProductDefinitionGraph, this._option);

			// Other option types return here with OptionListValues still null, and that null is
			// what sends Refresh into its scalar branch.
			if (!isArticleOption && !isListOption && !isGraphicOption)
			{
				return;
			}

			var optionListValues = new List<ValueViewModel>();

			this.CreateEmptyElement(optionListValues, isListOption, isArticleOption);

			// Each type builds its entries from the same GetListValues call but wraps them in its
			// own ValueViewModel subclass, after any empty element.
			if (isListOption)
			{
				optionListValues.AddRange(
					from listOptionValue in
						this._configurationWizardModel.ConfigurationWizardService.GetListValues(
							this._configurationWizardModel.ProductDefinitionGraph, this._option)
					select new ListValueViewModel(this._configurationWizardModel, listOptionValue, this._option));
			}

			if (isArticleOption)
			{
				optionListValues.AddRange(
					from articleOptionValue in
						this._configurationWizardModel.ConfigurationWizardService.GetListValues(
							this._configurationWizardModel.ProductDefinitionGraph, this._option)
					select new ArticleValueViewModel(this._configurationWizardModel, articleOptionValue, this._option));
			}

			if (isGraphicOption)
			{
				optionListValues.AddRange(
					from graphicArea in
						this._configurationWizardModel.ConfigurationWizardService.GetListValues(
							this._configurationWizardModel.ProductDefinitionGraph, this._option)
					select new GraphicAreaViewModel(this._configurationWizardModel, graphicArea, this._option));
			}

			this.OptionListValues = optionListValues;

			// In SingleCount mode, the first nonzero ValueCount is pushed to every entry without
			// events. With counts 0, 3 and 0, each of the three entries gets
			// ChangedValueCountWithoutEvents(3); all-zero counts push nothing.
			if ("SingleCount" == this.OptionSelectionMode)
			{
				if (this.OptionListValues != null && this.OptionListValues.Any())
				{
					ValueViewModel maxCountValue = this.OptionListValues.FirstOrDefault(value => value.ValueCount != 0);
					if (maxCountValue != null)
					{
						this.OptionListValues.ForEach(value => { value.ChangedValueCountWithoutEvents(maxCountValue.ValueCount); });
					}
				}
			}

			// Graphic options get no selection. Otherwise the first entry already marked selected
			// wins. Failing that, the entry whose GetValue equals the service's default value by
			// == is chosen, and the result is null when neither exists.
			if (isListOption || isArticleOption)
			{
				this.SelectedValue = this.OptionListValues.FirstOrDefault(item => item.IsSelected) ??
				                     this.OptionListValues.FirstOrDefault(item => item.GetValue() == defaultValue);
			}
		}

		private bool OnShowDescriptionCommandCanExecute()
		{
			if (String.IsNullOrEmpty(this.OptionDescription))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Passes this view model as the information, which is the OptionViewModel that
		/// DescriptionViewModel and TechnicalCompareWrapperViewModel require in their constructors.
		/// </summary>
		private void OnShowDescriptionCommandExecute()
		{
			ConfigurationWizardHelper.RaiseOpenAdditionalInfo(
				ConfigurationWizardConstants.AdditionalInfoTypes.OptionDescription, this);
		}

		/// <summary>
		/// Enabled only for options whose OptionType is "Article" and whose ShowTechnicalCompare
		/// property is true.
		/// </summary>
		private bool OnShowNewTechnicalCompareCommandCanExecute()
		{
			return this.OptionType == "Article" && this.ShowTechnicalCompare;
		}

		private void OnShowNewTechnicalCompareCommandExecute()
		{
			ConfigurationWizardHelper.RaiseOpenAdditionalInfo(
				ConfigurationWizardConstants.AdditionalInfoTypes.TechnicalCompare, this);
		}

		public override void Refresh()
		{
			// When children exist, only they are refreshed and OptionValue stays as it was.
			// Without children, the scalar value is reloaded from the Value property.
			if (this.OptionListValues != null)
			{
				foreach (ValueViewModel value in this.OptionListValues)
				{
					value.Refresh();
				}
			}
			else
			{
				// Written to the field, bypassing the setter, so a refresh never triggers
				// EditOption. A non-null value is turned into its string form, matching the string
				// that GetOptionValue supplies in the constructor.
				this._optionValue = this._option.GetProperty(ConfigurationWizardConstants.OptionProperties.Keys.Value);
				if (this._optionValue != null)
				{
					this._optionValue = this._optionValue.ToString();
				}
				this.RaisePropertyChanged(() => this.OptionValue);
			}

			this.RaisePropertyChanged(() => this.IsOptionActiv);
			this.RaisePropertyChanged(() => this.IsOptionVisible);
		}

		#endregion
	}
}
