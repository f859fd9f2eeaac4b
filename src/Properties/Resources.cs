namespace Profiles4Lync.Properties {

    /// <summary>
    /// The program's embedded art. profile4lync_new.ico is a blank placeholder for the tray icon.
    /// </summary>
    internal class Resources {

        internal static System.Drawing.Icon profile4lync_new {
            get {
                return new System.Drawing.Icon(typeof(Resources).Assembly.GetManifestResourceStream("Profiles4Lync.Resources.profile4lync_new.ico"));
            }
        }
    }
}
