/*
 * Fills the latest list with one entry per configured feed and opens the article view when an
 * entry is picked. LoadData rebuilds Items from App.Feeds each time it runs. HandleSelection is
 * static and is attached to the list's selection event. It takes the picked entry's feed name,
 * which LoadData stored in LineOne, and uses it to build the article view address.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Controls;
using WeldeVik.WindowsPhone;

namespace WeldeVik.NewsFramework
{
    /// <summary>
    /// A UI-friendly wrapper for the list of latest feeds.
    /// </summary>
    public sealed class LatestViewModel : INotifyPropertyChanged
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
        /// Initializes a new instance of the <see cref="LatestViewModel"/> class.
        /// </summary>
        public LatestViewModel()
        {
            // Items is set only here, so any control bound to it keeps receiving the changes
            // LoadData makes.
            Items = new ObservableCollection<ItemViewModel>();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Fills the Items collection with one ItemViewModel per configured feed.
        /// </summary>
        public void LoadData()
        {
            // Emptying the collection before refilling means repeated loads mirror App.Feeds
            // instead of growing.
            this.Items.Clear();
            // Entries follow the enumeration order of App.Feeds: name, then Subtitle, then URL. An
            // empty feed set still ends with IsDataLoaded true.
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
            // The event is read once into a local so the check and the call see the same delegate.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region Event handler for tap event on LatestView items

        public static void HandleSelection(object sender, SelectionChangedEventArgs e)
        {
            // Requires sender to be a ListBox holding ItemViewModels; a cleared selection opens
            // nothing.
            ListBox myListBox = sender as ListBox;
            if (myListBox.SelectedIndex > -1)
            {
                Fx.Instance.GoToPageInAssembly(FxConstants.LocalNamespace, "/Pages/RssView.xaml?feed={0}&item={1}".FormatWith(
                    (myListBox.SelectedItem as ItemViewModel).LineOne, myListBox.SelectedIndex));
            }
        }
        #endregion
    }
}
