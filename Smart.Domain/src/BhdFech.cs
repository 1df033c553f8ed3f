/*
 * Holds one BhdFech record. BhdFechTot is stored rather than derived from BhdFechIn and
 * BhdFechOut, and the user and time fields for each step are set independently.
 */
using System;

namespace Smart.Domain.Entities
{
    public class BhdFech
    {
        public int BhdFechPac { get; set; }
        public short BhdFechHsp { get; set; }
        public string BhdFechTipo { get; set; }
        public decimal? BhdFechIn { get; set; }
        public decimal? BhdFechOut { get; set; }
        public decimal? BhdFechTot { get; set; }
        public string BhdFechUsrFech { get; set; }
        public DateTime? BhdFechDthrFech { get; set; }
        public string BhdFechUsrCanFech { get; set; }
        public DateTime? BhdFechDthrCanFech { get; set; }
        public string BhFechObsReabertura { get; set; }
    }
}
