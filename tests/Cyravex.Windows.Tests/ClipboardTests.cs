using System.Collections.Generic;
using System.Data;
using Cyravex.Windows.Clipboard;
using Xunit;

namespace Cyravex.Windows.Tests
{
    public class ClipboardTests
    {
        /// <summary>
        /// Copied objects of the application stay in it; the system clipboard (text, csv, images)
        /// needs WPF, which Mono lacks.
        /// </summary>
        [Fact]
        public void CopiedObjectsStayInTheApplication_AndAreReadOnlyAsTheirType()
        {
            var clipboard = new ClipboardService();
            var copied = new List<string> { "subgraph" };
            clipboard.SetData<IEnumerable<string>>(copied);

            Assert.Same(copied, clipboard.GetData<IEnumerable<string>>());
            Assert.Same(copied, clipboard.GetData());
            Assert.Null(clipboard.GetData<DataTable>());
            Assert.Null(clipboard.GetData<string>());

            var table = new DataTable();
            clipboard.SetData(table);
            Assert.Same(table, clipboard.GetData<DataTable>());
            Assert.Null(clipboard.GetData<IEnumerable<string>>());
        }
    }
}
