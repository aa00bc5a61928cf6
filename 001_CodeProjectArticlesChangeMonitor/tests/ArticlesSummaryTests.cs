/*
 * Serves the current page string over HTTP from a background thread, builds summaries with
 * connect(), runs update() or AutoUpdate, and checks what ArticleAdded and the per-article events
 * left in added and changes. xUnit builds a new instance for each test, so each test has its own
 * listener and lists, and Dispose closes the listener.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;
using System.Threading;
using Xunit;

namespace MelbeLio.Net.CodeProject.Tests
{
    /// <summary>
    /// Drives ArticlesSummary as Window1 does, against member 42's articles page served on
    /// loopback at the address that this project's App.config names. Other members have no articles.
    /// </summary>
    public class ArticlesSummaryTests : IDisposable
    {
        HttpListener listener = new HttpListener();
        /// <summary>
        /// It is volatile because the test thread rewrites it while the serving thread reads it.
        /// </summary>
        volatile string page = "";
        List<Article> added = new List<Article>();
        /// <summary>
        /// Each change event as "article index: property=new value".
        /// </summary>
        List<string> changes = new List<string>();

        public ArticlesSummaryTests()
        {
            listener.Prefixes.Add("http://localhost:5091/");
            listener.Start();
            new Thread(serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            // Closing makes the blocked GetContext in serve() throw, which ends the serving
            // thread.
            listener.Close();
        }

        void serve()
        {
            try
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    // Any id other than 42, including an empty one, gets a body with no article
                    // blocks.
                    byte[] body = Encoding.UTF8.GetBytes("<html><body>" + (context.Request.QueryString["id"] == "42" ? page : "") + "</body></html>");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }
            catch (Exception)
            {
                // The listener was closed at the end of the test.
            }
        }

        static string block(int id, string title, string updated, string views, string rating, string votes, string popularity)
        {
            // The markup holds only what the summary's pattern needs, in its order: a link to
            // /Articles/id/ around the title, then Updated, Views, Rating ending in /5, Votes and
            // Popularity. The title goes in unencoded, so a test can pass entities such as &amp;.
            return "<div class=\"article\"><a href=\"/Articles/" + id + "/some-title\">" + title + "</a> <span>Updated: " + updated +
                "</span> <span>Views: " + views + "</span> <span>Rating: " + rating + "/5</span> <span>Votes: " + votes +
                "</span> <span>Popularity: " + popularity + "</span></div>\n";
        }

        ArticlesSummary connect(string memberID)
        {
            ArticlesSummary summary = new ArticlesSummary(memberID);
            summary.ArticleAdded += (sender, article) =>
            {
                Assert.Same(summary, sender);
                // The changes lock also guards added, because record() reads added with IndexOf on
                // whatever thread runs update(), including timer threads.
                lock (changes)
                {
                    added.Add(article);
                }
                article.TitleChanged += (s, v) => record(s, "Title", v);
                // The fixed yyyy-MM-dd pattern keeps the expected strings the same in any culture.
                article.LastUpdatedChanged += (s, v) => record(s, "LastUpdated", v.ToString("yyyy-MM-dd"));
                article.PageViewsChanged += (s, v) => record(s, "PageViews", v);
                article.RatingChanged += (s, v) => record(s, "Rating", v);
                article.VotesChanged += (s, v) => record(s, "Votes", v);
                article.PopularityChanged += (s, v) => record(s, "Popularity", v);
            };
            return summary;
        }

        void record(object sender, string property, object value)
        {
            lock (changes)
            {
                // The index is the article's position in added: 0 is the first article reported.
                // Because of the invariant culture a double such as 5.2 prints with a dot, so
                // article 101 going to 13 votes records "0: Votes=13".
                changes.Add(string.Format(CultureInfo.InvariantCulture, "{0}: {1}={2}", added.IndexOf((Article)sender), property, value));
            }
        }

        const string first = "Fast &amp; Simple Grids";

        void serveTwoArticles()
        {
            page = block(101, first, "12 Mar 2009", "12,345", "4.67", "12", "5.04") +
                block(202, "Second", "1 Jan 2010", "800", "3.50", "2", "1.05");
        }

        [Fact]
        public void ConnectAddsEachArticleOnceWithItsValuesInAnyCulture()
        {
            serveTwoArticles();
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // de-DE reads the comma as the decimal mark and the dot as a thousands separator, so
            // 12,345 and 4.67 would parse to other numbers unless the summary uses the invariant
            // culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                connect("42").update();
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
            Assert.Equal(2, added.Count);
            Assert.Equal("Fast & Simple Grids", added[0].Title);
            Assert.Equal(new DateTime(2009, 3, 12), added[0].LastUpdated);
            Assert.Equal(12345, added[0].PageViews);
            Assert.Equal(4.67, added[0].Rating);
            Assert.Equal(12, added[0].Votes);
            Assert.Equal(5.04, added[0].Popularity);
            Assert.Equal("Second", added[1].Title);
            // No event is expected: the handlers were attached in ArticleAdded, after the first
            // values were set.
            Assert.Empty(changes);
        }

        [Fact]
        public void UpdateReportsExactlyTheChangedValuesAndAddsNewArticles()
        {
            serveTwoArticles();
            ArticlesSummary summary = connect("42");
            summary.update();
            Article original = added[0];
            page = block(101, "Fast Grids", "12 Mar 2009", "13,000", "4.67", "13", "5.20") +
                block(202, "Second", "2 Jan 2010", "800", "3.50", "2", "1.05") +
                block(303, "Third", "3 Feb 2011", "5", "5.00", "1", "0.00");
            summary.update();
            // Only the differing values appear, in setter order within each block and in page
            // order across blocks. Rating 4.67 stays unchanged and raises nothing, and new article
            // 303 adds no entries.
            Assert.Equal(new[] { "0: Title=Fast Grids", "0: PageViews=13000", "0: Votes=13", "0: Popularity=5.2", "1: LastUpdated=2010-01-02" }, changes);
            Assert.Equal(3, added.Count);
            Assert.Same(original, added[0]);
            Assert.Equal("Third", added[2].Title);
            summary.update();
            Assert.Equal(5, changes.Count);
        }

        [Fact]
        public void AutoUpdatePicksUpChangesInTheBackgroundUntilSwitchedOff()
        {
            serveTwoArticles();
            ArticlesSummary summary = connect("42");
            summary.AutoUpdate = true;
            // This call records the starting values at once; the timer's first tick comes one
            // interval later.
            summary.update();
            page = page.Replace("800", "900");
            // The loop polls at most 50 times, 100 ms apart, so the configured interval must stay
            // under about five seconds.
            for (int i = 0; i < 50 && changes.Count == 0; i++)
            {
                Thread.Sleep(100);
            }
            lock (changes)
            {
                Assert.Equal(new[] { "1: PageViews=900" }, changes);
            }
            summary.AutoUpdate = false;
            // A round already under way when it was switched off may still finish.
            Thread.Sleep(1000);
            page = page.Replace("900", "950");
            // Once auto-update is off, no tick may read 950, so changes keeps its single entry.
            Thread.Sleep(1500);
            Assert.Single(changes);
        }

        [Fact]
        public void MemberWithNoArticlesOrFailedDownloadAddsAndThrowsNothing()
        {
            serveTwoArticles();
            connect("7").update();
            connect("").update();
            Assert.Empty(added);
            ArticlesSummary summary = connect("42");
            // Closing the listener makes the download throw a WebException, which update() catches
            // before it returns.
            listener.Close();
            summary.update();
            Assert.Empty(added);
        }
    }
}
