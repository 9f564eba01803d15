using System.Collections.Generic;
using System.Globalization;
using Cyravex.Business.Model;
using Cyravex.Units;

namespace Cyravex.Business.Services
{
    public interface IBaseProductService
    {
        /// <summary>
        /// Technical value texts are searched only when the caller asks for it, so by default plain
        /// id texts are looked up.
        /// </summary>
        string GetIdText(string identifiable, CultureInfo cultureInfo, bool searchTechnicalValueTexts = false);

        /// <summary>
        /// Retrieves the properties of given identifables.
        /// Each identifable needs to have all the properties given, identifables without those properties will
        /// be filtered. If there are no properties given, every identifable will be accepted with 
        /// all of its properties.
        /// </summary>
        /// <param name="identifiables">identifables to be retrieved.</param>
        /// <param name="currentFilterProperties">properties needed.</param>
        /// <param name="includeTechnicalData">indicates whether to also retrieve the technical data</param>
        /// <returns>identifables with their properties.</returns>
        IEnumerable<IdentifiableKeyValuePair<string, string, ValueWithUnit>> GetPropertiesFromIdentifiables(
            IEnumerable<string> identifiables, IEnumerable<string> currentFilterProperties,
            bool includeTechnicalData = false);

        /// <summary>
        /// Retrieves the property value of a given property key of a given mlfb.
        /// The returned value has the unit of the working system.
        /// </summary>
        ValueWithUnit GetPropertyValueById(string id, string propertyKey, bool includeTechnicalData = false);

        /// <summary>
        /// Returns the unit of a given property key.
        /// </summary>
        Unit GetUnit(string propertyKey);
    }
}
