using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.SelectionTool.Product.Assistent.Model;
using Cyravex.SelectionTool.Product.Assistent.ViewModel.Assistent;
using Cyravex.Text;
using Xunit;

namespace Cyravex.SelectionTool.Product.Assistent.Tests
{
    /// <summary>
    /// The assistant's steps to a suggested device: the family's decision graph from 035's data and the
    /// result list the evaluation of that graph gives.
    /// </summary>
    public class ResultTests
    {
        [Fact]
        public void TheControllerFamily_SuggestsTheCpuArticlesThatHoldItsFilterColumns()
        {
            // The dialog, statistics and navigation services reach WPF types: the model gets none of them, as
            // the result list shows no dialog, counts nothing and navigates nowhere.
            var model = new AssistentModel(Env.Get<ILogger>(), Env.Get<IProductService>(), Env.Get<IMessenger>(), null,
                null, null, Env.Get<IDecisionGraphEvaluationService>(), Env.Get<ITextProvider<string>>());
            model.CurrentDeviceFamily = new DeviceFamily("Controller");

            var result = new AssistentResultViewModel(model);

            // The family shows articles: with nothing chosen, every article carrying the graph's table
            // columns (Profinet, WorkMemory) is suggested.
            Assert.Equal(new[] { "6ES7511-1AK02-0AB0", "6ES7314-1AG14-0AB0", "6ES7315-2AH14-0AB0" }, result.DeviceTypeList.Select(item => item.Identifiable));
            Assert.Equal(3, result.DeviceCount);
        }

        [Fact]
        public void CheckingEachArticleOfAFolder_ChecksTheFolderAndTheDevice()
        {
            var model = new AssistentModel(Env.Get<ILogger>(), Env.Get<IProductService>(), Env.Get<IMessenger>(), null,
                null, null, Env.Get<IDecisionGraphEvaluationService>(), Env.Get<ITextProvider<string>>());
            model.CurrentDeviceFamily = new DeviceFamily("Controller");
            var device = new AssistentResultViewModel(model).DeviceTypeList.First();

            // A SIPLUS folder as the device node builds one: the folder and the article in it both
            // have the device node as parent.
            var folder = new AssistentResultItemViewModel("SIPLUS", device.IdentifiableDeviceType, model, device, null);
            device.Articles.Add(folder);
            folder.Articles.Add(new AssistentResultItemViewModel("6ES7315-2AH14-0AB0", device.IdentifiableDeviceType, model, device, null));

            foreach (var article in device.Articles.Where(item => item != folder).Concat(folder.Articles).ToList())
            {
                article.IdentifiableIsChecked = true;
            }

            Assert.True(folder.IdentifiableIsChecked);
            Assert.True(device.IdentifiableIsChecked);
        }
    }
}
