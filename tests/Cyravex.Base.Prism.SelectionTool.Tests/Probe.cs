using System;
using System.Linq;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.Business.SelectionTool.Model;
using Xunit;
using Xunit.Abstractions;

namespace Cyravex.Base.Prism.SelectionTool.Tests
{
    public class Probe
    {
        private readonly ITestOutputHelper _out;
        public Probe(ITestOutputHelper o) { _out = o; }

        [Fact]
        public void Resolve()
        {

            try { var g = GraphicPresenterFactory.GetGraphicPresenter("6ES7314-1AG14-0AB0", new GraphicMetaInfos(ProgramServices.Resolve<IProductService>(), ProgramServices.Resolve<ILogger>(), ImageTypes.Image), null); _out.WriteLine("graphic ok " + g); } catch (Exception e) { _out.WriteLine("GRAPHIC " + e.GetBaseException().Message); }
            Assert.True(false);
        }
    }
}
