using System;
using System.Runtime.Serialization;

namespace Cyravex.Base.Prism.SelectionTool.Services
{
    /// <summary>
    /// Dieser Ausnahme wird ausgelöst, wenn es bei einer Komponente der App einen Fehler gibt.
    /// </summary>
    [Serializable]
    public class SiemensIndustryConfigurationAppComponentException : Exception
    {
        #region Init

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="SiemensIndustryConfigurationAppComponentException"/>.
        /// </summary>
        public SiemensIndustryConfigurationAppComponentException()
        {
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="SiemensIndustryConfigurationAppComponentException"/>.
        /// </summary>
        /// <param name="message">Nachricht des Ausnahme.</param>
        public SiemensIndustryConfigurationAppComponentException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="SiemensIndustryConfigurationAppComponentException"/>.
        /// </summary>
        /// <param name="message">Nachricht des Ausnahme.</param>
        /// <param name="inner">Die zugrunde liegende Ausnahme.</param>
        public SiemensIndustryConfigurationAppComponentException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="SiemensIndustryConfigurationAppComponentException"/>.
        /// </summary>
        /// <param name="info">Die Serialisierungsinformation.</param>
        /// <param name="context">Der Serialisierungskontext.</param>
        protected SiemensIndustryConfigurationAppComponentException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
}
