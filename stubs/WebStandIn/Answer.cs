// Stand-in for the web servers the program calls (see WebStandInServer): one answer of the stand-in, its status,
// content type and body.
using System.Text;
using System.Web.Script.Serialization;

namespace WebStandIn
{
    internal sealed class Answer
    {
        public static readonly Answer NotFound = new Answer(404, "text/plain", Encoding.UTF8.GetBytes("Not Found"));

        public Answer(int status, string contentType, byte[] body)
        {
            Status = status;
            ContentType = contentType;
            Body = body;
        }

        public byte[] Body { get; }

        public string ContentType { get; }

        public int Status { get; }

        public static Answer Json(JavaScriptSerializer serializer, object content)
        {
            return Text("application/json; charset=utf-8", serializer.Serialize(content));
        }

        public static Answer Text(string contentType, string text)
        {
            return new Answer(200, contentType, Encoding.UTF8.GetBytes(text));
        }
    }
}
