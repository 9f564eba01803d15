using System;
using System.ComponentModel;
using System.Reflection;

namespace Cyravex {
	public static class EnumExtension {

		/// <summary>
		/// The text of the value's DescriptionAttribute, or null when the value has none.
		/// </summary>
		public static String GetDescription(this Enum value) {
			var field = value.GetType().GetField(value.ToString());
			return field?.GetCustomAttribute<DescriptionAttribute>()?.Description;
		}
	}
}
