using System;

namespace Cyravex.Business.SelectionTool.Migration
{
    /// <summary>
    /// Thrown when a device can't be migrated, e.g. for a missing mapping or source device.
    /// </summary>
    public class MigrationException : Exception
    {
        public MigrationException(string message)
            : base(message)
        {
        }
    }
}
