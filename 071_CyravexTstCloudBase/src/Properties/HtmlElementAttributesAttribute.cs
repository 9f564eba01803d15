using System;
using JetBrains.Annotations;

namespace Cyravex.TstCloud.Base.Properties
{
	/// <summary>
	/// Annotation for element name. It provides a name for all html-element-uses of the annotated property.
	/// </summary>
	[AttributeUsage(
			AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Property,
			Inherited = true)]
	public sealed class HtmlElementAttributesAttribute : Attribute
	{
		public HtmlElementAttributesAttribute() { }

		/// <param name="name">Name of the html element.</param>
		public HtmlElementAttributesAttribute([NotNull] string name)
		{
			// The name is stored as given and applies to every html-element use of the annotated
			// member.
			Name = name;
		}

		/// <summary>
		/// Name of the html element.
		/// </summary>
		[NotNull]
		public string Name { get; private set; }
	}
}
