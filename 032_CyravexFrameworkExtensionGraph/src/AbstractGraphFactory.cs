/*
 * Builds graph elements from name/value dictionaries, such as values read from XML, and caches one
 * factory per element type name. GraphElementFactoryCache finds the concrete IGraphElement type by
 * its short name and collects its properties marked with PersistentAttribute. It hands both to a
 * caller-supplied creator that returns a GraphElementFactoryBase subclass. That factory compiles
 * one setter per property up front. Create then builds the instance through the subclass's
 * constructor function and routes each dictionary entry either to a setter or to the element's
 * Properties bag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;

namespace Cyravex.FrameworkExtension.Graph
{
	/// <summary>
	/// Closes the generic factory base over the IXGraph, IXNode and IXEdge interfaces.
	/// </summary>
	public abstract class AbstractGraphFactory : AbstractGraphFactory<IXGraph,IXNode, IXEdge>
	{
		#region CONSTRUCTORS

		protected AbstractGraphFactory()
		{
		}

		#endregion

	}

	public abstract class GraphElementFactoryBase
	{
		#region FIELDS

		private readonly Type _type;
		private Func<IDictionary<string, object>, IGraphElement> _constructorFunc;
		private readonly IDictionary<string, Action<IGraphElement, object>> _propertysetters = new Dictionary<string, Action<IGraphElement, object>>();

		#endregion


		#region CONSTRUCTORS

		protected GraphElementFactoryBase(Type type, IEnumerable<System.Reflection.PropertyInfo> setableProperties)
		{
			_type = type;
			// Source and Target get no setter, so in Create those keys fall through to the
			// Properties bag unless the constructor function consumes them.
			foreach (var property in setableProperties.Where(property => property.Name != "Source" && property.Name != "Target"))
			{
				// The setter is compiled against the declaring type, so the cast inside it targets
				// the class that actually defines the property.
				var method = CreateSetter(property.DeclaringType, property.Name);
				_propertysetters.Add(property.Name, method);
			}
		}

		#endregion


		#region PROPERTIES

		public Func<IDictionary<string, object>, IGraphElement> ConstructorFunc
		{
			// The constructor function is resolved by the subclass on first access and reused for
			// every later Create call.
			get { return _constructorFunc ?? (_constructorFunc = ResolveConstructorFunc(_type)); }
		}

		#endregion


		#region METHODS

		public IGraphElement Create(IDictionary<string, object> properties)
		{
			// The constructor function receives the full dictionary, including the Type entry that
			// the loop below skips.
			var t = ConstructorFunc(properties);
			// Notifications stay off while values are assigned, so populating a new element raises
			// no change events until it is complete.
			t.NotificationEnabled = false;

			foreach (var pair in properties.Where(pair => pair.Key != "Type"))
			{
				Action<IGraphElement, object> setter;
				// Keys without a compiled setter, for example "Color" on a type with no such
				// persistent property, are stored as free-form entries instead.
				if (_propertysetters.TryGetValue(pair.Key, out setter))
				{
					setter(t, pair.Value);
				}
				else
				{
					t.Properties.Add(pair.Key, pair.Value);
				}
			}
			t.NotificationEnabled = true;
			return t;
		}

		protected abstract Func<IDictionary<string, object>, IGraphElement> ResolveConstructorFunc(Type type);


		private static Action<IGraphElement, object> CreateOpenInstanceSetter<TElement>(System.Reflection.PropertyInfo propertyInfo)
		{
			// Declare the parameters.
			var instance = System.Linq.Expressions.Expression.Parameter(typeof(TElement));
			var argument = System.Linq.Expressions.Expression.Parameter(typeof(object));
			// Set the method arguments.
			var argumentValue = GetConvertedArgument(propertyInfo, argument);
			// The converted value is cast to the exact property type, which turns the int or
			// double result into int? or double? where needed.
			var castedArgument = System.Linq.Expressions.Expression.Convert(argumentValue, propertyInfo.PropertyType);
			// Get the setter method for the propertyInfo.
			var setMethod = propertyInfo.GetSetMethod();
			if (null == setMethod)
			{
				// A property without a public setter gets a no-op setter, so its value is silently
				// dropped rather than stored in Properties.
				return (IGraphElement element, object value)=> { };
			}
			var methodCall = System.Linq.Expressions.Expression.Call(instance, setMethod, castedArgument);
			var expression = System.Linq.Expressions.Expression.Lambda<Action<TElement, object>>(methodCall, instance, argument);
			var compiled = expression.Compile();

			// The typed delegate is wrapped so callers can pass any IGraphElement; the instance is
			// cast to TElement on every call.
			return (IGraphElement element, object value) => compiled((TElement)(object)element, value);
		}

		private static Action<IGraphElement, object> CreateSetter(Type elementType, string propertyName)
		{
			// The element type is only known at runtime, so the generic method is closed through
			// reflection.
			var createOpenInstanceSetterMethod = typeof(GraphElementFactoryBase)
				.GetMethod("CreateOpenInstanceSetter", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
				.MakeGenericMethod(elementType);
			var propertyInfo = elementType.GetProperty(propertyName);

			return (Action<IGraphElement, object>)createOpenInstanceSetterMethod.Invoke(null, new object[] { propertyInfo });
		}

		private static System.Linq.Expressions.MethodCallExpression GetArgumentConvertedToDouble(System.Linq.Expressions.ParameterExpression argument)
		{
			Func<object, IFormatProvider, double> toDouble = Convert.ToDouble;
			var cultureInfo = System.Linq.Expressions.Expression.Constant(System.Globalization.CultureInfo.InvariantCulture);
			// The invariant culture makes a string such as "1.5" parse the same way regardless of
			// the machine's locale.
			return System.Linq.Expressions.Expression.Call(toDouble.Method, argument, cultureInfo);
		}

		private static System.Linq.Expressions.MethodCallExpression GetArgumentConvertedToInt(System.Linq.Expressions.ParameterExpression argument)
		{
			Func<object, int> toInt = Convert.ToInt32;
			return System.Linq.Expressions.Expression.Call(toInt.Method, argument);
		}

		private static System.Linq.Expressions.MethodCallExpression GetArgumentConvertedWithTypeDescriptor(System.Linq.Expressions.ParameterExpression argument, Type propertyType)
		{
			var typeConverter = System.ComponentModel.TypeDescriptor.GetConverter(propertyType);
			Func<string, object> convertFromString = typeConverter.ConvertFromString;
			Func<string> toStringMethod = new object().ToString;
			// Object.ToString is called virtually, so the value's own override produces the string
			// handed to the type converter.
			var toString = System.Linq.Expressions.Expression.Call(argument, toStringMethod.Method);
			return System.Linq.Expressions.Expression.Call(System.Linq.Expressions.Expression.Constant(typeConverter), convertFromString.Method, toString);
		}

		private static System.Linq.Expressions.MethodCallExpression GetConvertedArgument(System.Reflection.PropertyInfo propertyInfo, System.Linq.Expressions.ParameterExpression argument)
		{
			// Check the type of the property and convert the value to the type.
			// This conversion is need so we can pass an int/double value from XML as string.
			var propertyType = propertyInfo.PropertyType;
			// Nullable int and double share the non-nullable conversion; everything else goes
			// through the type's TypeDescriptor converter from a string.
			if (typeof(int) == propertyType || typeof(int?) == propertyType)
			{
				return GetArgumentConvertedToInt(argument);
			}
			if (typeof(double) == propertyType || typeof(double?) == propertyType)
			{
				return GetArgumentConvertedToDouble(argument);
			}
			return GetArgumentConvertedWithTypeDescriptor(argument, propertyType);
		}

		#endregion
	}

	public class GraphElementFactoryCache<T> where T: GraphElementFactoryBase
	{
		#region FIELDS

		private readonly Func<Type, IEnumerable<System.Reflection.PropertyInfo>, T> _factoryCreator;
		private readonly Dictionary<string,T> _graphElementFactories = new Dictionary<string, T>();
		private readonly IEnumerable<Type> _graphElementTypes;

		#endregion


		#region CONSTRUCTORS

		public GraphElementFactoryCache(IEnumerable<Type> typesInAssembly, Func<Type,IEnumerable<System.Reflection.PropertyInfo>,T> factoryCreator)
		{
			var graphElementType = typeof(IGraphElement);
			// Only concrete implementations of IGraphElement are kept; interfaces are filtered
			// out.
			_graphElementTypes = typesInAssembly.Where(graphElementType.IsAssignableFrom)
			                                    .Where(type => !type.IsInterface).ToList();
			_factoryCreator = factoryCreator;
		}

		#endregion


		#region METHODS

		private T AddNewGraphElementFactory(string elementTypeName)
		{
			// Matching uses the short type name, so when two types share a name, the first one in
			// the list wins.
			Type graphElementType = _graphElementTypes.FirstOrDefault(t => t.Name == elementTypeName);
			if (null == graphElementType)
			{
				// An unknown type name throws XGraphException carrying that name instead of
				// returning null.
				throw new XGraphException(elementTypeName);
			}
			IEnumerable<System.Reflection.PropertyInfo> setableProperties = GetPersistentProperties(graphElementType);
			T factory = _factoryCreator(graphElementType, setableProperties);
			_graphElementFactories.Add(elementTypeName.InternOrNull(), factory);
			return factory;
		}

		public T GetGraphElementFactory(string elementTypeName)
		{
			// The lock makes lookup and insertion one step, so two threads asking for the same new
			// name cannot both call Dictionary.Add.
			lock (_graphElementFactories)
			{
				T factory;
				if (!_graphElementFactories.TryGetValue(elementTypeName, out factory))
				{
					factory = AddNewGraphElementFactory(elementTypeName);
				}
				return factory;
			}
		}

		private static IEnumerable<System.Reflection.PropertyInfo> GetPersistentProperties(Type type)
		{
			// Only public properties marked with PersistentAttribute take part in construction.
			return type.GetProperties().Where(p => p.GetCustomAttributes(true).OfType<PersistentAttribute>().Any());
		}

		#endregion
	}


}
