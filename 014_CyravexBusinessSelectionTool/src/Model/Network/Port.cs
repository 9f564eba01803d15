/*
 * Models a port as an association whose Source is the owning network interface and whose Target is
 * either an attached connector or, when none is given, that same interface. Its plug type group
 * and sort order live in fields that raise change notifications, are written by GetObjectData and
 * restored by the serialization constructor. Clone rebuilds the port through the solution factory
 * from these values before copying the remaining properties.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Diagnostics;

namespace Cyravex.Business.SelectionTool.Model.Network
{
    [Serializable]
    [DebuggerDisplay("Type={Type}, PortId={Id}, Name={Name}, Source=(Type={Source}, Id={Source.Id}), Target=(Type={Target}, Id={Target.Id})}")]
    public class Port : IdentifiableAssociation
    {
        private const string PlugTypeGroupConst = "PlugTypeGroup";
        private const string SortConst = "Sort";

        private string _plugTypeGroup;
        private int? _sort;

        public Port(string name, NetworkInterface networkInterface, 
            string plugTypeGroup, int? sort, IConnector connector = null) : this()
        {
            Name = name;
            Source = networkInterface;
            PlugTypeGroup = plugTypeGroup;
            Sort = sort;
            // With no connector the port points back at its interface; new Port("P1", nif, group,
            // 1) ends with Source and Target both equal to nif.
            Target = connector != null ? connector as Graph.INode : networkInterface as Graph.INode;
        }

        public Port()
        {
            Type = nameof(Port);
        }

        protected Port(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // GetString requires the entry to exist, so data without a plug type group fails to
            // load, whereas Sort below is found by scanning and may be absent, leaving it null.
            PlugTypeGroup = info.GetString(PlugTypeGroupConst);

            var se = info.GetEnumerator();
            while (se.MoveNext())
            {
                if (se.Current.Name == SortConst)
                {
                    Sort = (int?) se.Current.Value;
                }
            }
        }

        /// <summary>
        /// Yields null unless Target implements IConnector.
        /// </summary>
        public IConnector Connector => Target as IConnector;

        public NetworkInterface NetworkInterface => Source as NetworkInterface;

        #region PlugTypeGroup

        [Persistent]
        public string PlugTypeGroup
        {
            get { return _plugTypeGroup; }
            set
            {
                var oldValue = _plugTypeGroup;
                _plugTypeGroup = value;
                NotifyPropertyChanged(() => PlugTypeGroup, oldValue);
            }
        }

        #endregion

        #region Sort

        [Persistent]
        public int? Sort
        {
            get
            {
                return _sort;
            }
            set
            {
                var oldValue = _sort;
                _sort = value;
                NotifyPropertyChanged(() => Sort, oldValue);
            }
        }

        #endregion

        #region Overrides of GraphElement

        public override object Clone()
        {
            // When Connector is null the constructor falls back to NetworkInterface as Target, so
            // the clone keeps the same shape as the original.
            Port clone = SolutionFactory.CreatePort(Name, NetworkInterface, 
                PlugTypeGroup, Sort, Connector);
            
            CopyPropertiesTo(clone);
            
            return clone;
        }

        protected override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new System.ArgumentNullException("info");
            }
            base.GetObjectData(info, context); 
            info.AddValue(PlugTypeGroupConst, PlugTypeGroup);
            info.AddValue(SortConst, Sort);
        }
        #endregion

        public override string ToString()
        {
            // Reads NetworkInterface.Name and NetworkType, so the port needs a Source that is a
            // NetworkInterface before this is called.
            return "Id=" + Id + ";Name=" + Name + ";PlugTypeGroup=" + PlugTypeGroup +
                   ";NetworkInterfaceName=" + NetworkInterface.Name + ";NetworkTyp=" + NetworkInterface.NetworkType;
        }

        /// <summary>
        /// Hides the base Update and accepts only another Port, throwing ArgumentException
        /// otherwise, including for null.
        /// </summary>
        public new void Update(Object obj)
        {
            var toUpdate = obj as Port;
            if (null == toUpdate)
            {
                throw new ArgumentException("obj is not of type Port"); 
            }

            base.Update(toUpdate);
        }
    }
}
