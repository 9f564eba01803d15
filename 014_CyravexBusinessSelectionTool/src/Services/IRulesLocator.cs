/*
 * Resolves the IRule instances that apply to a given DeviceType.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

// ReSharper disable once CheckNamespace

namespace Cyravex.Business.SelectionTool.Services
{
    public interface IRulesLocator
    {
        IEnumerable<IRule> Resolve(DeviceType deviceType);
    }
}
