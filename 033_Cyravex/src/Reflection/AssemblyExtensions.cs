/*
 * Extension methods that read descriptive metadata from an Assembly. Each attribute reader asks
 * only for the attribute declared on the assembly itself (inherit false). It returns that
 * attribute's text only when exactly one is found and it casts to the expected type, and falls
 * back to string.Empty otherwise. GetAssemblyVersion instead reads the version from the assembly
 * name. CompareVersionTo passes that string to AssemblyHelper.CompareVersions.
 */
using System.Reflection;

// ReSharper disable once CheckNamespace
namespace Cyravex.Reflection
{
	public static class AssemblyExtensions
	{
		public static int CompareVersionTo( this Assembly assembly, string version )
		{
			return AssemblyHelper.CompareVersions( assembly.GetAssemblyVersion(), version );
		}

		public static string GetAssemblyCompany( this Assembly assembly )
		{
			object[] attribute = assembly.GetCustomAttributes( typeof( AssemblyCompanyAttribute ), false );
			// No attribute or more than one falls through to the empty-string result.
			if( attribute.Length == 1 )
			{
				var val = attribute[ 0 ] as AssemblyCompanyAttribute;
				if( val != null )
				{
					return val.Company;
				}
			}

			return string.Empty;
		}

		public static string GetAssemblyCopyright( this Assembly assembly )
		{
			object[] attribute = assembly.GetCustomAttributes( typeof( AssemblyCopyrightAttribute ), false );
			if( attribute.Length == 1 )
			{
				var val = attribute[ 0 ] as AssemblyCopyrightAttribute;
				if( val != null )
				{
					return val.Copyright;
				}
			}

			return string.Empty;
		}

		public static string GetAssemblyDescription( this Assembly assembly )
		{
			object[] attribute = assembly.GetCustomAttributes( typeof( AssemblyDescriptionAttribute ), false );
			if( attribute.Length == 1 )
			{
				var val = attribute[ 0 ] as AssemblyDescriptionAttribute;
				if( val != null )
				{
					return val.Description;
				}
			}

			return string.Empty;
		}

		public static string GetAssemblyFileVersion( this Assembly assembly )
		{
			object[] attribute = assembly.GetCustomAttributes( typeof( AssemblyFileVersionAttribute ), false );
			if( attribute.Length == 1 )
			{
				var val = attribute[ 0 ] as AssemblyFileVersionAttribute;
				if( val != null )
				{
					return val.Version;
				}
			}

			return string.Empty;
		}

		public static string GetAssemblyProduct( this Assembly assembly )
		{
			object[] attribute = assembly.GetCustomAttributes( typeof( AssemblyProductAttribute ), false );
			if( attribute.Length == 1 )
			{
				var val = attribute[ 0 ] as AssemblyProductAttribute;
				if( val != null )
				{
					return val.Product;
				}
			}

			return string.Empty;
		}

		public static string GetAssemblyTitle( this Assembly assembly )
		{
			object[] attribute = assembly.GetCustomAttributes( typeof( AssemblyTitleAttribute ), false );
			if( attribute.Length == 1 )
			{
				var val = attribute[ 0 ] as AssemblyTitleAttribute;
				if( val != null )
				{
					return val.Title;
				}
			}

			return string.Empty;
		}

		public static string GetAssemblyTrademark( this Assembly assembly )
		{
			object[] attribute = assembly.GetCustomAttributes( typeof( AssemblyTrademarkAttribute ), false );
			if( attribute.Length == 1 )
			{
				var val = attribute[ 0 ] as AssemblyTrademarkAttribute;
				if( val != null )
				{
					return val.Trademark;
				}
			}

			return string.Empty;
		}

		public static string GetAssemblyVersion( this Assembly assembly )
		{
			return assembly.GetName().Version.ToString();
		}
	}
}
