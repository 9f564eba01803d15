using Cyravex.Undo;
using System;

namespace Cyravex.Structures
{
	/// <summary>
	/// Provides an IPathAction for setting elements property values.
	/// </summary>
	public class SetElementPropertyAction : IPatchAction<StructuredContextContainer, Object, IStructuredContextItem>
	{
		/// <summary>
		/// Create a new SetElementPropertyAction instance.
		/// </summary>
		/// <param name="value"></param>
		public SetElementPropertyAction(String value)
		{
			this.Value = value;
		}

		public StructuredContextContainer Execute(AbstractPatch<StructuredContextContainer> patch, object location, IStructuredContextItem contextItem)
		{
			if (patch == null)
				throw new ArgumentNullException("patch");

			if (location == null)
				throw new ArgumentNullException("location");

			// The location may be of any type; only its string form is used as the property key.
			var locationString = location.ToString();

			if (String.IsNullOrEmpty(locationString))
				throw new ArgumentNullException("location");
			
			var element = contextItem as Element;

			if (element == null)
				throw new ArgumentException("value is not of type Element");

			// Sets the property named by the location string on the element, adding it if absent;
			// the name must not be null or empty.
			element.Properties.SetKeyValue(locationString, this.Value);

			// Returns the patched container unchanged, so callers can chain actions on the same
			// value.
			return patch.Value;
		}

		/// <summary>
		/// Gets or sets the value of the property.
		/// </summary>
		/// <value>The property value.</value>
		public String Value { get; set; }
	}
}
