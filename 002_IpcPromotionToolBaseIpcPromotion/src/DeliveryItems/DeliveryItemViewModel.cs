/*
 * Holds the display and delivery state of one ipc device type: its group, subfamily, price group,
 * first graphic, new flag and product definition graph. The delivery flag starts as false. It is
 * then set either from the group's default or from change-set properties through
 * SetViewModelProperties. SetBusinessmodelProperties writes the flag back, through a
 * PropertiesChangedCommand or into the attached change-set properties, and announces this over the
 * messenger. Sorting and SubSorting come from the subfamily and the group, and the
 * local-production information is looked up through the service locator each time it is read.
 */
using System.Linq.Expressions;
using Business.ProductDefinition.Extension.Helper;
using Business.ProductDefinition.Extension.Structure;
using Cyravex.Base.Settings;
using Cyravex.Business.Messages;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Graphics;
using Cyravex.Business.ProductDefinition.Model.Prices;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism;
using IpcPromotionTool.Base.IpcPromotionTool.Commands;
using IpcPromotionTool.Base.IpcPromotionTool.GlobalSettings;
using IpcPromotionTool.Base.IpcPromotionTool.Settings;

namespace IpcPromotionTool.Base.IpcPromotionTool.DeliveryItems
{
    public class DeliveryItemViewModel : ViewModelBase
    {
        /// <summary>
        /// Used only to decide IsLocalProduction.
        /// </summary>
        private readonly IProductDefinitionGraph _structure;

        #region fields

        private bool _availableInRegionalVersion;
        private InputElementProperties _changeSetProperties;
        private bool _deviceTypeIsNew;
        private Graphic _graphic;
        private Group _group;
        private PriceGroup _priceGroup;
        private int _sorting;
        private int _subSorting;

        #endregion

        #region constructors

        /// <summary>
        /// group must not be null, because its sorting is read at once; subFamily may be null.
        /// </summary>
        public DeliveryItemViewModel(Group group, Group subFamily, PriceGroup priceGroup, Graphic graphic, bool deviceTypeIsNew, IProductDefinitionGraph structure)
        {
            _group = group;
            SubFamily = subFamily;
            _priceGroup = priceGroup;
            _graphic = graphic;
            _deviceTypeIsNew = deviceTypeIsNew;
            _structure = structure;

            // Writes the fields directly, so no change notification is raised during construction.
            SetParentProperties(group, subFamily);
        }

        #endregion

        #region properties

        public bool AvailableInRegionalVersion
        {
            get { return _availableInRegionalVersion; }
            // Raises PropertyChanged on every set, even when the value is unchanged.
            set
            {
                _availableInRegionalVersion = value;
                RaisePropertyChanged(() => AvailableInRegionalVersion);
            }
        }

        public InputElementProperties ChangeSetProperties
        {
            get { return _changeSetProperties; }
            private set
            {
                _changeSetProperties = value;
                RaisePropertyChanged(() => ChangeSetProperties);
            }
        }

        public string DeviceTypeId
        {
            // Reads Group.Id, so this throws after Dispose has cleared the group.
            get { return Group.Id; }
        }

        public bool DeviceTypeIsNew
        {
            get { return _deviceTypeIsNew; }
            set
            {
                _deviceTypeIsNew = value;
                RaisePropertyChanged(() => DeviceTypeIsNew);
            }
        }

        public Graphic Graphic
        {
            get { return _graphic; }
            set
            {
                _graphic = value;
                RaisePropertyChanged(() => Graphic);
            }
        }

        public Group Group
        {
            get { return _group; }
            set
            {
                _group = value;
                RaisePropertyChanged(() => Group);
            }
        }

        /// <summary>
        /// Set by the helper after construction; it raises no change notification.
        /// </summary>
        public string IpcBaseMlfb { get; set; }

        /// <summary>
        ///     true, if the current Ipc is available in regional manufacturing and sales centers
        /// </summary>
        public bool IsLocalProduction
        {
            // Evaluated on each read, so the assembly center is looked up again every time.
            get { return AssemblyCenterHelper.IsLocalProductionIpc(GetAssemblyCenter(), _structure); }
        }

        /// <summary>
        ///     contains the tool tip information if the current Ipc is available in regional manufacturing
        ///     and sales centers
        /// </summary>
        public string LocalProductionToolTip
        {
            // Null when no assembly center is found.
            get { return GetAssemblyCenter()?.Note; }
        }

