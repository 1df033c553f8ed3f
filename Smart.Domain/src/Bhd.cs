/*
 * Holds one Bhd record whose numeric fields are stored independently. With BhdIn at 500 and BhdOut
 * at 300, BhdTdia and BhdTot keep whatever is assigned, because nothing here computes 200 or any
 * other total.
 */
using System;

namespace Smart.Domain.Entities
{
    public class Bhd
    {
        public int BhdPac { get; set; }
        public short BhdHsp { get; set; }
        public string BhdTipo { get; set; }
        public string BhdLiq { get; set; }
        public decimal? BhdIn { get; set; }
        public decimal? BhdOut { get; set; }
        public decimal? BhdTdia { get; set; }
        public decimal? BhdTot { get; set; }
        public DateTime BhdDthr { get; set; }
        public string BhdObs { get; set; }
        public DateTime? BhdDthrReg { get; set; }
        public string BhdUsrLogin { get; set; }
        public string BhdDelLogica { get; set; }
        public string BhdDelUsrLogin { get; set; }
        public DateTime? BhdDelDthr { get; set; }
        /// <summary>
        /// The Alfanum strings sit beside the decimal BhdIn and BhdOut, and they are neither parsed
        /// from nor parsed into those fields.
        /// </summary>
        public string BhdOutAlfanum { get; set; }
        public string BhdInAlfanum { get; set; }
    }
}
