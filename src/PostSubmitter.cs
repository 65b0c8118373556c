/*
 * Sends the pairs in PostItems to Url as a UTF-8 form body by HTTP POST and returns the response
 * body as text. Url must be set first. Type is never read.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;

namespace Post.DoPost
{
	/// <summary>
	/// Posts PostItems, URL-encoded, to Url as an application/x-www-form-urlencoded form and returns
	/// the answer's text. WebRequest honours the proxy setting.
	/// </summary>
	public class PostSubmitter
	{
		public enum PostTypeEnum { Post }

		public string Url;
		public NameValueCollection PostItems = new NameValueCollection();
		public PostTypeEnum Type = PostTypeEnum.Post;

		public string Post()
		{
			StringBuilder data = new StringBuilder();
			foreach (string name in PostItems)
			{
				// A pair a b=1&2 becomes a%20b=1%262. A name added twice is sent once, with its
				// values joined by commas.
				data.Append(data.Length == 0 ? "" : "&").Append(Uri.EscapeDataString(name)).Append('=').Append(Uri.EscapeDataString(PostItems[name]));
			}
			byte[] body = Encoding.UTF8.GetBytes(data.ToString());
			WebRequest request = WebRequest.Create(Url);
			request.Method = "POST";
			request.ContentType = "application/x-www-form-urlencoded";
			using (Stream stream = request.GetRequestStream())
			{
				stream.Write(body, 0, body.Length);
			}
			using (WebResponse response = request.GetResponse())
			using (StreamReader reader = new StreamReader(response.GetResponseStream()))
			{
				return reader.ReadToEnd();
			}
		}
	}
}
