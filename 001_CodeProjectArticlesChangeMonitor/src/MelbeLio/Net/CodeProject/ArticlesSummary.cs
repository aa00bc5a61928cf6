using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;

namespace MelbeLio.Net.CodeProject
{
    /// <summary>
    /// Reads a member's articles page from the articles site and reports what it finds: each
    /// article seen for the first time through ArticleAdded, each changed value through the
    /// article's own change event.
    /// </summary>
    public class ArticlesSummary
    {
        public delegate void ArticleAddedEventDelegate(object sender, Article article);
        public event ArticleAddedEventDelegate ArticleAdded;

        /// <summary>
        /// One article block of the page: the link /Articles/id/... holding the title, then the
        /// labelled values.
        /// </summary>
        static readonly Regex articleBlock = new Regex(
            "href=\"[^\"]*/Articles/(\\d+)/[^\"]*\"[^>]*>(.*?)</a>.*?Updated: (\\d+ \\w+ \\d+).*?Views: ([\\d,]+)" +
            ".*?Rating: ([\\d.]+)/5.*?Votes: (\\d+).*?Popularity: ([\\d.]+)",
            RegexOptions.Singleline);

        string memberID;
        Dictionary<string, Article> articles = new Dictionary<string, Article>();
        Timer timer = null;
        /// <summary>
        /// Held by the one update() that runs at a time. Another call does not wait for it (the
        /// running one may itself wait on the UI thread) but returns, as the running one reports.
        /// </summary>
        object updating = new object();

        public ArticlesSummary(string memberID)
        {
            this.memberID = memberID;
        }

        /// <summary>
        /// While true, update() runs in the background every AutoUpdateSeconds, the first time
        /// one interval after it is switched on.
        /// </summary>
        public bool AutoUpdate
        {
            get { return timer != null; }
            set
            {
                if (timer != null)
                {
                    timer.Dispose();
                    timer = null;
                }
                if (value)
                {
                    TimeSpan interval = TimeSpan.FromSeconds(double.Parse(ConfigurationManager.AppSettings["AutoUpdateSeconds"], CultureInfo.InvariantCulture));
                    timer = new Timer(delegate { update(); }, null, interval, interval);
                }
            }
        }

        public void update()
        {
            if (!Monitor.TryEnter(updating))
            {
                return;
            }
            try
            {
                string page;
                try
                {
                    using (WebClient client = new WebClient())
                    {
                        client.Encoding = System.Text.Encoding.UTF8;
                        page = client.DownloadString(string.Format(ConfigurationManager.AppSettings["ArticlesPageAddress"], Uri.EscapeDataString(memberID)));
                    }
                }
                catch (WebException)
                {
                    // The site is down or unreachable: nothing changes, and the next update tries again.
                    return;
                }
                foreach (Match m in articleBlock.Matches(page))
                {
                    Article article;
                    bool added = !articles.TryGetValue(m.Groups[1].Value, out article);
                    if (added)
                    {
                        article = new Article();
                        articles.Add(m.Groups[1].Value, article);
                    }
                    article.Title = WebUtility.HtmlDecode(m.Groups[2].Value.Trim());
                    article.LastUpdated = DateTime.ParseExact(m.Groups[3].Value, "d MMM yyyy", CultureInfo.InvariantCulture);
                    article.PageViews = int.Parse(m.Groups[4].Value, NumberStyles.AllowThousands, CultureInfo.InvariantCulture);
                    article.Rating = double.Parse(m.Groups[5].Value, CultureInfo.InvariantCulture);
                    article.Votes = int.Parse(m.Groups[6].Value, CultureInfo.InvariantCulture);
                    article.Popularity = double.Parse(m.Groups[7].Value, CultureInfo.InvariantCulture);
                    if (added && ArticleAdded != null)
                    {
                        ArticleAdded(this, article);
                    }
                }
            }
            finally
            {
                Monitor.Exit(updating);
            }
        }
    }
}
