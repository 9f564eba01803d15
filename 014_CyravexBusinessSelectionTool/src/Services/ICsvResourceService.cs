/*
 * Resolves data locations: one overall location string, and a file path chosen by device family
 * name and file definition.
 */
using Cyravex.Business.SelectionTool.Services.Commercial;

// ReSharper disable once CheckNamespace

namespace Cyravex.Business.SelectionTool.Services
{
    public interface ICsvResourceService
    {
        string GetDataLocation();

        string GetPathOfFile(string deviceFamilyName, string fileDefinition);
    }
}
