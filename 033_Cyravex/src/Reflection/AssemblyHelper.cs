using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Cyravex.Logging;
using Cyravex.ServiceLocation;

namespace Cyravex.Reflection
{
	/// <summary>
	/// Version comparison, plug-in loading, embedded resources and entry assembly lookup.
	/// </summary>
	public static class AssemblyHelper
	{
		public static Assembly MainAssembly
		{
			get { return _mainAssembly; }
			// May be set only once while it is null; any later assignment throws, so set it early
			// at startup.
			set
			{
				if (null != _mainAssembly)
				{
					throw new AssemblyException("main assembyle type is set");
				}
				_mainAssembly = value;
			}
		}

		/// <summary>
		/// Compares two given versions. Versions must have the same number of digits.
		/// </summary>
		/// <param name="a">First version to compare.</param>
		/// <param name="b">Second version to compare.</param>
		/// <returns>-1: a is smaller then b, 0: a equals b, +1: a is greater then b.</returns>
		public static int CompareVersions(string a, string b)
		{
			// The part count is taken from a, so b must have the same count or the comparison
			// throws.
			string[] splitA = a.Split(VersionSeparator);
			return CompareVersions(a, b, splitA.Length, VersionSeparator, 3);
		}

		/// <summary>
		/// Compares two given versions. The versions have a maximum of numberOfDigits versionpositions: major, minor, ...
		/// Versions can have less significant version positions. Then they are interpreted like the higher significant numbers.
		/// </summary>
		/// <param name="a">First version to compare.</param>
		/// <param name="b">Second version to compare.</param>
		/// <param name="numberOfDigits">The number of versionpositions: 2, 3 or 4</param>
		/// <returns>-1: a is smaller then b, 0: a equals b, +1: a is greater then b.</returns>
		public static int CompareVersions(string a, string b, int numberOfDigits)
		{
			return CompareVersions(a, b, numberOfDigits, VersionSeparator, 3);
		}

		/// <summary>
		/// Compares two given versions. The versions have a maximum of numberOfDigits versionpositions: major, minor, ...
		/// Versions can have less significant version positions. Then they are interpreted like the higher significant numbers.
		/// </summary>
		/// <param name="a">First version to compare.</param>
		/// <param name="b">Second version to compare.</param>
		/// <param name="numberOfDigits">The number of versionpositions: 2, 3 or 4</param>
		/// <param name="separator">The character seperating version parts</param>
		/// <param name="maxSignificantnumber">The maximum numbers to compare.</param>
		/// <returns>-1: a is smaller then b, 0: a equals b, +1: a is greater then b.</returns>
		public static int CompareVersions(string a, string b, int numberOfDigits, char separator,
										  int maxSignificantnumber = 3 )
		{
			// Null and empty are both rejected with ArgumentNullException.
			if (string.IsNullOrEmpty(a))
			{
				throw new ArgumentNullException("a");
			}
			if (string.IsNullOrEmpty(b))
			{
				throw new ArgumentNullException("b");
			}
			if (1 > numberOfDigits)
			{
				throw new ArgumentOutOfRangeException("numberOfDigits");
			}

			// Both versions must split into exactly numberOfDigits parts; shorter versions are not
			// padded.
			string[] digitsOfA = a.Split(separator);
			if (numberOfDigits != digitsOfA.Length)
			{
				throw new ArgumentException("a has not the same number of digits like numberOfDigits");
			}
			string[] digitsOfB = b.Split(separator);
			if (numberOfDigits != digitsOfB.Length)
			{
				throw new ArgumentException("b has not the same number of digits like numberOfDigits");
			}

			numberOfDigits = Math.Min(numberOfDigits, maxSignificantnumber);

			for (int index = 0; index < numberOfDigits; index++)
			{
				// int.Parse throws on non-numeric parts such as "1.x.0".
				int aVal = int.Parse(digitsOfA[index]);
				int bVal = int.Parse(digitsOfB[index]);
				if (aVal > bVal)
				{
					return 1;
				}
				if (aVal < bVal)
				{
					return -1;
				}
			}

			return 0;
		}

		/// <summary>
		/// Creates an instance of a class.
		/// </summary>
		/// <typeparam name="TType">You want to create this instance of this type or a parent Type.</typeparam>
		/// <param name="dllPath">The path to the assemby to look for the class.</param>
		/// <returns>The found implementation of the given Type.</returns>
		public static TType CreateInstanse<TType>( string dllPath ) where TType : class
		{
			try
			{
				// Abstract classes are not excluded, and the type needs a public parameterless
				// constructor; either failure lands in the catch.
				Type typ = Assembly.LoadFrom(dllPath).GetTypes().FirstOrDefault(
					t => ( false == t.IsInterface ) && ( typeof( TType ).IsAssignableFrom( t ) ) );
				if (typ == null)
				{
					// Returns null, not an exception, when no matching type exists.
					return null;
				}

				return Activator.CreateInstance(typ) as TType;
			}
			catch (Exception ex)
			{
				// Any failure is logged through the service locator and swallowed, so callers must
				// handle a null result.
				ILogger logger = ServiceLocator.Current.GetInstance<ILogger>();
				string txt = string.Format( "Cannot create instance: Dll='{0}', Type='{1}'", dllPath, typeof( TType ).FullName );
				logger.Error( new Exception(txt, ex), new object() );
				return default(TType);
			}

		}

