using System.Collections.Generic;
using System.Windows;

namespace Profiles4Lync
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The 40 profiles, SiteList[i] read from setting Site(i + 1).
        /// </summary>
        public static List<Site> SiteList = new List<Site>();

        protected override void OnStartup(StartupEventArgs e)
        {
            // Filled at startup, before StartupUri opens the main window, which reads the list on load.
            for (int i = 1; i <= 40; i++)
            {
                SiteList.Add(new Site((string)Profiles4Lync.Properties.Settings.Default["Site" + i]));
            }
            base.OnStartup(e);
        }
    }
}
