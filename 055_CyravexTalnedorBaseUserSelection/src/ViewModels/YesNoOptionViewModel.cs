/*
 * View model for a boolean option shown as a Yes/No pair. Its option model is the named
 * UserSelectionConfiguratorOptionalBool obtained through RefreshOptionBool on each Refresh.
 * YesChecked and NoChecked are two views of that one value. Any change event from the model
 * re-raises all four bound properties. Refresh must run before the properties are read, because
 * _optionModel stays null until then.
 */
using Cyravex.ComponentModel;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels
{
	public class YesNoOptionViewModel : OptionalValueViewModelBase
	{
		private readonly string _optionName;
        private UserSelectionConfiguratorOptionalBool _optionModel;

		public YesNoOptionViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel, string optionName)
								: base(core, compositionModel)
		{
			_optionName = optionName;
		}

        public bool NoChecked
        {
            get
            {
                return _optionModel.ValueIsEqualTo(false);
            }
            set
            {
                // Example: with the stored value true, setting NoChecked to true skips the guard
                // and stores false; setting it to false while the value is true changes nothing.
                if (_optionModel.ValueIsEqualTo(!value))
                {
                    return;
                }

                _optionModel.Value = !value;
            }
        }

        public override UserSelectionConfiguratorOptionalValueBase Option
        {
            get
            {
                return _optionModel;
            }
        }

		public bool ShowOption
		{
			get
			{
				return _optionModel.Visible;
			}
		}

        public bool YesChecked
        {
            get
            {
                return _optionModel.ValueIsEqualTo(true);
            }
            set
            {
                if (_optionModel.ValueIsEqualTo(value))
                {
                    return;
                }

                _optionModel.Value = value;
            }
        }

		private void RaisePropertiesChanged()
		{
			RaisePropertyChanged(() => YesChecked);
			RaisePropertyChanged(() => NoChecked);
			RaisePropertyChanged(() => ShowOption);
			RaisePropertyChanged(() => Status);
		}

        public override void Refresh()
        {
            base.Refresh();
            // The previous model and the handler go in together so the helper can hand back the
            // model for _optionName with RefreshOption attached.
            _optionModel = RefreshOptionBool(_optionModel, _optionName, RefreshOption);
            RaisePropertiesChanged();
        }

		private void RefreshOption(object sender, ObjectChangedEventArgs e)
		{
			RaisePropertiesChanged();
		}

		public override void Reset()
		{
			// Releases the option model with the same handler it was refreshed with, before the
			// base reset runs.
			_optionModel = ResetOptionBool(_optionModel, RefreshOption);
			base.Reset();
		}
	}
}
