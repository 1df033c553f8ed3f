/*
 * Holds one Aud record. AudUsrLogin, AudSqlsyntax, AudDwsyntax and AudDados are non-nullable
 * strings with no initializer, while AudDadosNew and AudDadosOld are nullable, and no member fills
 * one from another.
 */
using System;

namespace Smart.Domain.Entities
{
    public class Aud
    {
        public int AudSerie { get; set; }
        public int AudNum { get; set; }
        public int AudPadNum { get; set; }
        public string AudUsrLogin { get; set; }
        public DateTime AudDthr { get; set; }
        public string? AudTipo { get; set; }
        public string AudSqlsyntax { get; set; }
        public string AudDwsyntax { get; set; }
        public string AudDados { get; set; }
        public string? AudModulo { get; set; }
        public string? AudVersao { get; set; }
        public string? AudMaquina { get; set; }
        public string? AudUserSo { get; set; }
        public int? AudGrSesId { get; set; }
        public string? AudChave { get; set; }
        public string? AudMotTipo { get; set; }
        public string? AudMotCod { get; set; }
        public string? AudDadosNew { get; set; }
        public string? AudDadosOld { get; set; }

        /// <summary>
        /// Mot is a reference kept separate from AudMotTipo and AudMotCod, so setting either side
        /// leaves the other unchanged.
        /// </summary>
        public virtual Mot? Mot { get; set; }
    }
}
