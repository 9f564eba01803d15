/*
 * Maps each TextID in the current language's Texts file to its TextValue; for example, culture
 * de-DE reads Texts_de.xml.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Base.Services.Resources;

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Caches
{
    internal class TextsCache : XmlDatabaseServiceCache<Dictionary<string, string>>
    {
        #region Construction

        public TextsCache(CultureInfo cultureInfo, IXmlResourceService xmlResourceService)
            : base(cultureInfo, xmlResourceService) { }

        #endregion Construction

        #region Methods

        protected override Dictionary<string, string> GetContent()
        {
            var textsSchema = LoadXmlSchemaFile<Schemas.Texts>("Texts");

            // ToDictionary throws ArgumentException when two entries share a TextID. Keys and
            // values are interned, so repeated strings share one instance.
            return textsSchema.Text.ToDictionary(text => GetInterned(text.TextID), text => GetInterned(text.TextValue));
        }

        #endregion Methods
    }
}
