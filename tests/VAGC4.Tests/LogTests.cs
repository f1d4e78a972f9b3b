using System;
using System.Collections.Generic;
using System.Linq;
using CommonFunctions;
using VagcLogFile;
using Xunit;

namespace VAGC4.Tests
{
    /// <summary>
    /// een log vertalen en in modules splitsen zoals Log.ReadLogFile / OpenLogFile dat doen
    /// </summary>
    public class LogTests
    {
        public LogTests()
        {
            // Module names come from the ECU list, so it must be filled before any log is parsed.
            TestData.FillEculist();
        }

        /// <summary>
        /// het adreswoord zoals Log.ReadLogFile het uit de tekst haalt
        /// </summary>
        static string Addressword(string text)
        {
            // This matches "Adres", "Adress", "Address" or "Addres" in any case, or "direcci", at
            // the start of a line.
            int displ = text.RegexIndexOf("\r\n(?i)add*ress*|\r\ndirecci");
            // The word runs from after the line break up to the address digits, so the trailing
            // space stays: "Address ".
            return text.Substring(displ + 2, text.RegexIndexOf(displ, "\\d+") - 2);
        }

        static List<LogItem> Parts(string translated, out LogHeader header)
        {
            // The header is passed by ref, so ReadLogparts can fill or replace it; Engine and ABS
            // are read from it afterwards.
            header = new LogHeader() { Path = "/logs/" };
            return Log.ReadLogparts(translated, ref header);
        }

        [Fact]
        public void Vcds_english_log_gives_modules_software_codings_and_date()
        {
            string text = TestData.Read("vcds_en.txt");
            Assert.Equal("Address ", Addressword(text));
            var ecus = Parts(Log.TranslateVCDS(text, Addressword(text)), out LogHeader header);

            // A sub-module gets its parent address with a suffix, "09-1", and the modules keep the
            // order of the log.
            Assert.Equal(new[] { "01", "03", "09", "09-1", "17", "44" }, ecus.Select(e => e.Address));
            LogItem engine = ecus[0];
            Assert.Equal("01 Engine", engine.Name);
            Assert.Equal("03C 906 027 AR", engine.SW);
            Assert.Equal("0000071", engine.Coding);
            Assert.Equal("03C-906-027-CAX.clb", engine.Loglabel);
            Assert.False(engine.HasError);
            Assert.Equal("03 ABS Brakes (J104)", ecus[1].Name);
            // The header takes Engine and ABS from the software numbers of modules 01 and 03.
            Assert.Equal("03C 906 027 AR", header.Engine);
            Assert.Equal("1K0 907 379 AC", header.ABS);

            LogItem electrics = ecus[2];
            Assert.Equal("0F2A0C81", electrics.Coding);
            Assert.True(electrics.HasError);
            Assert.Single(electrics.ErrorList);
            Assert.StartsWith("01800 - Light Switch", electrics.ErrorList[0]);
            Assert.True(ecus[3].IsSub);
            Assert.Equal("09-1 Wiper Motor   H04 0100", ecus[3].Name);
            Assert.Equal("00064", ecus[3].Coding);

            // een module waarvan de tekst "ss" binnen een woord heeft
            Assert.Equal("EPS Assist Pressure  H10 0501", ecus[5].Component);
            Assert.Equal("44 Steering Assist", ecus[5].Name);

            Log.GetVcdslogDate(Common.TextSplit(text), "vcds_en.txt", header);
            // The expected date goes through DateTime.ToString, so it follows the current culture
            // just as header.Date does.
            Assert.Equal(new DateTime(2026, 12, 14, 10, 15, 30).ToString(), header.Date);
            Assert.Equal("12345", header.Id);
        }

        [Fact]
        public void Vcds_german_log_is_translated()
        {
            string text = TestData.Read("vcds_de.txt");
            Assert.Equal("Adresse ", Addressword(text));
            var ecus = Parts(Log.TranslateVCDS(text, Addressword(text)), out LogHeader header);

            // Language is a static set by the last translation, so it is checked right after
            // TranslateVCDS.
            Assert.Equal("de", Log.Language);
            Assert.Equal(new[] { "01", "17" }, ecus.Select(e => e.Address));
            Assert.Equal("03C 906 027 AR", ecus[0].SW);
            Assert.Equal("0000071", ecus[0].Coding);
            Assert.Equal("5K0-920-XXX-17.clb", ecus[1].Loglabel);
            Assert.Equal("01234", ecus[1].Coding);
            Assert.False(ecus[0].HasError);
            Assert.True(ecus[1].HasError);
        }

        [Fact]
        public void Vcp_log_gives_modules_and_date()
        {
            string text = TestData.Read("vcp.txt");
            var ecus = Parts(Log.TranslateVCP(text, Addressword(text)), out LogHeader header);

            Assert.Equal(new[] { "01", "17" }, ecus.Select(e => e.Address));
            Assert.Equal("03C 906 027 AR", ecus[0].SW);
            // VCP gives HW without spaces while SW keeps them.
            Assert.Equal("03C906027AR", ecus[0].HW);
            Assert.Equal("0000071", ecus[0].Coding);
            Assert.Equal("MED17.5.20 H01 2030", ecus[0].Component);
            Assert.False(ecus[0].HasError);

            Log.GetVCPlogDate(Common.TextSplit(text), "vcp.txt", header);
            Assert.Equal(new DateTime(2026, 12, 14, 10, 15, 30).ToString(), header.Date);
        }

        [Fact]
        public void Obdeleven_log_gives_modules_and_faults()
        {
            string text = TestData.Read("obdeleven.txt");
            // OBDeleven logs are translated without an address word, so null is passed.
            var ecus = Parts(Log.TranslateOBD11(text, null), out LogHeader header);

            Assert.Equal(new[] { "01", "03" }, ecus.Select(e => e.Address));
            Assert.Equal("01 Engine", ecus[0].Name);
            // These software numbers stay without spaces, unlike the VCDS ones.
            Assert.Equal(new[] { "03C906027AR", "1K0907379AC" }, ecus.Select(e => e.SW));
            Assert.Equal(new[] { "0000071", "0018753" }, ecus.Select(e => e.Coding));
            Assert.Equal("MED17.5.20", ecus[0].Component);
            Assert.Equal("03C906027AR", header.Engine);
            Assert.False(ecus[0].HasError);
            Assert.True(ecus[1].HasError);
            Assert.Equal("en", Log.Language);
        }

        [Fact]
        public void Double_click_without_address_word_selects_the_module_of_the_line()
        {
            string text = TestData.Read("obdeleven.txt");
            Log.Logdata = new LogData() { Ecu = Parts(Log.TranslateOBD11(text, null), out LogHeader header) };
            // The result is the index in Logdata.Ecu of the module on that line: "03 Brakes" is
            // the second module, index 1.
            Assert.Equal(1, Log.Selectfromlog(text, text.IndexOf("03 Brakes") + 5));
            // een regel zonder moduleadres, of geen tekst, kiest niets
            Assert.Equal(-1, Log.Selectfromlog(text, text.IndexOf("Coding: 0000071") + 5));
            Assert.Equal(-1, Log.Selectfromlog(text, 60));
            Assert.Equal(-1, Log.Selectfromlog("", 0));
        }

        [Fact]
        public void Log_without_date_line_takes_the_file_date()
        {
            var header = new LogHeader();
            Log.GetVcdslogDate(new List<string>() { "VCDS", "no date here" }, TestData.Path("vcp.txt"), header);
            // A leading "!" marks a date taken from the file instead of the log text.
            Assert.StartsWith("!", header.Date);
        }
    }
}
