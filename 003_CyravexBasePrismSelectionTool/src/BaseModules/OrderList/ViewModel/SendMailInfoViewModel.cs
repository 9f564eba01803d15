using Cyravex.MailInfo;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.ViewModel
{
    /// <summary>
    /// The Contract-ViewModel for the service SendMailService 
    /// </summary>
    public class SendMailInfoViewModel : ViewModelBase
    {
#pragma warning disable 1591 // Suppress missing xmldoc in ReSharper

        #region Constructors & Destructors
        /// <summary>
        /// The Constructor for SendMailInfoViewModel
        /// </summary>
        public SendMailInfoViewModel(SendMailInfo sendMailInfo)
        {
            SendMailInfo = sendMailInfo;
        }
        #endregion Constructors & Destructors
        /// <summary>
        /// Text id for the send button, passed straight through from the wrapped SendMailInfo.
        /// </summary>
        public string ButtonTextId => SendMailInfo.ButtonTextId;

        /// <summary>
        /// The Contract for SendMailInfo
        /// </summary>
        public SendMailInfo SendMailInfo { get; }

#pragma warning restore 1591 // Suppress missing xmldoc in ReSharper
    }
}
