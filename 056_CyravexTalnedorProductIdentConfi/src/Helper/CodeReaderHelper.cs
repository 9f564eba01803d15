namespace Cyravex.Talnedor.Product.IdentConfigurator.Helper
{
	using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
	using Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator;

	/// <summary>
	/// Reads the reader the user chose in the code reader configurator: a stationary reader on the
	/// camera and lens page or a mobile reader on the system page, as the stationary or mobile
	/// choice says.
	/// </summary>
	internal static class CodeReaderHelper
	{
		/// <summary>
		/// The chosen reader of either kind, or null while none is chosen.
		/// </summary>
		public static string GetSelectedMobileOrStationaryReader(Graph.IGraph model)
		{
			return GetSelectedMobileReader(model) ?? GetSelectedStationaryReader(model);
		}

		/// <summary>
		/// Null unless mobile is chosen and a visible mobile reader holds a value.
		/// </summary>
		public static string GetSelectedMobileReader(Graph.IGraph model)
		{
			if (!IsSelected(model, CodeReaderConstants.System.StationaryOrMobile.Mobile))
			{
				return null;
			}

			return GetVisibleValue(CodeReaderStructureHelper.GetMobileReaderMlfbOption(model));
		}

		/// <summary>
		/// Null unless stationary is chosen and a visible stationary reader holds a value.
		/// </summary>
		public static string GetSelectedStationaryReader(Graph.IGraph model)
		{
			if (!IsSelected(model, CodeReaderConstants.System.StationaryOrMobile.Stationary))
			{
				return null;
			}

			return GetVisibleValue(CodeReaderStructureHelper.GetStationaryReaderMlfbOption(model));
		}

		/// <summary>
		/// The MV420 reads codes only: it is offered while neither text, code verification nor
		/// pattern matching is asked for.
		/// </summary>
		public static bool IsMv420Allowed(Graph.IGraph model)
		{
			return !IsAskedFor(CodeReaderStructureHelper.GetIdentifyTextOption(model))
			       && !IsAskedFor(CodeReaderStructureHelper.GetIdentifyCodeOption(model))
			       && !IsAskedFor(CodeReaderStructureHelper.GetIdentifyPatternOption(model));
		}

		private static string GetVisibleValue(UserSelectionConfiguratorOptionalString option)
		{
			return option.Visible && option.HasValue ? option.Value : null;
		}

		private static bool IsAskedFor(UserSelectionConfiguratorOptionalBool option)
		{
			return option.Visible && option.ValueIsEqualTo(true);
		}

		private static bool IsSelected(Graph.IGraph model, string stationaryOrMobile)
		{
			var stationaryOrMobileOption = CodeReaderStructureHelper.GetStationaryOrMobileOption(model);
			return stationaryOrMobileOption.Visible && stationaryOrMobileOption.ValueIsEqualTo(stationaryOrMobile);
		}
	}
}
