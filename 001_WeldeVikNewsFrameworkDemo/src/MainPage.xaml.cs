/*
 * Code-behind for an empty phone page built from its XAML.
 */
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
