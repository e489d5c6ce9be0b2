using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace WeldeVik.NewsFramework
{
    /// <summary>
    /// A list of articles, as a list control binds to it.
    /// </summary>
    public sealed class RssListViewModel
    {
        #region Public Properties

        public ObservableCollection<ItemViewModel> Items { get; private set; }

        #endregion

        #region Constructor

        public RssListViewModel(List<RssItem> items)
        {
            Items = new ObservableCollection<ItemViewModel>();
            items.CopyToObservableCollection(Items);
        }

        #endregion
    }
}
