using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Specific.SimocodeDerating;
using Cyravex.Collections;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.IndustrialControls
{
    /// <summary>
    ///     Base rule to check device configuration for given derating type.
    /// </summary>
    public abstract class DeratingBaseRule : IndustrialControlsBaseDeviceRule
    {
        /// <summary>
        /// Single "True" value kept for subclasses.
        /// </summary>
        protected readonly IEnumerable<string> TrueOnly = "True".Yield();

        protected IEnumerable<string> AmValues;
        /// <summary>
        /// Set in PreCheck for each device, so these fields hold only the state of the device
        /// checked last and must be read after PreCheck.
        /// </summary>
        protected IEnumerable<SimocodeConfiguration> NotSupportedConfigurations;
        protected CurrentMeasuringConfigurationType CurrentMeasuringType;
        protected Device Device;

        protected int DmCount;

        protected bool HasAm;
        protected bool HasBistableModule;
        protected bool HasDcm;
        protected bool HasEm;
        protected bool HasIm;
        protected bool HasIum;
        protected bool HasIum2;
        protected bool HasOp;
        protected bool HasOpd;
        protected bool HasTm;
        protected bool HasDmf;

        /// <summary>
        ///     The derating type is needed for further inspection.
        /// </summary>
        protected abstract string DeratingType { get; }

        /// <summary>
        ///     Checks the current configuration against the same values in a say always not supported configuration.
        /// </summary>
        /// <returns></returns>
        protected virtual bool CheckConfiguration()
        {
            // Empty list or no matching entry means no violation; only a match with this rule's
            // DeratingType fails.
            if (!NotSupportedConfigurations.Any())
            {
                return true;
            }

            //  die aktuell gelten Einstellungen
            var currentConfigurations = NotSupportedConfigurations.Where(IsCurrentNotAllowed);

            if (!currentConfigurations.Any())
            {
                return true;
            }

            // sind die aktuell gelegenen Einstellungen gültig?
            if (currentConfigurations.Any(config => config.NotSupported.Equals(DeratingType)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Allowed AM key values: only "False" without an analog module, otherwise "True" or "X3".
        /// </summary>
        private IEnumerable<string> GetAllowedAmValues()
        {
            // wenn kein Analogmodul verbaut wurde, dann muss der AM Key den Wert false haben
            if (!HasAm)
            {
                return "False".Yield();
            }

            return new List<string>
            {
                "True", // die range wollen wir auch erlauben, dann müsst die Regel gar nicht mehr greifen. 
                "X3"
            };
        }

        /// <summary>
        ///     Sets the key/value pair for current configuration. This is needed for checking later
        /// </summary>
        /// <param name="deviceGraph"></param>
        private void Init(ISolutionGraph deviceGraph)
        {
            CurrentMeasuringType = GetCurrentMeasuringType(Device, deviceGraph);

            HasIm = CurrentMeasuringConfigurationType.I == CurrentMeasuringType;
            HasIum = CurrentMeasuringConfigurationType.UI == CurrentMeasuringType ||
                     CurrentMeasuringConfigurationType.UIE == CurrentMeasuringType;
            HasIum2 = CurrentMeasuringConfigurationType.UI2 == CurrentMeasuringType;

            // UIE counts both as Ium and as Dcm, so one UIE measuring type sets two flags.
            HasDcm = CurrentMeasuringConfigurationType.UIE == CurrentMeasuringType;
            DmCount = GetNumberOfDigitalModules(Device, deviceGraph);
            HasDmf = GetFailsafeDigitalModules(Device, deviceGraph).Any();
            HasAm = HasAnalogModule(Device, deviceGraph);
            HasTm = HasTemperatureModule(Device, deviceGraph);
            HasEm = HasEarthFaultModule(Device, deviceGraph);
            HasOp = HasPanelWithoutDisplay(Device, deviceGraph);
            HasOpd = HasPanelWithDisplay(Device, deviceGraph);

            HasBistableModule = HasBistableModules(Device, deviceGraph);
            // ToList stores the values once, so they do not depend on HasAm changing later.
            AmValues = GetAllowedAmValues().ToList();
        }

        /// <summary>
        /// A configuration applies only when every module flag matches the device; one mismatch
        /// excludes it.
        /// </summary>
        protected bool IsCurrentNotAllowed(SimocodeConfiguration config)
        {
            if (!IsSameValue(config.Im, HasIm))
            {
                return false;
            }
            if (!IsSameValue(config.Ium, HasIum))
            {
                return false;
            }
            if (!IsSameValue(config.Dcm, HasDcm))
            {
                return false;
            }
            if (!IsSameValue(config.Ium2, HasIum2))
            {
                return false;
            }
            // A failsafe mismatch is ignored when there are two or more digital modules, so with
            // DmCount 2 the Dmf column does not matter.
            if (!IsSameValue(config.Dmf, HasDmf) && DmCount <=1)
            {
                return false;
            }

            // Dm compares only whether any digital module exists, not how many there are.
            if (!IsSameValue(config.Dm, DmCount > 0))
            {
                return false;
            }
            if (!IsSameValue(config.Am, HasAm))
            {
                return false;
            }
            if (!IsSameValue(config.Tm, HasTm))
            {
                return false;
            }
            if (!IsSameValue(config.Em, HasEm))
            {
                return false;
            }
            if (!IsSameValue(config.Op, HasOp))
            {
                return false;
            }
            if (!IsSameValue(config.Opd, HasOpd))
            {
                return false;
            }

            return true;
        }

        private static bool IsSameValue(string configValue, bool hasInCurrentConfiguration)
        {
            // Only "x" means present; any other value, including null, means absent. Example: "x"
            // and true match, "" and false match.
            return (configValue == "x") == hasInCurrentConfiguration;
        }

        /// <summary>
        ///     On device selected, device configured is checked and a rule violation is recorded if
        ///     configuration is wrong.
        /// </summary>
        /// <param name="deviceGraph"></param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // does not have the rule, if we have no module in any rack or no base module
            if (PreCheck(deviceGraph))
            {
                return;
            }

            if (CheckConfiguration())
            {
                return;
            }

            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = Device,
                Rule = this
            });

            // why? we don't need the object for engine response anymore when there was an error. 
            // else they wont retract, other rules or trigger the that rule again.
            // also can we remove the solutiongraph because the engine doesn't need it
            // afterwards (for rule response) and we can make the response smaller
            if (RuleType == "Error")
            {
                FactLocator.Retract(Device);
                FactLocator.Retract(deviceGraph);
            }
        }

        /// <summary>
        ///     There can be no derating yet or can not be a derating base device. We need to excluse
        ///     this in preconditions. We do not fire a rule violation if we even don't start with a
        ///     derating base device which needs configuration.
        /// </summary>
        /// <param name="deviceGraph"></param>
        /// <returns></returns>
        protected bool PreCheck(ISolutionGraph deviceGraph)
        {
            // Sets the shared Device field first; CheckConfiguration and the subclasses depend on
            // it.
            Device = GetDevice(deviceGraph);

            if (null == Device)
            {
                return true;
            }

            if (!deviceGraph.GetModulesPluggedInRacks(Device).ToList().Any())
            {
                return true;
            }

            var baseModule =
                SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(Device, "BaseUnit",
                    deviceGraph, ProductService).FirstOrDefault();

            if (baseModule == null)
            {
                return true;
            }

            // Derating tables come from the base module; with no entries there is nothing to
            // check.
            NotSupportedConfigurations =
                SimocodeDeratingHelper.GetNotSupportedDeratingConfigurations(baseModule).ToList();

            if (!NotSupportedConfigurations.Any())
            {
                return true;
            }

            if (HasNoDeratingBaseModule(Device, deviceGraph))
            {
                return true;
            }

            // sets current initial key values for checking the configuration
            Init(deviceGraph);

            // Only devices with a panel with display or a UIE measuring type are checked; all
            // others are skipped.
            if (!HasOpd && !HasDcm)
            {
                return true;
            }
            return false;
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // Every derating rule applies only to SimocodeProV devices.
            return IterateDevices(d => d.DeviceTypeId == "SimocodeProV");
        }
    }
}
