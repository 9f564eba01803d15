/*
 * MIME type strings grouped by top-level type, application and text.
 */
namespace Cyravex.Net
{
	public struct MimeTypes
	{
		public struct Application
		{
			public const string Json = "application/json";
			public const string Xjson = "application/x-json";
			public const string Xml = "application/xml";
			public const string Pdf = "application/pdf";
			/// <summary>
			/// The Office Open XML spreadsheet type, which is the type of an .xlsx workbook.
			/// </summary>
			public const string Excel = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
			/// <summary>
			/// Gzip uses the x- prefixed form, as does Xjson beside plain Json.
			/// </summary>
			public const string Gzip = "application/x-gzip";
		}

		public struct Text
		{
			public const string Css = "text/css";
			public const string Html = "text/html";
			public const string Javascript = "text/javascript";
			public const string Plain = "text/plain";
		}
	}
}
