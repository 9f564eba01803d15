using System.Collections.Generic;

namespace Cyravex.MailInfo
{
    /// <summary>
    /// The contract is one method, and the edited infos come back as its return value.
    /// </summary>
    public interface IMailManager
    {
        #region Methods

        /// <summary>
        /// Edits the mail infos.
        /// </summary>
        /// <param name="infos">The infos.</param>
        /// <returns></returns>
        IEnumerable<SendMailInfo> EditSendMailInfos(IEnumerable<SendMailInfo> infos);

        #endregion
    }
}
