using System.Linq;
using VagcData.Changelog;
using Xunit;

namespace VAGC4.Tests
{
    /// <summary>
    /// de VCDS debuglogs lezen, nieuwste eerst, met hun adressen
    /// </summary>
    public class ChangelogTests
    {
        /// <summary>
        /// Reading the same debug folder twice must not double the entries; the second read
        /// replaces the first, so exactly three logs remain.
        /// </summary>
        [Fact]
        public void Debug_logs_are_read_newest_first_with_their_addresses()
        {
            // een tweede lezing vervangt de eerste
            Assert.True(Changelog.ReadChangeLogs(TestData.Path("Debug")));
            Assert.True(Changelog.ReadChangeLogs(TestData.Path("Debug")));
            Changelog.GetChangeAdresses();

            var logs = Changelog.Changelogs;
            // The logs are ordered by their date, newest first.
            Assert.Equal(new[] { "2026-12-14 10:01:02", "2026-11-12 16:45:00", "2025-06-08 09:05:04" }, logs.Select(l => l.Date));
            Assert.Equal(new[] { "Coding", "Adaptation", "Coding" }, logs.Select(l => l.Logtype));
            Assert.Equal(" (Installation List)", logs[0].Channel);
            Assert.Null(logs[2].Channel);
            Assert.Equal("02", logs[1].Channel);
            Assert.Equal("0F2A0C80", logs[2].From);
            Assert.Equal("0F2A0C81", logs[2].To);
            Assert.Equal("1K0 937 087 K", logs[0].Software);
            Assert.All(logs, l => Assert.Equal("12345", l.Id));
            // Addresses is filled only by GetChangeAdresses, called after the read. Three logs
            // give two addresses, so an address shared by several logs is listed once.
            Assert.Equal(new[] { "09", "17" }, Changelog.Addresses);
        }

        [Fact]
        public void No_debug_path_reads_nothing()
        {
            // A null debug path returns false instead of throwing.
            Assert.False(Changelog.ReadChangeLogs(null));
        }
    }
}