        public PriceGroup PriceGroup
        {
            get { return _priceGroup; }
            set
            {
                _priceGroup = value;
                RaisePropertyChanged(() => PriceGroup);
            }
        }

        public int Sorting
        {
            get { return _sorting; }
            set
            {
                // An equal value is ignored, so no notification fires.
                if (value == _sorting) return;

                _sorting = value;
                RaisePropertyChanged(() => Sorting);
            }
        }

        /// <summary>
        /// Fixed once the constructor has run.
        /// </summary>
        public Group SubFamily { get; private set; }

        public int SubSorting
        {
            get { return _subSorting; }
            set
            {
                if (value == _subSorting) return;

                _subSorting = value;
                RaisePropertyChanged(() => SubSorting);
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// After the base cleanup, drops the references to the change-set properties, graphic and
        /// group.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            _changeSetProperties = null;
            _graphic = null;
            _group = null;
        }

        /// <summary>
        ///     gets the assembly center of the current regional version itself if not overruled by a changeset
        /// </summary>
        /// <returns></returns>
        private static AssemblyCenter GetAssemblyCenter()
        {
            var changeSetGraph = ServiceLocator.Current.GetInstance<IChangeSetGraph>();
            var appSettings = ServiceLocator.Current.GetInstance<IAppSettings>();

            if (!appSettings.IsHeadquaterVersion)
                ////first get the assembly center of the regional version
                return GlobaleSettingsService.GetAssemblyCenter();

            //second get the overruled assembly center if a changeset exists
            return AssemblyCenterHelper.GetAssemblyCenter(changeSetGraph);
        }

        /// <summary>
        ///     removes all unwanted <see cref="InputElementProperties" /> instance from the current viewmodel
        /// </summary>
        /// <param name="messenger"></param>
        public void RemoveInputElementProperties(IMessenger messenger)
        {
            // Without attached properties nothing is cleared and no message is published.
            if (null == ChangeSetProperties)
                return;

            ChangeSetProperties = null;

            //sends a message which indicates the removal of the deliveryItemViewmodel
            messenger.Publish(new IdentifiableRemovedMessage(this, Group));
        }

        /// <summary>
        /// Without attached change-set properties, executes a PropertiesChangedCommand for this
        /// type's id with the key Delivery; otherwise sets the value on the attached properties. A
        /// created message is published in both cases.
        /// </summary>
        public void SetBusinessmodelProperties(IMessenger messenger)
        {
            if (null == ChangeSetProperties)
            {
                new PropertiesChangedCommand
                {
                    BusinessObjectName = DeviceTypeId,
                    PropertyKey = "Delivery",
                    PropertyValue = AvailableInRegionalVersion
                }.Execute(null);
            }
            else
            {
                ChangeSetProperties.SetProperty("Delivery", AvailableInRegionalVersion, true);
            }

            messenger.Publish(new IdentifiableCreatedMessage(this, Group));
        }

        private void SetParentProperties(Group group, Group subFamilyGroup)
        {
            // Example: subfamily sorting 3 and group sorting 7 give Sorting 3 and SubSorting 7;
            // without a subfamily Sorting is 0.
            _sorting = null != subFamilyGroup ? subFamilyGroup.Sorting : 0;
            _subSorting = group.Sorting;
        }

        /// <summary>
        ///     sets the viewmodel properties with given values of <see cref="InputElementProperties" />
        /// </summary>
        /// <param name="properties"></param>
        public void SetViewModelProperties(InputElementProperties properties)
        {
            if (null == properties)
                return;

            // The properties are kept even when Delivery is missing or cannot be parsed; the flag
            // then keeps its current value.
            ChangeSetProperties = properties;

            //set the different viewmodel properties
            bool availableInRegionalVersion;
            // The value is parsed from its text, so a boxed true (which reads "True") or the
            // string "false" both work, while a missing value leaves AvailableInRegionalVersion
            // unchanged.
            var property = properties.GetProperty("Delivery");
            if (bool.TryParse(property != null ? property.ToString() : null, out availableInRegionalVersion))
                AvailableInRegionalVersion = availableInRegionalVersion;
        }

        #endregion
    }
}
