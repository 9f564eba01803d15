/*
 * Holds one difference found between two graphs: the kind of result, the affected element, its
 * chain of parent elements and, optionally, the compared property name; ToString renders it as one
 * line of text.
 */
#region

using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace Cyravex.Business.ProductDefinition.GraphComparison
{
  public class GraphElementComparisonResult
  {
    public GraphElementComparisonResult(GraphComparisonResultTypes resultType, DeliveryElement element,
      List<InputElement> parentElements, string propertyName = null)
    {
      ResultType = resultType;
      Element = element;
      ParentElements = parentElements;
      // Stays null unless a property name is passed.
      PropertyName = propertyName;
    }

    public DeliveryElement Element { get; set; }

    public List<InputElement> ParentElements { get; set; }

    public string PropertyName { get; set; }

    public GraphComparisonResultTypes ResultType { get; set; }

    public override string ToString()
    {
      // Each parent becomes its short type name plus quoted name; a Group named X gives Group "X",
      // joined by " > ".
      var parentsAsString =
        ParentElements.Select(pe => pe.GetType().ToString().Split('.').Last() + " \"" + pe.Name + "\"")
          .ToArray();
      return string.Format("ResultType = {0}; Element = {1} ({2}); ParentElements = {3}", ResultType, Element.GetType(),
        Element.Id, string.Join(" > ", parentsAsString));
    }
  }
}
