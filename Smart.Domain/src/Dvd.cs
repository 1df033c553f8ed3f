/*
 * Holds one entry as plain properties in which DvdCod and DvdMatFatorConv are non-nullable
 * decimals that stay zero until assigned.
 */
namespace Smart.Domain.Entities
{
    public class Dvd
    {
        
        public string  DvdBulMed { get; set; }
        public decimal  DvdCod { get; set; }
        public string  DvdBunCod { get; set; }
        public decimal  DvdMatFatorConv { get; set; }
        public string  DvdBviCod { get; set; }
        /// <summary>
        /// DvdDoseMinima and DvdDoseMaxima are both optional, and nothing here checks that
        /// DvdDoseMinima does not exceed DvdDoseMaxima.
        /// </summary>
        public decimal?  DvdDoseMinima { get; set; }
        public decimal?  DvdDoseMaxima { get; set; }
        public string  DvdFormulaDose { get; set; }
        public string  DvdIndDil { get; set; }
        public string  DvdObs { get; set; }
        public string DvdSitCod { get; set; }
        public string DvdPscApres { get; set; }
        public string DvdViaL { get; set; }
        public string DvdViaEnt { get; set; }
        public string DvdDosLib { get; set; }
    }
}
