/*
 * Decides whether one energy transformer article, identified by its mlfb, fits the user's
 * requirements. Article properties are read through the product service obtained from the service
 * locator, and a missing property rejects the article. The article must then match the chosen
 * secondary current, connection type, accuracy and primary cable diameter. Finally, its rated
 * load, turned into a resistance at the expected secondary current, must be at least the
 * resistance of the secondary cable run. An unsupported cable length, cable diameter or user
 * connection type throws UserSelectorAccessoryChooserException instead of returning false.
 */
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;
using Cyravex.Units;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.UserSelectorAccessoryChooser.EnergyTransformerSelector.Core
{
	internal static class EnergyTransformerCalculator
	{
		#region Private Fields

		/// <summary>
		/// Fixed meter share subtracted from the device's resistance in CalculateResistance.
		/// </summary>
		private const double EnergyMeterRatedLoad = 0.025;

		#endregion Private Fields

		#region Public Methods

		/// <summary>
		/// Returns null when the article has no value for the key, so callers can tell a missing
		/// property apart from zero.
		/// </summary>
		public static double? GetDoubleProperty(IProductService productService, string mlfb, string key)
		{
			var rawValue = productService.GetPropertyValueById(mlfb, key);
			if (rawValue.IsNull)
			{
				return null;
			}

			return rawValue.AsDouble();
		}

		public static bool IsEnergyTransformerAllowed(string mlfb, double userPrimaryCurrent, double? userSecondaryCurrent, string userConnectionType, double userCableLength, double userMeasurementAccuracy, double userSecondaryCableDiameter, double userPrimaryCableDiameter)
		{
			var productService = ServiceLocator.Current.GetInstance<IProductService>();

			var devicePrimaryCurrent = GetDoubleProperty(productService, mlfb, "EnergyTransformerPrimaryCurrent");
			var deviceSecondaryCurrent = GetDoubleProperty(productService, mlfb, "EnergyTransformerSecondaryCurrent");
			var deviceConnectionType = productService.GetPropertyValueById(mlfb, "EnergyTransformerConnectionType");
			var deviceMeasurementAccuracy = GetDoubleProperty(productService, mlfb, "EnergyTransformerMeasurementAccuracy");
			// The value read under the primary cable diameter key is the one compared with
			// userPrimaryCableDiameter below.
			var deviceSecondaryCableDiameter = GetDoubleProperty(productService, mlfb, "EnergyTransformerPrimaryCableDiameter");
			var deviceRatedLoad = GetDoubleProperty(productService, mlfb, "EnergyTransformerRatedLoad");

			// Rejecting here is what lets the later .Value calls on these nullables run without
			// throwing.
			if (devicePrimaryCurrent == null
				|| deviceSecondaryCurrent == null
				|| deviceConnectionType.IsNull
				|| deviceMeasurementAccuracy == null
				|| deviceSecondaryCableDiameter == null
				|| deviceRatedLoad == null)
			{
				return false;
			}

			// The device's accuracy value must not exceed the user's, and the user's primary cable
			// diameter must not exceed the device's. IsConnectionTypeCompatible throws rather than
			// returning false for an unknown user connection type.
			if ((userSecondaryCurrent != null && (userSecondaryCurrent != deviceSecondaryCurrent))					//User limited the secondary current and the device differs
				|| !IsConnectionTypeCompatible(userConnectionType, deviceConnectionType.AsString())
				|| userMeasurementAccuracy < deviceMeasurementAccuracy
				|| userPrimaryCableDiameter > deviceSecondaryCableDiameter)
			{
				return false;
			}

			// Example: user primary 80, device primary 100, device secondary 5 gives 4. A rated
			// load of 2.5 gives 2.5 / 16 - 0.025 = 0.13125. Five metres of 1.5 cable gives 5 *
			// 0.0136 = 0.068, so the article is allowed.
			var maxSecondaryCurrent = CalculateMaxSecondaryCurrent(userPrimaryCurrent, devicePrimaryCurrent.Value, deviceSecondaryCurrent.Value);

			var energyMeterRatedLoad = GetEnergyMeterRatedLoad();
			var totalResistance = CalculateResistance(deviceRatedLoad.Value, maxSecondaryCurrent, energyMeterRatedLoad);

			var maxPermittedResistance = GetMaxPermittedResistance(userCableLength, userSecondaryCableDiameter);

			return (totalResistance >= maxPermittedResistance);
		}

		#endregion Public Methods

		#region Private Methods

		private static double CalculateMaxSecondaryCurrent(double userPrimaryCurrent, double devicePrimaryCurrent, double deviceSecondaryCurrent)
		{
			// Scales the device's secondary rating by the share of its primary rating the user
			// needs, e.g. 80 / 100 * 5 = 4.
			return userPrimaryCurrent / devicePrimaryCurrent * deviceSecondaryCurrent;
		}

		private static double CalculateResistance(double deviceRatedLoad, double maxSecondaryCurrent, double energyMeterRatedLoad)
		{
			// Load divided by current squared gives a resistance, and the meter's own share is
			// then removed, e.g. 2.5 / 4² - 0.025 = 0.13125.
			return (deviceRatedLoad / (maxSecondaryCurrent * maxSecondaryCurrent)) - energyMeterRatedLoad;
		}

		private static double GetEnergyMeterRatedLoad()
		{
			return EnergyMeterRatedLoad;
		}

		private static double GetMaxPermittedResistance(double cableLength, double secondaryCableDiameter)
		{
			// Only lengths from 1 to 100 inclusive pass, the same range the factory gives the
			// CableLength option.
			if (cableLength < 1d || cableLength > 100d)
			{
				throw new UserSelectorAccessoryChooserException("Not permitted CableLength");
			}

			var oneMeterResistance = GetOneMeterResistance(secondaryCableDiameter);

			return cableLength * oneMeterResistance;
		}

		private static double GetOneMeterResistance(double secondaryCableDiameter)
		{
			// Exact double comparisons against the five supported diameters; any other value,
			// including one that differs only by rounding, falls through to the exception.
			if (secondaryCableDiameter == 0.5)
			{
				return 0.0434;
			}

			if (secondaryCableDiameter == 0.75)
			{
				return 0.0320;
			}

			if (secondaryCableDiameter == 1)
			{
				return 0.0216;
			}

			if (secondaryCableDiameter == 1.5)
			{
				return 0.0136;
			}

			if (secondaryCableDiameter == 2.5)
			{
				return 0.0086;
			}

			throw new UserSelectorAccessoryChooserException("Not permitted SecondaryCableDiameter");
		}

		private static bool IsConnectionTypeCompatible(string userConnectionType, string deviceConnectionType)
		{
			// Single-phase and three-in-one choices accept only devices whose connection type is
			// exactly "OnePhase", while three-phase accepts any device. Any other user value,
			// including null, reaches the default branch and throws.
			switch (userConnectionType)
			{
				case "EnergyTransformerSelector.ConnectionType.OnePhase" :
				case "EnergyTransformerSelector.ConnectionType.ThreeInOne":
					return deviceConnectionType == "OnePhase";

				case "EnergyTransformerSelector.ConnectionType.ThreePhase":
					return true;

				default:
					throw new UserSelectorAccessoryChooserException("unknown ConnectionType");
			}
		}

		#endregion Private Methods
	}
}
