using System;
using JetBrains.Annotations;

namespace Cyravex.TstCloud.Base.Properties
{
	/// <summary>
	/// Annotation for html attribute. It marks a property which contains the attribute value for the property name set in HtmlElementAttributesAttribute.
	/// </summary>
	[AttributeUsage(
			AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Property,
			Inherited = true)]
	public sealed class HtmlAttributeValueAttribute : Attribute
	{
		/// <param name="name">Name of the html element attribute.</param>
		public HtmlAttributeValueAttribute([NotNull] string name)
		{
			// The annotated member supplies the value of this attribute on the element named by
			// HtmlElementAttributesAttribute.
			Name = name;
		}

		/// <summary>
		/// Name of the html element attribute.
		/// </summary>
		[NotNull]
		public string Name { get; private set; }
	}
}
