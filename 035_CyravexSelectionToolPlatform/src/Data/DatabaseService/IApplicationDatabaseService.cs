/*
 * Reads application settings, where one id and key may yield several values, and culture-specific
 * texts by id.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Cyravex.SelectionTool.Platform.Data.DatabaseService
{
    public interface IApplicationDatabaseService
    {
        IEnumerable<string> GetApplicationPropertyValue(string id, string propertyKey);

        string GetApplicationText(string textId, CultureInfo cultureInfo);
    }
}
