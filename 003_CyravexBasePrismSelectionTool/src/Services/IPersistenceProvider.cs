using System.IO;

namespace Cyravex.Base.Prism.SelectionTool.Services
{
    /// <summary>
    /// Definition of the interface <see cref="IPersistenceProvider"/> that must be implemented by each 
    /// concrete provider that saves data to a concrete medium.
    /// </summary>
    public interface IPersistenceProvider
    {
        #region public methods

        /// <summary>
        /// Sets the storage medium where the data will be saved to.
        /// </summary>
        /// <param name="outputMedium">The value specifying the storage medium.</param>
        void SetOutputMedium(string outputMedium);

        /// <summary>
        /// Performs the saving of the data to the medium defined with <see cref="SetOutputMedium"/>.
        /// </summary>
        /// <param name="stream">The stream containing the data that should be saved.</param>
        void Save(Stream stream);

        #endregion
    }
}
