/*
 * Runs the software controller configurator's model without a product service. The constructor
 * builds the model from a factory that gets only a graph in its meta infos, and it presets the
 * software option. The tests change the IPC options, pass each change to the processor, and check
 * which options it clears or keeps.
 */
using System;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.ProductsConfigurator.SoftwareControllerConfigurator;
using Cyravex.Talnedor.Product.ProductsConfigurator.ValueObjects;
using Xunit;
using Structure = Cyravex.Talnedor.Product.ProductsConfigurator.SoftwareControllerConfigurator.Helper.SoftwareControllerConfiguratorStructureHelper;

namespace Cyravex.Talnedor.Product.ProductsConfigurator.Tests
{
    // The first run of the page (software versions and IPCs offered) and saving the articles into the device
    // ask the product service, which waits for 035's XmlProductService; these parts run without it.
    public class SoftwareControllerConfiguratorTests
    {
        private readonly IGraph _model;
        private readonly UserSelectionConfiguratorProcessor _processor;

        public SoftwareControllerConfiguratorTests()
        {
            var graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "Project");
            // Only the graph is given; every other meta-info argument is null.
            var factory = new SoftwareControllerConfiguratorFactory(new ProductsConfiguratorMetaInfos(graph, null, null, null, null, null, null, null));
            _processor = new UserSelectionConfiguratorProcessor(factory.TriggeredActions, factory.ArticleActions);
            _model = factory.CreateRootGraph();
            // The software option is set directly, without ExecuteAll running on the model first.
            Structure.GetSoftwareOption(_model).Value = "6ES7672-5DC01-0YA0";
        }

        [Fact]
        public void TheChosenSoftwareIsTheOneArticleOfTheResult()
        {
            var associate = Structure.GetAssociateWithIpc(_model);
            associate.Value = true;

            // ModelChanged returns the result as order number and count pairs; the preset software
            // alone gives one article with count 1.
            Assert.Equal(new[] { Tuple.Create("6ES7672-5DC01-0YA0", 1) }, _processor.ModelChanged(_model, associate));
        }

        [Fact]
        public void ANewIpcAndAnExistingIpcExcludeEachOther_AndNoAssociationClearsBoth()
        {
            var existing = Structure.GetExistingIpcOption(_model);
            var compatible = Structure.GetCompatibleIpcOption(_model);
            var newIpc = Structure.GetNewIpcOption(_model);
            existing.Value = "Ipc1";
            compatible.Value = "IPC427E";

            // Setting the new-IPC flag clears the existing IPC choice and keeps the compatible IPC
            // type.
            newIpc.Value = true;
            _processor.ModelChanged(_model, newIpc);
            Assert.False(existing.HasValue);
            Assert.True(compatible.HasValue);

            existing.Value = "Ipc1";
            // Turning the new-IPC flag off clears the compatible type and keeps the existing IPC,
            // which was set again just before.
            newIpc.Value = false;
            _processor.ModelChanged(_model, newIpc);
            Assert.False(compatible.HasValue);
            Assert.True(existing.HasValue);

            var associate = Structure.GetAssociateWithIpc(_model);
            compatible.Value = "IPC427E";
            associate.Value = true;
            _processor.ModelChanged(_model, associate);
            // Turning association on keeps both IPC options.
            Assert.True(existing.HasValue && compatible.HasValue);

            associate.Value = false;
            _processor.ModelChanged(_model, associate);
            // Turning association off clears both IPC options and hides the validity option.
            Assert.False(existing.HasValue || compatible.HasValue);
            Assert.False(Structure.GetIsIpcConfigurationValidOption(_model).Visible);
        }
    }
}
