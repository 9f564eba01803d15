/*
 * Computes and shows the results page for a two-participant WLAN link check. On each model change
 * or refresh it checks that the settings, device, antenna and stretch pages are complete. It then
 * calculates EIRP and received signal for both participants, plus transmit power reserve when the
 * ProfinetDcf option is chosen, and wraps each value with its status and a localized text. A
 * roll-up step then derives one overall status and a joined header text from those results and
 * writes the device property WlanConfigurationComplete. Both steps share the result fields and the
 * ConfigurationCompleted flag, so the calculation must run before the roll-up.
 */
namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ViewModels.Result
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Base.Globalization;
  using Core;
  using Talnedor.Base.UserSelection.Engine.Core;
  using Talnedor.Base.UserSelection.Engine.Model;
  using Talnedor.Base.UserSelection.Engine.ViewModels;
  using ValueObjects;
  using Helper;

  public class ResultViewModel : PageViewModel
  {
    /// <summary>
    /// Created once from the meta infos and reused for both participants; SetResultValues resets
    /// its state per antenna page before each EIRP calculation.
    /// </summary>
    private readonly CableHelper                         _cableHelper;
    /// <summary>
    /// Supplies the ProductService used by the completion, antenna and signal lookups in
    /// SetResultValues.
    /// </summary>
    private readonly WlanDistanceConfiguratorMetaInfos _wlanDistanceConfiguratorMetaInfos;
    /// <summary>
    /// Set false at the start of every calculation and true only after all results were written;
    /// SetHeaderInfoText reads it to choose between the empty error header and the real roll-up.
    /// </summary>
    private          bool                                _configurationCompleted;
    private          string                              _headerInfoText;
    private          ResultObjectViewModel               _resultEirpParticipant1;
    private          ResultObjectViewModel               _resultEirpParticipant2;

    private ErrorStatus           _resultOverAllStatus;
    private ResultObjectViewModel _resultRecievedSignalParticipant1;
    private ResultObjectViewModel _resultRecievedSignalParticipant2;
    private ResultObjectViewModel _resultTransmitPowerReserveParticipant1;
    private ResultObjectViewModel _resultTransmitPowerReserveParticipant2;

    public ResultViewModel(IUserSelectionConfiguratorCore core, Talnedor.Base.UserSelection.Engine.Model.UserSelectionConfiguratorComposition pageModel, WlanDistanceConfiguratorMetaInfos wlanDistanceConfiguratorMetaInfos) : base(core, pageModel, "WlanDistanceConfigurator", "/Product.WlanDistanceConfigurator;component/Views/Icons/")
    {
      this._wlanDistanceConfiguratorMetaInfos = wlanDistanceConfiguratorMetaInfos;
      this._cableHelper                      = new CableHelper(wlanDistanceConfiguratorMetaInfos);

      // Every change to the model object recomputes all results, so the page stays current without
      // an explicit Refresh call.
      core.Model.ObjectChanged += OnModelChanged;
    }

    public bool ConfigurationCompleted
    {
      get
      {
        return _configurationCompleted;
      }
      set
      {
        if (_configurationCompleted == value)
        {
          return;
        }
        _configurationCompleted = value;
        RaisePropertyChanged(() => ConfigurationCompleted);
      }
    }

    public string HeaderInfoText
    {
      get
      {
        return _headerInfoText;
      }
      set
      {
        if (_headerInfoText == value)
        {
          return;
        }
        _headerInfoText = value;
        RaisePropertyChanged(() => HeaderInfoText);
      }
    }

    public ResultObjectViewModel ResultEirpParticipant1
    {
      get
      {
        return _resultEirpParticipant1;
      }

      set
      {
        if (Equals(value, _resultEirpParticipant1))
        {
          return;
        }
        _resultEirpParticipant1 = value;
        RaisePropertyChanged(() => ResultEirpParticipant1);
      }
    }

    public ResultObjectViewModel ResultEirpParticipant2
    {
      get
      {
        return _resultEirpParticipant2;
      }

      set
      {
        if (value == _resultEirpParticipant2)
        {
          return;
        }
        _resultEirpParticipant2 = value;
        RaisePropertyChanged(() => ResultEirpParticipant2);
      }
    }

    public ErrorStatus ResultOverAllStatus
    {
      get
      {
        return _resultOverAllStatus;
      }
      set
      {
        // Unlike the other setters there is no equality check, so a change notification is raised
        // on every assignment, even when the status stays the same.
        _resultOverAllStatus = value;
        RaisePropertyChanged(() => ResultOverAllStatus);
      }
    }

    public ResultObjectViewModel ResultRecievedSignalParticipant1
    {
      get
      {
        return _resultRecievedSignalParticipant1;
      }

      set
      {
        if (Equals(value, _resultRecievedSignalParticipant1))
        {
          return;
        }
        _resultRecievedSignalParticipant1 = value;
        RaisePropertyChanged(() => ResultRecievedSignalParticipant1);
      }
    }

    public ResultObjectViewModel ResultRecievedSignalParticipant2
    {
      get
      {
        return _resultRecievedSignalParticipant2;
      }

      set
      {
        if (Equals(value, _resultRecievedSignalParticipant2))
        {
          return;
        }
        _resultRecievedSignalParticipant2 = value;
        RaisePropertyChanged(() => ResultRecievedSignalParticipant2);
      }
    }

    public ResultObjectViewModel ResultTransmitPowerReserveParticipant1
    {
      get
      {
        return _resultTransmitPowerReserveParticipant1;
      }

      set
      {
        if (Equals(value, _resultTransmitPowerReserveParticipant1))
        {
          return;
        }
        _resultTransmitPowerReserveParticipant1 = value;
        RaisePropertyChanged(() => ResultTransmitPowerReserveParticipant1);
      }
    }

    public ResultObjectViewModel ResultTransmitPowerReserveParticipant2
    {
      get
      {
        return _resultTransmitPowerReserveParticipant2;
      }

      set
      {
        if (Equals(value, _resultTransmitPowerReserveParticipant2))
        {
          return;
        }
        _resultTransmitPowerReserveParticipant2 = value;
        RaisePropertyChanged(() => ResultTransmitPowerReserveParticipant2);
      }
    }

    /// <summary>
    /// Not stored; the value is recomputed from the model on each read, which is why OnModelChanged
    /// announces it explicitly.
    /// </summary>
    public bool WithoutProfiNet
    {
      get
      {
        return ConfigurationWithoutProfinet();
      }
    }

    private bool ConfigurationWithoutProfinet()
    {
      var profiNetOption = Helper.WlanDistanceStructureHelper.GetProfiNetOption(Core.Model);
      // True only when the model has a ProfiNet option whose value equals the ProfinetDcf text id;
      // a missing option gives false.
      return profiNetOption.HasValue && profiNetOption.Value == ProfinetPair.ProfinetDcf.TextId;
    }

    private ResultObjectViewModel CreateEirpViewModel(double eirpValue, ErrorStatus errorStatus, string unit)
    {
      // Formats the value with two decimal places and the unit through the invariant culture
      // converter, then pairs it with the status text chosen for that status.
      var value = InvariantCultureConverter.CreateStringWith2DecimalPlaces(eirpValue, unit, false);
      return new ResultObjectViewModel(Core, CompositionModel, value, errorStatus, GetEirpStatusText(errorStatus));
    }

    private ResultObjectViewModel CreateRecievedSignalViewModel(double recievedSignalValue, ErrorStatus errorStatus, string unit)
    {
      var value                = InvariantCultureConverter.CreateStringWith2DecimalPlaces(recievedSignalValue, unit, false);
      // The ratio only picks between the two error texts; the displayed value stays the raw
      // received signal.
      var recivedSignalPercent = Helper.WlanDistanceConfigurationHelper.CalcRecivedSignalRatio(recievedSignalValue);
      return new ResultObjectViewModel(Core, CompositionModel, value, errorStatus, GetRecievedSignalStatusText(errorStatus, recivedSignalPercent));
    }

    private ResultObjectViewModel CreateTransmissionReserveViewModel(double transmissionReserve, ErrorStatus errorStatus, string unit)
    {
      var value = InvariantCultureConverter.CreateStringWith2DecimalPlaces(transmissionReserve, unit, false);
      return new ResultObjectViewModel(Core, CompositionModel, value, errorStatus, GetTransmissionPowerStatusText(errorStatus));
    }

    private string GetEirpStatusText(ErrorStatus errorStatus)
    {
      // Only Ok counts as respecting the directive; Warning and any other status fall to the
      // not-respected text.
      switch (errorStatus)
      {
        case ErrorStatus.Ok:
          return Core.TextAppComponent.GetText("WlanDistanceCalculator.Result.CountriesDirectiveRespected");

        case ErrorStatus.Error:
          return Core.TextAppComponent.GetText("WlanDistanceCalculator.Result.CountriesDirectiveNotRespected");

        default:
          return Core.TextAppComponent.GetText("WlanDistanceCalculator.Result.CountriesDirectiveNotRespected");
      }
    }

    private string GetRecievedSignalStatusText(ErrorStatus errorStatus, double recievedSignalPercent)
    {
      switch (errorStatus)
      {
        case ErrorStatus.Ok:
          return Core.TextAppComponent.GetText("WlanDistanceCalculator.Result.SignalStrenghtPerfect");

        case ErrorStatus.Error:
          string messageId = "WlanDistanceCalculator.Result.SignalStrenghtBad";
          // Splits the error case by ratio: for example 60 gives the Low text, while 60.5 keeps
          // the Bad text. Warning and any other status get the Bad text.
          if (recievedSignalPercent <= 60d)
          {
            messageId = "WlanDistanceCalculator.Result.SignalStrenghtLow";
          }
          return Core.TextAppComponent.GetText(messageId);

        default:
          return Core.TextAppComponent.GetText("WlanDistanceCalculator.Result.SignalStrenghtBad");
      }
    }

    private string GetTransmissionPowerStatusText(ErrorStatus errorStatus)
    {
      // Ok, Warning and Error each map to their own text; any other value is treated as critical.
      switch (errorStatus)
      {
        case ErrorStatus.Ok:
          return Core.TextAppComponent.GetText("WlanDistanceCalculator.Result.ReservePerfect");

        case ErrorStatus.Warning:
          return Core.TextAppComponent.GetText("WlanDistanceCalculator.Result.ReserveWarning");

        case ErrorStatus.Error:
          return Core.TextAppComponent.GetText("WlanDistanceCalculator.Result.ReserveCritical");

        default:
          return Core.TextAppComponent.GetText("WlanDistanceCalculator.Result.ReserveCritical");
      }
    }


    private void OnModelChanged(object sender, ComponentModel.ObjectChangedEventArgs e)
    {
      // The ProfiNet option that WithoutProfiNet reads may have changed with the model, so its
      // change is announced after every recompute.
      SetResults();
      RaisePropertyChanged(() => WithoutProfiNet);
    }

    public override void Refresh()
    {
      // Performs the same full recompute as a model change, but without announcing
      // WithoutProfiNet.
      SetResults();
    }

    private void SetHeaderInfoText()
    {
      // An incomplete configuration marks the device as not complete and clears the header, even
      // though result objects from an earlier run stay assigned.
      if (!ConfigurationCompleted)
      {
        Core.GetCurrentDevice().SetProperty("WlanConfigurationComplete", false, true);
        ResultOverAllStatus = ErrorStatus.Error;
        HeaderInfoText      = string.Empty;
        return;
      }

      // Starts with the EIRP and received signal results of both participants; the null checks
      // below keep the roll-up working for any entry that is not assigned.
      var tmpResultList = new List<ResultObjectViewModel> { ResultEirpParticipant1, ResultEirpParticipant2, ResultRecievedSignalParticipant1, ResultRecievedSignalParticipant2 };
      var profiNetOption = Helper.WlanDistanceStructureHelper.GetProfiNetOption(Core.Model);
      // Reserve results join the roll-up only with the ProfinetDcf option, matching the branch in
      // SetResultValues that creates them.
      if (profiNetOption.HasValue && profiNetOption.ValueIsEqualTo(ProfinetPair.ProfinetDcf.TextId))
      {
        tmpResultList.AddRange(new List<ResultObjectViewModel> { ResultTransmitPowerReserveParticipant1, ResultTransmitPowerReserveParticipant2 });
      }
      // Priority is Error over Warning over Ok; null entries are ignored, so if every entry were
      // null the status would be Ok.
      if (tmpResultList.Any(tempResult => tempResult != null && tempResult.ErrorStatus == ErrorStatus.Error))
      {
        ResultOverAllStatus = ErrorStatus.Error;
      }
      else if (tmpResultList.Any(tempResult => tempResult != null && tempResult.ErrorStatus == ErrorStatus.Warning))
      {
        ResultOverAllStatus = ErrorStatus.Warning;
      }
      else
      {
        ResultOverAllStatus = ErrorStatus.Ok;
      }

      var enabledResultList = tmpResultList.Where(tempResult => tempResult != null);
      const string seperator = ",     ";
      // Appending the separator before Distinct makes equal status texts collapse to one entry.
      // Example: texts A, A and B give "A,     " and "B,     ", joined to "A,     B,     ".
      var headerText = enabledResultList.Select(tempErrorResult => tempErrorResult.StatusText + seperator).Distinct();
      HeaderInfoText = string.Join(string.Empty, headerText);
      // Strips the single trailing separator, so the example ends as "A,     B"; with no non-null
      // results the joined text is empty and nothing is removed.
      if (HeaderInfoText.EndsWith(seperator))
      {
        HeaderInfoText = HeaderInfoText.Remove(HeaderInfoText.Length - seperator.Length, seperator.Length);
      }
      // The device is marked complete only when the overall status is Ok; a Warning counts as not
      // complete.
      if (ResultOverAllStatus == ErrorStatus.Ok)
      {
        Core.GetCurrentDevice().SetProperty("WlanConfigurationComplete", true, true);
      }
      else
      {
        Core.GetCurrentDevice().SetProperty("WlanConfigurationComplete", false, true);
      }
    }

    private void SetResultValues()
    {
      // Reset first, so any early return below leaves the page in the incomplete state that
      // SetHeaderInfoText handles.
      ConfigurationCompleted = false;
      var settingsCompleted = Helper.WlanDistanceStructureHelper.GetSettingsCompleted(Core.Model);
      var participant1Completed = Helper.WlanDistanceStructureHelper.GetParticipantCompleted(Core.Model, "DevicePage1");
      var antenna1Completed = Helper.WlanDistanceStructureHelper.GetAntennaCompleted(Core.Model, _wlanDistanceConfiguratorMetaInfos.ProductService, "AntennaPage1");
      var stretchCompleted = Helper.WlanDistanceStructureHelper.GetStretchCompleted(Core.Model);
      var antenna2Completed = Helper.WlanDistanceStructureHelper.GetAntennaCompleted(Core.Model, _wlanDistanceConfiguratorMetaInfos.ProductService, "AntennaPage2");
      var participant2Completed = Helper.WlanDistanceStructureHelper.GetParticipantCompleted(Core.Model, "DevicePage2");
      // Participant pages are judged by status, so a Warning there still lets the calculation go
      // on; only Error stops it, while the other pages must report completed.
      if (!settingsCompleted || participant1Completed == ErrorStatus.Error || !antenna1Completed || !stretchCompleted || !antenna2Completed || participant2Completed == ErrorStatus.Error)
      {
        return;
      }
      var profiNetOption = Helper.WlanDistanceStructureHelper.GetProfiNetOption(Core.Model);
      var tempWithoutProfiNet = false;

      var mlfbPart1Option = Helper.WlanDistanceStructureHelper.GetDeviceMlfbOption(Core.Model, "DevicePage1");
      var mlfbPart2Option = Helper.WlanDistanceStructureHelper.GetDeviceMlfbOption(Core.Model, "DevicePage2");
      // A missing device option is treated as an external antenna, which then requires an antenna
      // selection below.
      var isDevice1ExternalAntenna = !mlfbPart1Option.HasValue || !Helper.WlanDistanceConfigurationHelper.IsAntennaInternal(_wlanDistanceConfiguratorMetaInfos.ProductService, mlfbPart1Option.Value);
      var isDevice2ExternalAntenna = !mlfbPart2Option.HasValue || !Helper.WlanDistanceConfigurationHelper.IsAntennaInternal(_wlanDistanceConfiguratorMetaInfos.ProductService, mlfbPart2Option.Value);
      if (isDevice1ExternalAntenna)
      {
        var antennaPart1Option = Helper.WlanDistanceStructureHelper.GetAntennaMlfbOption(Core.Model, "AntennaPage1");
        // An external antenna needs a non-empty antenna selection on its page; without it nothing
        // is calculated and the configuration stays incomplete.
        if (!antennaPart1Option.HasValue || string.IsNullOrEmpty(antennaPart1Option.Value))
        {
          return;
        }
      }
      if (isDevice2ExternalAntenna)
      {
        var antennaPart2Option = Helper.WlanDistanceStructureHelper.GetAntennaMlfbOption(Core.Model, "AntennaPage2");
        if (!antennaPart2Option.HasValue || string.IsNullOrEmpty(antennaPart2Option.Value))
        {
          return;
        }
      }
      double tempSpaceLoss;
      // The text is parsed with the current culture; if it does not parse, TryParse leaves
      // tempSpaceLoss at 0 and the calculation continues with that value.
      double.TryParse(Helper.WlanDistanceStructureHelper.GetFreeSpaceLossOption(Core.Model).Value, out tempSpaceLoss);

      // Unit symbols are passed to the text component as keys; the dBm text is also used for the
      // received signal values.
      var tempEirpUnit = Core.TextAppComponent.GetText(Cyravex.Units.Unit.DecibelMilliWatt.Symbol);
      var tempTransmissionReserveUnit = Core.TextAppComponent.GetText(Cyravex.Units.Unit.Decibel.Symbol);

      //Part 1
      //EIRP Part 1
      _cableHelper.SetDependedOnProperties(Core.Model, "AntennaPage1");
      // The shared cable helper must have been set for AntennaPage1 just before this call, because
      // CalculateEirp reads it; the same order holds for AntennaPage2 before participant 2.
      var tempEirpPart1 = Helper.WlanDistanceConfigurationHelper.CalculateEirp(Core.Model, _wlanDistanceConfiguratorMetaInfos.ProductService, _cableHelper, "DevicePage1");
      var tempErrorStatus = Helper.WlanDistanceConfigurationHelper.CalculateEirpErrorStatus(Core.Model, tempEirpPart1, "DevicePage1", _wlanDistanceConfiguratorMetaInfos.ProductService);
      ResultEirpParticipant1 = CreateEirpViewModel(tempEirpPart1, tempErrorStatus, tempEirpUnit);

      //RecievedSignal Part1
      var tempRecievedSignalPart1 = 0d;
      // Both branches compute the received signal the same way from participant 1's EIRP and the
      // free space loss; only the flag passed to the status calculation differs, and only this
      // branch adds the transmit power reserve.
      if (profiNetOption.HasValue && profiNetOption.ValueIsEqualTo(ProfinetPair.ProfinetDcf.TextId))
      {
        tempWithoutProfiNet     = false;
        tempRecievedSignalPart1 = Helper.WlanDistanceConfigurationHelper.CalcRecievedSignal(Core.Model, _wlanDistanceConfiguratorMetaInfos, "DevicePage2", "DevicePage1", tempEirpPart1, tempSpaceLoss);
        tempErrorStatus         = Helper.WlanDistanceConfigurationHelper.CalculateRecievedSignalErrorStatus(tempRecievedSignalPart1, tempWithoutProfiNet, _wlanDistanceConfiguratorMetaInfos.ProductService, Core.Model, mlfbPart1Option.Value);
        ResultRecievedSignalParticipant1 = CreateRecievedSignalViewModel(tempRecievedSignalPart1, tempErrorStatus, tempEirpUnit);

        // The reserve for participant 1 combines the received signal just computed with the device
        // option of participant 2.
        var transmissionReserveP1 = Helper.WlanDistanceConfigurationHelper.CalculateTransmissionReserve(_wlanDistanceConfiguratorMetaInfos.ProductService, Core.Model, "DevicePage1", tempRecievedSignalPart1, mlfbPart2Option.Value);
        tempErrorStatus = Helper.WlanDistanceConfigurationHelper.CalculateTransmissionReserveErrorStatus(Core.Model, transmissionReserveP1);
        ResultTransmitPowerReserveParticipant1 = CreateTransmissionReserveViewModel(transmissionReserveP1, tempErrorStatus, tempTransmissionReserveUnit);
      }
      else
      {
        // Cleared so that a reserve from an earlier ProfinetDcf run is not kept.
        ResultTransmitPowerReserveParticipant1 = null;
        tempWithoutProfiNet                    = true;
        tempRecievedSignalPart1                = Helper.WlanDistanceConfigurationHelper.CalcRecievedSignal(Core.Model, _wlanDistanceConfiguratorMetaInfos, "DevicePage2", "DevicePage1", tempEirpPart1, tempSpaceLoss);
        tempErrorStatus                        = Helper.WlanDistanceConfigurationHelper.CalculateRecievedSignalErrorStatus(tempRecievedSignalPart1, tempWithoutProfiNet, _wlanDistanceConfiguratorMetaInfos.ProductService, Core.Model, mlfbPart1Option.Value);
        ResultRecievedSignalParticipant1       = CreateRecievedSignalViewModel(tempRecievedSignalPart1, tempErrorStatus, tempEirpUnit);
      }

      //Part 2
      //EIRP Part 2
      _cableHelper.SetDependedOnProperties(Core.Model, "AntennaPage2");
      var tempEirpPart2 = Helper.WlanDistanceConfigurationHelper.CalculateEirp(Core.Model, _wlanDistanceConfiguratorMetaInfos.ProductService, _cableHelper, "DevicePage2");
      tempErrorStatus = Helper.WlanDistanceConfigurationHelper.CalculateEirpErrorStatus(Core.Model, tempEirpPart2, "DevicePage2", _wlanDistanceConfiguratorMetaInfos.ProductService);
      ResultEirpParticipant2 = CreateEirpViewModel(tempEirpPart2, tempErrorStatus, tempEirpUnit);

      //Recieved Signal part 2
      var tempRecievedSignalPart2 = 0d;
      if (profiNetOption.HasValue && profiNetOption.ValueIsEqualTo(ProfinetPair.ProfinetDcf.TextId))
      {
        tempWithoutProfiNet     = false;
        // Mirrors participant 1 with the page names swapped: EIRP of participant 2, status by the
        // device 2 option, reserve by the device 1 option.
        tempRecievedSignalPart2 = Helper.WlanDistanceConfigurationHelper.CalcRecievedSignal(Core.Model, _wlanDistanceConfiguratorMetaInfos, "DevicePage1", "DevicePage2", tempEirpPart2, tempSpaceLoss);
        tempErrorStatus         = Helper.WlanDistanceConfigurationHelper.CalculateRecievedSignalErrorStatus(tempRecievedSignalPart2, tempWithoutProfiNet, _wlanDistanceConfiguratorMetaInfos.ProductService, Core.Model, mlfbPart2Option.Value);
        ResultRecievedSignalParticipant2 = CreateRecievedSignalViewModel(tempRecievedSignalPart2, tempErrorStatus, tempEirpUnit);

        var transmissionReserveP2 = Helper.WlanDistanceConfigurationHelper.CalculateTransmissionReserve(_wlanDistanceConfiguratorMetaInfos.ProductService, Core.Model, "DevicePage2", tempRecievedSignalPart2, mlfbPart1Option.Value);
        tempErrorStatus = Helper.WlanDistanceConfigurationHelper.CalculateTransmissionReserveErrorStatus(Core.Model, transmissionReserveP2);
        ResultTransmitPowerReserveParticipant2 = CreateTransmissionReserveViewModel(transmissionReserveP2, tempErrorStatus, tempTransmissionReserveUnit);
      }
      else
      {
        ResultTransmitPowerReserveParticipant2 = null;
        tempWithoutProfiNet                    = true;
        tempRecievedSignalPart2                = Helper.WlanDistanceConfigurationHelper.CalcRecievedSignal(Core.Model, _wlanDistanceConfiguratorMetaInfos, "DevicePage1", "DevicePage2", tempEirpPart2, tempSpaceLoss);
        tempErrorStatus                        = Helper.WlanDistanceConfigurationHelper.CalculateRecievedSignalErrorStatus(tempRecievedSignalPart2, tempWithoutProfiNet, _wlanDistanceConfiguratorMetaInfos.ProductService, Core.Model, mlfbPart2Option.Value);
        ResultRecievedSignalParticipant2       = CreateRecievedSignalViewModel(tempRecievedSignalPart2, tempErrorStatus, tempEirpUnit);
      }

      // Reached only when every result above was assigned; this lets SetHeaderInfoText build the
      // full roll-up.
      ConfigurationCompleted = true;
    }

    private void SetResults()
    {
      SetResultValues();
      // Device notifications are off while SetHeaderInfoText writes WlanConfigurationComplete and
      // are turned back on right after it returns.
      Core.GetCurrentDevice().NotificationEnabled = false;
      SetHeaderInfoText();
      Core.GetCurrentDevice().NotificationEnabled = true;
    }
  }
}
