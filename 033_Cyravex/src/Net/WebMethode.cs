namespace Cyravex.Net
{
	public enum WebMethode
	{
		/// <summary>
		/// Only GET and POST are modelled; Get is 0, the default.
		/// </summary>
		Get,
		Post,

		/// <summary>
		/// The spelling of the HTTP method names, as some callers write them.
		/// </summary>
		GET = Get,
		POST = Post
	}
}
