/*
 * Holds one Bul record together with references to related Bun, Bus, Bvi, Bul and Psc objects. The
 * scalar fields are auto-properties with no validation. Each navigation reference is stored
 * separately from the string code beside it, so both must be set for them to agree. The two
 * collections start as empty lists, so items can be added to a new instance without a null check.
 */
using System.Collections.Generic;

namespace Smart.Domain.Entities
{
    public class Bul
    {
        public string BulMed { get; set; }
        public string BulApr { get; set; }
        public string BulVia { get; set; }
        public string BulDose { get; set; }
        public string BulUnid { get; set; }
        public string BulUso { get; set; }
        public string BulModo { get; set; }
        public string BulObs { get; set; }
        public short? BulFarm1 { get; set; }
        public short? BulFarm2 { get; set; }
        public string BulTxt { get; set; }
        public string BulNome { get; set; }
        public string BulIdx { get; set; }
        public short? BulOrdem { get; set; }
        public int? BulMatCod { get; set; }
        public string BulGraficoTempo { get; set; }
        public string BulRestCcih { get; set; }
        /// <summary>
        /// BulRestDoses and BulRestDias are nullable decimals while BulRestDosesDia is a nullable
        /// int, and none of them is computed from the others.
        /// </summary>
        public decimal? BulRestDoses { get; set; }
        public string BulStatus { get; set; }
        public string BulIndDiluente { get; set; }
        public string BulQt { get; set; }
        /// <summary>
        /// BulMatFatorConv is only stored; no member here multiplies by it.
        /// </summary>
        public decimal? BulMatFatorConv { get; set; }
        public string BulSmeInd { get; set; }
        public string BulSmeSus { get; set; }
        public string BulEpoInd { get; set; }
        public string BulDrogaSusBh { get; set; }
        public decimal? BulRestDias { get; set; }
        public string BulRotulo { get; set; }
        public string BulAbrev { get; set; }
        public string BulSmkTipo { get; set; }
        public string BulSmkCod { get; set; }
        public int? BulRestDosesDia { get; set; }
        public decimal? BulConcent { get; set; }
        public string BulIndPadronizado { get; set; }
        public string BulIndGenerico { get; set; }
        public string BulSmkSusCodUnico { get; set; }
        public string BulBulMedDil { get; set; }
        public decimal? BulDilQt { get; set; }
        public string BulInstPsc { get; set; }
        public string BulApmTipo { get; set; }
        public string BulIndInstPsc { get; set; }
        public string BulCcihMonitor { get; set; }
        public string BulIndAutoriz { get; set; }
        public int? BulCor { get; set; }
        public decimal? BulQstCod { get; set; }
        public string BulCcihPreAut { get; set; }
        public string BulIndMav { get; set; }
        public string BulIndAppInfoDose { get; set; }
        public string BulIndAppChkDireto { get; set; }
        /// <summary>
        /// Nothing keeps BulIdadeMin at or below BulIdadeMax, and either one can be null on its
        /// own.
        /// </summary>
        public int? BulIdadeMin { get; set; }
        public int? BulIdadeMax { get; set; }
        public string BulIndDpCheck { get; set; }
        public string BulAssocDilMed { get; set; }
        public string BulIndLasa { get; set; }
        public string BulNaoExgPsc { get; set; }
        public string BulGpi { get; set; }
        public string BulUtc { get; set; }
        public string BulIndVerao { get; set; }
        public string BulObmCod { get; set; }
        public string BulObmNome { get; set; }
        public string BulObmVersao { get; set; }

        /// <summary>
        /// BulAprNavigation and BulUn are both Bun references and can point at different Bun
        /// objects. Bun in turn declares two separate Bul collections.
        /// </summary>
        public virtual Bun? BulAprNavigation { get; set; }
        /// <summary>
        /// This points at another Bul of the same type, independently of the BulBulMedDil string. A
        /// chain of such references can loop back on itself, so code that follows it repeatedly
        /// needs its own stopping rule.
        /// </summary>
        public virtual Bul? BulBulMedDilNavigation { get; set; }
        public virtual Bun? BulUn { get; set; }
        public virtual Bus? BulUsoNavigation { get; set; }
        public virtual Bvi? BulViaNavigation { get; set; }
        /// <summary>
        /// If either collection is replaced with null, it no longer starts as an empty list, and
        /// code that iterates it must then check for null.
        /// </summary>
        public virtual ICollection<Bul> InverseBulBulMedDilNavigation { get; set; } = new List<Bul>();
        public virtual ICollection<Psc> Pscs { get; set; } = new List<Psc>();
        public string BulCod { get; set; }
        public string BulNomGen { get; set; }
        public string BulVadm { get; set; }
        public string BulUsoHosp { get; set; }
        public string BulSilNumero { get; set; }
        public string BulConc { get; set; }
        public string BulUnconc { get; set; }
    }
}
