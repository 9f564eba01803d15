/*
 * Keeps the five main-module chooser view models together so they can be reached during the whole
 * selection. The fields are readonly and are set once in the constructor. The article properties
 * filter each chooser's Articles by Visible.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.ViewModels;
using Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.ResultCalculation
{
    //gather the important chooser into an object so they are available during the whole selection
    public class SiriusPlantValueObject
    {
        public readonly ChooseMainModuleViewModel Contactor;
        public readonly ChooseMainModuleViewModel LoadFeeder;
        public readonly ChooseMainModuleViewModel ElectronicOverloadRelay;
        public readonly ChooseMainModuleViewModel MotorStarterProtector;
        public readonly ChooseMainModuleViewModel ThermalOverloadRelay;

        /// <summary>
        /// Parameter order differs from field order: contactor, motor starter protector, electronic
        /// relay, thermal relay, then load feeder. Callers must pass the arguments in this order.
        /// </summary>
        public SiriusPlantValueObject(ChooseMainModuleViewModel contactor, ChooseMainModuleViewModel motorStarterProtector, ChooseMainModuleViewModel electronicOverloadRelay, ChooseMainModuleViewModel thermalOverloadRelay, ChooseMainModuleViewModel loadFeeder)
        {
            Contactor = contactor;
            LoadFeeder = loadFeeder;
            MotorStarterProtector = motorStarterProtector;
            ElectronicOverloadRelay = electronicOverloadRelay;
            ThermalOverloadRelay = thermalOverloadRelay;
        }

        /// <summary>
        /// These are lazy Where queries, so each enumeration reflects the articles' visibility at
        /// that moment. The load feeder has no filtered property here.
        /// </summary>
        public IEnumerable<OptionValueViewModelBase> ContactorArticles => Contactor.Articles.Where(art => art.Visible);
        public IEnumerable<OptionValueViewModelBase> ElectronicOverloadRelayArticles => ElectronicOverloadRelay.Articles.Where(art => art.Visible);
        public IEnumerable<OptionValueViewModelBase> MotorStarterProtectorArticles => MotorStarterProtector.Articles.Where(art => art.Visible);
        public IEnumerable<OptionValueViewModelBase> ThermalOverloadRelayArticles => ThermalOverloadRelay.Articles.Where(art => art.Visible);
    }
}
