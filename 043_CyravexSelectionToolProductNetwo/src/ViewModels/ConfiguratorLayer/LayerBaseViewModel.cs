using Cyravex.Base.Windows.Prism;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.ConfiguratorLayer
{
    /// <summary>
    /// One entry of the layer list: an element that the user can show or hide in the configurator.
    /// </summary>
    public abstract class LayerBaseViewModel : ModuleViewModelBase
    {
        private bool _isVisible;
        private string _name;

        protected LayerBaseViewModel(string moduleNameId, ConfiguratorCore configuratorCore) : base(moduleNameId)
        {
            ConfiguratorCore = configuratorCore;
            CanUpdateFromOutside = true;
        }

        /// <summary>
        /// False while this entry writes its own visibility to the model, so the change that comes
        /// back from the model does not refresh it again.
        /// </summary>
        public bool CanUpdateFromOutside { get; protected set; }

        protected ConfiguratorCore ConfiguratorCore { get; private set; }

        /// <summary>
        /// Setting it by the user writes the visibility to the element.
        /// </summary>
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible == value)
                {
                    return;
                }

                _isVisible = value;
                RaisePropertyChanged(() => IsVisible);
                OnVisibilityStateChanged(value);
            }
        }

        public string LayerBaseElementId { get; protected set; }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        /// <summary>
        /// Shows the given state without writing it to the element.
        /// </summary>
        protected void ChangedOnlyDisplayVisibleState(bool visibilityState)
        {
            _isVisible = visibilityState;
            RaisePropertyChanged(() => IsVisible);
        }

        public abstract object GetLayerBaseElement();

        protected abstract void OnVisibilityStateChanged(bool visibilityState);

        public override void Reset()
        {
            base.Reset();
            ConfiguratorCore = null;
        }
    }
}
