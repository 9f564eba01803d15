/*
 * Carries the result of a print dialog: the chosen mode, the print providers and the print
 * options, all fixed at construction. A null provider collection is rejected with
 * ArgumentNullException. Null options are accepted and stored as they are.
 */
using Cyravex.Base.Printing;
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.Messaging;
using System;
using System.Collections.Generic;

namespace Cyravex.Base.SelectionTool.Message
{
    public class PrintDialogResultTechMessage : Cyravex.Messaging.Message
    {
        /// <summary>
        /// Values are numbered from zero in declaration order, so inserting an entry before the end
        /// shifts the numbers of every entry after it.
        /// </summary>
        public enum Modes
        {
            Print,
            PdfExport,
            PrintOrderList,
            File,
            Report,
            OrderListReport,
            /// <summary>
            /// Written to a file in the chosen format, as PdfExport.
            /// </summary>
            Pdf,
            /// <summary>
            /// Printed directly, as Print.
            /// </summary>
            Electronical
        }

        public Modes Mode { get; private set; }
        public IEnumerable<IPrintProvider> PrintProviders { get; private set; }

        public PrintOptions PrintOptionResult { get; private set; }

        // ReSharper disable once TooManyDependencies
        public PrintDialogResultTechMessage(object sender, IEnumerable<IPrintProvider> printProviders, Modes mode, PrintOptions printOptions)
            : base(sender)
        {
            if (printProviders == null)
            {
                throw new ArgumentNullException(nameof(printProviders));
            }

            PrintProviders = printProviders;
            PrintOptionResult = printOptions;
            Mode = mode;
        }
    }
}
