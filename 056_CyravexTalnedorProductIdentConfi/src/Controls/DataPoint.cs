/*
 * Holds one pair of reading distance and field of view, and round-trips it through a '#'-separated
 * string written and parsed in the invariant culture, so ToString output always parses back
 * through the string constructor.
 */
using System;
using System.Globalization;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Controls
{
	public class DataPoint
	{
		private const char Separator = '#';

		public DataPoint() : this(0d, 0d)
		{
		}

		public DataPoint(double readingDistance, double fieldOfView)
		{
			ReadingDistance = readingDistance;
			FieldOfView = fieldOfView;
		}

		/// <summary>
		/// The source needs at least two parts, or data[1] throws; any extra parts are ignored. For
		/// example, "120.5#30" gives ReadingDistance 120.5 and FieldOfView 30.
		/// </summary>
		public DataPoint(string source)
		{
			var data = source.Split(Separator);
			ReadingDistance = Convert.ToDouble(data[0], CultureInfo.InvariantCulture);
			FieldOfView = Convert.ToDouble(data[1], CultureInfo.InvariantCulture);
		}

		public double FieldOfView { get; }

		public double ReadingDistance { get; }

		public override string ToString()
		{
			return ReadingDistance.ToString(CultureInfo.InvariantCulture) + Separator + FieldOfView.ToString(CultureInfo.InvariantCulture);
		}
	}
}
