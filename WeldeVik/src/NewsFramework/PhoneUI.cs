/*
 * Styles pages from the phone theme and settings. The theme is inferred from the
 * PhoneBackgroundColor resource and picks one of two background image paths from settings, while
 * the PageOrientation setting fixes which orientations a page supports.
 */
namespace WeldeVik.NewsFramework
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using Microsoft.Phone.Controls;
    using WeldeVik.WindowsPhone;

    internal sealed class PhoneUI
    {        
        public static PhoneBackground CurrentPhoneBackground
        {
            get
            {
                var color = Application.Current.Resources["PhoneBackgroundColor"].ToString();
                // Only the exact string "#FF000000", opaque black, counts as dark; any other
                // color, including other dark shades, is treated as light.
                return color == "#FF000000" ? PhoneBackground.Dark : PhoneBackground.Light;
            }
        }

        public static ImageBrush GetBackgroundBrush()
        {
            var brush = new ImageBrush();

            Uri bgPath;

            switch (CurrentPhoneBackground)
            {
                case PhoneBackground.Dark:
                     // The path comes from settings and is used as a relative URI.
                     bgPath = new Uri(Fx.Instance.Settings[FxConstants.DarkThemeBackground], UriKind.Relative);
                    break;
                default:
                    bgPath = new Uri(Fx.Instance.Settings[FxConstants.LightThemeBackground], UriKind.Relative);
                    break;
            }

            brush.ImageSource = new BitmapImage(bgPath);

            return brush;
        }

        public static void ConstructPage(Page page)
        {
            var applicationPage = page as PhoneApplicationPage;
            
            switch (Fx.Instance.Settings[FxConstants.PageOrientation])
            {
                // Values are matched case-sensitively; anything else, including an empty setting,
                // allows both orientations.
                case "Landscape":
                    applicationPage.SupportedOrientations = SupportedPageOrientation.Landscape;
                    break;
                case "Portrait":
                    applicationPage.SupportedOrientations = SupportedPageOrientation.Portrait;
                    break;
                default:
                    applicationPage.SupportedOrientations = SupportedPageOrientation.PortraitOrLandscape;
                    break;
            }
        }
    }
}
