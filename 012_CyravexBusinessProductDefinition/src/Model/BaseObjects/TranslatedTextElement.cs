using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Cyravex.Business.Model;
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Business.ProductDefinition.Model.Article;
using Cyravex.Collections.Specialized;
using Cyravex.FrameworkExtension.Graph;
using Cyravex.Graph;
using Cyravex.Units;

namespace Cyravex.Business.ProductDefinition.Model.BaseObjects
{	

	/// <summary>
	/// Text node holding one translation of a named text property for one language; the language
	/// defaults to English when a constructor leaves it unset.
	/// </summary>
	[Serializable]
	public class TranslatedTextElement : XNode, IBusinessObject
	{
	    private string _textProperty;
	    private string _textTargetType;
        private string _translation;
        private string _languageCode = Translations.LanguageCode.English;

	    public TranslatedTextElement()
		{
			// Type is set with notifications off, so no change event fires while the object is
			// still being built.
			this.InitializeType(GetType().Name);
		}


	    public struct TextTypes
	    {
	        public const string Program = "Program";
	        public const string Product = "Product";
	    }

        public struct Translations
        {
            public struct LanguageCode
            {
                public const string English = "en";
            }
        }

        /// <summary>
        /// The language stays at the English default and the target type stays null.
        /// </summary>
        public TranslatedTextElement(string textProperty, string translation)
		{
		    _textProperty = textProperty;
		    _translation = translation;

            this.InitializeType(GetType().Name);
		}

        public TranslatedTextElement(string textProperty, string translation, string languageCode, string textTargetType)
        {
            _textProperty = textProperty;
            _translation = translation;
            _languageCode = languageCode;
            _textTargetType = textTargetType;

            this.InitializeType(GetType().Name);
        }

        
	    public TranslatedTextElement(string typeName, bool initializeId)
		    : base(initializeId)
		{
			this.InitializeType(typeName);
		}

		protected TranslatedTextElement(
            string textProperty, string translation, 
            string typeName, bool initializeId)
			: base(initializeId)
		{
            _textProperty = textProperty;
            _translation = translation;
			this.InitializeType(typeName);
		}

		/// <summary>
		/// Rebuilds properties from the stream one entry at a time; Type is set from the runtime
		/// class, not read from the stream.
		/// </summary>
		protected TranslatedTextElement(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			//Type informations should not be deserialized.
			this.InitializeType(GetType().Name);

			SerializationInfoEnumerator data = info.GetEnumerator();
			while (data.MoveNext())
			{
				SerializationEntry entry = data.Current;
				// Properties and InternalEdges are skipped here, so they are never replayed
				// through SetProperty.
				if (entry.Name == "Properties" || entry.Name == "InternalEdges")
				{
					continue;
				}

				//Check, if the attribute PersistInFile is turned of in property declaration
				PropertyInfo pi = GetType().GetProperty(entry.Name);
				// Entries with no matching public property, or with no PersistentAttribute, are
				// still restored; only an explicit PersistInFile of false drops them.
				if (pi != null)
				{
					PersistentAttribute attribute = pi.GetCustomAttributes(typeof(PersistentAttribute), true).FirstOrDefault() as PersistentAttribute;

					if (attribute != null)
					{
						if (!attribute.PersistInFile)
						{
							continue;
						}
					}
				}

				// Null entries are skipped, so a property saved as null keeps the value the
				// constructor gave it.
				if (entry.Value != null)
				{
					this.SetProperty(entry.Name, entry.Value, true);
				}
			}
		}

        [PersistentAttribute]
        public string LanguageCode
        {
            get { return _languageCode; }
            set
            {
                // Unlike TextProperty and TextTargetType, changes to the language raise a change
                // notification with the old value.
                this.SetPropertyValue(() => this.LanguageCode, value, ref _languageCode);
            }
        }

        [PersistentAttribute]
        public string TextProperty
        {
            get { return _textProperty; }
            set { _textProperty = value; }
        }

        [PersistentAttribute]
        public string TextTargetType
        {
            get { return _textTargetType; }
            set { _textTargetType = value; }
        }

        [PersistentAttribute]
        public string Translation
        {
            get { return _translation; }
            set
            {
                // Notifies even when the new value equals the old one, because this
                // SetPropertyValue has no equality check.
                this.SetPropertyValue(() => this.Translation, value, ref _translation);
            }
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

			// Base data is written first, so the loop below can see those names and avoid writing
			// a key twice.
			base.GetObjectData(info, context);

			foreach (var item in this.GetProperties(true, BindingFlags.Instance | BindingFlags.Public))
			{
				bool skipItem = false;
				// Linear scan of all entries already written; AddValue throws on a duplicate name,
				// which this check prevents.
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
			this.Type = typeName;
			NotificationEnabled = true;
		}

        /// <summary>
        /// Stores the value, then raises the change with the old value, for every assignment.
        /// </summary>
        protected void SetPropertyValue<T>(System.Linq.Expressions.Expression<Func<T>> property, T newValue, ref T propertyReference)
        {
            T oldValue = propertyReference;
            propertyReference = newValue;

            this.NotifyPropertyChanged(property, oldValue);
        }

        #endregion

		public override object Clone()
		{
            // The copy is made by a serialization round trip; edges are then added to the copy,
            // since serialization does not carry them.
            IXNode newObject = BoCreationHelper.TryDeserializeWithReflection(this) as IXNode;
			newObject.AddEdge(this.Edges.ToArray());
			return newObject;
		}
	}
}
