/*
 * Lists mail contexts. Unknown comes first, so it is the enum's default value, 0.
 */
namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    public enum MailContexts
    {
        #region enums

        Unknown,
        OrderList,
        EditContacts,
        SaveFileAndAttachItAutomatically,
        ManuallyAttachmentNeeded

        #endregion
    }
}
