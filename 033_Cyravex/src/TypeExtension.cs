using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex
{
  /// <summary>
  ///   <para>Represents the standard <see cref="Type"/> class with added methods.</para>
  /// </summary>
  public static class TypeExtension
  {
    /// <summary>
    ///   <para>Returns an enumeration of all types of <see cref="Int32"/>, <see cref="Double"/>, etc.</para>
    /// </summary>
    public static IEnumerable<Type> GetNumericTypes(this Type type)
    {
      // The receiver type is ignored; every call yields the same eleven types.
      yield return typeof(Byte);
      yield return typeof(Decimal);
      yield return typeof(Double);
      yield return typeof(Int16);
      yield return typeof(Int32);
      yield return typeof(Int64);
      yield return typeof(Single);
      yield return typeof(SByte);
      yield return typeof(UInt16);
      yield return typeof(UInt32);
      yield return typeof(UInt64);
    }

    public static bool ImplementsGenericInterface(this Type objectType, Type interfaceType)
    {
      // interfaceType should be an open generic definition such as typeof(IList<>), because a
      // closed interface never equals a definition.
      return objectType.GetInterfaces().Any(@interface => (@interface.IsGenericType) && (@interface.GetGenericTypeDefinition() == interfaceType));
    }

    /// <summary>
    ///   <para>Returns true if the specified <see cref="Type"/> implements the an interface with a specified name.</para>
    /// </summary>
    public static bool ImplementsInterface(this Type objectType, string interfaceName, bool startsWith)
    {
      Type[] interfaces = objectType.GetInterfaces();
      // The match is on the simple Name, without namespace. A generic interface's Name carries a
      // backtick and arity suffix, so startsWith is needed to match it by its base name.
      if (startsWith)
        return interfaces.Any(@interface => @interface.Name.StartsWith(interfaceName));
      else
        return interfaces.Any(@interface => @interface.Name == interfaceName);
    }

    /// <summary>
    ///   <para>Returns true if the specified <see cref="Type"/> implements the specified interface.</para>
    /// </summary>
    public static bool ImplementsInterface(this Type objectType, Type interfaceType)
    {
      // Exact identity only; an interface that merely derives from interfaceType does not match.
      return objectType.GetInterfaces().Any(@interface => @interface == interfaceType);
    }

    /// <summary>
    ///   <para>Returns true if the specified <see cref="Type"/> implements the interface <typeparamref name="TInterface"/>.</para>
    /// </summary>
    public static bool ImplementsInterface<TInterface>(this Type objectType)
    {
      return ImplementsInterface(objectType, typeof(TInterface));
    }

    /// <summary>
    ///   <para>Returns true if the specified <see cref="Type"/> is nullable, that means it can be <see cref="Nullable"/>.<see cref="Nullable.HasValue"/> or <code><![CDATA[== null]]></code>.</para>
    /// </summary>
    public static bool IsNullable(this Type type)
    {
      if (null == type) throw new ArgumentNullException("type");
      // Reference types count as nullable.
      if (!type.IsValueType) return true;
      // Only Nullable<T> among value types returns true, e.g. int? is true and int is false.
      if (Nullable.GetUnderlyingType(type) != null) return true;
      return false;
    }

    public static bool IsNumeric(this Type type)
    {
      // Nullable numerics such as int? return false, and char is not in the list.
      return type.GetNumericTypes().Any(numericType => numericType == type);
    }

    public static bool IsScalarType(this Type type)
    {
      // IsPrimitive includes bool, char, IntPtr and UIntPtr; string and DateTime are added because
      // they are not primitive.
      return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(DateTime);
    }
  }
}
