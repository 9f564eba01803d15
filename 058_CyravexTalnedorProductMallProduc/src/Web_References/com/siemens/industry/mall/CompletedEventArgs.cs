/*
 * Event-argument classes for the asynchronous calls of the mall web service. Each one only
 * forwards the error, the cancellation flag and the user state to AsyncCompletedEventArgs and adds
 * no result property. Their constructors are internal, so only this assembly creates them.
 */
namespace Cyravex.Talnedor.Product.MallProductsConfigurator.Web_References.com.siemens.industry.mall {

    /// <summary>
    /// Completion arguments of the asynchronous calls of the mall web service; the handler
    /// delegates beside them carry them.
    /// </summary>
    public partial class ServicePingCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        /// <summary>
        /// A failed or cancelled call shows through the inherited Error and Cancelled properties,
        /// which handlers check before anything else.
        /// </summary>
        internal ServicePingCompletedEventArgs(System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
        }
    }

    public partial class ServiceTestCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        internal ServiceTestCompletedEventArgs(System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
        }
    }

    public partial class GetCsticLocalizationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        internal GetCsticLocalizationCompletedEventArgs(System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
        }
    }

    public partial class GetShortCodeLocalizationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        internal GetShortCodeLocalizationCompletedEventArgs(System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
        }
    }
}
