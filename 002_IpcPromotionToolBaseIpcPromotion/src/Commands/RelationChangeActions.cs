/*
 * Lists the kinds of change that can be made to a relation.
 */
namespace IpcPromotionTool.Base.IpcPromotionTool.Commands
{
    /// <summary>
    /// Numbering starts at 1, so a default or zero value matches no named member.
    /// </summary>
    public enum RelationChangeActions
    {
        Add = 1,
        Remove = 2,
        Replace = 3
    }
}
