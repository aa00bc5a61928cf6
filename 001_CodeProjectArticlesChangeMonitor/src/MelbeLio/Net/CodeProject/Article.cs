/*
 * Keeps the six last-read values of one article in plain fields. Values come only through the
 * internal setters, which the summary calls once per field on every update. Readers subscribe per
 * property and get the article and the new value.
 */
using System;

namespace MelbeLio.Net.CodeProject
{
    /// <summary>
    /// One article of a member as its summary last read it. The summary sets the values; each
    /// setter raises its change event, with this article as sender, only when the value differs.
    /// </summary>
    public class Article
    {
        /// <summary>
        /// Each delegate passes the new value in its own type, so a handler gets a DateTime or a
        /// double without casting.
        /// </summary>
        public delegate void TitleChangedEventDelegate(object sender, string value);
        public delegate void LastUpdatedChangedEventDelegate(object sender, DateTime value);
        public delegate void PageViewsChangedEventDelegate(object sender, int value);
        public delegate void RatingChangedEventDelegate(object sender, double value);
        public delegate void VotesChangedEventDelegate(object sender, int value);
        public delegate void PopularityChangedEventDelegate(object sender, double value);

        public event TitleChangedEventDelegate TitleChanged;
        public event LastUpdatedChangedEventDelegate LastUpdatedChanged;
        public event PageViewsChangedEventDelegate PageViewsChanged;
        public event RatingChangedEventDelegate RatingChanged;
        public event VotesChangedEventDelegate VotesChanged;
        public event PopularityChangedEventDelegate PopularityChanged;

        /// <summary>
        /// The fields start at their type defaults (null, DateTime.MinValue, 0, 0.0), so the first
        /// assignment of any other value counts as a change.
        /// </summary>
        string title;
        DateTime lastUpdated;
        int pageViews;
        double rating;
        int votes;
        double popularity;

        public string Title
        {
            get { return title; }
            // The field is stored before the event fires, so a handler that reads Title sees the
            // new value. ArticlesSummary sets a new article's first values before it raises
            // ArticleAdded, so handlers attached there see only later changes.
            internal set { if (title != value) { title = value; if (TitleChanged != null) TitleChanged(this, value); } }
        }

        public DateTime LastUpdated
        {
            get { return lastUpdated; }
            internal set { if (lastUpdated != value) { lastUpdated = value; if (LastUpdatedChanged != null) LastUpdatedChanged(this, value); } }
        }

        public int PageViews
        {
            get { return pageViews; }
            internal set { if (pageViews != value) { pageViews = value; if (PageViewsChanged != null) PageViewsChanged(this, value); } }
        }

        public double Rating
        {
            get { return rating; }
            // The comparison is exact: 4.67 read again parses to the same double and raises
            // nothing, while 4.67 to 4.68 raises RatingChanged once.
            internal set { if (rating != value) { rating = value; if (RatingChanged != null) RatingChanged(this, value); } }
        }

        public int Votes
        {
            get { return votes; }
            internal set { if (votes != value) { votes = value; if (VotesChanged != null) VotesChanged(this, value); } }
        }

        public double Popularity
        {
            get { return popularity; }
            internal set { if (popularity != value) { popularity = value; if (PopularityChanged != null) PopularityChanged(this, value); } }
        }
    }
}
