// Stand-in for Internet Explorer's WebBrowser ActiveX control (AxSHDocVw) and its DOM (mshtml),
// with only the members that MainForm uses. It speaks plain http only: an https address,
// the sign-in address included, is loaded over http. Pages come through WebRequest, so redirects
// are followed and http_proxy is honoured; HtmlAgilityPack parses them.
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using HtmlAgilityPack;

namespace AxSHDocVw
{
    public delegate void DWebBrowserEvents2_DocumentCompleteEventHandler(object sender, DWebBrowserEvents2_DocumentCompleteEvent e);

    public class DWebBrowserEvents2_DocumentCompleteEvent
    {
        public object pDisp;
        public object uRL;

        public DWebBrowserEvents2_DocumentCompleteEvent(object pDisp, object uRL)
        {
            this.pDisp = pDisp;
            this.uRL = uRL;
        }
    }

    public class AxWebBrowser : Control, ISupportInitialize
    {
        public AxHost.State OcxState { get; set; }
        public object Document { get; private set; }
        public event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;

        public void BeginInit() { }
        public void EndInit() { }

        public void Navigate2(ref object URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
        {
            Load(URL.ToString(), null);
        }

        /// <summary>
        /// Loads the page on a worker thread, then raises DocumentComplete on the UI thread after
        /// the caller has returned. Each handler is called on its own, and its exception comes back
        /// here and is ignored, as IE does; a failed load completes with the error's text as the page.
        /// </summary>
        internal void Load(string url, string postData)
        {
            if (!IsHandleCreated)
                CreateHandle();
            url = url.Replace("https://", "http://");
            ThreadPool.QueueUserWorkItem(delegate
            {
                string html;
                try
                {
                    WebRequest request = WebRequest.Create(url);
                    if (postData != null)
                    {
                        request.Method = "POST";
                        request.ContentType = "application/x-www-form-urlencoded";
                        byte[] body = Encoding.UTF8.GetBytes(postData);
                        using (Stream stream = request.GetRequestStream())
                            stream.Write(body, 0, body.Length);
                    }
                    using (WebResponse response = request.GetResponse())
                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    {
                        url = response.ResponseUri.ToString();
                        html = reader.ReadToEnd();
                    }
                }
                catch (Exception ex)
                {
                    html = "<html><body>" + WebUtility.HtmlEncode(ex.Message) + "</body></html>";
                }
                BeginInvoke((MethodInvoker)delegate
                {
                    Document = new mshtml.HTMLDocument(this, new Uri(url), html);
                    foreach (Delegate handler in DocumentComplete.GetInvocationList())
                    {
                        try
                        {
                            handler.DynamicInvoke(this, new DWebBrowserEvents2_DocumentCompleteEvent(this, url));
                        }
                        catch
                        {
                        }
                    }
                });
            });
        }
    }
}

namespace mshtml
{
    public class IHTMLElement
    {
        protected readonly HtmlNode node;
        protected readonly HTMLDocument document;

        internal IHTMLElement(HtmlNode node, HTMLDocument document)
        {
            this.node = node;
            this.document = document;
        }

        public string innerHTML
        {
            get { return node.InnerHtml; }
        }
    }

    public class HTMLInputElement : IHTMLElement
    {
        internal HTMLInputElement(HtmlNode node, HTMLDocument document) : base(node, document) { }

        public string value
        {
            get { return node.GetAttributeValue("value", ""); }
            set { node.SetAttributeValue("value", value); }
        }

        /// <summary>Submits the form that holds this input: its inputs with their current values,
        /// to its action, by its method.</summary>
        public void click()
        {
            HtmlNode form = node.Ancestors("form").FirstOrDefault();
            if (form == null)
                return;
            string data = string.Join("&", form.Descendants("input").Where(input => input.Attributes["name"] != null)
                .Select(input => Uri.EscapeDataString(input.Attributes["name"].Value) + "=" + Uri.EscapeDataString(input.GetAttributeValue("value", ""))));
            string action = new Uri(document.url, WebUtility.HtmlDecode(form.GetAttributeValue("action", ""))).ToString();
            if (form.GetAttributeValue("method", "get").ToLower() == "post")
                document.browser.Load(action, data);
            else
                document.browser.Load(action.Split('?')[0] + "?" + data, null);
        }
    }

    public class IHTMLElementCollection
    {
        private readonly HTMLDocument document;

        internal IHTMLElementCollection(HTMLDocument document)
        {
            this.document = document;
        }

        /// <summary>The index-th element whose name or id is the given name, or null.</summary>
        public object item(object name, object index)
        {
            HtmlNode node = document.html.DocumentNode.Descendants()
                .Where(element => element.GetAttributeValue("name", null) == (string)name || element.Id == (string)name)
                .Skip(Convert.ToInt32(index)).FirstOrDefault();
            if (node == null)
                return null;
            return node.Name == "input" ? new HTMLInputElement(node, document) : new IHTMLElement(node, document);
        }
    }

    public class HTMLDocument
    {
        internal readonly AxSHDocVw.AxWebBrowser browser;
        internal readonly Uri url;
        internal readonly HtmlAgilityPack.HtmlDocument html = new HtmlAgilityPack.HtmlDocument();

        internal HTMLDocument(AxSHDocVw.AxWebBrowser browser, Uri url, string text)
        {
            this.browser = browser;
            this.url = url;
            html.LoadHtml(text);
        }

        public IHTMLElementCollection all
        {
            get { return new IHTMLElementCollection(this); }
        }

        public IHTMLElement body
        {
            get { return new IHTMLElement(html.DocumentNode.Descendants("body").First(), this); }
        }
    }
}
