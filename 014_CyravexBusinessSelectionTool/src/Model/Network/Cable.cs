/*
 * Models a cable as an article that serves as a transmission medium, with its length held in the
 * article's proposed order quantity. Two networking display values, a vertical position and a
 * visibility flag, live in private fields that GetObjectData writes out and the serialization
 * constructor reads back. Clone rebuilds the cable via the solution factory from its order number
 * and length, then copies the rest.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Windows;
using Cyravex.Graph;

namespace Cyravex.Business.SelectionTool.Model.Network
{
    [Serializable]
    public class Cable : Article, ITransmissionMedium
    {
        public Cable(string mlfb, int length) : base(mlfb)
        {
            Type = "Cable";
            // Length writes ProposedOrderQuantity, so a cable built with length 5 proposes
            // ordering 5 units.
            Length = length;
            NetworkingVisibility = true;
        }

        protected Cable(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Entries are scanned rather than fetched by name so that data lacking either key
            // still loads; a missing visibility then stays false, unlike the true a new cable gets
            // from its constructor.
            foreach (SerializationEntry entry in info)
            {
                if (entry.Name == "NetworkingPositionY")
                {
                    _networkingPositionY = (double?)info.GetValue("NetworkingPositionY", typeof(double?));
                }
                else if (entry.Name == "NetworkingVisibility")
                {
                    _networkingVisibility = info.GetBoolean("NetworkingVisibility");
                }
            }
        }

        #region Overrides of GraphElement

        public override object Clone()
        {
            Cable clone = SolutionFactory.CreateCable(Mlfb, Length);

            CopyPropertiesTo(clone);

            return clone;
        }

        #region Overrides of Article

        protected override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new System.ArgumentNullException("info");
            }
            base.GetObjectData(info, context);
            info.AddValue("NetworkingPositionY", _networkingPositionY);
            info.AddValue("NetworkingVisibility", _networkingVisibility);
        }

        #endregion

        #endregion

        public int Length
        {
            get
            {
                return ProposedOrderQuantity;
            }
            set
            {
                ProposedOrderQuantity = value;
            }
        }

        #region Implementation of ITransmissionMedium

        /// <summary>
        /// MediumName is another name for the article Name; setting either one changes both.
        /// </summary>
        public string MediumName
        {
            get { return Name; }
            set { Name = value; }
        }

        [Persistent]
        public double? NetworkingPositionY
        {
            get { return _networkingPositionY; }
            set
            {
                var oldValue = _networkingPositionY;
                _networkingPositionY = value;
                NotifyPropertyChanged(() => NetworkingPositionY, oldValue);
            }
        }

        [Persistent]
        public bool NetworkingVisibility
        {
            get { return _networkingVisibility; }
            set
            {
                var oldValue = _networkingVisibility;
                _networkingVisibility = value;
                NotifyPropertyChanged(() => NetworkingVisibility, oldValue);
            }
        }

        #endregion

        private double? _networkingPositionY;
        private bool _networkingVisibility;

        /// <summary>
        /// Hides the base Update and accepts only another Cable, throwing ArgumentException for
        /// anything else, including null, before delegating to the base.
        /// </summary>
        public new void Update(Object obj)
        {
            var toUpdate = obj as Cable;
            if (null == toUpdate)
            {
                throw new ArgumentException("obj is not of type Accessory"); 
            }

            base.Update(toUpdate);
        }
    }
}
