/*
 * Gathers layout measures for drawing devices and networks on a canvas, grouped by what they size:
 * text, canvas, device with its margins, network and network interface. All are constants, so a
 * change takes effect only in code compiled against it.
 */
namespace Cyravex.Base.Prism.SelectionTool.Helper
{
    public struct LayoutConstants
    {
        #region constants

        /// <summary>
        /// The only int here; every other measure is a double.
        /// </summary>
        public const int TextLetterWidth = 6;

        #endregion

        #region structur descriptions

        public struct Canvas
        {
            #region constants

            public const double StartX = 10;
            public const double StartY = 10;
            public const double MaxX = 1000;
            public const double SubGroupLeftMargin = 60;

            #endregion
        }

        public struct Device
        {
            #region constants

            public const double XDistance = 20;
            public const double YDistance = 60;
            public const double DeviceHeight = 100;
            public const double MinGraphicWidth = 60;

            #endregion

            public struct Margin
            {
                #region constants

                public const double Bottom = 5;
                public const double Left = 20;
                public const double Right = 20;
                public const double Top = 35;
                /// <summary>
                /// A fractional value, unlike the whole-number margins around it.
                /// </summary>
                public const double TopExtraForLogicalNetworkView = 29.5;
                public const double Height = 40;
                public const double Width = 40;

                #endregion
            }
        }

        public struct Network
        {
            #region constants

            public const double Distance = 20;

            #endregion
        }

        public struct NetworkInterface
        {
            #region constants

            public const double DefaultHeight = 16;
            public const double DefaultWidth = 16;

            /// <summary>
            /// Derived from the defaults, so both redundancy sizes are 16 - 10 = 6. They follow any
            /// change to DefaultHeight or DefaultWidth.
            /// </summary>
            public const double DefaultHeightRedundancy = DefaultHeight - 10;
            public const double DefaultWidthRedundancy = DefaultWidth - 10;

            #endregion
        }

        #endregion
    }
}
