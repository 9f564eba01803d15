/*
 * Maps each TextID in the current language's TextsProgram file to its TextValue; for example,
 * culture en-US reads TextsProgram_en.xml.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Base.Services.Resources;

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Caches
{
    internal class TextsProgramCache : XmlDatabaseServiceCache<Dictionary<string, string>>
    {
        #region Construction

        public TextsProgramCache(CultureInfo cultureInfo, IXmlResourceService xmlResourceService)
            : base(cultureInfo, xmlResourceService) { }

        #endregion Construction

        #region Methods

        protected override Dictionary<string, string> GetContent()
        {
            var textsProgramSchema = LoadXmlSchemaFile<Schemas.TextsProgram>("TextsProgram");

            // The entries come from the TextsProgram1 collection. ToDictionary throws
            // ArgumentException on a duplicate TextID, and both key and value are interned.
            return textsProgramSchema.TextsProgram1.ToDictionary(text => GetInterned(text.TextID), text => GetInterned(text.TextValue));
        }

        #endregion Methods
    }
}
