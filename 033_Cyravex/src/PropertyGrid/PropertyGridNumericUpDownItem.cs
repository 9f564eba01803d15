using System;
using System.Globalization;

using Cyravex.Collections.Generic;

namespace Cyravex.PropertyGrid
{
	/// <summary>
	/// Numeric grid item with its range (Min, Max as given), StepSize and DecimalPlace, the last
	/// two parsed in the invariant culture.
	/// </summary>
	public class PropertyGridNumericUpDownItem : PropertyGridItem
	{
		public PropertyGridNumericUpDownItem( IKeyValueContainer<string, object> keyValueContainer ) : base( keyValueContainer )
		{
			var properties = keyValueContainer.Properties;
			Min = properties.GetKeyValue( "Min" ) as string;
			Max = properties.GetKeyValue( "Max" ) as string;
			var stepSize = properties.GetKeyValue( "StepSize" );
			// A missing step size stays null; a missing decimal place means whole numbers.
			StepSize = stepSize == null ? (double?)null : Convert.ToDouble( stepSize, CultureInfo.InvariantCulture );
			DecimalPlace = Convert.ToInt32( properties.GetKeyValue( "DecimalPlace" ) ?? 0, CultureInfo.InvariantCulture );
		}


		public int	DecimalPlace { get; set; }

		public string	Max { get; set; }

		public string	Min { get; set; }

		public double?	StepSize { get; set; }
	}
}
