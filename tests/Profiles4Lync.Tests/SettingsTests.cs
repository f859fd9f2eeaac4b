/*
 * Checks that a value written to the real user settings store survives Save and Reload, then puts
 * the old Site40 line back.
 */
using Profiles4Lync.Properties;
using Xunit;

namespace Profiles4Lync.Tests
{
    public class SettingsTests
    {
        // Setup (OK) and Import save the profile lines; the next start reads them back.
        [Fact]
        public void SavedProfileLineComesBackAfterReload()
        {
            Settings settings = Settings.Default;
            string before = settings.Site40;
            try
            {
                settings.Site40 = "Home,me@example.org,EXAMPLE\\me,pw,False,,";
                settings.Save();
                // Overwriting the value after Save makes the assertion prove that Reload read the
                // saved value rather than the in-memory one.
                settings.Site40 = ",";

                settings.Reload();

                Assert.Equal("Home,me@example.org,EXAMPLE\\me,pw,False,,", settings.Site40);
            }
            finally
            {
                settings.Site40 = before;
                settings.Save();
            }
        }
    }
}
