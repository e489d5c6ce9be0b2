/*
 * Fetches an RSS feed over HTTP and turns its channel items into RssItem objects, which are
 * delivered through a callback. FetchRssAsync starts a GET request and passes the url, item limit,
 * parser hooks and callback as an RssResponseCallback in the async state. FetchRssCallback reads
 * that state back, loads the response as XML and maps each channel item. RssExtendedParser holds
 * optional delegates that override how the thumbnail and content are read from an item; otherwise
 * the description HTML is used. The callback then receives one RssResponse carrying either the
 * items or the caught error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using WeldeVik.NewsFramework;

namespace WeldeVik.WindowsPhone
{
    public class RssExtendedParser : IRssItemParser
    {
        /// <summary>
        /// Used to extract the value of the thumbnail from the rss entry.
        /// For example, extract media:content URL attribute from an rss entry.
        /// If absent, an auto-extraction will take place using the img html tag in the content element.
        /// </summary>
        public Func<XElement, string> ThumbnailParser { get; set; }

        /// <summary>
        /// Used to extract the value of rss item content from the rss entry.
        /// For example, extract the encoded content node from an Rss entry.
        /// If absent, the description element is the content.
        /// </summary>
        public Func<XElement, string> ContentParser { get; set; }
    }

    sealed class RssClient
    {
       /// <summary>
       /// Matches any opening or closing tag, so "&lt;b&gt;Hi&lt;/b&gt;" becomes "Hi".
       /// </summary>
       private static readonly Regex _StripTagEx = new Regex("</?[^>]+>", RegexOptions.Compiled);
       /// <summary>
       /// Tags are removed before cutting, so only visible text counts toward trimAt: a
       /// 300-character title with trimAt 200 keeps 200 characters, and shorter text is returned
       /// whole.
       /// </summary>
       private static string StripTags(string html, int trimAt)
       {
           var str = _StripTagEx.Replace(html, string.Empty);
           return str.Substring(0, Math.Min(str.Length, trimAt));
       }

       private static string StripTags(string html)
       {
           return _StripTagEx.Replace(html, string.Empty);
       }

       /// <summary>
       /// Captures the src value of the first img tag, quoted or unquoted, and stops at a quote,
       /// whitespace or '&gt;'.
       /// </summary>
       private static readonly Regex _ImageEx = new Regex("<img[^>]+src\\s*=\\s*[\"']?([^\"'\\s>]+)", RegexOptions.Compiled | RegexOptions.IgnoreCase);
       private static string FindImage(string html)
       {
           // A null description is treated as empty, so the match fails and null is returned
           // instead of throwing.
           var match = _ImageEx.Match(html ?? string.Empty);
           return match.Success ? match.Groups[1].Value : null;
       }

        /// <summary>
        /// Runs when BeginGetResponse completes, with the state built by FetchRssAsync. The
        /// callback is invoked in finally, so it runs after the early return and after a caught
        /// exception.
        /// </summary>
        public static void FetchRssCallback(IAsyncResult result)
        {
            Exception error = null;
            List<RssItem> items = null;
            string title = string.Empty;
            string description = string.Empty;
            var state = result.AsyncState as RssResponseCallback;

            try
            {
                WebResponse response = state.Request.EndGetResponse(result);

                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    XElement feed = XElement.Load(reader);

                    // A count below 1 gives an empty list with an empty title and description,
                    // rather than null items.
                    if (feed == null || state.Count < 1)
                    {
                        items = new List<RssItem>();
                        return;
                    }


                    // Only a root with a channel element is parsed; any other root leaves items
                    // null and error null.
                    if (feed.Element("channel") != null)
                    {
                        // Title and link are required, and a missing one throws and is reported as
                        // Error. Take caps the result at state.Count items.
                        items = feed.Element("channel")
                                        .Elements("item")
                                        .Select(item => new RssItem
                                        {
                                            Title = StripTags(item.Element("title").Value, 200),
                                            Link = item.Element("link").Value,
                                            Description = item.Element("description") == null ? string.Empty : StripTags(item.Element("description").Value),
                                            ThumbnailURL = state.ExtendedParser.ThumbnailParser != null ? state.ExtendedParser.ThumbnailParser(item) : FindImage((string)item.Element("description")),
                                            Content = state.ExtendedParser.ContentParser != null ? state.ExtendedParser.ContentParser(item) : (string)item.Element("description")
                                        })
                                        .Take(state.Count)
                                        .ToList();

                        // Items are already assigned here, so a channel missing its title or
                        // description produces a response with both items and an error.
                        title = feed.Element("channel").Element("title").Value;
                        description = feed.Element("channel").Element("description").Value;
                    }
                }
            }
            catch (Exception ex)
            {
                error = ex;
            }
            finally
            {
                state.Callback(new RssResponse
                {
                    URL = state.URL,
                    Items = items,
                    Description = description,
                    Title = title,
                    Error = error
                });
            }
        }

        internal static void FetchRssAsync(string url, int count, IRssItemParser extendedParser, Action<RssResponse> callback)
        {
            var request = System.Net.WebRequest.Create(url) as HttpWebRequest;
            request.Method = "GET";

            // A null parser is replaced by an empty RssExtendedParser, so the callback can read
            // its delegates without null checks.
            request.BeginGetResponse(new AsyncCallback(FetchRssCallback), new RssResponseCallback { URL = url, Request = request, Count = count, ExtendedParser = extendedParser ?? new RssExtendedParser(), Callback = callback });
        }
    }
}
