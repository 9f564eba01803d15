/*
 * Pairs an article Mlfb with its accessory Mlfbs. Both are set once in the constructor and are
 * read-only outside it; the accessory sequence is stored as passed.
 */
using System.Collections.Generic;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects
{
    public class ArticleWithAccessories
    {
        #region properties

        public IEnumerable<string> AccessoryMlfbs { get; private set; }
        public string Mlfb { get; private set; }
        #endregion

        public ArticleWithAccessories(string mlfb, IEnumerable<string> accessoryMlfbs)
        {
            Mlfb = mlfb;
            AccessoryMlfbs = accessoryMlfbs;
        }
    }
}
