/*
 * Base for configurator model objects whose typed properties all read and write string entries in
 * the inherited Properties dictionary. The static helpers convert those strings to and from bool,
 * double and int; the double and int parsers return 0 for unreadable text instead of throwing.
 */
using System;
using System.Globalization;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Model
{
	[System.Diagnostics.DebuggerDisplay("TreeId={TreeId}")]
	public abstract class UserSelectionConfiguratorBusinessObject : Identifiable
	{
        private const string VisiblePropertyKey = "Visible";

        /// <summary>
        /// Stores "True" under the Visible key, so new objects are visible; the getter would
        /// otherwise fall back to false.
        /// </summary>
        protected UserSelectionConfiguratorBusinessObject()
        {
            Visible = true;
        }

        public string TreeId { get; set; }

        public bool Visible { 
			get
			{
				object value;
			    // A missing key gives false; a stored value that is not "True" or "False" text
			    // makes bool.Parse throw.
			    return (Properties.TryGetValue(VisiblePropertyKey, out value) && bool.Parse((string)value));
            }
			set
			{
				Properties[VisiblePropertyKey] = value.ToString();
			}
		}

	    public static string BoolToString(bool value)
        {
            return value.ToString();
        }

        public static string DoubleToString(double value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

	    protected static string IntToString(int value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

	    public static bool StringToBool(string value)
        {
			// Null or empty gives false; any other text must be "True" or "False"
			// (case-insensitive), or bool.Parse throws FormatException.
			if (string.IsNullOrEmpty(value))
			{
				return false;
			}

            return bool.Parse(value);
        }

        public static double StringToDouble(string value)
        {
            double result;

            // Null, empty or text such as "abc" gives 0; "1,234.5" gives 1234.5 because thousands
            // separators are allowed.
            if (!double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result))
            {
                return 0;
            }

            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

	    protected static int StringToInt(string value)
        {
            int result;

            // Null, non-numeric or out-of-range text such as "3000000000" gives 0 instead of
            // throwing.
            if (!int.TryParse(value, out result))
            {
                return 0;
            }

            return Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }
	}
}
