using Cyravex.Windows.Prism;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels
{
    /// <summary>
    /// Model for a search result
    /// </summary>
    /// <exclude/>
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "Implementation of some recommended practices of Microsoft.")]
    [DebuggerDisplay("Mlfb={Mlfb}, Text={Text}, Price={Price}, Selectable={Selectable}, Note={Note}, Type={Type}")]
    public class SearchResultViewModel : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// Is this device not supported in this installation
        /// </summary>
        public bool IsForeignProduct { get; set; }

        /// <summary>
        /// Gets the MLFB.
        /// </summary>
        public string Mlfb { get; set; }

        /// <summary>
        /// Gets the note.
        /// </summary>
        public string Note { get; set; }

        /// <summary>
        /// Gets the price.
        /// </summary>
        public double Price { get; set; }

        /// <summary>
        /// Is an object of this type selectable in the Device-selection
        /// </summary>
        public bool Selectable { get; set; }

        /// <summary>
        /// Gets the text.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Gets the type.
        /// </summary>
        public string Type { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        public override string ToString()
        {
            // Price is left out of this text, although the debugger display shows it.
            return string.Format("Mlfb={0}, Text={1}, Selectable={2}, Note={3}, Type={4}", Mlfb, Text, Selectable, Note, Type);
        }
        #endregion
    }
}
