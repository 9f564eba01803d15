/*
 * Adds a string property map to the article-and-accessories pair. Unlike the inherited values,
 * Properties stays publicly settable after construction.
 */
using System.Collections.Generic;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects
{
    public class ArticleWithProperties : ArticleWithAccessories
    {
        public ArticleWithProperties(string mlfb, IDictionary<string, string> properties, IEnumerable<string> accessoryMlfbs)
            : base(mlfb, accessoryMlfbs)
        {
            Properties = properties;
        }

        public IDictionary<string, string> Properties { get; set; }
    }
}
