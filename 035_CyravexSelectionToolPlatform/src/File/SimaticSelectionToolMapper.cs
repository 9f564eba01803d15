/*
 * Translates values read from a selection tool file into the business model. Station type names
 * become model type identifiers, and named properties are renamed, converted and stored on an
 * Identifiable. SetProperty dispatches on the exact property name: most cases store the value
 * under a new key, some reshape it first, and a few set typed members only on Solution, Project,
 * Device or Network objects. Station types are translated by MapStationType, which searches the
 * StationMappings table.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;

namespace Cyravex.SelectionTool.Platform.File
{
  public class SimaticSelectionToolMapper
  {

    /// <summary>
    /// Each enumeration builds new tuples. Several source names can map to one target, as S7-400
    /// and S7-400H both give S7_400, and the list also holds network kinds, which SetProperty uses
    /// for Network objects.
    /// </summary>
    public static IEnumerable<Tuple<string, string>> StationMappings {
      get {
        yield return new Tuple<string, string>("ET200eco", "ET200_ECO");
        yield return new Tuple<string, string>("ET200ecoPN", "ET200_ECOPN");
        yield return new Tuple<string, string>("ET200iSP", "ET200_ISP");
        yield return new Tuple<string, string>("ET200M", "ET200_M");
        yield return new Tuple<string, string>("ET200pro", "ET200_PRO");
        yield return new Tuple<string, string>("ET200S", "ET200_S");
        yield return new Tuple<string, string>("S7-1200", "S7_1200");
        yield return new Tuple<string, string>("S7-300", "S7_300");
        yield return new Tuple<string, string>("S7-400", "S7_400");
        yield return new Tuple<string, string>("S7-400H", "S7_400");
        yield return new Tuple<string, string>("INDUSTRIAL_ETHERNET", "Ethernet");
        yield return new Tuple<string, string>("PROFIBUS", "Profibus");
        yield return new Tuple<string, string>("PROFINET", "Profinet");
      }
    }

    public static string MapStationType (string stationType) {
      // Matches exactly and case-sensitively and takes the first hit: "ET200M" gives "ET200_M",
      // while "et200m" or an unknown name gives an empty string rather than null.
      Tuple<string, string> mapping = StationMappings.FirstOrDefault (t => t.Item1 == stationType);
      if (mapping != null) {
        return mapping.Item2;
      }

      return string.Empty;
    }

    /// <summary>
    /// Unknown property names are ignored. The value is stored as given unless a case converts
    /// it.
    /// </summary>
    public static void SetProperty (Identifiable identifiable, string propertyName, string propertyValue) {
      // Keys are compared case-sensitively, so a name such as "name" matches no case and falls
      // through.
      switch (propertyName) {
        case "ACTIVE_REAR_PANEL_BUS":
          identifiable.SetProperty ("ActiveBackplaneBus", propertyValue, true);
          break;
        case "CHANGED":
          DateTime changedTime = DateTimeHelper.JavaTimeStampToDateTime (Convert.ToDouble (propertyValue));
          // The three checks are independent, so only these types receive the time and any other
          // Identifiable is left unchanged.
          if (identifiable is Solution) ((Solution)identifiable).LastWriteTime = changedTime;
          if (identifiable is Project) ((Project)identifiable).LastWriteTime = changedTime;
          if (identifiable is Device) ((Device)identifiable).LastWriteTime = changedTime;
          break;
        case "CREATED":
          DateTime createdTime = DateTimeHelper.JavaTimeStampToDateTime (Convert.ToDouble (propertyValue));
          if (identifiable is Solution) ((Solution)identifiable).CreationTime = createdTime;
          if (identifiable is Project) ((Project)identifiable).CreationTime = createdTime;
          if (identifiable is Device) ((Device)identifiable).CreationTime = createdTime;
          break;
        case "EXPLOSION_ZONE":
          identifiable.SetProperty ("ExZone", propertyValue, true);
          break;
        case "GleichzeitigkeitsFaktor":
          if (propertyValue != null) {
            // Every percent sign is removed and surrounding whitespace trimmed, so "80 %" is
            // stored as "80".
            string freshValue = propertyValue.Replace ("%", "").Trim ();
            identifiable.SetProperty ("ConcurrencyFactor", freshValue, true);
          }
          break;
        case "MAX_LENGTH_RACK":
          identifiable.SetProperty ("MaxDeviceWidth", propertyValue, true);
          break;
        case "MODULE_USAGE_CHANNEL":
          identifiable.SetProperty ("MODULE_USAGE_CHANNEL", propertyValue, true);
          break;
        case "MODULE_USAGE_FILTER":
          identifiable.SetProperty ("MODULE_USAGE_FILTER", propertyValue, true);
          break;
        case "MODULE_USAGE_GEBER_CURRENT":
          identifiable.SetProperty ("MODULE_USAGE_GEBER_CURRENT", propertyValue, true);
          break;
        case "MODULE_USAGE_HART_VARIABLE":
          identifiable.SetProperty ("MODULE_USAGE_HART_VARIABLE", propertyValue, true);
          break;
        case "MODULE_USAGE_STATION_NAME":
          // Both this case and NAME write the Name key, so if a record carries both, whichever is
          // applied later wins.
          identifiable.SetProperty ("Name", propertyValue, true);
          break;
        case "MODULE_USAGE_SUM_CURRENT":
          identifiable.SetProperty ("MODULE_USAGE_SUM_CURRENT", propertyValue, true);
          break;
        case "MODULE_USAGE_TENSION_VALUE":
          identifiable.SetProperty ("MODULE_USAGE_TENSION_VALUE", propertyValue, true);
          break;
        case "MOUNTING_ORIENTATION_HORIZONTAL":
          bool isHorizontal;
          // TryParse accepts only true or false, in any letter case and with surrounding
          // whitespace ignored; anything else, such as "1", leaves InstallationPosition unset.
          if (bool.TryParse (propertyValue, out isHorizontal)) {
            identifiable.SetProperty ("InstallationPosition", isHorizontal ? "horizontal" : "vertical", true);
          }
          break;
        case "NET_CONFIGURATION_POSITION_X":
          // X goes to LogicalNetworkX for every object type, while Y below is split by whether the
          // object is a Network.
          identifiable.SetProperty ("LogicalNetworkX", propertyValue, true);
          break;
        case "NET_CONFIGURATION_POSITION_Y":
          if (identifiable is Network) {
            identifiable.SetProperty ("NetworkingPositionY", propertyValue, true);
          }
          else {
            identifiable.SetProperty ("LogicalNetworkY", propertyValue, true);
          }
          break;
        case "NAME":
          identifiable.SetProperty ("Name", propertyValue, true);
          break;
        case "NOTICES":
          identifiable.SetProperty ("ItemNotes", propertyValue, true);
          break;
        case "REDUNDANCY_IM":
          identifiable.SetProperty ("RedundantInterfacemodule", propertyValue, true);
          break;
        case "REDUNDANCY_PS":
          identifiable.SetProperty ("RedundantPowerSupply", propertyValue, true);
          break;
        case "STATION_TYP":
          // An unknown station type maps to an empty string, which is still assigned to a Device's
          // DeviceTypeId or a Network's NetworkType; any other object type ignores this property.
          string newStationType = MapStationType (propertyValue);
          if (identifiable is Device) {
            ((Device)identifiable).DeviceTypeId = newStationType;
          }
          if (identifiable is Network) {
            identifiable.SetProperty ("NetworkType", newStationType, true);
          }
          break;
        case "TEMPERATURE_ET200ecoPN":
          // Each temperature case turns a variant code into a fixed minimum and maximum, and codes
          // not listed leave both properties as they were.
          if (propertyValue == "0") {
            // 0 - Basic type 0 ... 45 °C
            identifiable.SetProperty ("TemperatureMin", 0.ToString (CultureInfo.InvariantCulture), true);
            identifiable.SetProperty ("TemperatureMax", 45.ToString (CultureInfo.InvariantCulture), true);
          }
          else if (propertyValue == "1") {
            // 1 - Standard type 0 ... 55 °C
            identifiable.SetProperty ("TemperatureMin", 0.ToString (CultureInfo.InvariantCulture), true);
            identifiable.SetProperty ("TemperatureMax", 55.ToString (CultureInfo.InvariantCulture), true);
          }
          else if (propertyValue == "2") {
            // 2 - ECOFAST type 0 ... 60 °C
            identifiable.SetProperty ("TemperatureMin", 0.ToString (CultureInfo.InvariantCulture), true);
            identifiable.SetProperty ("TemperatureMax", 60.ToString (CultureInfo.InvariantCulture), true);
          }
          break;
        case "TEMPERATURE_ET200iSP":
          if (propertyValue == "0") {
            // 0 - Standard type 0 ... 50 °C
            identifiable.SetProperty ("TemperatureMin", 0.ToString (CultureInfo.InvariantCulture), true);
            identifiable.SetProperty ("TemperatureMax", 50.ToString (CultureInfo.InvariantCulture), true);
          }
          else if (propertyValue == "1") {
            // 1 - Extended type 0 ... 70 °C
            identifiable.SetProperty ("TemperatureMin", 0.ToString (CultureInfo.InvariantCulture), true);
            identifiable.SetProperty ("TemperatureMax", 70.ToString (CultureInfo.InvariantCulture), true);
          }
          break;
        case "TEMPERATURE_ET200pro":
          if (propertyValue == "0") {
            identifiable.SetProperty ("TemperatureMin", 0.ToString (CultureInfo.InvariantCulture), true);
            identifiable.SetProperty ("TemperatureMax", 55.ToString (CultureInfo.InvariantCulture), true);
          }
          else if (propertyValue == "1") {
            // Code 1 differs from code 0 only in its lower bound, -25 instead of 0. The invariant
            // culture writes it as "-25" whatever the current locale.
            identifiable.SetProperty ("TemperatureMin", (-25).ToString (CultureInfo.InvariantCulture), true);
            identifiable.SetProperty ("TemperatureMax", 55.ToString (CultureInfo.InvariantCulture), true);
          }
          break;
        case "TEMPERATURE_SIPLUS":
          if (propertyValue == "0") {
            // Here code 0 gives the widest range, -25 to 60, while codes 1 and 2 start at 0 and
            // end at 60 and 65.
            identifiable.SetProperty ("TemperatureMin", (-25).ToString (CultureInfo.InvariantCulture), true);
            identifiable.SetProperty ("TemperatureMax", 60.ToString (CultureInfo.InvariantCulture), true);
          }
          else if (propertyValue == "1") {
            identifiable.SetProperty ("TemperatureMin", 0.ToString (CultureInfo.InvariantCulture), true);
            identifiable.SetProperty ("TemperatureMax", 60.ToString (CultureInfo.InvariantCulture), true);
          }
          else if (propertyValue == "2") {
            identifiable.SetProperty ("TemperatureMin", 0.ToString (CultureInfo.InvariantCulture), true);
            identifiable.SetProperty ("TemperatureMax", 65.ToString (CultureInfo.InvariantCulture), true);
          }
          break;
        case "USER":
          identifiable.SetProperty ("Editor", propertyValue, true);
          break;
      }
    }

  }
}
