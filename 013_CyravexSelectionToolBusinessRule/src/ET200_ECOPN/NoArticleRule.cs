using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ECOPN
{
    /// <summary>
    /// Warns for ET200_ECOPN devices when no module is plugged into a rack.
    /// </summary>
    public class NoArticleRule : BaseNoArticleRule
    {
        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_ECOPN" == d.DeviceTypeId);
        }
    }
}
