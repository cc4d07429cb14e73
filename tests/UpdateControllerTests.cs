/*
 * Tests UpdateController against a local PageServer page. CheckForUpdate should take the last
 * Version entry of an XML feed. CheckForByondUpdate should give the text of the last link
 * containing "byondexe", or an empty string when none does.
 */
using Xunit;

namespace byond2exe.Tests
{
    public class UpdateControllerTests
    {
        [Fact]
        public void CheckForUpdate_GivesLastVersionOfFeedAtUrl()
        {
            using (var server = new PageServer("<Updates><Version><Name>2.0.1</Name><Link>http://old</Link></Version>"
                + "<Version><Name>2.0.3</Name><Link>http://new</Link></Version></Updates>"))
            {
                // The URL is passed in directly, so unlike the ServerManager tests no proxy is
                // needed.
                UpdateModel update = new UpdateController().CheckForUpdate(server.Url);

                Assert.Equal("2.0.3", update.LatestVersion);
                Assert.Equal("http://new", update.UpdateURL);
            }
        }

        [Theory]
        [InlineData("<a href='/a'>byondexe 512</a><a href='/b'>zip</a><a href='/c'>byondexe 513</a><a href='/d'>notes</a>", "byondexe 513")]
        [InlineData("<a href='/a'>zip</a><a href='/b'>notes</a>", "")]
        public void CheckForByondUpdate_GivesTextOfLastByondexeLink(string links, string expected)
        {
            using (var server = new PageServer("<html><body>" + links + "</body></html>"))
            {
                Assert.Equal(expected, UpdateController.CheckForByondUpdate(server.Url));
            }
        }
    }
}
