/*
 * Wraps a network interface model as a small 16 by 16 graphic element of the image view and
 * exposes bindable values derived from it. The interface's type string selects an ARGB color
 * string. Two string-valued properties give the redundancy blocking flags, and NetworkHelper
 * reports the connection state using the base class's SolutionGraph. ResizeNetworkComponents
 * rescales the element and raises change notifications so bound views update, while export and
 * presenter refresh do nothing here.
 */
using System;
using System.Windows;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Windows;
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ViewModels.Areas
{
    internal class NetworkInterfaceViewModel : GraphicBaseViewModel
    {
        /// <summary>
        /// Set in the constructor and cleared in Dispose; ComponentColor is the only member that
        /// checks it for null first.
        /// </summary>
        private NetworkInterface _networkInterface;

        public NetworkInterfaceViewModel( NetworkInterface networkInterface, GraphicMetaInfos graphicMetaInfos )
            : base( graphicMetaInfos )
        {
            _networkInterface = networkInterface;
            GraphicWidth = 16;
            GraphicHeight = 16;
        }

        public string ComponentColor
        {
            get
            {
                // A missing model and an unknown type both give alpha 00, which is fully
                // transparent, so nothing visible is drawn; Ethernet and Profinet share one value.
                if( _networkInterface == null )
                    return "#00FFFFFF";

                switch( _networkInterface.NetworkType )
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

        public bool IsBlocked
        {
            // Appending "" turns a null property into an empty string. The flag is true only when
            // the text is exactly bool.TrueString ("True"), so lower-case "true" counts as false.
            get => _networkInterface.GetProperty( "IsBlockedByRedundancy" ) + "" == bool.TrueString;
        }

        public bool IsHiddenByBlocking
        {
            get => _networkInterface.GetProperty( "IsHiddenByRedundancyBlocking" ) + "" == bool.TrueString;
        }

        public bool IsConnected { get => NetworkHelper.IsConnected( SolutionGraph, _networkInterface ); }

        public Thickness Margin { get; private set; }

        public string NetworkType
        {
            get => _networkInterface.NetworkType;
        }

        public int Position
        {
            // An interface with no position in its article reports 0.
            get => _networkInterface.PositionInArticle ?? 0;
        }

        public double ResizeCoefficient { get; private set; }

        public override void Dispose()
        {
            base.Dispose();

            // Releases the model after base cleanup, so members that read it must not be called
            // afterwards.
            _networkInterface = null;
        }

        public override object ExportImage( ImageEncoders imageEncoder = ImageEncoders.Png, ImageExportFormats outputFormat = ImageExportFormats.NotDefined, double resolution = 96 )
        {
            return null;
        }

        public override void ExportImageAsync( Action<object> exportCompletedCallBack, ImageEncoders imageEncoder = ImageEncoders.Png, ImageExportFormats outputFormat = ImageExportFormats.NotDefined, double resolution = 96 )
        {
        }

        public override IIdentifiable<string> GetIdentifiable()
        {
            return _networkInterface;
        }

        public override string GetIdentifierId()
        {
            return _networkInterface.Id;
        }

        public override void RefreshPresenter()
        {
        }

        internal override void ResizeNetworkComponents( double resizeCoefficient )
        {
            // The view gets the coefficient divided by 3.125, so 6.25 gives 2. The margin below
            // scales the base margin by the undivided value instead, so a Left of 1 becomes 6.25.
            ResizeCoefficient = resizeCoefficient / 3.125;
            RaisePropertyChanged( ( ) => ResizeCoefficient );

            Margin = new Thickness( resizeCoefficient * PortAndNetworkInterfaceMargin.Left,
                                    resizeCoefficient * PortAndNetworkInterfaceMargin.Top,
                                    resizeCoefficient * PortAndNetworkInterfaceMargin.Right,
                                    resizeCoefficient * PortAndNetworkInterfaceMargin.Bottom );
            RaisePropertyChanged( ( ) => Margin );
        }
    }
}
