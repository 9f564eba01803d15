/*
 * Carries a current consumption value and a maximum value, each paired with its own validity flag.
 * All four are set only by the constructor because the setters are private, so an instance never
 * changes after creation.
 */
namespace Cyravex.Business.SelectionTool.Services
{
  public class CurrentConsumptionInfo
  {
    public CurrentConsumptionInfo(double currentConsumption, bool currentConsumptionValid,
      double currentConsumptionMax, bool currentConsumptionMaxValid)
    {
      CurrentConsumptionMaxValid = currentConsumptionMaxValid;
      CurrentConsumptionMax = currentConsumptionMax;
      CurrentConsumptionValid = currentConsumptionValid;
      CurrentConsumption = currentConsumption;
    }

    public double CurrentConsumption { get; private set; }

    public double CurrentConsumptionMax { get; private set; }

    public bool CurrentConsumptionMaxValid { get; private set; }

    public bool CurrentConsumptionValid { get; private set; }
  }
}
