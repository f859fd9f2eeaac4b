using Xunit;

namespace Profiles4Lync.Tests
{
    public class LyncControllerTests
    {
        // UpdateConnectionStatus switches on these texts to style the status line and poll again.
        [Fact]
        public void HumanReadableStateGivesTheStatusLineTexts()
        {
            Assert.Equal("Not Running", LyncController.GetHumanReadableState(LyncClientState.lcsNotRunning));
            Assert.Equal("Signed In", LyncController.GetHumanReadableState(LyncClientState.lcsSignedIn));
            Assert.Equal("Unknown", LyncController.GetHumanReadableState((LyncClientState)42));
        }
    }
}
