/*
 * An integer range option whose bounds and value are nullable ints.
 */
namespace Cyravex.Business.SelectionTool.Migration.Model
{
  public class IntegerOption : RangeOption<int?>
  {
    /// <summary>
    /// Uses the full int range as bounds and leaves Interval unset.
    /// </summary>
    public IntegerOption(Ids id, string textId, int value)
      : base(id, textId, int.MinValue, int.MaxValue, value)
    {
    }

    public IntegerOption(Ids id, string textId, int min, int max, int? value)
      : base(id, textId, min, max, value)
    {
      // Steps of one for callers that set explicit bounds.
      Interval = 1;
    }
  }
}
