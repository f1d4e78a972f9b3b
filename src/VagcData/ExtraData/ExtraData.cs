/*
 * Plain string-property holders for three kinds of extra data record: ABS, EngineCode and
 * EngineSoftware. They contain no logic and do no parsing or validation.
 */
namespace VagcData.ExtraData
{
    public class ABS
    {
        public string prcodes { get; set; }
        public string dateused { get; set; }
        public string type { get; set; }
        public string deviation { get; set; }
    }

    public class EngineCode
    {
        public string kw { get; set; }
        public string pk { get; set; }
        public string cc { get; set; }
        public string cyl { get; set; }
        public string type { get; set; }
        public string fuel { get; set; }
        public string[] basevalues { get; set; }
    }
    public class EngineSoftware
    {
        public string code { get; set; }
        public string prcodes { get; set; }
        public string dateused { get; set; }
        public string vinused { get; set; }
    }
}
