/*
 * Supplies the full set of Recommendation objects through one parameterless call.
 */
using System.Collections.Generic;
using Cyravex.Business.ValueObjects;

namespace Cyravex.SelectionTool.Platform.Data.XmlService
{
    public interface IRecommendationXmlService
    {
        IEnumerable<Recommendation> GetRecommendations();
    }
}
