/*
 * Remembers across runs the strip shown last and the highest strip number known. It opens the
 * user's application store afresh on every get and set, so nothing is held in memory between
 * calls.
 */
using System.IO;
using System.IO.IsolatedStorage;

namespace xkcdViewer
{
    /// <summary>
    /// The application: holds the position to remember between runs.
    /// </summary>
    public class App
    {
        private const string _stateFile = "xkcdAppState.txt";

        // Kept in isolated storage as "LastViewImage MaxImageId"; nothing saved gives null
        public static xkcdApplicationState xkcdAppState
        {
            get
            {
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (!store.FileExists(_stateFile)) return null;
                    using (StreamReader reader = new StreamReader(store.OpenFile(_stateFile, FileMode.Open)))
                    {
                        // The text is split on single spaces: "2 5" gives LastViewImage 2 and
                        // MaxImageId 5. Text with no space makes state[1] throw, and a part that
                        // is not a number makes int.Parse throw.
                        string[] state = reader.ReadToEnd().Split(' ');
                        return new xkcdApplicationState { LastViewImage = int.Parse(state[0]), MaxImageId = int.Parse(state[1]) };
                    }
                }
            }
            set
            {
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                using (StreamWriter writer = new StreamWriter(store.CreateFile(_stateFile)))
                {
                    // CreateFile replaces any earlier file, so only the last value set is kept.
                    writer.Write(value.LastViewImage + " " + value.MaxImageId);
                }
            }
        }
    }
}
