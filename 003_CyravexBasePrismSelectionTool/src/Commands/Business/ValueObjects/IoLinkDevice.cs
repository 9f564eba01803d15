/*
 * Groups IO-Link articles under a device address. Both values are set only in the constructor, and
 * the article sequence is kept as passed.
 */
using System.Collections.Generic;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects
{
    public class IoLinkDevice
    {
        #region properties

        public int Address { get; private set; }
        public IEnumerable<IoLinkArticle> IoLinkArticles { get; private set; }
        #endregion

        public IoLinkDevice(int address, IEnumerable<IoLinkArticle> ioLinkArticles)
        {
            Address = address;
            IoLinkArticles = ioLinkArticles;
        }
    }
}
