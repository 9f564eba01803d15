/*
 * Serves as the abstract base for graph-node business objects, and every constructor fixes the
 * node's Type string with change notifications muted. Persisted properties are written through
 * SetPropertyValue, which raises NotifyPropertyChanged with the old value only when the value
 * really changes. Serialization writes the base data and then every public property not yet
 * present in the info. The deserialization constructor replays the stored entries through
 * SetProperty. Clone builds a copy through BoCreationHelper and then adds this node's edges to it.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;
using Cyravex.Business.Model;
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.FrameworkExtension.Graph;
using Cyravex.Graph;

namespace Cyravex.Business.ProductDefinition.Model.BaseObjects
{
    /// <summary>
    /// Defines the base class of the entity domain model. Mainly contains the
    /// base implementation of the INotifyObjectChanged interface which all other
    /// entity item must inherit from.
    /// </summary>
    [Serializable]
    public abstract class InputElement : XNode, IBusinessObject
    {
        /// <summary>
        /// Backing fields for the persisted properties; their setters write them only through
        /// SetPropertyValue, so each real change raises a notification.
        /// </summary>
        private ProductLevels _definedIn;
        private string _description;
        private MappingMode _mappingMode;
        private string _textId;

        protected InputElement()
        {
            InitializeType(GetType().Name);
        }

        /// <summary>
        /// Lets a subclass store a type name other than its class name, and passes initializeId on
        /// to XNode.
        /// </summary>
        protected InputElement(string typeName, bool initializeId) : base(initializeId)
        {
            InitializeType(typeName);
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the type name is already set from the
        /// runtime class before Name is assigned.
        /// </summary>
        protected InputElement(string name) : this()
        {
            Name = name;
            InitializeType(GetType().Name);
        }

        protected InputElement(string name, string typeName, bool initializeId) : base(initializeId)
        {
            Name = name;
            InitializeType(typeName);
        }

        /// <summary>
        /// Restores a node from serialized data: the type is set from the runtime class, then each
        /// stored entry is applied by name through SetProperty.
        /// </summary>
        protected InputElement(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            InitializeType(GetType().Name);

            var infoEnumerator = info.GetEnumerator();

            while (infoEnumerator.MoveNext())
            {
                var serializationEntry = infoEnumerator.Current;

                // Entries with these two names are not applied as properties here; only the base
                // constructor receives them.
                if (serializationEntry.Name == "Properties" ||
                    serializationEntry.Name == "InternalEdges")
                {
                    continue;
                }

                // GetProperty yields null when no public property has this name, and such an entry
                // still reaches SetProperty below.
                var property = GetType().GetProperty(serializationEntry.Name);

                if (property != null)
                {
                    var persistentAttribute = property.GetCustomAttributes(typeof (PersistentAttribute), true).FirstOrDefault() as PersistentAttribute;

                    // A property whose Persistent attribute has PersistInFile false keeps its
                    // constructed value, even when the data contains an entry for it.
                    if (persistentAttribute != null && persistentAttribute.PersistInFile == false)
                    {
                        continue;
                    }
                }

                // Null entries are skipped, so the matching property keeps its default.
                if (serializationEntry.Value != null)
                {
                    SetProperty(serializationEntry.Name, serializationEntry.Value, true);
                }
            }
        }

        [Persistent]
        public ProductLevels DefinedIn
        {
            get { return _definedIn; }
            set { SetPropertyValue(() => DefinedIn, value, ref _definedIn); }
        }

        [Persistent]
        public string Description
        {
            get { return _description; }
            set { SetPropertyValue(() => Description, value, ref _description); }
        }

        [Persistent(false)]
        public virtual MappingMode MappingMode
        {
            get { return _mappingMode; }
            set { SetPropertyValue(() => MappingMode, value, ref _mappingMode); }
        }

        [Persistent]
        public string TextId
        {
            get { return _textId; }
            set { SetPropertyValue(() => TextId, value, ref _textId); }
        }

        public override object Clone()
        {
            // The copy comes from BoCreationHelper, and then the current edges of this node are
            // added to it.
            var cloned = BoCreationHelper.TryDeserializeWithReflection(this) as IXNode;
            cloned.AddEdge(Edges.ToArray());
            return cloned;
        }

        protected override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // add persistent information of XNode and GraphElement
            base.GetObjectData(info, context);

            // ... and add information which is a property but not set via the constructor
            foreach (var prop in GetProperties(true, BindingFlags.Instance | BindingFlags.Public))
            {
                // For each public instance property, the entries already written are scanned, and
                // a key that the base data wrote is kept as it is. This check is needed because
                // SerializationInfo.AddValue throws on a duplicate name.
                var propertyAlreadyExists = false;

                var infoEnumerator = info.GetEnumerator();

                while (infoEnumerator.MoveNext())
                {
                    if (infoEnumerator.Current.Name == prop.Key)
                    {
                        propertyAlreadyExists = true;
                        break;
                    }
                }

                if (propertyAlreadyExists == false)
                {
                    info.AddValue(prop.Key, prop.Value);
                }
            }
        }

        private void InitializeType(string typeName)
        {
            // Notifications are switched off while the type is set, so that no
            // change notification is raised before the type is initialized.
            NotificationEnabled = false;
            Type = typeName;
            NotificationEnabled = true;
        }

        protected void SetPropertyValue<T>(Expression<Func<T>> property, T newValue, ref T propertyReference)
        {
            // Assigns and notifies when the new value is null or differs from the stored one. For
            // example, stored "a" and new "a" take the else branch with no event. Stored "a" and
            // new null assign and notify with old value "a". Stored null and new null assign but
            // raise nothing.
            if (newValue == null || newValue.Equals(propertyReference) == false)
            {
                var oldValue = propertyReference;
                propertyReference = newValue;

                if ((newValue != null || oldValue != null))
                {
                    NotifyPropertyChanged(property, oldValue);
                }
            }
            else
            {
                // An equal value is still written back, so a different but equal instance replaces
                // the stored one without a notification.
                propertyReference = newValue;
            }
        }
    }
}
