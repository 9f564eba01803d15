/*
 * A read-only description of one limit setting: its name, topic, description and table flag, plus
 * string-keyed possible values with a flag for their presence.
 */
using System.Collections.Generic;

// ReSharper disable once CheckNamespace

namespace Cyravex.Business.SelectionTool.Services
{
    public interface ILimitItemData
    {
        string Description { get; }

        bool HasPossibleValues { get; }

        bool IsTable { get; }

        IEnumerable<KeyValuePair<string, object>> PossibleValues { get; }

        string SettingName { get; }

        string Topic { get; }
    }
}
