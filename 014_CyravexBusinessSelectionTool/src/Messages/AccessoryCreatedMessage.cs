using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Messages
{
    /// <summary>
    /// Subtype of ArticleCreatedMessage, so handlers subscribed to article creation can also tell
    /// accessories apart by type.
    /// </summary>
    [DebuggerDisplay("Accessory={Accessory}")]
    public class AccessoryCreatedMessage : ArticleCreatedMessage
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AccessoryCreatedMessage"/> class.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="accessory">The accessory.</param>
        public AccessoryCreatedMessage(object sender, Accessory accessory)
            : base(sender, accessory)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AccessoryCreatedMessage"/> class.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="accessories">The accessories.</param>
        public AccessoryCreatedMessage(object sender, IEnumerable<Accessory> accessories)
            : base(sender, accessories)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Holds every accessory in the message; when several were created together, use this
        /// rather than Accessory.
        /// </summary>
        public IEnumerable<Accessory> Accessories => Identifiables.OfType<Accessory>();

        /// <summary>
        /// Gets the accessory.
        /// </summary>
        /// <value>
        /// The accessory.
        /// </value>
        public Accessory Accessory => Article as Accessory;

        #endregion
    }
}
