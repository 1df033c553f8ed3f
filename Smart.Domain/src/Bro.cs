/*
 * Holds one Bro record as auto-properties with no validation, mostly strings plus a few dates and
 * decimals. BroOsmSerie and BroOsmNum are short and int, the same types as AppOsmSerie/AppOsmNum
 * and ApqOsmSerie/ApqOsmNum, so values compare directly. BroDtEntrada is the only non-nullable
 * date and reads DateTime.MinValue until set.
 */
using System;

namespace Smart.Domain.Entities
{
    public class Bro
    {
        public short BroOsmSerie { get; set; }
        public int BroOsmNum { get; set; }
        public string BroAnalise { get; set; }
        public string BroSolic { get; set; }
        public string BroSolicFone { get; set; }
        public string BroDocumento { get; set; }
        /// <summary>
        /// BroDthrColheita and BroDthrAmostra are separate nullable DateTime fields, and each stays
        /// null until it is set.
        /// </summary>
        public DateTime? BroDthrColheita { get; set; }
        public DateTime BroDtEntrada { get; set; }
        public string BroProduto { get; set; }
        public string BroMarca { get; set; }
        /// <summary>
        /// Nothing requires BroDtValid to fall after BroDtFabric; both are nullable and independent
        /// of each other.
        /// </summary>
        public DateTime? BroDtFabric { get; set; }
        public DateTime? BroDtValid { get; set; }
        public string BroLote { get; set; }
        public string BroNreg { get; set; }
        public string BroApres { get; set; }
        public string BroFormFarm { get; set; }
        public string BroDescr { get; set; }
        public string BroPesoVol { get; set; }
        /// <summary>
        /// BroUnidades and BroQtdeAmostra are nullable decimals, so fractional values such as 2.5
        /// can be stored, and an unset value stays null, which is distinct from 0.
        /// </summary>
        public decimal? BroUnidades { get; set; }
        public string BroFabric { get; set; }
        public string BroFabricCgc { get; set; }
        public string BroFabricEnd { get; set; }
        public string BroFabricCidade { get; set; }
        public string BroFabricComp { get; set; }
        public string BroFabricUf { get; set; }
        public string BroLocColheita { get; set; }
        public string BroRgCgc { get; set; }
        public string BroLocEnd { get; set; }
        public string BroLocCidade { get; set; }
        public string BroLocComp { get; set; }
        public string BroLocUf { get; set; }
        public string BroTipo { get; set; }
        public string BroApres2 { get; set; }
        public string BroRegSerie { get; set; }
        public string BroRegNum { get; set; }
        public string BroObs { get; set; }
        public string BroTestemunho { get; set; }
        public string BroSolicCidade { get; set; }
        public string BroSolicUf { get; set; }
        public string BroPrograma { get; set; }
        public string BroTipoDoc { get; set; }
        public string BroMotivoColheita { get; set; }
        public decimal? BroQtdeAmostra { get; set; }
        public string BroPontoColheita { get; set; }
        public string BroFormaAbastec { get; set; }
        public string BroSistSoluc { get; set; }
        public string BroCondAmostra { get; set; }
        public string BroStrExec { get; set; }
        public DateTime? BroDthrAmostra { get; set; }
        public string BroUnidAmostra { get; set; }
        /// <summary>
        /// BroVenc and BroFabricacao are free strings kept apart from the DateTime fields, and no
        /// member parses them.
        /// </summary>
        public string BroVenc { get; set; }
        public string BroFabricacao { get; set; }
    }
}
