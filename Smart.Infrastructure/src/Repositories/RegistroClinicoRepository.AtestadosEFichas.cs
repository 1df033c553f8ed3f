using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.DTO.RCL;
using Smart.Application.DTO.RegistroClinico;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.Repositories
{
    /// <summary>
    /// Certificates (atestados), the clinical form of the consultation, the conclusion of a form
    /// and the re-keying of a record.
    /// </summary>
    public partial class RegistroClinicoRepository
    {
        /// <summary>
        /// Moves the record to the new timestamp inside one transaction. The dental plan links
        /// (ODONTO_PLANO_RCL) are deleted before and written again after, with new ids taken from
        /// the OPR counter; those ids are taken before the transaction opens, since the counter
        /// commits on its own.
        /// </summary>
        public async Task AtualizarChaveRclComTransacaoAsync(DTORclPkRequest pkRcl,
                                                             DTORclPkRequest novaPKRcl,
                                                             bool tabelaVinculada,
                                                             List<OdontoPlanoRclDto> odontoPlanoRclIds)
        {
            var novosIds = new List<int>();
            if (tabelaVinculada)
            {
                foreach (var _ in odontoPlanoRclIds)
                    novosIds.Add(await _contadorTabelaRepository.ObterContadorTabela("OPR", 0, "", "", ""));
            }

            using var transaction = await _context.Database.BeginTransactionAsync();

            if (tabelaVinculada)
            {
                var sqlDelete = $@"
                            DELETE FROM ODONTO_PLANO_RCL
                            WHERE rcl_pac = {{0}}
                              AND rcl_tpcod = {{1}}
                              AND rcl_cod = {{2}}
                              AND rcl_dthr = {{3}}";
                await _context.Database.ExecuteSqlRawAsync(sqlDelete,
                    pkRcl.rclPac, pkRcl.rclTpCod, pkRcl.rclCod, pkRcl.rclDthr);
            }

            var sqlRcl = $@"
                                    UPDATE RCL
                                            SET rcl_dthr    = {{0}}
                                    WHERE rcl_pac   = {{1}}
                                      AND rcl_tpcod = {{2}}
                                      AND rcl_cod   = {{3}}
                                      AND rcl_dthr  = {{4}}";
            await _context.Database.ExecuteSqlRawAsync(sqlRcl,
                novaPKRcl.rclDthr,
                pkRcl.rclPac, pkRcl.rclTpCod, pkRcl.rclCod, pkRcl.rclDthr);

            if (tabelaVinculada)
            {
                var revincularSql = $@"
                            INSERT INTO ODONTO_PLANO_RCL (rcl_pac, rcl_tpcod, rcl_cod, rcl_dthr, plano_cod, id)
                            VALUES ({{0}}, {{1}}, {{2}}, {{3}}, {{4}}, {{5}})";
                for (int i = 0; i < odontoPlanoRclIds.Count; i++)
                {
                    await _context.Database.ExecuteSqlRawAsync(revincularSql,
                        novaPKRcl.rclPac, novaPKRcl.rclTpCod, novaPKRcl.rclCod, novaPKRcl.rclDthr, odontoPlanoRclIds[i].PlanoCod, novosIds[i]);
                }
            }

            await transaction.CommitAsync();
        }

        /// <summary>
        /// A certificate of the same patient, service, template (kept in RclObsAmostra) and user
        /// made within the day's window and not cancelled; the newest when there are several.
        /// </summary>
        public async Task<Rcl?> BuscarRclDuplicadoAtestadoAsync(int paciente, string smkCod, DateTime inicioDia, DateTime fimDia, string usrLogin, string templateNome)
        {
            return await _context.Rcls
                .AsNoTracking()
                .Where(r => r.RclPac == paciente && r.RclTpcod == "S" && r.RclCod == smkCod
                         && r.RclDthr >= inicioDia && r.RclDthr <= fimDia
                         && r.RclUsrLogin == usrLogin
                         && r.RclObsAmostra == templateNome
                         && r.RclStat != "C")
                .OrderByDescending(r => r.RclDthr)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// The provider's favourite certificate templates (CabFav), by name.
        /// </summary>
        public async Task<List<string>> ListarFavoritosAtestadoAsync(int psvCod)
        {
            return await _context.CabFavs
                .AsNoTracking()
                .Where(f => f.CabFPsvCod == psvCod)
                .OrderBy(f => f.CabFCabNome)
                .Select(f => f.CabFCabNome)
                .ToListAsync();
        }

        public async Task<bool> ExisteFavoritoAtestadoAsync(int psvCod, string cabNome)
        {
            return await _context.CabFavs.AnyAsync(f => f.CabFPsvCod == psvCod && f.CabFCabNome == cabNome);
        }

        public async Task AdicionarFavoritoAtestadoAsync(int psvCod, string cabNome)
        {
            await _context.CabFavs.AddAsync(new CabFav { CabFPsvCod = psvCod, CabFCabNome = cabNome });
        }

        /// <summary>
        /// Stages the removal; false when the provider has no such favourite.
        /// </summary>
        public async Task<bool> RemoverFavoritoAtestadoAsync(int psvCod, string cabNome)
        {
            var favorito = await _context.CabFavs.FirstOrDefaultAsync(f => f.CabFPsvCod == psvCod && f.CabFCabNome == cabNome);
            if (favorito == null)
                return false;

            _context.CabFavs.Remove(favorito);
            return true;
        }

        /// <summary>
        /// The patient's certificates of the service that have a stored text and are not
        /// cancelled, newest first, with the template name (RclObsAmostra) and status.
        /// </summary>
        public async Task<List<(DateTime RclDthr, string TemplateNome, string RclStat)>> BuscarTextosAnterioresAtestadoAsync(int pacReg, string smkCod)
        {
            var registros = await _context.Rcls
                .AsNoTracking()
                .Where(r => r.RclPac == pacReg && r.RclTpcod == "S" && r.RclCod == smkCod
                         && r.RclStat != "C" && r.RclLaudoRtf != null)
                .OrderByDescending(r => r.RclDthr)
                .Select(r => new { r.RclDthr, r.RclObsAmostra, r.RclStat })
                .ToListAsync();

            return registros.Select(r => (r.RclDthr, r.RclObsAmostra, r.RclStat)).ToList();
        }

        /// <summary>
        /// Stored text and template name of one earlier certificate; null when it is missing or has
        /// no text.
        /// </summary>
        public async Task<(string LaudoRtfTexto, string TemplateNome)?> BuscarLaudoRtfTextoAnteriorAtestadoAsync(int pacReg, string smkCod, DateTime rclDthr)
        {
            var registro = await _context.Rcls
                .AsNoTracking()
                .Where(r => r.RclPac == pacReg && r.RclTpcod == "S" && r.RclCod == smkCod && r.RclDthr == rclDthr)
                .Select(r => new { r.RclLaudoRtf, r.RclObsAmostra })
                .FirstOrDefaultAsync();

            if (registro == null || string.IsNullOrWhiteSpace(registro.RclLaudoRtf))
                return null;

            return (registro.RclLaudoRtf, registro.RclObsAmostra);
        }

        /// <summary>
        /// The patient's active admission (HspStat "A"), the newest when there are several.
        /// </summary>
        public async Task<Hsp?> BuscarHspAtivoComDadosAsync(int pacReg)
        {
            return await _context.Hsps
                .AsNoTracking()
                .Where(h => h.HspPac == pacReg && h.HspStat == "A")
                .OrderByDescending(h => h.HspDthre)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Answered questionnaires of the given code for the patient (ApqQuestionadoN) in the
        /// admission, deleted ones left out.
        /// </summary>
        public async Task<int> ContarApqAsync(decimal pacReg, short hspNum, decimal qstCod)
        {
            return await _context.Apqs.CountAsync(a => a.ApqQuestionadoN == pacReg
                                                    && a.ApqHspNum == hspNum
                                                    && a.ApqQstCod == qstCod
                                                    && (a.ApqDelLogica == null || a.ApqDelLogica != "S"));
        }

        /// <summary>
        /// Report of the patient's newest record of the service that has one, not cancelled: first
        /// within the given admission; when there is none there (or no admission was given, -1),
        /// from any admission.
        /// </summary>
        public async Task<string?> BuscarUltimoLaudoRtfAsync(int pacReg, string smkCod, short? hspNum)
        {
            var query = _context.Rcls
                .AsNoTracking()
                .Where(r => r.RclPac == pacReg && r.RclCod == smkCod && r.RclStat != "C" && r.RclLaudoRtf != null);

            var hsp = hspNum ?? -1;
            if (hsp != -1)
            {
                var laudoHsp = await query
                    .Where(r => r.RclHsp == hsp)
                    .OrderByDescending(r => r.RclDthr)
                    .Select(r => r.RclLaudoRtf)
                    .FirstOrDefaultAsync();
                if (!string.IsNullOrEmpty(laudoHsp))
                    return laudoHsp;
            }

            return await query
                .OrderByDescending(r => r.RclDthr)
                .Select(r => r.RclLaudoRtf)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Releases ("L") the patient's open ("A") forms of the given kind (Smk.SmkFichaClinica)
        /// made before dtLimite; returns how many were changed. Nothing is saved here.
        /// </summary>
        public async Task<int> LiberarFichasVencidasAsync(int pacReg, string tipoFicha, DateTime dtLimite)
        {
            var fichas = await (from r in _context.Rcls
                                join s in _context.Smks on new { Cod = r.RclCod, Tipo = r.RclTpcod } equals new { Cod = s.SmkCod, Tipo = s.SmkTipo }
                                where r.RclPac == pacReg && s.SmkFichaClinica == tipoFicha
                                   && r.RclStat == "A" && r.RclDthr < dtLimite
                                select r)
                                .ToListAsync();

            foreach (var ficha in fichas)
                ficha.RclStat = "L";

            return fichas.Count;
        }

        /// <summary>
        /// Order to send to TISS: the newest order of the admission when one is given, else the
        /// patient's newest order of the record's day (or of any day without a date); null when
        /// there is none.
        /// </summary>
        public async Task<Osm?> BuscarOsmParaTissAsync(int pacReg, short? hspNum, DateTime? dtRcl)
        {
            var query = _context.Osms.AsNoTracking().Where(o => o.OsmPac == pacReg);

            if (hspNum > 0)
                query = query.Where(o => o.OsmHspNum == hspNum);
            else if (dtRcl.HasValue)
                query = query.Where(o => o.OsmDthr >= dtRcl.Value.Date && o.OsmDthr < dtRcl.Value.Date.AddDays(1));

            return await query.OrderByDescending(o => o.OsmDthr).FirstOrDefaultAsync();
        }

        /// <summary>
        /// The provider's open ("A") form of the kind for the patient, made today and linked to an
        /// order; the newest.
        /// </summary>
        public async Task<Rcl?> BuscarRclAbertoComOsAsync(int pacReg, string tipoFicha, int psvCod, DateTime dtIniHoje, DateTime dtFimHoje)
        {
            return await (from r in _context.Rcls
                          join s in _context.Smks on new { Cod = r.RclCod, Tipo = r.RclTpcod } equals new { Cod = s.SmkCod, Tipo = s.SmkTipo }
                          where r.RclPac == pacReg && s.SmkFichaClinica == tipoFicha
                             && r.RclMed == psvCod && r.RclStat == "A"
                             && r.RclOsm != null && r.RclOsm > 0
                             && r.RclDthr >= dtIniHoje && r.RclDthr <= dtFimHoje
                          orderby r.RclDthr descending
                          select r)
                          .AsNoTracking()
                          .FirstOrDefaultAsync();
        }

        /// <summary>
        /// A form of the kind for the patient closed (neither open nor cancelled) within the window
        /// by the provider or the user; the newest.
        /// </summary>
        public async Task<Rcl?> BuscarRclFechadoNaJanelaAsync(int pacReg, string tipoFicha, int psvCod, string usrLogin, DateTime dtIni, DateTime dtFim)
        {
            return await (from r in _context.Rcls
                          join s in _context.Smks on new { Cod = r.RclCod, Tipo = r.RclTpcod } equals new { Cod = s.SmkCod, Tipo = s.SmkTipo }
                          where r.RclPac == pacReg && s.SmkFichaClinica == tipoFicha
                             && (r.RclMed == psvCod || r.RclUsrLogin == usrLogin)
                             && r.RclStat != "A" && r.RclStat != "C"
                             && r.RclDthr >= dtIni && r.RclDthr <= dtFim
                          orderby r.RclDthr descending
                          select r)
                          .AsNoTracking()
                          .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Attributes of the form's descriptors that take part in the conclusion, in descriptor
        /// and attribute order: the fourth element is the attribute's method (AtrMetCod) and the
        /// fifth the descriptor's title (DscRot), which marks the leucogram.
        /// </summary>
        public async Task<List<(int dscCod, short atrNum, string atrTipo, int? rtpNumOpcBody, string atrTipoFormExibTit)>> BuscarAtributosParaConclusaoAsync(string smkTipo, string smkCod)
        {
            var atributos = await (from dic in _context.Dics
                                   join atr in _context.Atrs on dic.DicDsc equals atr.AtrDsc
                                   join dsc in _context.Dscs on atr.AtrDsc equals dsc.DscCod
                                   where dic.DicTpsmk == smkTipo && dic.DicSmk == smkCod
                                      && (atr.AtrDel == null || atr.AtrDel != "S")
                                   orderby dic.DicN1, dic.DicN2, dic.DicN3, atr.AtrNum
                                   select new { atr.AtrDsc, atr.AtrNum, atr.AtrTipo, atr.AtrMetCod, dsc.DscRot })
                                   .AsNoTracking()
                                   .ToListAsync();

            return atributos
                .Select(a => (a.AtrDsc, a.AtrNum, a.AtrTipo, a.AtrMetCod, a.DscRot ?? ""))
                .ToList();
        }

        /// <summary>
        /// Conclusion (QlfConclusao) of the qualifier whose label is the result; null when no
        /// qualifier matches or it has none.
        /// </summary>
        public async Task<string?> BuscarQlfConclusaoAsync(int dscCod, short atrNum, string resultado)
        {
            var conclusao = await _context.Qlfs
                .AsNoTracking()
                .Where(q => q.QlfDsc == dscCod && q.QlfAtr == atrNum && q.QlfRot == resultado
                         && (q.QlfDel == null || q.QlfDel != "S"))
                .Select(q => q.QlfConclusao)
                .FirstOrDefaultAsync();
            return string.IsNullOrWhiteSpace(conclusao) ? null : conclusao.Trim();
        }

        /// <summary>
        /// The lowest method that has reference ranges for the attribute, or null.
        /// </summary>
        public async Task<int?> BuscarMinMetCodAsync(int dscCod, short atrNum)
        {
            return await _context.Refs
                .AsNoTracking()
                .Where(r => r.RefDsc == dscCod && r.RefAtr == atrNum)
                .MinAsync(r => (int?)r.RefMetCod);
        }

        /// <summary>
        /// The reference range of the attribute for the method and sex ("A" or the patient's),
        /// taking the first row whose age limit (RefId years plus RefIdDias days) and weight limit
        /// reach the patient's, youngest and lightest first; both bounds null when none applies.
        /// </summary>
        public async Task<(double? minimo, double? maximo)> BuscarRefParaConclusaoAsync(int dscCod, int atrNum, int metCod, string sexo, int idadeAnos, double peso)
        {
            var idadeEmDias = idadeAnos * 365;
            var referencia = await _context.Refs
                .AsNoTracking()
                .Where(r => r.RefDsc == dscCod && r.RefAtr == atrNum && r.RefMetCod == metCod
                         && (r.RefSexo == "A" || r.RefSexo == sexo)
                         && (r.RefId * 365) + r.RefIdDias >= idadeEmDias
                         && r.RefPeso >= peso)
                .OrderBy(r => (r.RefId * 365) + r.RefIdDias)
                .ThenBy(r => r.RefPeso)
                .Select(r => new { r.RefMin, r.RefMax })
                .FirstOrDefaultAsync();

            return referencia == null ? (null, null) : (referencia.RefMin, referencia.RefMax);
        }
    }
}
