using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;

// ReSharper disable once CheckNamespace

namespace Cyravex.Business.SelectionTool.Services
{
    /// <summary>
    /// Edits a device that already exists.
    /// </summary>
    public interface IDeviceModifier
    {
        /// <summary>
        /// Adds an acessory to an article's slot
        /// </summary>
        /// <param name="article">The article of which to create an accessory for</param>
        /// <param name="accessoryMlfbs">A list of accessory mlfb to create accessory articles for</param>
        void AddAccessories(Article article, IEnumerable<string> accessoryMlfbs);

        /// <summary>
        /// Creates a device of a given type and with a given product identifier
        /// </summary>
        /// <param name="mlfb">The product identifier of the device to create</param>
        /// <returns>The created article</returns>
        Article AddArticleToAnySlot(string mlfb);

        /// <summary>
        /// Creates a device of a given type and with a given product identifier
        /// </summary>
        /// <param name="mlfb">The product identifier of the device to create</param>
        /// <param name="rack">Rack to insert the device in</param>
        /// <param name="slotName">The slot name to insert the device in</param>
        /// <returns>The created article</returns>
        Article AddArticleToSpecificSlot(string mlfb, Rack rack, string slotName);

        /// <summary>
        /// Add the accessories of the apparatus which are optional and non-standard
        /// </summary>
        void AddDefaultAccessories(Article article);

        /// <summary>
        /// Adds an empty rack to the device
        /// </summary>
        void AddRackWithSlots();

        /// <summary>
        /// Checks if the given article can be added in any empty slot of a device
        /// </summary>
        /// <param name="mlfb">Article mlfb of article to insert</param>
        bool CanAddArticle(string mlfb);

        /// <summary>
        /// Creates an incoming connection
        /// </summary>
        Connection CreateIncomingConnection(Device source, string connectionType);

        /// <summary>
        /// Creates an outgoing connection
        /// </summary>
        Connection CreateOutgoingConnection(Device target, string connectionType);

        /// <summary>
        /// Has no documentation comment, unlike the other members.
        /// </summary>
        void CreateUserSelection();
    }
}
