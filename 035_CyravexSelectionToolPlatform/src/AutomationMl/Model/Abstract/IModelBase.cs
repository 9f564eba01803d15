/*
 * Common base for every abstract model element, with a settable ID and name and read-only
 * sequences of attributes, internal links and child AutomationML elements.
 */
using System.Collections.Generic;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract
{
    internal interface IModelBase
    {
        IEnumerable<IAttribute> Attributes { get; }

        IEnumerable<IInternalLink> InternalLinks { get; }

        IEnumerable<AutomationMlModelBase> Elements { get; }

        string ID { get; set; }

        string Name { get; set; }
    }
}
