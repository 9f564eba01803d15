using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;

// ReSharper disable once CheckNamespace

namespace Cyravex.Business.SelectionTool.Services
{
    /// <summary>
    /// Builds a new device step by step: racks, articles in slots, accessories and connections.
    /// </summary>
    public interface IDeviceFactory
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
        Article AddArticle(string mlfb);

        /// <summary>
        /// Creates a device of a given type and with a given product identifier
        /// </summary>
        /// <param name="rack">Rack to insert the device in</param>
        /// <param name="slotName">The slot name to insert the device in</param>
        /// <param name="mlfb">The product identifier of the device to create</param>
        Article AddArticle(Rack rack, string slotName, string mlfb);

        /// <summary>
        /// Adds an auxiliary switch to an article's slot
        /// </summary>
        void AddAuxiliarySwitch(string auxiliarySwitchMlfb, string allowedSlot);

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
        /// <param name="articleMlfb">Article mlfb of article to insert</param>
        bool CanAddArticle(string articleMlfb);

        /// <summary>
        /// Creates a device for the device factory
        /// </summary>
        Device CreateDevice(Project project, string name);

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

        /// <summary>
        /// Sets one device property as a key and value pair of strings.
        /// </summary>
        void SetDeviceProperty(string propertyKey, string propertyValue);
    }
}
