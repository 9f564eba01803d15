using System;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Talnedor.Product.MallProductsConfigurator.Core.ValueObjects
{
    /// <summary>
    /// provides some meta informations about the product.
    /// </summary>
    public class MallProductsBrowserMetaInfos
    {
        /// <summary>
        /// Gets or sets the base URL of the challenge and response
        /// </summary>
        public string BaseUrl { get; set; }

        /// <summary>
        /// A current selected drives/accessory/motor device.
        /// </summary>
        public Device CurrentDevice { get; set; }

        /// <summary>
        /// the kmat of the master device type, null if it is an accessory or it is no DT-Article
        /// </summary>
        public string DeviceKmat { get; set; }

        /// <summary>
        /// Gets or sets the url for the error hook of the DO
        /// </summary>
        public string ErrorHookUrl { get; set; }

        /// <summary>
        /// Gets or sets the url for the hook of the DT completion/DO
        /// </summary>
        public string HookUrl { get; set; }

        /// <summary>
        /// Gets or sets a flag of the state of the DT completion
        /// </summary>
        public object IsCompletedProperty { get; set; }

        /// <summary>
        /// Specifies whether the configuration is a saved configuration or not.
        /// </summary>
        public bool IsConfigSaved
        {
            // A configuration counts as saved only when all three properties are set; a missing
            // completion flag alone makes it count as new.
            get
            {
                return this.MlfbProperty != null && this.SavedDataProperty != null && this.IsCompletedProperty != null;
            }
        }

        /// <summary>
        /// Gets or sets the MLFB from selection
        /// </summary>
        public object MlfbProperty { get; set; }

        /// <summary>
        /// Gets or sets the save data of the DT
        /// </summary>
        public object SavedDataProperty { get; set; }

        /// <summary>
        /// Never returns false: a missing BaseUrl, ErrorHookUrl or HookUrl throws, checked in that
        /// order, so the first missing one is reported.
        /// </summary>
        public bool IsValid()
        {
            if (string.IsNullOrEmpty(this.BaseUrl))
            {
                throw new Exception(string.Format("property '{0}' is not set.", "BaseUrl"));
            }

            if (string.IsNullOrEmpty(this.ErrorHookUrl))
            {
                throw new Exception(string.Format("property '{0}' is not set.", "ErrorHookUrl"));
            }

            if (string.IsNullOrEmpty(this.HookUrl))
            {
                throw new Exception(string.Format("property '{0}' is not set.", "HookUrl"));
            }

            return true;
        }
    }
}
