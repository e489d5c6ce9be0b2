/*
 * Code-behind for the main page, which holds the framework's MainPagePanorama.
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
