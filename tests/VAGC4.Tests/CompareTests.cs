using VagcLabelFile;
using VagcLogFile;
using Xunit;

namespace VAGC4.Tests
{
    /// <summary>
    /// de codering uit de referentielog van een dubbel gecodeerde module, kort en lang
    /// </summary>
    public class CompareTests
    {
        [Fact]
        public void Double_coded_reference_gives_padded_short_and_long_coding()
        {
            // 5K0920XXX17 uit de data: korte codering 00000, lange codering van twee bytes
            LabelFile.Label = new Filedata() { ShortLength = 5, LongLength = 4 };
            LabelFile.Reflogitem = new LogItem() { Coding = "04D2" };
            LabelFile.RecalcREFCoding();
            Assert.Equal("04D2", LabelFile.RefLongCoding);
            Assert.Equal("01234", LabelFile.RefShortCoding);

            LabelFile.Reflogitem = new LogItem() { Coding = "01234" };
            LabelFile.RecalcREFCoding();
            Assert.Equal("01234", LabelFile.RefShortCoding);
            Assert.Equal("04D2", LabelFile.RefLongCoding);
        }
    }
}
