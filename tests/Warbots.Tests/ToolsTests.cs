/*
 * Unit tests of WARTools and SecurityUtils helpers that need no game server.
 */
using Xunit;

namespace Warbots.Tests
{
    public class ToolsTests
    {
        /// <summary>
        /// Worked cases: 65000 ms is 65 s, giving "1:05". 93784000 ms is 26 h 3 min 4 s, giving
        /// "26:03:04", or "1:02:03:04" when days are split off.
        /// </summary>
        [Theory]
        [InlineData(5000L, false, "5")]
        [InlineData(65000L, false, "1:05")]
        [InlineData(3605000L, false, "1:05")]
        [InlineData(93784000L, false, "26:03:04")]
        [InlineData(93784000L, true, "1:02:03:04")]
        public void TimeToStringDropsZeroFieldsAndFoldsDays(long msec, bool isNeedDay, string expected)
        {
            Assert.Equal(expected, WARTools.TimeToString(msec, isNeedDay));
        }

        [Fact]
        public void LoginHashesIgnoreTheCaseOfTheLoginOnly()
        {
            // The same password with a differently cased login gives the same hash, but a change
            // of case in the password does not.
            string hash = WARTools.GetHASH64FromEMailAndPassword("Pilot@Mail.Test", "secret12");
            Assert.Equal(hash, WARTools.GetHASH64FromEMailAndPassword("pilot@mail.test", "secret12"));
            Assert.NotEqual(hash, WARTools.GetHASH64FromEMailAndPassword("pilot@mail.test", "Secret12"));
            // A null and an empty password hash alike. The result is 64 lowercase hex characters.
            Assert.Equal(SecurityUtils.CalcHash("Guest", null), SecurityUtils.CalcHash("guest", ""));
            Assert.NotEqual(SecurityUtils.CalcHash("guest", "123"), SecurityUtils.CalcHash("guest", ""));
            Assert.Matches("^[0-9a-f]{64}$", SecurityUtils.CalcHash("guest", "123"));
        }
    }
}
