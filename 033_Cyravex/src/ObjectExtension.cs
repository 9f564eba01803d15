using System;
using System.IO;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;

using Cyravex.Reflection;
using Cyravex.Runtime.Serialization;

namespace Cyravex
{
  /// <summary>
  ///   <para>Represents the standard <see cref="Object"/> class with added methods.</para>
  /// </summary>
  public static class ObjectExtension
  {
    public static bool ContainsField(Type type, string fieldName)
    {
      return ReflectionHelper.ContainsField(type, fieldName);
    }
    public static bool ContainsProperty(Type type, string propertyName)
    {
      return ReflectionHelper.ContainsProperty(type, propertyName);
    }

    /// <summary>
    ///   <para>Performs a deep copy of the object via serialization.</para>
    /// </summary>
    public static object DeepClone(this object obj, bool allowNull = false)
    {
      // Null returns null only when allowNull is true; otherwise it throws.
      if (obj == null)
      {
        if (!allowNull) throw new ArgumentNullException("obj");
        else return null;
      }

      // Every object in the graph has to be serializable, or Serialize throws; the result is a
      // fully independent copy.
      BinaryFormatter formatter = new BinaryFormatter();
      MemoryStream ms = new MemoryStream();
      formatter.Serialize(ms, obj);
      // The stream is rewound so that Deserialize reads from the start of the written bytes.
      ms.Seek(0, SeekOrigin.Begin);

      object copy = formatter.Deserialize(ms);
      // If Serialize or Deserialize throws, this Close is skipped.
      ms.Close();

      return copy;
    }

    public static bool EqualsAllowNull(this object objA, object objB)
    {
      // Identical references, including two nulls, are equal without calling Equals.
      if (objA == objB)
        return true;

      if (objA == null)
        return objB == null;

      return objA.Equals(objB);
    }

    public static int GetObjectHashCode(this object obj)
    {
      // Returns the identity hash, ignoring any GetHashCode override, so equal but distinct
      // objects usually differ.
      return RuntimeHelpers.GetHashCode(obj);
    }

    /// <summary>
    ///   <para>Returns the name of a member using an <see cref="System.Linq.Expressions.Expression"/>.</para>
    /// </summary>
    /// <param name="obj">The object to get the member name of.</param>
    /// <param name="propertyExpression">The <see cref="System.Linq.Expressions.Expression"/> that returns the member.</param>
    public static string GetPropertyName(this object obj, Expression<Func<object>> propertyExpression)
    {
      // obj is not used; the name comes only from the expression.
      return ReflectionHelper.GetPropertyName<object>(propertyExpression);
    }

    public static bool IsNullable(this object obj)
    {
      // A null value is reported as nullable. A boxed int? arrives as int, so non-null values of
      // it report false.
      if (obj == null) return true;
      return obj.GetType().IsNullable();
    }

    public static bool IsNumeric(this object value)
    {
      // A null value throws NullReferenceException.
      return value.GetType().IsNumeric();
    }

    public static bool IsScalarType(this object value)
    {
      if (value == null) return false;
      return value.GetType().IsScalarType();
    }

    public static byte[] Serialize(this object obj)
    {
      return SerializationHelper.Serialize(obj);
    }
  }
}
