using System;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core.UI
{
    /// <summary>
    /// Display settings of the configurator, shared by all its views. Views listen to the
    /// changes through <see cref="Default"/>.
    /// </summary>
    public class UISettings
    {
        #region Fields

        private static double _zoomFactor = 1d;

        #endregion

        #region Properties

        /// <summary>
        /// The one instance whose events report changes of the settings.
        /// </summary>
        public static UISettings Default { get; } = new UISettings();

        /// <summary>
        /// Whether an accessory choice made in the accessories chooser is kept for the accessory
        /// type, so that the next placement of such an article reuses it without asking again.
        /// </summary>
        public static bool SaveAccessoryChoice { get; set; } = true;

        /// <summary>
        /// Zoom of the product overview; 1 shows the graphics at their own size. Setting a new
        /// value raises <see cref="ZoomFactorChanged"/> on <see cref="Default"/>.
        /// </summary>
        public static double ZoomFactor
        {
            get { return _zoomFactor; }
            set
            {
                if (_zoomFactor.Equals(value)) return;

                _zoomFactor = value;
                Default.ZoomFactorChanged?.Invoke(value);
            }
        }

        #endregion

        #region Events

        public event Action<double> ZoomFactorChanged;

        #endregion
    }
}
