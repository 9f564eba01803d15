/*
 * Forms the abstract base for the entries of an option's value list. It keeps the model, the list
 * value and the parent option, and reads the selection state through ConfigurationWizardHelper
 * both when built and on Refresh. Value access and the reaction to selection changes are left to
 * derived classes.
 */
namespace Cyravex.Product.ConfigurationWizard.ViewModels
{
	#region namespaces

	using System;

	using Cyravex.Business.Model;
	using Cyravex.Product.ConfigurationWizard.Core;
	using Cyravex.Windows.Prism;

	#endregion

	public abstract class ValueViewModel : ViewModelBase
	{
		#region fields

		private bool _isSelected;
		/// <summary>
		/// Protected, so derived classes can write the count without going through the ValueCount
		/// setter.
		/// </summary>
		protected int _valueCount;
		private ConfigurationWizardModel _configurationWizardModel;
		private IBusinessObject _optionListValue;
		private IBusinessObject _parentOption;

		#endregion

		/// <summary>
		/// Only derived classes can subscribe. ValueCount raises it on every assignment, even when
		/// the count is unchanged.
		/// </summary>
		protected event Action<int> ValueCountChanged;

		#region constructor.

		protected ValueViewModel(ConfigurationWizardModel configurationWizardModel, IBusinessObject optionListValue, IBusinessObject parentOption)
		{
			this._configurationWizardModel = configurationWizardModel;
			this._optionListValue = optionListValue;
			this._parentOption = parentOption;
			this._isSelected = ConfigurationWizardHelper.GetOptionValueSelectionState(this._configurationWizardModel, this._optionListValue, this._parentOption);
		}

		#endregion

		#region methods...

		protected abstract void ChangedOptionListValueState();

		public abstract void ChangedValueCountWithoutEvents(int newCount);

		public override void Dispose()
		{
			base.Dispose();

			this._configurationWizardModel = null;
			this._optionListValue = null;
			this._parentOption = null;
		}

		public abstract object GetValue();

		public abstract bool IsValueActiv { get; }

		public abstract bool IsValueVisible { get; }

		public virtual bool IsSelected
		{
			get { return this._isSelected; }
			// A repeated value is ignored; a real change calls the derived
			// ChangedOptionListValueState before the notification.
			set
			{
				if (this._isSelected == value)
				{
					return;
				}

				this._isSelected = value;

				this.ChangedOptionListValueState();

				this.RaisePropertyChanged(() => this.IsSelected);
			}
		}

		public abstract string OptionInternalName { get; }

		public abstract string OptionValue { get; }

		public abstract string OptionText { get; }

		public override void Refresh()
		{
			// Refresh writes the field directly, so a selection change read from the model never
			// calls ChangedOptionListValueState.
			this._isSelected = ConfigurationWizardHelper.GetOptionValueSelectionState(this._configurationWizardModel, this._optionListValue, this._parentOption);

			this.RaisePropertyChanged(() => this.IsSelected);
			this.RaisePropertyChanged(() => this.IsValueActiv);
			this.RaisePropertyChanged(() => this.IsValueVisible);
		}

		public int ValueCount 
		{
			get { return this._valueCount; }
			set
			{
				this._valueCount = value;

				if (this.ValueCountChanged != null)
				{
					this.ValueCountChanged(this._valueCount);
				}
				this.RaisePropertyChanged(() => this.ValueCount);
			}
		}

		#endregion
	}
}
