/*
 * Sorts the list's default collection view when a GridView column header is clicked, using the
 * property path stored in that column's SortPropertyName attached property. A click on a new
 * header sorts ascending, and repeated clicks on the same header toggle the direction. Header
 * templates from a resource dictionary mark the sorted column and its direction.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.ComponentModel;

namespace GalteDor
{
    /// <summary>
    /// Incorporates a Design reuseable ListView with sorting via column Header mouse clicks.
    /// Depending on if not yet clicked, ascending or descending order, a change of styling occurs.
    /// </summary>
    public class ObberaListView : ListView
    {
        public ObberaListView()
            : base()
        {
            // Header clicks bubble up as ButtonBase click events; other buttons inside the list
            // raise the same event, and the handler filters them out by their original source.
            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(this.GridViewColumnHeaderClickedHandler));
        }

        /// <summary>
        /// Set on each GridViewColumn. With no metadata the default is null, and a null or empty
        /// value leaves the column unsortable.
        /// </summary>
        public static readonly DependencyProperty SortPropertyNameProperty =
            DependencyProperty.RegisterAttached(
                "SortPropertyName",
                typeof(string),
                typeof(ObberaListView),
                null
                );

        public static string GetSortPropertyName(DependencyObject dependencyObject)
        {
            return (string)dependencyObject.GetValue(SortPropertyNameProperty);
        }

        public static void SetSortPropertyName(DependencyObject dependencyObject, string value)
        {
            dependencyObject.SetValue(SortPropertyNameProperty, value);
        }

        /// <summary>
        /// The last sorted header and direction are kept so that a repeat click can toggle;
        /// lastDirection starts as Ascending, the enum's default value.
        /// </summary>
        private GridViewColumnHeader lastHeaderClicked;
        private ListSortDirection lastDirection;

        private void GridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;

            ListSortDirection direction;
            System.Windows.DataTemplate template = null;

            // The styling dictionary containing the template types to differentiate an ascending or
            // descending sort operation for visual purpose.
            System.Windows.ResourceDictionary resources = new ResourceDictionary();
            // The dictionary is loaded from the assembly's resources on every click and supplies
            // the Header, HeaderUp and HeaderDown templates.
            resources.Source = new Uri("GalteDor;Component/Resources/ObberaListViewDictionary.xaml", UriKind.Relative);

            // The Padding header fills the space after the last column and is not a real column,
            // so clicks on it are ignored.
            if (headerClicked != null && headerClicked.Role != GridViewColumnHeaderRole.Padding)
            {
                // Read from the column, not the header, so the attached property must be set on
                // the GridViewColumn.
                string sortBy = GetSortPropertyName(headerClicked.Column);

                // A different header starts at ascending; if it can sort, the previously sorted
                // header gets back its plain Header template.
                if (headerClicked != lastHeaderClicked)
                {
                    direction = ListSortDirection.Ascending;

                    // Remove prior styling from the last sort element.
                    if (lastHeaderClicked != null && !string.IsNullOrEmpty(sortBy))
                    {
                        lastHeaderClicked.Column.HeaderTemplate = resources["Header"] as DataTemplate;
                    }
                }
                else
                {
                    // Same header: the direction flips, so a first click sorts ascending with
                    // HeaderUp and a second sorts descending with HeaderDown.
                    if (lastDirection == ListSortDirection.Ascending)
                    {
                        direction = ListSortDirection.Descending;
                        template = resources["HeaderDown"] as DataTemplate;
                    }
                    else
                    {
                        direction = ListSortDirection.Ascending;
                        template = resources["HeaderUp"] as DataTemplate;
                    }
                }

                // Assign a SortPropertyName in attached properties for ease in Binding to your Sort Properties
                if (!string.IsNullOrEmpty(sortBy))
                {
                    // The remembered header and direction change only when the column has a sort
                    // path, so clicks on unsortable columns leave the toggle state as it was. The
                    // template is then picked again from the final direction.
                    Sort(sortBy, direction);
                    lastHeaderClicked = headerClicked;
                    lastDirection = direction;

                    if (direction == ListSortDirection.Ascending)
                    {
                        template = resources["HeaderUp"] as DataTemplate;
                    }
                    else
                    {
                        template = resources["HeaderDown"] as DataTemplate;
                    }

                    headerClicked.Column.HeaderTemplate = template;
                }
            }
        }

        private void Sort(string sortBy, ListSortDirection direction)
        {
            // With no ItemsSource there is no default view and nothing is sorted. Clearing the
            // existing descriptions keeps a single sort column, and Refresh rebuilds the view in
            // the new order.
            ICollectionView dataView = CollectionViewSource.GetDefaultView(this.ItemsSource);

            if (dataView != null)
            {
                dataView.SortDescriptions.Clear();
                SortDescription sd = new SortDescription(sortBy, direction);
                dataView.SortDescriptions.Add(sd);
                dataView.Refresh();
            }
        }
    }
}
