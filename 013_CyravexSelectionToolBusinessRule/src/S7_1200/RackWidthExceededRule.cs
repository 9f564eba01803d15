namespace Cyravex.SelectionTool.Business.Rules.S7_1200
{
  using Cyravex.Business.SelectionTool.Helper;
  using Cyravex.Business.SelectionTool.Model;
  using Cyravex.Rule;
  using Cyravex.SelectionTool.Business.Calculation;
  using Cyravex.SelectionTool.Business.Rules.S7_1200.Auto;
  using Cyravex.Units;

  /// <summary>
  /// The width of the modules is wider than the rack
  /// </summary>
  public class RackWidthExceededRule : BaseDeviceRuleS71200
  {
    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="RackWidthExceededRule"/> class.
    /// </summary>
    public RackWidthExceededRule()
    {
      this.RuleType = Cyravex.Business.Rules.RuleTypes.Error;
    }
    #endregion

    #region Methods

    /// <summary>
    /// This method is called by the rule engine when a device is 'indicated' for this rule
    /// </summary>
    /// <param name="deviceGraph">The <see cref="ISolutionGraph"/> of the device containing the hardware configuration</param>
    protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
    {
      Device device = GetDevice(deviceGraph);

      // One-based counter for naming racks that have no name of their own. It advances for every
      // rack, whether or not a violation is found.
      int rackNumber = 1;

      // first calculate all installed modules widths and compare it with the racks width
      foreach (Rack rack in DeviceHelper.GetRacks(deviceGraph, device, false))
      {
        var moduleWidth = CalculationHelper.CalculateRackWidth(rack, device, deviceGraph, this.ProductService);
        // The usable length is preferred because it can be shorter than the overall rack width.
        var rackWidth = this.ProductService.GetArticlePropertyValue(rack.Mlfb, ArticleProperties.Keys.LengthUsable);

        if (rackWidth.IsNull)
        {
          // if no concrete width available, use width then
          rackWidth = this.ProductService.GetArticlePropertyValue(rack.Mlfb, ArticleProperties.Keys.Width);
        }

        // We need to check via IsNull, as we could not resolve the DataType
        if (!rackWidth.IsNull && rackWidth < moduleWidth)
        {
          // Falls back to a positional label such as "Rack 2" when the rack has no name.
          string rackLabel = "Rack " + rackNumber;

          if (!string.IsNullOrEmpty(rack.Name))
          {
            rackLabel = rack.Name;
          }

          // Each rack that is too narrow is reported on its own. The device is not retracted, so
          // all racks get checked.
          this.ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { rackLabel, rackWidth, moduleWidth } });
        }

        rackNumber++;
      }
    }

    /// <summary>
    /// Determines if the rule can be executed.
    /// </summary>
    /// <returns><code>true</code> if the rule can be executed</returns>
    public override bool When()
    {
      if (!base.When())
      {
        return false;
      }

      return this.IterateDevices(d => DeviceTypes.Controller.S1200 == d.DeviceTypeId);
    }
    #endregion
  }
}
