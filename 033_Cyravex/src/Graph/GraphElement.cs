/*
 * Implements a graph element that combines reflected properties (Id, Name, Type and any other
 * public property marked Persistent) with a dynamic key/value Properties collection inherited from
 * the base container. GetProperty, SetProperty and RemoveProperty send a name to the reflected
 * property when one exists and otherwise to the dynamic collection. GetProperties yields both
 * groups, reflected ones first. Clone and CreateInstance rebuild an element by matching those
 * properties against constructor parameter names, then copying every property across. Initialize
 * runs in the two public constructors and limits dynamic values to scalar types, while
 * NotificationEnabled turns change events on or off for both groups.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;
using Cyravex.Collections.Generic;
using Cyravex.Collections.Specialized;
using Cyravex.ComponentModel;
using Cyravex.Reflection;

namespace Cyravex.Graph
{
	// ==================================================================================================
	[Serializable]
	[DebuggerDisplay("Type={Type}, Id={Id}, Name={Name}")]
	public class GraphElement : IdentifiableKeyValueContainer<string, string, object>, IGraphElement
	{
		#region Fields
		// --------------------------------------------------------------------------------------------
    public struct PropertyNames
    {
      /// <summary>
      /// Name and Type are the names of reflected properties below, so passing them to GetProperty
      /// or SetProperty reaches those properties rather than the dynamic Properties collection.
      /// </summary>
      public const string Name = "Name";
      public const string Type = "Type";
      public const string Note = "Note";
    }

    string _id;
    /// <summary>
    /// Starts enabled, so the setters raise change events until NotificationEnabled is set to
    /// false.
    /// </summary>
    bool _notificationEnabled = true;
    string _name;
    string _type;
		#endregion // Fields



    #region Constructors
    // --------------------------------------------------------------------------------------------
    public GraphElement()
			: base(new KeyGenerator(), new StringToObjectConverter())
    {
			// Attaches the preview guards that reject non-scalar dynamic values; without this call
			// any object could be stored in Properties.
			Initialize();
		}

    // --------------------------------------------------------------------------------------------
    public GraphElement(bool initializeId)
      : base(new KeyGenerator(), new StringToObjectConverter(), initializeId)
    {
      // Uses the same guards as the parameterless constructor; initializeId is only passed on to
      // the base container.
      Initialize();
    }

    // --------------------------------------------------------------------------------------------
    protected GraphElement(SerializationInfo info, StreamingContext context)
			: base(info, context)
    {
			if (info == null) throw new ArgumentNullException("info");
			// These values are assigned through the property setters, so with notifications
			// enabled each restored value raises a change event carrying the previous value.
			Id = info.GetString("Id");
			Name = info.GetString("Name");
			Type = info.GetString("Type");
    }
    #endregion	// Constructors



    #region Methods
    // ----------------------------------------------------------------------------------
    public virtual void CopyPropertiesTo(IGraphElement graphElement)
    {
      if (graphElement == null) throw new ArgumentNullException("graphElement");
      // Only persistent reflected properties and dynamic entries are copied, because GetProperties
      // runs with its defaults; each value goes through the target's SetProperty and its
      // conversions.
      foreach (var property in GetProperties())
      {
        graphElement.SetProperty(property.Key, property.Value);
      }
    }

		// ----------------------------------------------------------------------------------
		/// <summary>
		/// Creates a new instance using one of its valid creation constructors. This is 
		/// intended to be Used with a is Factory or when a is instatiated without a Factory
		/// i.e by a deserializer.
		/// </summary>
		// ----------------------------------------------------------------------------------
		public object CreateInstance()
		{
			IEnumerable<object> parameterValues;

			// 1. get the first constructor using creation constructor properties
			// 2. get the constructor parameter values from graph element properties
			// 3. apply parameter values to the constructor
			// --------------------------------------------------------------------------
			ConstructorInfo creationConstructor = GetFirstCreationConstructor(out parameterValues);

			// Reached when the type has no public parameterless constructor and no public
			// constructor whose every parameter name matches a property key.
			if (null == creationConstructor)
			{
        throw new GraphElementException("no valid creation constructor");
			}

			// An empty value list means a parameterless constructor was chosen.
			var paraValues = parameterValues.ToList();
			if (!paraValues.Any())
			{
				return Activator.CreateInstance(GetType());
			}

			// Activator resolves the constructor again from the runtime types of the values, which
			// are passed in the order of the chosen constructor's parameters.
			return Activator.CreateInstance(GetType(), paraValues.ToArray());
		}

		// ----------------------------------------------------------------------------------
		/// <summary>
		/// Gets all constructors of the derived type and compares their parameters to the 
		/// graph element's properties. If all constructor parameters are found within the 
		/// graph element's properties then the first constructor found is returned with a
		/// list the parameter's values.
		/// </summary>
		// ----------------------------------------------------------------------------------
		ConstructorInfo GetFirstCreationConstructor(out IEnumerable<object> parameterValues)
		{
			// Constructors are tried in the order reflection returns them, and the first one that
			// is parameterless or fully matched wins, even if a later constructor could use more
			// of the properties.
			ConstructorInfo[] constructors = GetType().GetConstructors();
			// ToDictionary throws if the same key appears twice, for example a dynamic entry
			// stored under the exact name of a persistent property such as Id.
			Dictionary<string, object> properties = GetProperties().ToDictionary(p => p.Key, p => p.Value);
			var paramValuesList = new List<object>();
			// The out parameter refers to the list that is filled below, so the caller sees the
			// values collected for the constructor that was returned.
			parameterValues = paramValuesList;

			foreach (var constructor in constructors)
			{
				List<ParameterInfo> parameters = constructor.GetParameters().ToList();
				paramValuesList.Clear();

				if (!parameters.Any())
				{
					return constructor;
				}

				foreach (var parameter in parameters)
				{
					// Property keys are compared with the parameter name ignoring case,
					// so a parameter such as "nodeName" matches a key "NodeName".
					var property = properties.FirstOrDefault(p => string.Equals(p.Key, parameter.Name, StringComparison.OrdinalIgnoreCase));

					// A default KeyValuePair has a null Key, which is how a missing match shows.
					if (property.Key == null)
					{
            // A missing parameter ends this constructor so the next one is tried.
            break;
          }
					// Values are collected per constructor; the list is cleared before each one.
					paramValuesList.Add(property.Value);
				}

				// Equal counts mean no parameter hit the break; for a constructor (string name,
				// string type) and keys Name and Type, both values are collected and this
				// constructor is returned.
				if (parameters.Count == paramValuesList.Count)
				{
					return constructor;
				}
			}

			return null;
    }

    #region Serialization
    // --------------------------------------------------------------------------------------
    protected override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      // The base state is written first, then Id, Name and Type.
      if (info == null) throw new ArgumentNullException("info");
      base.GetObjectData(info, context);
      info.AddValue("Id", Id);
      info.AddValue("Name", Name);
      info.AddValue("Type", Type);
    }

    // --------------------------------------------------------------------------------------
    void Initialize()
    {
      // Returning true lets the add go ahead, while a value that is neither null nor scalar throws
      // instead.
      Properties.PreviewAdd += pair =>
      {
				if(pair.Value != null && !IsScalarType(pair.Value))
        {
          throw new ArgumentOutOfRangeException("pair");
        }
        return true;
      };

			// The indexer path is guarded the same way, so replacing the value of an existing key
			// cannot bring in a non-scalar value either.
			Properties.PreviewIndexerSetter += (key, oldValue, newValue) =>
			{
				if (newValue != null && !IsScalarType(newValue))
				{
					throw new ArgumentOutOfRangeException("newValue");
				}
				return true;
			};

	  }
    #endregion  // Serialization



    #region IGraphElement members
    // --------------------------------------------------------------------------------------
    public static bool IsScalarType(object value)
    {
      // A null value throws here, which is why the preview handlers test for null before calling.
      var valueType = value.GetType();
  
      // IScalarType Extension Methods....
      if (valueType.IsScalarType())
        return true;
      // Collections that implement the generic IScalarTypeCollection<> interface count as scalar
      // too.
      if(valueType.ImplementsGenericInterface(typeof(IScalarTypeCollection<>)))
        return true;
      return false;
    }
    #endregion  // IGraphElement members



    #region Notification
    // --------------------------------------------------------------------------------------
    protected void NotifyPropertyChanged<T>(Expression<Func<T>> propertyExpression, object oldValue)
    {
      // When notifications are disabled no event is raised at all; the Name setter relies on this
      // because it does not test the flag itself.
      if (!NotificationEnabled)
      {
        return;
      }
			var propertyName = ReflectionHelper.GetPropertyName(propertyExpression);
			OnObjectChanged(this, new ObjectChangedEventArgs(this, new PropertyChangedEventArgs(propertyName), oldValue));
    }
    #endregion  //  Notification
		#endregion // Methods



    #region Properties
    // ----------------------------------------------------------------------------------
    [Persistent]
    public override string Id
    {
      get { return _id; }
      set
      {
        // The old value is kept so the change event can report both the old and the new value.
        var oldValue = _id;
        _id = value;
        if (NotificationEnabled)
        {
          NotifyPropertyChanged(() => Id, oldValue);
        }
      }
    }

		// ----------------------------------------------------------------------------------
		public override object Clone()
		{
			// Id, Name, Type and the dynamic entries are copied onto the new instance afterwards,
			// so the clone keeps the same Id as this element.
			var clone = (IGraphElement)CreateInstance();
			CopyPropertiesTo(clone);
			return clone;
    }

    // ----------------------------------------------------------------------------------
		public object GetProperty(string propertyName)
		{
			// An empty name also throws ArgumentNullException.
			if (string.IsNullOrEmpty(propertyName)) throw new ArgumentNullException("propertyName");

			// GetType().GetProperty matches the name case-sensitively and does not require
			// Persistent, so any public property, such as NotificationEnabled, is read before the
			// dynamic collection is checked.
			PropertyInfo pi = GetType().GetProperty(propertyName);

			if (null != pi)
			{
				return pi.GetValue(this, null);
			}

			return Properties.GetKeyValue(propertyName);
    }

    // ----------------------------------------------------------------------------------
		public bool RemoveProperty(string propertyName)
    {
			if(string.IsNullOrEmpty(propertyName)) throw new ArgumentNullException("propertyName");

			PropertyInfo pi = GetType().GetProperty(propertyName);

			if (null != pi)
			{
				// A reflected property cannot be removed, so it is set to null and SetProperty's
				// result is returned; for a property without Persistent, that null is stored under
				// the name in the dynamic collection.
				return SetProperty(propertyName, null);
			}

			return Properties.TryRemove(propertyName);
		}

    // ----------------------------------------------------------------------------------
    [Persistent]
    public string Name
    {
      get { return _name; }
      set
      {
        var oldValue = _name;
				// The value passes through InternOrNull before it is stored.
				_name = value.InternOrNull();
        NotifyPropertyChanged(() => Name, oldValue);
      }
    }

    // ----------------------------------------------------------------------------------
    [Persistent]
    public string Type
    {
      get { return _type; }
      set
      {
        var oldValue = _type;
				_type = value.InternOrNull();
        if(NotificationEnabled)
        {
          NotifyPropertyChanged(() => Type, oldValue);
        }
      }
    }

    // ----------------------------------------------------------------------------------
		public IEnumerable<KeyValuePair<string, object>> GetProperties(bool persistablesOnly = true
			, BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Public)
		{
			// Get all of the property infos that are marked with the Persistent attribute.
			// --------------------------------------------------------------------------
			PropertyInfo[] properties = GetType().GetProperties(bindingFlags);
			// The method is an iterator, so reflection and property reads happen only while the
			// caller enumerates, and the values are those current at that moment.
			foreach (PropertyInfo propertyInfo in properties)
			{
				// The Properties collection itself is skipped so it never appears as one of its
				// own entries.
				if (propertyInfo.Name == "Properties") continue; // not permited as property.

				// -------------------------------------------------------------------
				if (persistablesOnly)
				{
					// With persistablesOnly set to false, every public instance property except
					// Properties and indexers is yielded.
					var persistentAttribute = propertyInfo.GetCustomAttributes(true)
																								.OfType<PersistentAttribute>()
																								.FirstOrDefault();
					// -------------------------
					if(null == persistentAttribute) continue;
				}

				// -------------------------------------------------------------------
				var indexParams = propertyInfo.GetIndexParameters();
				if (indexParams.Any()) continue; // Do not serialize indexed properties.

        // -------------------------------------------------------------------
				yield return new KeyValuePair<string, object>(propertyInfo.Name.InternOrNull()
					, propertyInfo.GetValue(this, null));
			}

			// Dynamic entries follow the reflected ones in the same sequence.
			foreach (var pair in Properties)
			{
				yield return new KeyValuePair<string, object>(pair.Key.InternOrNull(), pair.Value);
			}
			yield break;
    }

    public bool NotificationEnabled
    {
      get { return _notificationEnabled; }
      set
      {
        _notificationEnabled = value;
        // Toggling the flag also switches the dynamic collection's change events, so both kinds of
        // property stay silent or notify together.
        Properties.CollectionChangedEventEnabled = value;
      }
    }


    // ----------------------------------------------------------------------------------
    public bool SetProperty(string propertyName, object value, bool setComplexType = true)
    {
      if(string.IsNullOrEmpty(propertyName)) throw new ArgumentNullException("propertyName");

      PropertyInfo pi = GetType().GetProperty(propertyName);

      if(null != pi)
      {
        // A public property without Persistent is not assigned; the code falls through and stores
        // the value in the dynamic collection under the same name.
        var isPersistable = pi.GetCustomAttributes(true).FirstOrDefault(a => a is PersistentAttribute);

        if (null != isPersistable)
        {
					PersistentAttribute persistentAttribute = (PersistentAttribute)isPersistable;
	  
					if(!setComplexType)
					{
						// With setComplexType set to false, complex persistent properties are
						// skipped and false is returned; every other path returns true.
						if(persistentAttribute.IsComplexType) return false;
					}

          // A value of exactly the property's type is assigned as is; the branches below convert
          // the rest.
          if((null != value) && (pi.PropertyType == value.GetType()))
          {
            pi.SetValue(this, value, null);
          }
          else
          // ------------------
          {
            DateTime dateTime;
            double dbl;
            if (pi.PropertyType == typeof(DateTime))
            {
              if (!(value is DateTime))
              {
                // A non-DateTime value is read as a tick count, so 0 or null gives
                // DateTime.MinValue, while a string that is not a whole number makes Convert
                // throw.
                dateTime = new DateTime(Convert.ToInt64(value));
                pi.SetValue(this, dateTime, null);
              }
              else
              {
                pi.SetValue(this, value, null);
              }
             
            }
            else if(pi.PropertyType == typeof(double?))
            {
              if (!(value is double?))
              {
                // The invariant culture is used, so the string "1.5" becomes 1.5 whatever the
                // current culture; null becomes 0 rather than a null double?.
                dbl = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                pi.SetValue(this, dbl, null);
              }
              else
              {
                pi.SetValue(this, value, null);
              }
            }
            else if (persistentAttribute.IsComplexType)
            {
              // Complex types are assigned without any conversion.
              pi.SetValue(this, value, null);
            }
            else if (null == value && typeof(string) == pi.PropertyType)
            {
              // Null clears a string property directly instead of going through a converter.
              pi.SetValue(this, null, null);
            }
            else
            // and not a DateTime and not a double?
            {
              // Other types use the TypeDescriptor converter, so the string "42" for an int
              // property becomes 42; a value the converter cannot handle throws.
              object o = TypeDescriptor.GetConverter(pi.PropertyType).ConvertFrom(value);
              pi.SetValue(this, o, null);
            }
          }
          return true;
        }
      }
      // Names without a reflected property, or whose property lacks Persistent, end here, and the
      // preview guards then reject non-scalar values.
      Properties.SetKeyValue(propertyName, value);
      return true;
    }

    // ----------------------------------------------------------------------------------
    public override void Update(object obj)
    {
      // Any IGraphElement is accepted; other objects throw ArgumentOutOfRangeException.
      IGraphElement graphElement = obj as IGraphElement;
      if (null == graphElement)
        throw new ArgumentOutOfRangeException("obj");
      // Id, Name and Type go through their setters, so each one can raise a change event before
      // the dynamic entries are copied.
      Id = graphElement.Id;
      Name = graphElement.Name;
      Type = graphElement.Type;
      graphElement.Properties.CopyTo(Properties);
    }
    #endregion  // Properties
	}
}
