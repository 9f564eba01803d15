/*
 * Builds a parts list for a wireless device and its antenna from the selections in the
 * configurator graph, collecting MLFB strings and quantities in AccessoryList. A caller passes the
 * graph and the chosen device and antenna options to the constructor. It then calls
 * StartCalculation for the cabling path, or StartCalculationDeviceAccessories for parts fitted to
 * the device itself. Both start methods first run SetProperties, which stores the MLFBs, the
 * connection types from the product service, and the splitter, bushing, lightning-protection and
 * cable-length choices in private properties. The calculate methods then read those properties and
 * the graph, and every part goes through AddToDictionary, so a repeated MLFB adds to its existing
 * count.
 */
namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator
{
    using System;
    using System.Collections.Generic;
    using Cyravex.Graph;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
    using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
    using Cyravex.Business.SelectionTool.Services;
    using Cyravex.ServiceLocation;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
    using Cyravex.Windows.Prism;

    public class AccessoryCalculator : ViewModelBase
    {
        #region field

        /// <summary>
        /// Common prefix of every cable MLFB built by GetCableMlfb, which appends a connector
        /// letter and a length code to it.
        /// </summary>
        private const string CableBaseMlfb = "6XV1875-5";
        private readonly UserSelectionConfiguratorOptionalString _actualAntennaOption;
        private readonly UserSelectionConfiguratorOptionalString _actualDeviceOption;
        /// <summary>
        /// Maps the text ids stored in the cable-length options to metres. ConvertToDouble uses the
        /// indexer, so an id not listed here throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, double> _cableLengthDictionary = new Dictionary<string, double> { { "IwlanConfigurator.CableLength.Length03", 0.3 }, { "IwlanConfigurator.CableLength.Length01", 1.0 }, { "IwlanConfigurator.CableLength.Length02", 2.0 }, { "IwlanConfigurator.CableLength.Length05", 5.0 }, { "IwlanConfigurator.CableLength.Length10", 10.0 } };
        private readonly IGraph _model;
        private readonly IProductService _productService;
        /// <summary>
        /// Set in SetProperties from the conformal-coating option. When true, GetCableMlfb picks
        /// the second connector letter (S, T or V) instead of A, C or J.
        /// </summary>
        private bool _needRail;

        #endregion field

        #region constructor

        /// <summary>
        /// The device and antenna options are kept and read again on every start call, so a later
        /// change to their values shows up in the next calculation.
        /// </summary>
        public AccessoryCalculator(IGraph model,
            UserSelectionConfiguratorOptionalString actualDeviceOption,
            UserSelectionConfiguratorOptionalString actualAntennaOption)
        {
            _model = model;
            _actualDeviceOption = actualDeviceOption;
            _actualAntennaOption = actualAntennaOption;

            // The product service is resolved from the service locator here rather than passed in.
            // It must be registered before construction.
            _productService = ServiceLocator.Current.GetInstance<IProductService>();

            // Access point versus client is decided once, by whether the device option's tree id
            // contains "AccessPoint". A null option or a null TreeId gives false, which selects
            // the client lookups throughout.
            this.IsAccessPoint = null != actualDeviceOption && true == actualDeviceOption.TreeId?.Contains("AccessPoint");
        }

        #endregion constructor

        #region properties

        /// <summary>
        /// MLFB to quantity. Nothing in this class removes entries, so a second start call on the
        /// same instance adds its counts on top of the first.
        /// </summary>
        public Dictionary<string, int> AccessoryList { get; set; } = new Dictionary<string, int>();

        private string AntennaConnectionType { get; set; }

        /// <summary>
        /// Constant 1, used as the quantity of every part on the single antenna path.
        /// </summary>
        private int AntennaCountMultiplier { get { return 1; } }

        private string AntennaMlfb { get; set; }

        private string ApClientConnectionType { get; set; }

        private double CableLengthAp2Antenna { get; set; }

        private double CableLengthAp2Cb { get; set; }

        private double CableLengthAp2Lp { get; set; }

        private double CableLengthCb2Antenna { get; set; }

        private double CableLengthCb2Lp { get; set; }

        private double CableLengthLp2Antenna { get; set; }

        private string DeviceMlfb { get; set; }

        private bool IsAccessPoint { get; }

        /// <summary>
        /// Public and settable, but SetProperties overwrites it from the antenna's product data
        /// whenever an antenna MLFB is present.
        /// </summary>
        public bool IsDirectMounted { get; set; }

        private bool NeedCabinetBushing { get; set; }

        private bool NeedLightningProtection { get; set; }

        private bool NeedSplitter { get; set; }

        private double SplitterLength { get; set; }

        #endregion properties

        /// <summary>
        /// Adds a new key with the given count, or increases an existing one. Two SFP options with
        /// the same MLFB therefore give that MLFB a count of 2.
        /// </summary>
        private void AddToDictionary(string mlfb, int count)
        {
            if (!this.AccessoryList.ContainsKey(mlfb))
            {
                this.AccessoryList.Add(mlfb, count);
            }
            else
            {
                this.AccessoryList[mlfb] += count;
            }
        }

        /// <summary>
        /// Handles the path device to cabinet bushing to antenna. When lightning protection is also
        /// needed, this method adds only the bushing and the device-side cable, and
        /// CalculateLightningProtection adds the rest.
        /// </summary>
        private void CalculateCabinetBushing()
        {
            if (!this.NeedCabinetBushing)
            {
                return;
            }

            this.AddToDictionary("6GK5798-2PP00-2AA6", this.AntennaCountMultiplier);

            // All lengths come from the dictionary values or 0, so this epsilon test is in effect
            // a check for "no length selected". The later steps depend on it.
            if (Math.Abs(this.CableLengthAp2Cb) < double.Epsilon)
            {
                return;
            }

            this.AddToDictionary(this.GetCableMlfb(this.CableLengthAp2Cb, this.ApClientConnectionType), this.AntennaCountMultiplier);

            if (this.NeedLightningProtection || Math.Abs(this.CableLengthCb2Antenna) <= double.Epsilon)
            {
                return;
            }

            // A QMA antenna after a bushing gets its own QMA cable plus a short adapter cable in
            // the device's connector type: 0.3 m for an N-Connector device, otherwise 1 m.
            if (this.AntennaConnectionType == "QMA Connector")
            {
                this.AddToDictionary(this.GetCableMlfb(this.CableLengthCb2Antenna, this.AntennaConnectionType), this.AntennaCountMultiplier);
                this.AddToDictionary(
                    this.GetCableMlfb(this.ApClientConnectionType == "N-Connector" ? 0.3 : 1, this.ApClientConnectionType),
                    this.AntennaCountMultiplier);
            }
            else
            {
                this.AddToDictionary(this.GetCableMlfb(this.CableLengthCb2Antenna, this.AntennaConnectionType), this.AntennaCountMultiplier);
            }
        }

        /// <summary>
        /// An explicit composition overrides the lookup. Without one, the access point or client
        /// composition is read from the graph. When neither yields a composition, nothing is added.
        /// </summary>
        private void CalculateDeviceAccessories(UserSelectionConfiguratorComposition compositionModel = null)
        {
            UserSelectionConfiguratorComposition composition = compositionModel ?? (this.IsAccessPoint
                ? IwlanStructureHelper.GetAccessPointSelectionComposition(this._model)
                : IwlanStructureHelper.GetClientSelectionComposition(this._model));

            if (null == composition)
            {
                return;
            }

            this.CalculateKeyPlug(composition);
            this.CalculateMontageKit(composition);
            this.CalculateSfpPlugs(composition);
            this.CalculateSmallParts(composition);
        }

        /// <summary>
        /// Adds the direct cable only when neither a bushing nor lightning protection is in the
        /// path, since those methods add their own cables.
        /// </summary>
        private void CalculateDirectAp2Antenna()
        {
            if (this.NeedCabinetBushing || this.NeedLightningProtection || Math.Abs(this.CableLengthAp2Antenna) <= double.Epsilon)
            {
                return;
            }

            // With a QMA antenna on an N-Connector device, one cable of the chosen length is built
            // with the QMA letter (J, or V with rail).
            if (this.AntennaConnectionType == "QMA Connector" && this.ApClientConnectionType == "N-Connector")
            {
                this.AddToDictionary(this.GetCableMlfb(this.CableLengthAp2Antenna, this.AntennaConnectionType), this.AntennaCountMultiplier);
            }
            else if (this.AntennaConnectionType == "QMA Connector" && this.ApClientConnectionType == "R-SMA Connector")
            {
                // With a QMA antenna on an R-SMA device, the chosen length is an R-SMA cable, and
                // a fixed 1 m QMA cable is added for the antenna end.
                this.AddToDictionary(this.GetCableMlfb(this.CableLengthAp2Antenna, this.ApClientConnectionType), this.AntennaCountMultiplier);
                this.AddToDictionary(this.GetCableMlfb(1, this.AntennaConnectionType), this.AntennaCountMultiplier);
            }
            else
            {
                this.AddToDictionary(this.GetCableMlfb(this.CableLengthAp2Antenna, this.ApClientConnectionType), this.AntennaCountMultiplier);
            }
        }

        private void CalculateKeyPlug(UserSelectionConfiguratorComposition parentComposition)
        {
            UserSelectionConfiguratorOptionalString keyPlugOption = IwlanStructureHelper.GetKeyPlugOption(this._model, parentComposition);
            UserSelectionConfiguratorOptionalString devicePlugOption = IwlanStructureHelper.GetDevicePlugOption(this._model, parentComposition);

            // A device plug set to the CPlug value adds that fixed part and returns early, so no
            // key plug is added alongside it.
            if (devicePlugOption.HasValue && devicePlugOption.Value == "IwlanConfigurator.DeviceAccessory.DevicePlugOption.CPlug")
            {
                this.AddToDictionary("6GK1900-0AB00", 1);
                return;
            }

            if (keyPlugOption.Visible && keyPlugOption.HasValue)
            {
                // The key plug option's value is itself the MLFB that gets added.
                this.AddToDictionary(keyPlugOption.Value, 1);
            }
        }

        /// <summary>
        /// Lightning protector plus the cables on both sides of it. The cable in front comes from
        /// the bushing when there is one, otherwise from the device.
        /// </summary>
        private void CalculateLightningProtection()
        {
            if (!this.NeedLightningProtection)
            {
                return;
            }

            this.AddToDictionary("6GK5798-2LP10-2AA6", this.AntennaCountMultiplier);

            double length = this.NeedCabinetBushing ? this.CableLengthCb2Lp : this.CableLengthAp2Lp;

            if (Math.Abs(length) < double.Epsilon)
            {
                return;
            }

            if (!this.NeedCabinetBushing)
            {
                this.AddToDictionary(this.GetCableMlfb(length, this.ApClientConnectionType), this.AntennaCountMultiplier);
            }
            else
            {
                // After a bushing the cable into the protector is always built as N-Connector,
                // whatever the device's own connector type.
                this.AddToDictionary(this.GetCableMlfb(length, "N-Connector"), this.AntennaCountMultiplier);
            }

            if (Math.Abs(this.CableLengthLp2Antenna) < double.Epsilon)
            {
                return;
            }

            // The cable from the protector to the antenna uses the antenna's connector type. It is
            // skipped when no length is selected.
            this.AddToDictionary(this.GetCableMlfb(this.CableLengthLp2Antenna, this.AntennaConnectionType), this.AntennaCountMultiplier);
        }

        private void CalculateMontageKit(UserSelectionConfiguratorComposition parentComposition)
        {
            UserSelectionConfiguratorOptionalString montageKitOption = IwlanStructureHelper.GetMontageKitOption(this._model, parentComposition);

            // A hidden or unset mounting-kit option adds nothing. Otherwise its value is used as
            // the MLFB, with a quantity of 1.
            if (!montageKitOption.Visible || !montageKitOption.HasValue)
            {
                return;
            }

            this.AddToDictionary(montageKitOption.Value, 1);
        }

        /// <summary>
        /// Fixed RCoax parts for access points with RCoax selected: 2 and 1 units, doubled to 4 and
        /// 2 when a splitter is used. Clips are then added by CalculateRCoaxClips.
        /// </summary>
        private void CalculateRCoaxAccessories()
        {
            UserSelectionConfiguratorOptionalBool needRcoaxOption = IwlanStructureHelper.GetNeedRcoaxOption(this._model);

            // All conditions must hold. A client device, RCoax not chosen or unset, or an empty
            // device MLFB adds nothing.
            if (!this.IsAccessPoint
                || !needRcoaxOption.HasValue
                || !needRcoaxOption.Value
                || string.IsNullOrEmpty(this.DeviceMlfb))
            {
                return;
            }

            UserSelectionConfiguratorOptionalInt countApOption = IwlanStructureHelper.GetInternalCountApOption(this._model);

            // The access point count is used as a divisor in the clip calculation, so without it
            // neither the fixed parts nor the clips are added.
            if (!countApOption.HasValue)
            {
                return;
            }

            this.AddToDictionary("6GK5798-0CN00-0AA0", this.NeedSplitter ? 4 : 2);
            this.AddToDictionary("6GK5795-1TN00-1AA0", this.NeedSplitter ? 2 : 1);

            this.CalculateRCoaxClips();
        }

        /// <summary>
        /// Adds mounting clips, and optionally spacers and the paired part, only when the
        /// recommended-clips option is visible and true.
        /// </summary>
        private void CalculateRCoaxClips()
        {
            UserSelectionConfiguratorOptionalBool rCoaxRecommendedClipsOption = IwlanStructureHelper.GetRCoaxRecommendedClipsOption(this._model);

            if (!rCoaxRecommendedClipsOption.Visible || !rCoaxRecommendedClipsOption.HasValue || !rCoaxRecommendedClipsOption.Value)
            {
                return;
            }

            UserSelectionConfiguratorOptionalInt rCoaxLengthOption = IwlanStructureHelper.GetRCoaxLengthOption(this._model);
            UserSelectionConfiguratorOptionalBool rCoaxUseSpacerOption = IwlanStructureHelper.GetRCoaxUseSpacerOption(this._model);
            UserSelectionConfiguratorOptionalInt rCoaxClipDistanceOption = IwlanStructureHelper.GetRCoaxClipDistanceOption(this._model);
            UserSelectionConfiguratorOptionalInt countApOption = IwlanStructureHelper.GetInternalCountApOption(this._model);

            // Length per access point, times 100, divided by the clip distance, rounded up.
            // Example: length 50, 2 access points, distance 50 gives 25 * 100 / 50 = 50 clips. The
            // division by a float keeps the fraction until Math.Ceiling.
            int clipCount = (int)Math.Ceiling(rCoaxLengthOption.Value / (float)countApOption.Value * 100 / rCoaxClipDistanceOption.Value);

            // Below 100, the whole count goes to the -0AC1 entries. Example: 50 clips adds 50 to
            // 6GK5798-8MB00-0AC1, and 50 more to each spacer entry when spacers are on.
            if (clipCount < 100)
            {
                this.AddToDictionary("6GK5798-8MB00-0AC1", clipCount);

                if (rCoaxUseSpacerOption.HasValue && rCoaxUseSpacerOption.Value)
                {
                    this.AddToDictionary("6GK5798-8MD00-0AC1", clipCount);
                    this.AddToDictionary("6GK5798-8MC00-0AC1", clipCount);
                }
            }
            else
            {
                // From 100 up, the hundreds part goes to the -0AM1 entries and the rest to the
                // -0AC1 entries. Example: length 300, 1 access point, distance 120 gives 250
                // clips, which adds 200 to ...-0AM1 and 50 to ...-0AC1. A remainder of 0 still
                // creates the -0AC1 key with count 0.
                int remainder = clipCount % 100;

                this.AddToDictionary("6GK5798-8MB00-0AM1", clipCount - remainder);
                this.AddToDictionary("6GK5798-8MB00-0AC1", remainder);

                if (rCoaxUseSpacerOption.HasValue && rCoaxUseSpacerOption.Value)
                {
                    this.AddToDictionary("6GK5798-8MD00-0AM1", clipCount - remainder);
                    this.AddToDictionary("6GK5798-8MD00-0AC1", remainder);
                    this.AddToDictionary("6GK5798-8MC00-0AM1", clipCount - remainder);
                    this.AddToDictionary("6GK5798-8MC00-0AC1", remainder);
                }
            }
        }

        /// <summary>
        /// For a directly mounted antenna, the splitter, bushing, lightning and direct cable steps
        /// are skipped entirely. The RCoax parts are still evaluated in both cases.
        /// </summary>
        private void CalculateRequieredAccessories()
        {
            if (!this.IsDirectMounted)
            {
                this.CalculateSplitter();
                this.CalculateDirectAp2Antenna();
                this.CalculateCabinetBushing();
                this.CalculateLightningProtection();
            }

            this.CalculateRCoaxAccessories();
        }

        private void CalculateSfpPlugs(UserSelectionConfiguratorComposition parentComposition)
        {
            // Each visible, set SFP port option contributes its value as an MLFB once, and the two
            // ports are checked independently.
            UserSelectionConfiguratorOptionalString optionSfpOne = IwlanStructureHelper.GetSfpPortFirstOption(this._model, parentComposition);
            UserSelectionConfiguratorOptionalString optionSfpTwo = IwlanStructureHelper.GetSfpPortSecondOption(this._model, parentComposition);

            if (optionSfpOne.Visible && optionSfpOne.HasValue)
            {
                this.AddToDictionary(optionSfpOne.Value, 1);
            }

            if (optionSfpTwo.Visible && optionSfpTwo.HasValue)
            {
                this.AddToDictionary(optionSfpTwo.Value, 1);
            }
        }

        private void CalculateSmallParts(UserSelectionConfiguratorComposition parentComposition)
        {
        }

        /// <summary>
        /// One splitter, then two cables of the splitter length in the antenna's connector type.
        /// The cables are skipped when no splitter length is chosen.
        /// </summary>
        private void CalculateSplitter()
        {
            if (!this.NeedSplitter)
            {
                return;
            }

            this.AddToDictionary("6GK5798-0SN00-0EA0", 1);

            if (Math.Abs(this.SplitterLength) < double.Epsilon)
            {
                return;
            }

            this.AddToDictionary(this.GetCableMlfb(this.SplitterLength, this.AntennaConnectionType), 2);
        }

        private double ConvertToDouble(string textId) { return this._cableLengthDictionary[textId]; }

        /// <summary>
        /// Builds prefix, connector letter and length code. Below 1 m the code is "E" plus
        /// centimetres, from 10 m it is "N" plus metres, otherwise "H" plus tenths of a metre.
        /// Example: 2 m R-SMA without rail gives 6XV1875-5CH20, and 10 m QMA with rail gives
        /// 6XV1875-5VN10. An unknown connector type falls back to A even when rail is needed.
        /// </summary>
        private string GetCableMlfb(double cableLength, string connectionType)
        {
            string cableMlfb = CableBaseMlfb;

            switch (connectionType)
            {
                case "N-Connector":
                    cableMlfb += this._needRail ? "S" : "A";
                    break;

                case "R-SMA Connector":
                    cableMlfb += this._needRail ? "T" : "C";
                    break;

                case "QMA Connector":
                    cableMlfb += this._needRail ? "V" : "J";
                    break;

                default:
                    cableMlfb += "A";
                    break;
            }

            if (cableLength < 1)
            {
                cableMlfb += "E" + cableLength * 100;
            }
            else if (cableLength >= 10)
            {
                cableMlfb += "N" + cableLength;
            }
            else
            {
                cableMlfb += "H" + cableLength * 10;
            }

            return cableMlfb;
        }

        /// <summary>
        /// Fills the six length properties. An access point with RCoax reads the RCoax options from
        /// the graph; every other case reads the client options under the antenna element. A null
        /// antenna returns early and leaves the previous lengths unchanged.
        /// </summary>
        private void SetCableLengths(UserSelectionConfiguratorListElement antennaComposition)
        {
            if (null == antennaComposition)
            {
                return;
            }

            UserSelectionConfiguratorOptionalBool needRCoaxOption = IwlanStructureHelper.GetNeedRcoaxOption(this._model);
            bool needRCoax = needRCoaxOption.HasValue && needRCoaxOption.Value;

            UserSelectionConfiguratorOptionalString cableLengthAp2Cb = this.IsAccessPoint && needRCoax
                ? IwlanStructureHelper.GetRCoaxApBushingCableLengthOption(this._model)
                : IwlanStructureHelper.GetClientBushingCableLengthOption(this._model, antennaComposition);

            UserSelectionConfiguratorOptionalString cableLengthAp2Lp = this.IsAccessPoint && needRCoax
                ? IwlanStructureHelper.GetRCoaxApLpCableLengthOption(this._model)
                : IwlanStructureHelper.GetClientLpCableLengthOption(this._model, antennaComposition);

            UserSelectionConfiguratorOptionalString cableLengthAp2Antenna = this.IsAccessPoint && needRCoax
                ? IwlanStructureHelper.GetRCoaxApAntennaCableLengthOption(this._model)
                : IwlanStructureHelper.GetClientAntennaCableLengthOption(this._model, antennaComposition);

            UserSelectionConfiguratorOptionalString cableLengthCb2Lp = this.IsAccessPoint && needRCoax
                ? IwlanStructureHelper.GetRCoaxSsdLpCableLengthOption(this._model)
                : IwlanStructureHelper.GetClientCabinetBushingLpCableLengthOption(this._model, antennaComposition);

            UserSelectionConfiguratorOptionalString cableLengthCb2Antenna = this.IsAccessPoint && needRCoax
                ? IwlanStructureHelper.GetRCoaxBushingAntennaCableLengthOption(this._model)
                : IwlanStructureHelper.GetClientBushingAntennaCableLengthOption(this._model, antennaComposition);

            UserSelectionConfiguratorOptionalString cableLengthLp2Antenna = this.IsAccessPoint && needRCoax
                ? IwlanStructureHelper.GetRCoaxLpAntennaCableLengthOption(this._model)
                : IwlanStructureHelper.GetClientLpAntennaCableLengthOption(this._model, antennaComposition);

            // Hidden or unset options give 0, which the calculate methods treat as no cable.
            // Otherwise the text id goes through the table, e.g. ...Length05 gives 5.0.
            this.CableLengthAp2Antenna = cableLengthAp2Antenna.Visible && cableLengthAp2Antenna.HasValue
                ? this.ConvertToDouble(cableLengthAp2Antenna.Value)
                : 0;

            this.CableLengthAp2Cb = cableLengthAp2Cb.Visible && cableLengthAp2Cb.HasValue
                ? this.ConvertToDouble(cableLengthAp2Cb.Value)
                : 0;

            this.CableLengthAp2Lp = cableLengthAp2Lp.Visible && cableLengthAp2Lp.HasValue
                ? this.ConvertToDouble(cableLengthAp2Lp.Value)
                : 0;

            this.CableLengthCb2Lp = cableLengthCb2Lp.Visible && cableLengthCb2Lp.HasValue
                ? this.ConvertToDouble(cableLengthCb2Lp.Value)
                : 0;

            this.CableLengthCb2Antenna = cableLengthCb2Antenna.Visible && cableLengthCb2Antenna.HasValue
                ? this.ConvertToDouble(cableLengthCb2Antenna.Value)
                : 0;

            this.CableLengthLp2Antenna = cableLengthLp2Antenna.Visible && cableLengthLp2Antenna.HasValue
                ? this.ConvertToDouble(cableLengthLp2Antenna.Value)
                : 0;
        }

        /// <summary>
        /// Decides which optional parts are in the path: splitter, cabinet bushing and lightning
        /// protection. Each flag is false unless its option exists, is visible, is set and (for the
        /// booleans) is true.
        /// </summary>
        private void SetNeededOptions(UserSelectionConfiguratorListElement antennaComposition)
        {
            UserSelectionConfiguratorOptionalBool needRcoaxOption = IwlanStructureHelper.GetNeedRcoaxOption(this._model);
            bool needRCoax = needRcoaxOption.HasValue && needRcoaxOption.Value;

            // Only access points look up a splitter, so clients always end with NeedSplitter false
            // and SplitterLength 0.
            UserSelectionConfiguratorOptionalString rCoaxSplitterOption = this.IsAccessPoint
                ? IwlanStructureHelper.GetRCoaxSplitterCableLengthOption(this._model)
                : null;

            // The splitter is needed whenever a splitter length is chosen, independent of the
            // RCoax choice.
            this.NeedSplitter = null != rCoaxSplitterOption
                && rCoaxSplitterOption.Visible
                && rCoaxSplitterOption.HasValue;

            this.SplitterLength = null != rCoaxSplitterOption
                && rCoaxSplitterOption.Visible
                && rCoaxSplitterOption.HasValue
                    ? this.ConvertToDouble(rCoaxSplitterOption.Value)
                    : 0;

            UserSelectionConfiguratorOptionalBool needCabinetBushingOption = this.IsAccessPoint && needRCoax
                ? IwlanStructureHelper.GetRCoaxCabinetBushingOption(this._model)
                : IwlanStructureHelper.GetClientCabinetBushingOption(this._model, antennaComposition);

            this.NeedCabinetBushing = null != needCabinetBushingOption
                && needCabinetBushingOption.Visible
                && needCabinetBushingOption.HasValue
                && needCabinetBushingOption.Value;

            // Lightning protection is driven by the placed-outside option: true adds the protector
            // in CalculateLightningProtection and changes the cable path in the other methods.
            UserSelectionConfiguratorOptionalBool placedOutside = this.IsAccessPoint && needRCoax
                ? IwlanStructureHelper.GetRCoaxIsPlacedOutsideOption(this._model)
                : IwlanStructureHelper.GetClientIsPlacedOutsideOption(this._model, antennaComposition);

            this.NeedLightningProtection = null != placedOutside
                && placedOutside.Visible
                && placedOutside.HasValue
                && placedOutside.Value;
        }

        /// <summary>
        /// Must run before any calculate method, since those read only the properties set here and
        /// in the two setters it calls.
        /// </summary>
        private void SetProperties()
        {
            this.DeviceMlfb = this._actualDeviceOption.Value;
            this.AntennaMlfb = this._actualAntennaOption?.Value;

            UserSelectionConfiguratorOptionalBool needConformalCoating = IwlanStructureHelper.GetNeedConformalCoating(this._model);
            this._needRail = null != needConformalCoating
                && needConformalCoating.Visible
                && needConformalCoating.HasValue
                && needConformalCoating.Value;

            if (!string.IsNullOrEmpty(this.DeviceMlfb))
            {
                // The device's connector type comes from the product service. If the device MLFB
                // is empty, the previous value is kept, but both start methods return before using
                // it.
                this.ApClientConnectionType = this._productService.GetArticlePropertyValue(this.DeviceMlfb, "AntennaConnectionType").AsString();
            }

            if (!string.IsNullOrEmpty(this.AntennaMlfb))
            {
                this.AntennaConnectionType = this._productService.GetArticlePropertyValue(this.AntennaMlfb, "AntennaConnectionType").AsString();
                // The antenna's connector type and direct-mounting flag are read only when an
                // antenna MLFB exists. Otherwise IsDirectMounted keeps its last value.
                this.IsDirectMounted = this._productService.GetArticlePropertyValue(this.AntennaMlfb, "AntennaDirectMounting").AsBool();
            }

            // The antenna option's parent list element scopes the client option lookups. The cast
            // yields null when the parent is another type, and the two setters then behave as
            // described above.
            UserSelectionConfiguratorListElement antenna = UserSelectionConfiguratorHelper.GetParentSafe(this._model, this._actualAntennaOption) as UserSelectionConfiguratorListElement;

            if (this.IsAccessPoint)
            {
                this.SetNeededOptions(antenna);
                this.SetCableLengths(antenna);
            }
            else
            {
                this.SetNeededOptions(antenna);
                this.SetCableLengths(antenna);
            }
        }

        /// <summary>
        /// Cabling path: needs both a device and an antenna MLFB and adds nothing when either is
        /// empty.
        /// </summary>
        public void StartCalculation()
        {
            this.SetProperties();

            if (string.IsNullOrEmpty(this.DeviceMlfb) || string.IsNullOrEmpty(this.AntennaMlfb))
            {
                return;
            }

            this.CalculateRequieredAccessories();
        }

        /// <summary>
        /// Device-only parts: key plug, mounting kit and SFP plugs. Only a device MLFB is required,
        /// so this also works without an antenna.
        /// </summary>
        public void StartCalculationDeviceAccessories(UserSelectionConfiguratorComposition compositionModel = null)
        {
            this.SetProperties();

            if (string.IsNullOrEmpty(this.DeviceMlfb))
            {
                return;
            }

            this.CalculateDeviceAccessories(compositionModel);
        }
    }
}
