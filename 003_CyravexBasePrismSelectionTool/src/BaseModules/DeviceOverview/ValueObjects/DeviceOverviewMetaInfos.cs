using System;
using System.Collections.Generic;
using System.Globalization;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.Base.AppComponents.Rules;
using Cyravex.Messaging;
using Cyravex.Base.Text;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.DeviceOverview.ValueObjects
{
    /// <summary>
    /// Metainfo for the <see cref="DeviceOverviewViewModel"/>.
    /// </summary>
    public class DeviceOverviewMetaInfos
    {
        #region Ctor

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="logger">The logger for this view.</param>
        /// <param name="solutionGraph">The <see cref="Solution"/> graph.</param>
        public DeviceOverviewMetaInfos(ILogger logger, ISolutionGraph solutionGraph)
        {
            // The logger and the solution graph are fixed at construction. All other members are
            // settable and stay unset until the caller assigns them.
            Logger = logger;
            SolutionGraph = solutionGraph;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets flag if the items may navigate.
        /// </summary>
        public bool CanNavigate { get; set; }

        /// <summary>
        /// Gets or sets wether the viewmodel can update itself from outside or not.
        /// </summary>
        public bool CanUpdateFromOutside { get; set; }

        /// <summary>
        /// Gets oder sets the culture to show how the numbers are displayed.
        /// </summary>
        public CultureInfo CultureInfo { get; set; }

        /// <summary>
        /// Gets or sets the description of the product type or the device type.
        /// </summary>
        public Func<string, string> DeviceDescription { get; set; }

        /// <summary>
        /// Gets or sets the flag if the result has to arranged by device type or
        /// the device description of a product.
        /// </summary>
        public bool DeviceDescriptionIsDeviceTypeId { get; set; }

        /// <summary>
        /// Gets or sets the function which provides the path of the graphic content.
        /// </summary>
        public Func<string, string> GraphicContent { get; set; }

        /// <summary>
        /// Gets or sets the graphical content of device overview item.
        /// </summary>
        public Dictionary<string, string> Graphics { get; set; }

        /// <summary>
        /// Gets or sets wether the migration should be visible or not.
        /// </summary>
        public bool IsMigrationVisible { get; set; }

        /// <summary>
        /// Gets the logger for this view.
        /// </summary>
        public ILogger Logger { get; private set; }

        /// <summary>
        /// Gets or sets the messenger instance.
        /// </summary>
        public IMessenger Messenger { get; set; }

        /// <summary>
        /// Gets or sets the product service.
        /// </summary>
        public IProductService ProductService { get; set; }

        /// <summary>
        /// Gets the Solution.
        /// </summary>
        public ISolutionGraph SolutionGraph { get; private set; }

        /// <summary>
        /// Gets the State-Machine-Client business logic
        /// </summary>
        public IStateMachineClientBusiness StateMachineClientBusiness { get; set; }

        /// <summary>
        /// Gets or sets the text application component.
        /// </summary>
        public ITextAppComponent TextAppComponent { get; set; }

        /// <summary>
        /// Gets or sets the violation receiver.
        /// </summary>
        public IViolationReceiver ViolationReceiver { get; set; }

        #endregion
    }
}
