namespace Cyravex.Talnedor.Product.MallProductsConfigurator.Core.ValueObjects
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;

    /// <summary>
    /// The event args to provide the result data of the dt configuration.
    /// </summary>
    public class DtConfigurationResultArgument : EventArgs
    {
        #region Gets / sets

        /// <summary>
        /// Gets or sets provides the extracted mlfb(s)
        /// </summary>
        public IEnumerable<DtMlfb> ExtractedMlfbs { get; set; }

        /// <summary>
        /// Gets or sets provides the extracted zip save data
        /// </summary>
        public string ExtractedSaveData { get; set; }

        /// <summary>
        /// Gets or sets provides a flag which indicator whether the configuration is completed or not.
        /// </summary>
        public bool IsCompleted { get; set; }

        /// <summary>
        /// Gets or sets provides the drive kmat to validate the device.
        /// </summary>
        public string Kmat { get; set; }

        #endregion Gets / sets

        #region methods

        /// <summary>
        /// Each mlfb line is followed by a separator line. ExtractedMlfbs must be set before
        /// calling, because a null value throws here.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("KMAT: " + this.Kmat);
            builder.AppendLine("IsCompleted: " + this.IsCompleted);
            builder.AppendLine("SaveData: " + this.ExtractedSaveData);
            builder.AppendLine("Mlfbs: ");
            foreach (var mlfbs in this.ExtractedMlfbs)
            {
                builder.AppendLine(mlfbs + "--------------------------------------");
            }

            return builder.ToString();
        }

        #endregion methods
    }
}
