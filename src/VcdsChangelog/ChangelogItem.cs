/*
 * A plain data holder for one changelog entry: address, software, from and to values, date, Id,
 * channel and its text, log type and title, all as strings, with no logic.
 */
namespace VcdsChangelog
{
    public class ChangelogItem
    {
        public string Address { get; set; }
        public string Software { get; set; }
        public string From { get; set; }
        public string To { get; set; }
        public string Date { get; set; }
        public string Id { get; set; }
        public string Channel { get; set; }
        public string Chtext { get; set; }
        public string Logtype { get; set; }
        public string Titel { get; set; }
    }
}
