/*
 * Wraps a port model as a graphic element of the image view. Its color comes from the type of the
 * port's network interface and its type label from the plug type group. The color mapping matches
 * the network interface view model. ResizeNetworkComponents rescales the element and notifies
 * bound views, while export and presenter refresh do nothing here.
 */
using System;
using System.Windows;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Windows;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ViewModels.Areas
{
    public class PortViewModel : GraphicBaseViewModel
    {
        private Port _port;

        public PortViewModel( Port port, GraphicMetaInfos graphicMetaInfos )
            : base( graphicMetaInfos )
        {
            _port = port;
        }

        public string ComponentColor
        {
            get
            {
                // A port without an interface, or one whose interface has an unknown type, gets
                // alpha 00, which is fully transparent.
                if( _port.NetworkInterface == null )
                    return "#00FFFFFF";

                switch( _port.NetworkInterface.NetworkType )
                {
                    case "Dc24Volt":
                    case "Dc24VoltRedundancy":

                        return "#FFFF0000";

                    case "AsInterface":

                        return "#FFFDBE00";

                    case "Ethernet":

                        return "#FF05D737";

                    case "Profibus":

                        return "#FFFF00FF";

                    case "Profinet":

                        return "#FF05D737";

                    case "Wireless":

                        return "#FF00FFFF";

                    default:
                        return "#00FFFFFF";
                }
            }
        }

        public string PortType
        {
            get => _port.PlugTypeGroup;
        }

        public Thickness Margin { get; private set; }

        public double ResizeCoefficient { get; private set; }

        /// <summary>
        /// A port counts as connected when its Source and Target differ under !=, so a port whose
        /// two ends compare equal counts as unconnected.
        /// </summary>
        public bool IsConnected { get => _port.Source != _port.Target; }

        public override void Dispose()
        {
            base.Dispose();

            // Releases the port model after base cleanup; GetIdentifierId and the bound properties
            // read it, so they must not be used afterwards.
            _port = null;
        }

        public override IIdentifiable<string> GetIdentifiable()
        {
            return _port;
        }

        public override object ExportImage( ImageEncoders imageEncoder = ImageEncoders.Png, ImageExportFormats outputFormat = ImageExportFormats.NotDefined, double resolution = 96 )
        {
            return null;
        }

        public override void ExportImageAsync( Action<object> exportCompletedCallBack, ImageEncoders imageEncoder = ImageEncoders.Png, ImageExportFormats outputFormat = ImageExportFormats.NotDefined, double resolution = 96 )
        {
        }

        public override string GetIdentifierId()
        {
            return _port.Id;
        }

        public override void RefreshPresenter()
        {
        }

        internal override void ResizeNetworkComponents( double resizeCoefficient )
        {
            // Divides by 3.3125, so 6.625 gives 2, while the margin below is scaled by the
            // undivided value. Each assignment is followed by an explicit notification because the
            // private auto-property setters raise none themselves.
            ResizeCoefficient = resizeCoefficient / 3.3125;
            RaisePropertyChanged( ( ) => ResizeCoefficient );

            Margin = new Thickness( resizeCoefficient * PortAndNetworkInterfaceMargin.Left,
                                    resizeCoefficient * PortAndNetworkInterfaceMargin.Top,
                                    resizeCoefficient * PortAndNetworkInterfaceMargin.Right,
                                    resizeCoefficient * PortAndNetworkInterfaceMargin.Bottom );
            RaisePropertyChanged( ( ) => Margin );
        }
    }
}
