/*
 * Builds the data behind the categories list and turns a pick in that list into navigation.
 * LoadData copies each App.Feeds entry into Items, the collection a list control binds to.
 * HandleSelection, a static handler for that list's selection event, reads the chosen entry's feed
 * name back out and opens the article list page for it.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Controls;
using WeldeVik.WindowsPhone;

namespace WeldeVik.NewsFramework
{
    /// <summary>
    /// A UI-friendly wrapper for the list of feed categories.
    /// </summary>
    public sealed class CategoryViewModel : INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Gets the items in this group.
        /// </summary>
        /// <returns>A collection of ItemViewModel objects.</returns>
        public ObservableCollection<ItemViewModel> Items
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value that indicates if the data has loaded successfully.
        /// </summary>
        /// <returns>true if the data has been loaded; otherwise false.</returns>
        public bool IsDataLoaded
        {
            get;
            private set;
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CategoryViewModel"/> class.
        /// </summary>
        public CategoryViewModel()
        {
            // Created once here and never replaced, so a binding made before LoadData still sees
            // the entries it adds.
            Items = new ObservableCollection<ItemViewModel>();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Fills the Items collection with one ItemViewModel per configured feed.
        /// </summary>
        public void LoadData()
        {
            // Clearing first lets LoadData run again without appending a second entry per feed.
            this.Items.Clear();
            // Each feed's key, its name, becomes LineOne; with no feeds, Items stays empty but
            // IsDataLoaded is still set.
            foreach (var f in App.Feeds)
            {
                Items.Add(
                    new ItemViewModel()
                    {
                        LineOne = f.Key,
                        LineTwo = f.Value.Subtitle,
                        LineThree = f.Value.URL
                    });
            }
            this.IsDataLoaded = true;
        }
        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Raised when a property on this object has a new value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises this object's PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">The property that has a new value.</param>
        private void NotifyPropertyChanged(String propertyName)
        {
            // The local copy keeps a handler detached after the null check from turning the call
            // into a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region Event handler for tap event on CategoryView items

        public static void HandleSelection(object sender, SelectionChangedEventArgs e)
        {
            // Expects a ListBox whose items are ItemViewModels; otherwise a cast gives null and the
            // next lines throw. A cleared selection opens nothing.
            ListBox myListBox = sender as ListBox;
            // The feed name (LineOne) is the value FormatWith puts into the title query parameter
            // of the article list address.
            if (myListBox.SelectedIndex > -1)
            {
                Fx.Instance.GoToPageInAssembly(FxConstants.LocalNamespace, "/Pages/RssList.xaml?title={0}".FormatWith((myListBox.SelectedItem as ItemViewModel).LineOne));
            }
        }
        #endregion
    }
}
