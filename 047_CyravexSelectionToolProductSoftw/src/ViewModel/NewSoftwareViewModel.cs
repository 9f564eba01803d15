/*
 * Selectable entry for a device type, optionally narrowed to one Mlfb. It shows a localized label
 * and reports checkbox changes through an event.
 */
using System;
using Cyravex.Base.Locale;
using Cyravex.Business.Services;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism;

// Paket: Product.SoftwareConnections
namespace Cyravex.SelectionTool.Product.SoftwareConnections.ViewModel
{
    public class NewSoftwareViewModel : ViewModelBase
    {
        private bool _isChecked;

        public NewSoftwareViewModel(string deviceType)
        {
            DeviceType = deviceType;
        }

        public NewSoftwareViewModel(string deviceType, string mlfb)
        {
            DeviceType = deviceType;
            Mlfb = mlfb;
        }

        public string DeviceType { get; }

        public string Mlfb { get; }

        public string DisplayText
        {
            get
            {
                // Services and culture are resolved again on every read. When Mlfb is non-empty,
                // its text replaces the device type text, although the device type text is still
                // fetched first.
                IServiceLocator serviceLocator = ServiceLocator.Current;
                var localeAppComponent = serviceLocator.GetInstance<ILocaleAppComponent>();
                var culture = localeAppComponent.CurrentCulture;
                var baseProductService = serviceLocator.GetInstance<IBaseProductService>();
                var deviceTypeName = baseProductService.GetIdText(DeviceType, culture, false);

                if (!string.IsNullOrEmpty(Mlfb))
                {
                    return baseProductService.GetIdText(Mlfb, culture, false);
                }

                return deviceTypeName;
            }
        }

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                // The field is stored and PropertyChanged is raised even when the value is
                // unchanged. Subscribers then get the sender and the new value, and with no
                // subscribers the null-conditional call does nothing.
                _isChecked = value;
                RaisePropertyChanged(() => IsChecked);
                IsCheckedChanged?.Invoke(this, value);
            }
        }

        public event Action<NewSoftwareViewModel, bool> IsCheckedChanged;
    }
}
