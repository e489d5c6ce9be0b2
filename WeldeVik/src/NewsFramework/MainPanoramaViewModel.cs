namespace WeldeVik.NewsFramework
{
    /// <summary>
    /// The view model of the main panorama.
    /// </summary>
    internal sealed class MainPanoramaViewModel
    {
    }
}
