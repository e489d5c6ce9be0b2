namespace WeldeVik.NewsFramework
{
    /// <summary>
    /// The app's settings, by name.
    /// </summary>
    public interface IAppSettings
    {
        string this[string name] { get; }
    }
}
