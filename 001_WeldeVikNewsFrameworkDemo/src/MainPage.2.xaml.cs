/*
 * Code-behind for the main page, which only loads its XAML: an empty grid.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace WeldeVik.NewsFramework.Demo
{
    public partial class MainPage : PhoneApplicationPage
    {
        public MainPage()
        {
            InitializeComponent();
        }
    }
}
