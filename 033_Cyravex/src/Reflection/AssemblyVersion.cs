using System.Diagnostics;
using System.Security;

// ReSharper disable once CheckNamespace
namespace Cyravex.Reflection
{
	/// <summary>
	/// Data structure <see cref="M:GetEntryAssemblyVersion"/>. 
	/// </summary>
	[ DebuggerDisplay( "Full={ToString()}, Major={Major}, Minor={Minor}, Bugfix={Bugfix}, BuildNumber={BuildNumber}" ) ]
	public class AssemblyVersion
	{
		/// <summary>
		/// Major, minor and bugfix stay strings as split, while the build number is numeric.
		/// </summary>
		public AssemblyVersion( string major, string minor, string bugfix, int buildNumber )
		{
			Major = major;
			Minor = minor;
			Bugfix = bugfix;
			BuildNumber = buildNumber;
		}


		/// <summary>
		/// Bugfix version
		/// </summary>
		public string Bugfix
		{
			get;
		}

		/// <summary>
		/// Build number.
		/// </summary>
		public int BuildNumber
		{
			get;
		}

		/// <summary>
		/// Major version.
		/// </summary>
		public string Major
		{
			get;
		}

		/// <summary>
		/// Minor version.
		/// </summary>
		public string Minor
		{
			get;
		}


		public override string ToString()
		{
			return $"{Major}{AssemblyHelper.VersionSeparator}{Minor}{AssemblyHelper.VersionSeparator}{Bugfix}{AssemblyHelper.VersionSeparator}{BuildNumber}";
		}
	}
}
