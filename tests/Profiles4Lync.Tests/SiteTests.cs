/*
 * Round-trips a full seven-field profile line through Site and back, and checks that the default
 * line "," gives all-empty fields and ManualDNS false.
 */
using Xunit;

namespace Profiles4Lync.Tests
{
    public class SiteTests
    {
        // The line that Setup saves to SiteN, Export writes and Import reads back.
        [Fact]
        public void ProfileLineParsesIntoItsFieldsAndBack()
        {
            const string line = "Work,jo@example.com,EXAMPLE\\jo,secret,True,int.example.com,ext.example.com";

            Site site = new Site(line);
            Site empty = new Site(",");

            Assert.Equal(new[] { "Work", "jo@example.com", "EXAMPLE\\jo", "secret", "int.example.com", "ext.example.com" },
                         new[] { site.Name, site.Address, site.Username, site.Password, site.IntUrl, site.ExtUrl });
            Assert.True(site.ManualDNS);
            // Exact equality holds because ManualDNS true prints as "True", the same text that the
            // parser compares against.
            Assert.Equal(line, site.ConvertToString());
            Assert.All(new[] { empty.Name, empty.Address, empty.Username, empty.Password, empty.IntUrl, empty.ExtUrl },
                       field => Assert.Equal(string.Empty, field));
            Assert.False(empty.ManualDNS);
        }
    }
}
