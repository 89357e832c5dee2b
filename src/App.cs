namespace xkcdViewer
{
    /// <summary>
    /// The application: holds the position to remember.
    /// </summary>
    public class App
    {
        public static xkcdApplicationState xkcdAppState { get; set; }
    }
}
