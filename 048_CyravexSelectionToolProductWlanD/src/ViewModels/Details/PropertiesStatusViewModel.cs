/*
 * Represents a status as a view model and hands out three shared instances, one each for Ok,
 * Warning and Error, instead of creating new objects.
 */
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ValueObjects;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ViewModels.Details
{
    public class PropertiesStatusViewModel : ViewModelBase
    {
        public PropertiesStatusViewModel(ErrorStatus errorStatus)
        {
            ErrorStatus = errorStatus;
        }

        public ErrorStatus ErrorStatus { get; set; }

        private static readonly PropertiesStatusViewModel ViewModelError =
            new PropertiesStatusViewModel(ErrorStatus.Error);

        private static readonly PropertiesStatusViewModel ViewModelWarning =
            new PropertiesStatusViewModel(ErrorStatus.Warning);

        private static readonly PropertiesStatusViewModel ViewModelOk =
            new PropertiesStatusViewModel(ErrorStatus.Ok);

        /// <summary>
        /// The boolean overload never yields Warning: true maps to Ok and false to Error.
        /// </summary>
        public static PropertiesStatusViewModel GetStatusViewModel(bool statusOk)
        {
            if (statusOk)
                return ViewModelOk;
            return ViewModelError;
        }

        /// <summary>
        /// Any status other than Ok or Warning falls through to the Error instance.
        /// </summary>
        public static PropertiesStatusViewModel GetStatusViewModel(ErrorStatus status)
        {
            if (status == ErrorStatus.Ok)
                return ViewModelOk;
            if (status == ErrorStatus.Warning)
                return ViewModelWarning;
            return ViewModelError;
        }
    }
}
