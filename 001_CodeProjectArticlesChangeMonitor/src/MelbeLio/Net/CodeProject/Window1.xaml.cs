/*
 * Shows a live grid of the articles an ArticlesSummary reports for the member ID typed into the
 * window, and can pop up a notice when they change. Connecting builds a new summary, subscribes to
 * its ArticleAdded event, turns on auto-update and runs one update. Each added article gets a
 * DataRow, kept in a map, and handlers for its six change events. Every handler moves onto the UI
 * thread with Dispatcher.Invoke, writes the article's current value into its row and, outside the
 * initial sync, redraws the grid through updateTable.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Diagnostics;
using System.Data;
using System.Windows.Threading;
using MelbeLio.WPF.DataTableDataGridView;
using MelbeLio.WPF.StandardPopups;

namespace MelbeLio.Net.CodeProject
{
    /// <summary>
    /// Interaction logic for Window1.xaml
    /// </summary>
    public partial class Window1 : Window
    {
        /// <summary>
        /// Stays null until the first connect and is replaced on every later connect, so the update
        /// button does nothing before then.
        /// </summary>
        ArticlesSummary summary = null;
        DataTable dataTable = new DataTable();
        /// <summary>
        /// Lets each change handler find the row of the article that raised the event.
        /// Dictionary.Add throws if the same article is added twice.
        /// </summary>
        Dictionary<Article, DataRow> dataRows = new Dictionary<Article, DataRow>();
        /// <summary>
        /// Stays true while the first connect's update() runs, so that batch fills rows without a
        /// redraw per row or popups. It is set false after that and never set back, so articles
        /// added by a later connect redraw and alert one by one.
        /// </summary>
        bool initialSync = true;

        public Window1()
        {
            InitializeComponent();
            // These column names are the keys the handlers use to write cells, so renaming one
            // means changing the matching handler too.
            dataTable.Columns.Add("Title");
            dataTable.Columns.Add("Last Updated");
            dataTable.Columns.Add("Page Views");
            dataTable.Columns.Add("Rating");
            dataTable.Columns.Add("Votes");
            dataTable.Columns.Add("Popularity");
            // Shows the empty grid with its headers before any member is connected.
            updateTable();
        }

        private void connectButton_Click(object sender, RoutedEventArgs e)
        {
            if (summary != null)
            {
                // Stops the old summary's auto-update before it is dropped, then empties both the
                // table and the map so the new summary's articles start from a clean grid.
                summary.AutoUpdate = false;
                summary = null;
                dataTable.Rows.Clear();
                dataRows.Clear();
                updateTable();
            }
            summary = new ArticlesSummary(memberIDTextBox.Text);
            summary.ArticleAdded += new ArticlesSummary.ArticleAddedEventDelegate(summary_ArticleAdded);
            summary.AutoUpdate = true;
            // Articles added on this thread during update() are filled in without a redraw each,
            // and the call after initialSync is cleared redraws them once.
            summary.update();
            initialSync = false;
            updateTable();
        }

        private void summary_ArticleAdded(object sender, Article article)
        {
            // Auto-update adds articles from a background thread, and the table, the map and the
            // popup are only touched on the UI thread.
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, (RefreshDelegate)delegate() { summary_ArticleAdded(sender, article); });
                return;
            }
            DataRow r = dataTable.NewRow();
            // The row is mapped and added before the handlers are attached, so a change event can
            // already find it.
            dataRows.Add(article, r);
            dataTable.Rows.Add(r);
            article.TitleChanged += new Article.TitleChangedEventDelegate(article_TitleChanged);
            article.LastUpdatedChanged +=new Article.LastUpdatedChangedEventDelegate(article_LastUpdatedChanged);
            article.PageViewsChanged +=new Article.PageViewsChangedEventDelegate(article_PageViewsChanged);
            article.RatingChanged +=new Article.RatingChangedEventDelegate(article_RatingChanged);
            article.VotesChanged +=new Article.VotesChangedEventDelegate(article_VotesChanged);
            article.PopularityChanged +=new Article.PopularityChangedEventDelegate(article_PopularityChanged);
            r["Title"] = article.Title;
            r["Last Updated"] = article.LastUpdated;
            r["Page Views"] = article.PageViews;
            r["Rating"] = article.Rating;
            r["Votes"] = article.Votes;
            r["Popularity"] = article.Popularity;
            // During the initial sync there is neither a redraw nor a popup for each added
            // article.
            if (!initialSync) 
            {
                updateTable();
                if (soundAlertCheckBox.IsChecked.Value)
                {
                    SimplePopup.ShowPopup(article.Title + " added");
                }
            }
        }

        void article_PopularityChanged(object sender, double value)
        {
            // Invoke blocks the raising thread until the cell is written, and when called from the
            // UI thread it runs the delegate at once.
            this.Dispatcher.Invoke(
                DispatcherPriority.Normal,
                (RefreshDelegate)delegate()
                {
                    // The cell gets the article's current property rather than the event argument.
                    // An article that is not in the map makes the indexer throw
                    // KeyNotFoundException.
                    dataRows[((Article)sender)]["Popularity"] = ((Article)sender).Popularity;
                    if (!initialSync)
                    {
                        updateTable();
                    }
                    // Unlike the votes, rating and last-update handlers, this popup is not gated
                    // by initialSync, only by the checkbox.
                    if (soundAlertCheckBox.IsChecked.Value)
                    {
                        SimplePopup.ShowPopup(((Article)sender).Title + " popularity changed to " + value);
                    }
                }
            );
        }

        void article_VotesChanged(object sender, int value)
        {
            this.Dispatcher.Invoke(
                DispatcherPriority.Normal,
                (RefreshDelegate)delegate()
                {
                    dataRows[((Article)sender)]["Votes"] = ((Article)sender).Votes;
                    if (!initialSync)
                    {
                        updateTable();
                        if (soundAlertCheckBox.IsChecked.Value)
                        {
                            SimplePopup.ShowPopup(((Article)sender).Title + " votes changed to " + value);
                        }
                    }
                }
            );
        }

        void article_RatingChanged(object sender, double value)
        {
            this.Dispatcher.Invoke(
                DispatcherPriority.Normal,
                (RefreshDelegate)delegate()
                {
                    dataRows[((Article)sender)]["Rating"] = ((Article)sender).Rating;
                    if (!initialSync)
                    {
                        updateTable();
                        if (soundAlertCheckBox.IsChecked.Value)
                        {
                            SimplePopup.ShowPopup(((Article)sender).Title + " rating changed to " + value);
                        }
                    }
                }
            );
        }

        /// <summary>
        /// Page view and title changes redraw the grid but never show a popup.
        /// </summary>
        void article_PageViewsChanged(object sender, int value)
        {
            this.Dispatcher.Invoke(
                DispatcherPriority.Normal,
                (RefreshDelegate)delegate()
                {
                    dataRows[((Article)sender)]["Page Views"] = ((Article)sender).PageViews;
                    if (!initialSync)
                    {
                        updateTable();
                    }
                }
            );
        }

        void article_LastUpdatedChanged(object sender, DateTime value)
        {
            this.Dispatcher.Invoke(
                DispatcherPriority.Normal,
                (RefreshDelegate)delegate()
                {
                    dataRows[((Article)sender)]["Last Updated"] = ((Article)sender).LastUpdated;
                    if (!initialSync)
                    {
                        updateTable();
                        if (soundAlertCheckBox.IsChecked.Value)
                        {
                            SimplePopup.ShowPopup(((Article)sender).Title + " last update changed to " + value);
                        }
                    }
                }
            );
        }

        void article_TitleChanged(object sender, string value)
        {
            this.Dispatcher.Invoke(
                DispatcherPriority.Normal,
                (RefreshDelegate)delegate()
                {
                    dataRows[((Article)sender)]["Title"] = ((Article)sender).Title;
                    if (!initialSync)
                    {
                        updateTable();
                    }
                }
            );
        }

        /// <summary>
        /// A parameterless delegate type lets the anonymous methods be cast and handed to
        /// Dispatcher.Invoke.
        /// </summary>
        private delegate void RefreshDelegate();

        private void updateButton_Click(object sender, RoutedEventArgs e)
        {
            if (summary != null)
            {
                summary.update();     
            }
        }

        /// <summary>
        /// Rebinds the whole DataTable to the view, then restyles the header and the even rows.
        /// Every change handler calls this once per changed value.
        /// </summary>
        private void updateTable()
        {
            dataView.updateTable(dataTable);
            dataView.styleHeaderCellBackgrounds(new SolidColorBrush(Color.FromRgb(200, 200, 255)));
            dataView.styleEvenRowCellBackgrounds(new SolidColorBrush(Color.FromRgb(225,225,255)));
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Killing the process ends every thread it has, including any that auto-update still
            // runs, when the window closes.
            Process.GetCurrentProcess().Kill();
        }
    }
}
