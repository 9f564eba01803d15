using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.FrameworkExtension;
using Cyravex.FrameworkExtension.Graph;

namespace Cyravex.Business.ProductDefinition.Model.Associations
{
	
    /// <summary>
    /// Edge between two nodes that also records the product level it was defined in.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("Type={Type}, Source(Id={Source.Id}, Name={Source.Name}, Type={Source.Type}), Target(Id={Target.Id}, Name={Target.Name}, Type={Target.Type})")]
	public class IdentifiableAssociation : XEdge
	{
        private ProductLevels _definedIn;

        public IdentifiableAssociation()
		{
			InitializeType(GetType().Name);
		}

		public IdentifiableAssociation(string typeName, bool initializeId)
			: base(initializeId)
		{
			InitializeType(typeName);
		}

		protected IdentifiableAssociation(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			//Type informations should not be deserialized.
			InitializeType(GetType().Name);

			// Same restore rules as the text element, except InternalEdges entries are not skipped
			// here.
			SerializationInfoEnumerator data = info.GetEnumerator();
			while (data.MoveNext())
			{
				SerializationEntry entry = data.Current;

				if (entry.Name == "Properties")
				{
					continue;
				}

				//Check, if the attribute PersistInFile is turned of in property declaration
				PropertyInfo pi = GetType().GetProperty(entry.Name);
				if (pi != null)
				{
					PersistentAttribute attribute = pi.GetCustomAttributes(typeof(PersistentAttribute), true).FirstOrDefault() as PersistentAttribute;

					if (attribute != null && !attribute.PersistInFile)
					{
						continue;
					}
				}

				if (entry.Value != null)
				{
					SetProperty(entry.Name, entry.Value, true);
				}
			}
		}

		[PersistentAttribute]
		public ProductLevels DefinedIn
		{
            get { return _definedIn; }
			set
			{
				// With notifications off, as during type setup, the field is written directly and
				// no change event is raised.
				if (NotificationEnabled)
				{
					this.SetPropertyValue(() => this.DefinedIn, value, ref _definedIn);
				}
				else
				{
					_definedIn = value;
				}
			}
		}

		/// <summary>
		/// Default Clone Method, does work for the majority of Framework classes.
		/// </summary>
		/// <returns>Clone of the this object.</returns>
		public override object Clone()
		{
			// Copy is made by a serialization round trip; no edges are copied.
			return BoCreationHelper.TryDeserializeWithReflection(this);
		}

        #region [Serialization]

        /// <summary>
        /// Overridden GetObjectData, needed for serialization
        /// </summary>
        /// <param name="info">The System.Runtime.Serialization.SerializationInfo that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The System.Runtime.Serialization.StreamingContext that contains contextual information about the source or destination.</param>
		protected override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			base.GetObjectData(info, context);

			foreach (var item in GetProperties(true, BindingFlags.Instance | BindingFlags.Public))
			{
				bool skipItem = false;
				SerializationInfoEnumerator data = info.GetEnumerator();
				while (data.MoveNext())
				{
					if (data.Current.Name == item.Key)
					{
						skipItem = true;
						break;
					}
				}

				if (skipItem)
				{
					continue;
				}
				info.AddValue(item.Key, item.Value);
			}
		}

		#endregion

		#region Helper

		/// <summary>
		/// Sets the type.
		/// </summary>
		/// <param name="typeName">The name of the class, e.g. "Article".</param>
		private void InitializeType(string typeName)
		{
			NotificationEnabled = false;
			// The type name is interned, so all associations of one type share one string
			// instance.
			Type = typeName.InternOrNull();
			NotificationEnabled = true;
		}

        protected void SetPropertyValue<T>(System.Linq.Expressions.Expression<Func<T>> property, T newValue, ref T propertyReference)
        {
            // Equal non-null values return without notifying; assigning null always notifies, even
            // when the field is already null.
            if (newValue != null && newValue.Equals(propertyReference))
                return;

            T oldValue = propertyReference;
            propertyReference = newValue;

            this.NotifyPropertyChanged(property, oldValue);
        }
        #endregion
    }
}
