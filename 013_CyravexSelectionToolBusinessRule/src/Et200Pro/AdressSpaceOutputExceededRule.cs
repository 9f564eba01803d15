namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
    /// <summary>
    /// Reports an error when the calculated output address space of an ET200_PRO device is above
    /// its maximum.
    /// </summary>
    public class AdressSpaceOutputExceededRule : AdressSpaceInputExceededRule
    {
        protected override string Direction { get { return "Out"; } }
    }
}
