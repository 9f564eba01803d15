using System;
using System.Runtime.Serialization;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator
{
	/// <summary>
	/// Standard Exception, siehe <a href="http://www.developer.com/net/csharp/article.php/3362001/Top-10-Mistakes-that-C-Developers-Make.htm#topic10">Top 10 Mistakes that C# Developers Make</a>
	/// </summary>
	[Serializable()]
	public class TelecontrolConfiguratorException : System.Exception
	{
		/// <summary>
		/// C'tor
		/// </summary>
		public TelecontrolConfiguratorException()
			: base()
		{
		}
		/// <summary>
		/// C'tor
		/// </summary>
		/// <param name="message">Fehlermeldung</param>
		public TelecontrolConfiguratorException(string message)
			: base(message)
		{
		}
		/// <summary>
		/// C'tor
		/// </summary>
		/// <param name="message">Fehlermeldung</param>
		/// <param name="inner">InnereException</param>
		public TelecontrolConfiguratorException(string message, System.Exception inner)
			: base(message, inner)
		{
		}
		/// <summary>
		/// C'tor
		/// </summary>
		/// <param name="info">Seriazitaon</param>
		/// <param name="context">Serialisation</param>
		protected TelecontrolConfiguratorException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
