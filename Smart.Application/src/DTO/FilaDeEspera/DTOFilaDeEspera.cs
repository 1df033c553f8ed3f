/*
 * One queue entry's Fle fields together with NovaOrdem and three lowercase members, transferir,
 * antesDe and tipoOrdem.
 */
using Smart.Domain.Entities;
using System;

namespace Smart.Application.DTO.FilaDeEspera
{
    public class DTOFilaDeEspera
    {
        public int FlePacReg { get; set; }
        public string FleStrCod { get; set; }
        public string FleBip { get; set; }
        public string FlePreferencial { get; set; }
        public DateTime FleDthrChegada { get; set; }
        public int FlePsvCod { get; set; }

        /// <summary>
        /// NovaOrdem and FleOrdem are separate decimals; this type does not relate them.
        /// </summary>
        public decimal NovaOrdem { get; set; }
        public decimal FleOrdem { get; set; }
        public string FleObs { get; set; }
        public string FleStatus { get; set; }
        public string FleUsrLogin { get; set; }
        public int? FlePsvResp { get; set; }
        public DateTime? FleDthrReg { get; set; }
        public bool transferir { get; set; }
        /// <summary>
        /// Holds a whole DTOFilaDeEsperaListaFila row, null unless set.
        /// </summary>
        public DTOFilaDeEsperaListaFila antesDe { get; set; }
        public string tipoOrdem { get; set; }
    }
}
