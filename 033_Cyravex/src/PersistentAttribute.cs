using System;
using Cyravex.Reflection;


namespace Cyravex
{
	/// <summary>
	/// marks a property as persistent
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = true)]
	public class PersistentAttribute : Attribute
	{
		#region constructors

		public PersistentAttribute()
		{
		}

		/// <summary>
		/// A non-empty typeProperty makes IsComplexType true. It names the property that holds the
		/// saved type.
		/// </summary>
		public PersistentAttribute(string typeProperty)
		{
			TypeProperty = typeProperty;
		}

		public PersistentAttribute(bool persistInFile)
			: base()
		{
			PersistInFile = persistInFile;
		}
		
		#endregion constructors


		#region properties

		/// <summary>
		/// this property is a complex type, and type information must be saved
		/// </summary>
		public bool IsComplexType
		{
			get { return !String.IsNullOrEmpty(TypeProperty); }
		}

		/// <summary>
		/// get property containing type
		/// </summary>
		public string TypeProperty { get; private set; }

		/// <summary>
		/// should this attribute be stored in file?
		/// </summary>
		public bool PersistInFile 
		{
			get { return m_persistInFile; }
			set { m_persistInFile = value; }
		}

		#endregion properties

		#region data

		/// <summary>
		/// Every constructor leaves this true unless the bool constructor or a named argument sets
		/// it.
		/// </summary>
		bool m_persistInFile = true;

		#endregion
	}
}
