/*
 * Holds coding line definitions in two static lists, LCodings and SCodings, which any code using
 * the class shares; each CodingLine carries positions, mode, text, length and an Undoc flag.
 */
using System.Collections.Generic;

namespace VagcLabelFile
{
    public class CodingData
    {
        public static List<CodingLine> LCodings { get; set; } = new List<CodingLine>();
        public static List<CodingLine> SCodings { get; set; } = new List<CodingLine>();
    }
    public class CodingLine
    {
        public string MasterPos { get; set; }
        public string ChildPos { get; set; }
        public string DataMode { get; set; }
        public string Text { get; set; }
        public int Length { get; set; }
        public bool Undoc { get; set; }
    }
}