		public static Stream GetEmbeddedResourceStream<T>( string resourceName )
		{
			return GetEmbeddedResourceStream( typeof(T), resourceName );
		}

		public static Stream GetEmbeddedResourceStream( Type objectType, string resourceName )
		{
			if( string.IsNullOrEmpty(resourceName) )
			{
				throw new ArgumentNullException( "resourceName" );
			}

			Assembly assembly = objectType.Assembly;
			// Matches by suffix because manifest names carry the namespace prefix; the first match
			// wins if several end the same way.
			string fullResourceName = assembly.GetManifestResourceNames()
				.FirstOrDefault( item => item.EndsWith( resourceName ) );

			if( string.IsNullOrEmpty(fullResourceName) )
			{
				string message = string.Format("resource with name '{0}' could not found in assembly'{1}'.",
					resourceName, assembly.GetName() );
				// A missing resource throws instead of returning a null stream.
				throw new Exception( message );
			}

			return assembly.GetManifestResourceStream( fullResourceName );
		}

		/// <summary>
		/// Gets the main assembly (if set see <see cref="MainAssembly"/>) or the assembly which started this process.
		/// </summary>
		/// <returns>The main assembly.</returns>
		/// <exception cref="AssemblyException">When MainAssembly is not set and the process was started unmanaged (Assembly.GetEntryAssembly() returns null).</exception>
		public static Assembly GetEntryAssembly()
		{
			// An explicitly set MainAssembly takes precedence over the process entry assembly.
			Assembly assembly = MainAssembly;
			if (null != assembly)
			{
				return assembly;
			}

			// GetEntryAssembly is null when the process was started from unmanaged code.
			assembly = Assembly.GetEntryAssembly();
			if (null != assembly)
			{
				return assembly;
			}

			throw new AssemblyException("the property 'MainAssembly' is not set and 'Assembly.GetEntryAssembly()' returns null. Define property 'MainAssembly'.");
		}

		/// <summary>
		/// Gets the folder where the main assembly (if set see <see cref="MainAssembly"/>) or the assembly with started this process is stored.
		/// </summary>
		/// <returns>The main assembly folder.</returns>
		/// <exception cref="AssemblyException">When MainAssembly is not set and the process was started unmanaged (Assembly.GetEntryAssembly() returns null).</exception>
		public static string GetEntryAssemblyFolder()
		{
			Assembly assembly = GetEntryAssembly();
			if (null == assembly)
			{
				throw new AssemblyException("the property 'MainAssembly' is not set and 'Assembly.GetEntryAssembly()' returns null. Define property 'MainAssembly'.");
			}

			// Location may be empty for assemblies loaded from bytes, giving an empty or null
			// folder.
			return Path.GetDirectoryName( assembly.Location );
		}

		/// <summary>
		/// Gets the version of the main assembly (if set see <see cref="MainAssembly"/> or 
		/// the version of the assembly with started this process.
		/// </summary>
		/// <returns>Version of the main assembly.</returns>
		/// <exception cref="AssemblyException">When MainAssembly is not set and the process was started unmanaged (Assembly.GetEntryAssembly() returns null)
		/// or no version is set at the assembly</exception>
		public static AssemblyVersion GetEntryAssemblyVersion()
		{
			string version = GetEntryAssembly().GetAssemblyVersion();
			if (string.IsNullOrEmpty(version))
			{
				throw new AssemblyException("EntryAssembly has no version information.");
			}

			// Exactly four parts are required: major, minor, bugfix and build.
			string[] splitted = version.Split(VersionSeparator);
			if (4 != splitted.Length)
			{
				throw new AssemblyException(string.Format("EntryAssembly version {0} has not the right format.", version));
			}

			int build;
			// A build part that does not parse leaves build at 0 instead of throwing.
			Int32.TryParse(splitted[3], out build);

			return new AssemblyVersion(splitted[0], splitted[1], splitted[2], build);
		}

		/// <summary>
		/// Shared by parsing and by AssemblyVersion.ToString, so both use the same format.
		/// </summary>
		public const char		VersionSeparator	= '.';

		private static Assembly	_mainAssembly		= null;
	}
}
