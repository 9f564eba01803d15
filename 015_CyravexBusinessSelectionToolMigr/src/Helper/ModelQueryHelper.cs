/*
 * Extension methods that search a tree of option objects by Ids, descending depth-first into
 * groups and looking one level into the values of a values option.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Migration.Model;

namespace Cyravex.Business.SelectionTool.Migration.Helper
{
  public static class ModelQueryHelper
  {
    public static bool GetBoolValue(this IEnumerable<OptionGroup> option, Ids optionId)
    {
      // Returns false when the id is not found or when the match is not a BooleanOption.
      return (GetIdentifiable(option, optionId) as BooleanOption)?.Value ?? false;
    }

    /// <summary>
    /// Returns the <see cref="TextIdentifiable"/> with the given id, including the <see cref="TextIdentifiable"/>s inside the valuesOptions
    /// </summary>
    /// <param name="textIdentifiable">The text identifiable to iterate over.</param>
    /// <param name="id">The id to look for.</param>
    public static TextIdentifiable GetIdentifiable(this TextIdentifiable textIdentifiable, Ids id)
    {
      if (textIdentifiable == null)
      {
        throw new ArgumentNullException("textIdentifiable");
      }

      if (textIdentifiable.Id == id)
      {
        return textIdentifiable;
      }

      var group = textIdentifiable as OptionGroup;
      if (group != null)
      {
        foreach (var identifiable in group.Identifiables)
        {
          var found = GetIdentifiable(identifiable, id);
          if (found != null)
          {
            return found;
          }
        }
      }

      // Values are compared only by their own Id, without searching inside them, and a group that
      // is not a values option ends here with null.
      var valueOption = textIdentifiable as ValuesOption<ISelectionOption>;
      if (!(textIdentifiable is ValuesOption<ISelectionOption>))
      {
        return null;
      }
      return valueOption.Values.Cast<TextIdentifiable>().FirstOrDefault(i => i.Id == id);
    }

    public static TextIdentifiable GetIdentifiable(this IEnumerable<TextIdentifiable> identifiables, Ids id)
    {
      // Select is lazy, so the search stops at the first element that yields a match and later
      // elements are not visited.
      return identifiables.Select(identifiable => GetIdentifiable(identifiable, id)).FirstOrDefault(i => i != null);
    }
  }
}
