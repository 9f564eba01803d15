// Stand-in for Unity 3's injection members (not served by any registry): InjectionConstructor picks the
// constructor whose parameters take the given values (ResolvedArrayParameter<T> gives a T[] of its elements).
using System;
using System.Linq;
using System.Reflection;

namespace Microsoft.Practices.Unity
{
    public abstract class InjectionMember
    {
    }

    public class InjectionConstructor : InjectionMember
    {
        private readonly object[] _values;

        public InjectionConstructor(params object[] parameterValues)
        {
            _values = parameterValues;
        }

        internal object Construct(Type type)
        {
            foreach (ConstructorInfo constructor in type.GetConstructors())
            {
                ParameterInfo[] parameters = constructor.GetParameters();
                if (parameters.Length == _values.Length && parameters.Select((p, i) => Fits(p.ParameterType, _values[i])).All(fits => fits))
                {
                    return constructor.Invoke(_values.Select(v => v is IResolvedArray array ? array.ToArray() : v).ToArray());
                }
            }

            throw new InvalidOperationException($"{type} has no constructor that takes the {_values.Length} injected values.");
        }

        private static bool Fits(Type parameterType, object value)
        {
            if (value is IResolvedArray array)
            {
                return parameterType == array.ElementType.MakeArrayType();
            }

            return value == null ? !parameterType.IsValueType : parameterType.IsInstanceOfType(value);
        }
    }

    internal interface IResolvedArray
    {
        Type ElementType { get; }

        Array ToArray();
    }

    public class ResolvedArrayParameter<TElement> : IResolvedArray
    {
        private readonly object[] _elements;

        public ResolvedArrayParameter(params object[] elementValues)
        {
            _elements = elementValues;
        }

        Type IResolvedArray.ElementType => typeof(TElement);

        /// <summary>
        /// Elements are only cast to TElement in this stub; Unity also takes a Type or a parameter
        /// value as an element and resolves it through the container, which would fail this cast.
        /// </summary>
        Array IResolvedArray.ToArray()
        {
            return _elements.Cast<TElement>().ToArray();
        }
    }
}
