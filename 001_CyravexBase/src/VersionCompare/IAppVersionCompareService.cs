/*
 * Returns a version comparison as Version objects or as a DataTable, together with the version
 * strings.
 */
using System.Collections.Generic;
using System.Data;

using Cyravex.Base.VersionCompare.ValueObjects;


namespace Cyravex.Base.VersionCompare
{
    public interface IAppVersionCompareService
    {
        IEnumerable<Version> GetCompare();

        DataTable GetCompareAsDataTable();

        IEnumerable<string> GetVersions();
    }
}
