/*
 * Mirrors one transmission medium of the model in the physical view: RefreshNetworkingProperties
 * copies visibility and vertical position from the medium and derives X and Width from the
 * absolute positions of its ports. User actions leave as business commands, a confirmed move
 * storing only Y and removal passing the medium with the current placement location. After Dispose
 * the medium reference is null, and refresh and confirm then return early.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.Configurator
{
    /// <summary>
    /// A cable or wireless link of the physical view, drawn as a horizontal line over the ports it
    /// connects.
    /// </summary>
    public class TransmissionMediumViewModel : ConfiguratorBaseViewModel
    {
        private ITransmissionMedium _transmissionMedium;
        private bool _visibility;

        public TransmissionMediumViewModel(ITransmissionMedium transmissionMedium)
        {
            _transmissionMedium = transmissionMedium;
            // Loads visibility and layout from the medium before any command has been created.
            RefreshNetworkingProperties();

            RegistCommands();

            NotifyPositionChanged = true;
            NotifyVisibilityChanged = true;
        }

        public DelegateCommand ConfirmPositionChangedCommand { get; private set; }

        public DelayedDelegateCommand EditConnectionCommand { get; private set; }

        public bool IsWireless => _transmissionMedium is WirelessLan;

        public string MediumName => _transmissionMedium?.MediumName;

        public DelayedDelegateCommand RemoveTransmissionMediumCommand { get; private set; }

        internal ITransmissionMedium TransmissionMedium => _transmissionMedium;

        public override bool Visibility
        {
            get { return _visibility; }
            protected internal set
            {
                _visibility = value;
                RaisePropertyChanged(() => Visibility);
            }
        }

        /// <summary>
        /// Spans the connected ports; a medium with one or no shown port gets a default width.
        /// </summary>
        private void CalculateXDimension()
        {
            var positionXList = ConfiguratorCore.SolutionGraph.GetPorts(_transmissionMedium)
                .Select(port => ConfiguratorLayoutHelper.GetAbsoluteXPosition(port)).ToList();
            // Minimum width grows with the name: 6 units per character plus 40, so a 7-character
            // name gives 6 * 7 + 40 = 82.
            var minWidth = 6 * (MediumName ?? string.Empty).Length + 40;

            // With zero ports X falls back to 20, with one port it takes that port's X; either way
            // the width is the name-based minimum.
            if (positionXList.Count < 2)
            {
                X = positionXList.Any() ? positionXList.First() : 20;
                Width = minWidth;
                return;
            }

            // Both ends shift by 8. Ports at 100 and 250 give X = 108 and a span of 150; ports at
            // 100 and 130 give a span of 30, so the minimum width is used instead.
            var left = positionXList.Min() + 8;
            var right = positionXList.Max() + 8;
            X = left;
            Width = right - left > minWidth ? right - left : minWidth;
        }

        public override void Dispose()
        {
            base.Dispose();
            _transmissionMedium = null;
        }

        public override object GetNetworkComponent()
        {
            return _transmissionMedium;
        }

        /// <summary>
        /// Persists only the vertical position; X and Width are always recomputed from the ports.
        /// </summary>
        private void OnConfirmPositionChangedExecute()
        {
            if (_transmissionMedium == null)
            {
                return;
            }

            var command = new NetworkingPositionChangedCommand();
            command.PositionTuples.Add(new NetworkingPositionChangedCommand.PositionTuple { NetworkComponent = _transmissionMedium, Y = Y });
            command.Execute(null);
        }

        /// <summary>
        /// Only cables can be edited; wireless and any other media keep the command disabled.
        /// </summary>
        private bool OnEditConnectionCommandCanExecute()
        {
            return _transmissionMedium is Cable;
        }

        /// <summary>
        /// Opens the cable chooser for this cable.
        /// </summary>
        private void OnEditConnectionCommandExecute()
        {
            ConfiguratorCore.RaiseOpenAdditionalInfoRequested(AdditionalInfoTypes.PhysicalInterfaceChooseMedium,
                new object[] { ConnectionConfigTypes.EditConnection, _transmissionMedium });
        }

        private void OnRemoveTransmissionMediumCommandExecute()
        {
            var command = new RemoveNetworkComponentsCommand();
            command.TransmissionMediums = new[] { _transmissionMedium };
            command.PlacementLocation = ConfiguratorCore.ConvertConfiguratorType();
            command.Execute(null);
        }

        public override void OnSelectedObjectsChanged(IEnumerable<object> selectedObjects)
        {
            // Selection is read from ConfiguratorCore.SelectedObjects: the view model is selected
            // when its medium is among the selected transmission media.
            IsSelected = ConfiguratorCore.SelectedObjects.OfType<ITransmissionMedium>().Contains(_transmissionMedium);
        }

        public override void Refresh()
        {
            RaisePropertyChanged(() => MediumName);
            RefreshNetworkingProperties();
        }

        public sealed override void RefreshNetworkingProperties()
        {
            if (_transmissionMedium == null)
            {
                return;
            }

            // Visibility is updated first because position and width are only recomputed for a
            // visible medium; a hidden one keeps its last layout.
            UpdateVisibility();
            if (Visibility)
            {
                // Position notifications are switched off while Y, X and Width are loaded from the
                // model and switched back on afterwards; a medium without a stored Y is drawn at
                // 20.
                NotifyPositionChanged = false;
                Y = _transmissionMedium.NetworkingPositionY ?? 20;
                CalculateXDimension();
                NotifyPositionChanged = true;
            }

            // Null-conditional because this also runs from the constructor before RegistCommands
            // and after UnregistCommands.
            ConfirmPositionChangedCommand?.RaiseCanExecuteChanged();
            RemoveTransmissionMediumCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Sealed, like the refresh, because the constructor calls it; Remove is enabled only while
        /// visible and Confirm only while a medium is held.
        /// </summary>
        public sealed override void RegistCommands()
        {
            ConfirmPositionChangedCommand = new DelegateCommand(OnConfirmPositionChangedExecute, () => _transmissionMedium != null);
            EditConnectionCommand = new DelayedDelegateCommand(OnEditConnectionCommandExecute, OnEditConnectionCommandCanExecute);
            RemoveTransmissionMediumCommand = new DelayedDelegateCommand(OnRemoveTransmissionMediumCommandExecute, () => Visibility);
        }

        public override void UnregistCommands()
        {
            ConfirmPositionChangedCommand = null;
            EditConnectionCommand = null;
            RemoveTransmissionMediumCommand = null;
        }

        private void UpdateVisibility()
        {
            // Returns early when unchanged, so PropertyChanged and the VisibilityChanged callback
            // fire only on a real change.
            if (Visibility == _transmissionMedium.NetworkingVisibility)
            {
                return;
            }

            Visibility = _transmissionMedium.NetworkingVisibility;
            // The layout helper is told only if a callback is registered and this view model's
            // notifications are on.
            if (ConfiguratorLayoutHelper.VisibilityChanged != null && NotifyVisibilityChanged)
            {
                ConfiguratorLayoutHelper.VisibilityChanged(_transmissionMedium);
            }
        }
    }
}
