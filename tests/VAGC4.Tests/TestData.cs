using System;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VAGC4.Tests
{
    /// <summary>
    /// Paden naar de testdata; Eculist gevuld uit de platte tekst van de meegeleverde ecu data
    /// </summary>
    static class TestData
    {
        public static string Path(string name) => System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", name);

        public static string Read(string name) => File.ReadAllText(Path(name));

        public static void FillEculist()
        {
            string[] parts = Read("Ecu.txt").Split(new[] { "$$" }, StringSplitOptions.RemoveEmptyEntries);
            VagcData.Ecu.Ecu.Eculist = parts[1].Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries)
                .Select(l => l.Split(new[] { " - " }, StringSplitOptions.None)).ToDictionary(l => l[0], l => l[1]);
        }
    }
}
