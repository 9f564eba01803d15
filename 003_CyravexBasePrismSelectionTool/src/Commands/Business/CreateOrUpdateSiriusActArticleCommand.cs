/*
 * Rebuilds the current device's articles from the extracted MLFB entries. ExecuteInternal stores
 * the saved data, completion flag and Kmat on the device, removes every existing article, then
 * either attaches all entries as flat accessories or builds one rack with a slot per mall group.
 * Each group's first entry becomes the slot's module and the rest become its accessories. The
 * rebuilt articles go into the transaction messages, and the device is returned as the fact.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    /// <summary>
    /// Command to create a new article.
    /// </summary>
    public class CreateOrUpdateSiriusActArticleCommand : CreateOrUpdateMallProductsArticleCommand
    {
        /// <summary>
        /// Creats a new module for the given mlfb and sets it's <c>IsOrder</c> status and proposed order quantity.
        /// </summary>
        /// <param name="dtMlfb">Contains the mlfb infos with an optional id.</param>
        private Module CreateModule(DtMlfb dtMlfb)
        {
            // The module takes the device's order flag, the entry's quantity and the EC row data
            // from the entry's user inputs.
            var module = SolutionFactory.CreateModule(dtMlfb.GetFullMlfb());
            module.IsOrder = CurrentDevice.IsOrder;
            module.ProposedOrderQuantity = dtMlfb.Quantity;
            AddEcRowInformation(module, dtMlfb.UserInputs);
            return module;
        }

        /// <summary>
        /// Execute the action.
        /// </summary>
        /// <param name="parameter">Not in use.</param>
        /// <returns>The result of the execution.</returns>
        protected override CommandResult ExecuteInternal(object parameter)
        {
            CurrentDevice.SetProperty("DtSavedData", ExtractedSaveData);
            CurrentDevice.SetProperty("IsDtCompleted", IsCompleted);
            CurrentDevice.SetProperty("Kmat", Kmat);

            var currentArticles = DeviceHelper.GetArticles<Article>(SolutionGraph, CurrentDevice);

            // Clearing the old articles first means the device ends up holding only the articles
            // built below.
            SolutionGraph.Remove(currentArticles);

            // One entry with a non-empty id sends the whole list down the flat accessory path,
            // including entries without an id.
            if (ExtractedMlfbs.Any(dtMlfb => !string.IsNullOrEmpty(dtMlfb.Id)))
            {
                var accessories = ExtractedMlfbs
                    .Select(dtMlfb =>
                    {
                        var accessory = SolutionFactory.CreateAccessory(dtMlfb.GetFullMlfb());
                        accessory.IsOrder = CurrentDevice.IsOrder;
                        accessory.ProposedOrderQuantity = dtMlfb.Quantity;
                        AddEcRowInformation(accessory, dtMlfb.UserInputs);
                        return accessory;
                    });
                // ToArray runs the deferred Select once, so each accessory is created exactly once
                // before it is added.
                DeviceHelper.AddArticle(SolutionGraph, CurrentDevice, accessories.ToArray());
            }
            else
            {
                // The rack itself is not ordered and is placed at position 0 of the device.
                var rack = new Rack("Rack") { IsOrder = false };
                DeviceHelper.AddRack(SolutionGraph, CurrentDevice, rack, 0);
                var slotNumber = 0;
                // GroupBy keeps groups in order of first appearance, so groups A, B, A map to
                // slots 0 and 1, with both A entries in slot 0.
                foreach (var dtMlfbs in from item in ExtractedMlfbs
                                        group item by item.MallGroup)
                {
                    var module = GetModuleAndAccessories(dtMlfbs.ToList());

                    var slot = SolutionFactory.CreateSlot();
                    RackHelper.AddSlot(SolutionGraph, rack, slotNumber, slot);

                    SlotHelper.AddArticle(SolutionGraph, slot, module.Item1);
                    foreach (var accessory in module.Item2)
                    {
                        ArticleHelper.AddAccessory(SolutionGraph, module.Item1, accessory);
                    }

                    slotNumber++;
                }
            }

            // The articles are read again after building, so the messages list what the graph now
            // holds.
            var newArticles = DeviceHelper.GetArticles<Article>(SolutionGraph, CurrentDevice);

            var messageAdd = new ArticleCreatedMessage(this, newArticles);
            var messageDelete = new ArticleRemovedMessage(this, newArticles);
            var transactionContext = new TransactionContext(ArticlesCreate, messageAdd, messageDelete);
            return new CommandResult
            {
                TransactionContext = transactionContext,
                Facts = new List<object> { CurrentDevice }
            };
        }

        private Tuple<Module, IEnumerable<Accessory>> GetModuleAndAccessories(List<DtMlfb> dtMlfbs)
        {
            // A group from GroupBy is never empty, so the module always comes from a real entry.
            var module = CreateModule(dtMlfbs.FirstOrDefault());
            // This query is deferred, so accessories are created only when the caller enumerates
            // it.
            var accessories = dtMlfbs
                .Skip(1)
                .Select(dtMlfb =>
                {
                    var accessory = SolutionFactory.CreateAccessory(dtMlfb.GetFullMlfb());
                    accessory.IsOrder = CurrentDevice.IsOrder;
                    accessory.ProposedOrderQuantity = dtMlfb.Quantity;
                    AddEcRowInformation(accessory, dtMlfb.UserInputs);
                    return accessory;
                });
            return new Tuple<Module, IEnumerable<Accessory>>(module, accessories);
        }
    }
}
