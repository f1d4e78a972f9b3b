using VagcVersions;
using Xunit;

namespace VAGC4.Tests
{
    /// <summary>
    /// versieteksten van de datafiles zoals VersionsView ze toont
    /// </summary>
    public class VersionsTests
    {
        [Fact]
        public void Data_versions_are_converted_for_display()
        {
            // The part after "/" is used: 20231105a becomes 3.11.05a, the year cut to its last
            // digit.
            Assert.Equal("3.11.05a", Versions.ConvertVersion("4.0.0.0/20231105a"));
            Assert.Equal("20231105a", Versions.GetShortversion("4.0.0.0/20231105a"));
            // Without "/", the whole text is returned.
            Assert.Equal("4.0.0.0", Versions.GetShortversion("4.0.0.0"));
            // Null in gives null out.
            Assert.Null(Versions.ConvertVersion(null));
        }
    }
}
