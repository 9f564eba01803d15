/*
 * Builds the structured context objects and rejects a null or empty name before calling each
 * type's constructor. An element needs at least one of id, name or type, and only the non-empty
 * ones are assigned.
 */
using System;

namespace Cyravex.Structures
{
	/// <summary>
	/// Provides a structured context factory class.
	/// </summary>
	public class StructuredContextFactory : AbstractStructuredContextFactory
	{
		public override Category CreateCategory(string name)
		{
			if (String.IsNullOrEmpty(name))
				throw new ArgumentNullException("name");

			return new Category(name);
		}

		public override Element CreateElement(string id = null, string name = null, string type = null)
		{
			// Example: CreateElement(name: "a") passes because one argument has text, while
			// CreateElement() or CreateElement("", null, "") throws.
			if (String.IsNullOrEmpty(id) && String.IsNullOrEmpty(name) && String.IsNullOrEmpty(type))
				throw new ArgumentException("one of the arguments id, name or type must be set");

			Element element = new Element();

			// Empty strings are skipped, so each element property is set only when its argument
			// has text.
			if (!String.IsNullOrEmpty(id))
				element.Id = id;

			if (!String.IsNullOrEmpty(name))
				element.Name = name;

			if (!String.IsNullOrEmpty(type))
				element.Type = type;

			return element;
		}

		public override Group CreateGroup(string name)
		{
			if (String.IsNullOrEmpty(name))
				throw new ArgumentNullException("name");

			return new Group(name);
		}

		public override StructuredContext CreateStructuredContext(string name)
		{
			if (String.IsNullOrEmpty(name))
				throw new ArgumentNullException("name");

			return new StructuredContext(name);
		}

		public override StructuredContextContainer CreateStructuredContextContainer()
		{
			return new StructuredContextContainer();
		}
	}
}
