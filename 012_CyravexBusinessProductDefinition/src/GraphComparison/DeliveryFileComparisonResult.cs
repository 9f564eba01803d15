using System;
using System.Collections.Generic;

namespace Cyravex.Business.ProductDefinition.GraphComparison
{
  /// <summary>
  /// The comparison results read back for one delivery file, per product type name.
  /// </summary>
  public class DeliveryFileComparisonResult
  {
    public DeliveryFileComparisonResult(string fileName, DateTime createdAt,
      Dictionary<string, IEnumerable<GraphElementComparisonResult>> deltaResults)
    {
      FileName = fileName;
      CreatedAt = createdAt;
      DeltaResults = deltaResults;
    }

    public DateTime CreatedAt { get; set; }

    public Dictionary<string, IEnumerable<GraphElementComparisonResult>> DeltaResults { get; set; }

    public string FileName { get; set; }
  }
}
