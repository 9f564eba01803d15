/*
 * Turns a patch request into a Patch that pairs an add action with its matching remove action,
 * chosen by the runtime type of the first item in actionValue. A root patch only wraps the
 * container, while child patches pass the parent patch, its value and the location on to the
 * actions.
 */
using Cyravex.Undo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Structures
{
	/// <summary>
	/// Provides a IPatchFactory implentation for structured context objects.
	/// </summary>
	public class StructuredContextsPatchFactory : AbstractPatchFactory<StructuredContextContainer>
	{
		public override AbstractPatch<StructuredContextContainer> CreatePatch(StructuredContextContainer patchValue)
		{
			return new Patch<StructuredContextContainer, Object, Object>(patchValue);
		}

		public override AbstractPatch<StructuredContextContainer> CreatePatch<TLocation, TActionValue>(AbstractPatch<StructuredContextContainer> parent, TLocation location, PatchFactoryAction action, TActionValue actionValue)
		{
			// For a reference-typed actionValue the default is null, so a null argument throws
			// here.
			if (Object.Equals(default(TActionValue), actionValue))
				throw new ArgumentNullException("actionValue");

			if (!(actionValue is IEnumerable<object>))
				throw new StructuredContextsPatchFactoryException("invalid argument actionValue");

			// Only the first item is examined: a list holding a Group followed by an Element
			// yields a group patch.
			List<Object> list = (actionValue as IEnumerable<Object>).ToList();

			if (list[0] is IStructuredContextItem)
			{
				if (list[0] is StructuredContext)
				{
					var context = list[0] as StructuredContext;

					// A StructuredContext produces a patch only for Add; any other action reaches
					// the final null.
					if (action == PatchFactoryAction.Add)
						return new Patch<StructuredContextContainer, Object, IStructuredContextItem>
							(parent, parent.Value, location, context, new AddStructuredContextAction(), new RemoveStructuredContextAction());
				}
				else if (list[0] is Group)
				{
					var group = list[0] as Group;

					return new Patch<StructuredContextContainer, Object, IStructuredContextItem>
							(parent, parent.Value, location, group, new AddGroupAction(), new RemoveGroupAction());
				}
				else if (list[0] is Category)
				{
					var category = list[0] as Category;

					return new Patch<StructuredContextContainer, Object, IStructuredContextItem>
							(parent, parent.Value, location, category, new AddCategoryAction(), new RemoveCategoryAction());
				}
				else if (list[0] is Element)
				{
					var element = list[0] as Element;

					return new Patch<StructuredContextContainer, Object, IStructuredContextItem>
							(parent, parent.Value, location, element, new AddElementAction(), new RemoveElementAction());
				}
			}
			
			// Null is also returned when the first item is not one of the four handled types.
			return null;
		}
	}
}
