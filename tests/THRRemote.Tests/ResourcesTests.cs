using MainApplication.Properties;
using Xunit;

namespace THRRemote.Tests
{
    public class ResourcesTests
    {
        // the EULA and the transmitter agreement are looked up by ResourceManager under MainApplication.Properties.Resources
        [Fact]
        public void agreementTextsAreEmbeddedWhereResourceManagerLooks()
        {
            // An empty string fails as well, since a blank agreement text is no better than a
            // missing one.
            Assert.False(string.IsNullOrEmpty(Resources.ResourceManager.GetString("eulapage")));
            Assert.False(string.IsNullOrEmpty(Resources.g10tagreement));
        }
    }
}
