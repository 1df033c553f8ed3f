/*
 * Reads and stages a patient's clinical records through one shared EF Core context. The records
 * are questionnaires, notes, reminders, vaccine applications, problem and diagnosis entries, CID
 * codes and nursing problems. Most reads use AsNoTracking and project into DTOs inside the SQL, so
 * only the mapped columns leave the database. The Add methods, the tracked lookups and
 * AtualizarPrincipalAsync only change what the context tracks, so nothing is written until the
 * caller saves that same context. Reminders go through Dapper on the context's own connection. Two
 * version lookups fall back from the last history row at or before a date, to the first one after
 * it, then to the earliest one.
 */
using Dapper;
using Microsoft.EntityFrameworkCore;
using MimeKit;
using Smart.Application.DTO.Diagnostico;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using System.Data;
using System.Reflection.Metadata.Ecma335;

namespace Smart.Infrastructure.Persistence.Repositories
{
    /// <summary>
    /// Keeps no state besides the injected context, so its lifetime and change tracking follow
    /// whatever scope owns that context.
    /// </summary>
    public class DiagnosticoRepository : IDiagnosticoRepository
    {
        /// <summary>
        /// Shared unit of work: entities staged here and entities loaded by the tracked lookups are
        /// saved together when the owner of this context saves.
        /// </summary>
        private readonly SmartDbContext _context;

        public DiagnosticoRepository(SmartDbContext context)
        {
            _context = context;
        }

      
        public Task<IReadOnlyList<DTOPaginas>> ObterPaginasPacienteAsync() => throw new NotImplementedException();

        /// <summary>
        /// Checks whether any vaccine scheme row exists at all, with no patient filter, so the
        /// database only answers an existence test and no rows are loaded.
        /// </summary>
        public async Task<bool> ExisteEsquemaVacinalAsync()
        {
            return await _context.VcnEsquemas
                .AsNoTracking()
                .AnyAsync();
        }

        /// <summary>
        /// Keeps only questionnaires whose score flag is E or A, whose link is PAC and which are
        /// not logically deleted. The list is sorted by title, and only code and title are read.
        /// </summary>
        public async Task<IReadOnlyList<DTOQuestionario>> BuscarQuestionariosAsync()
        {
            return await _context.Qst
                .AsNoTracking()
                .Where(q =>
                    (q.QstIndEscoreUti == "E" || q.QstIndEscoreUti == "A") &&
                    q.QstVinculo == "PAC" &&
                    q.QstDelLogica == "N")
                .OrderBy(q => q.QstTitulo)
                .Select(q => new DTOQuestionario{QstCod = q.QstCod,QstTitulo = q.QstTitulo})
                .ToListAsync();
        }

        /// <summary>
        /// Newest note first by PacNotDthr; a patient with no notes yields an empty list, not null.
        /// </summary>
        public async Task<IReadOnlyList<DTOPacienteNota>> BuscarNotasPacienteAsync(int pacReg)
        {
            return await _context.PacNots
                .AsNoTracking()
                .Where(n => n.PacNotPacreg == pacReg)
                .OrderByDescending(n => n.PacNotDthr)
                .Select(n => new DTOPacienteNota
                {
                    PacNotId = n.PacNotId,
                    PacNotPacReg = n.PacNotPacreg,
                    PacNotUsrLogin = n.PacNotUsrLogin,
                    PacNotTexto = n.PacNotTexto,
                    PacNotDthr = n.PacNotDthr,
                    PacNotStatus = n.PacNotStatus,
                    PacNotPacVersao = n.PacNotPacVersao,
                    PacNotUtc = n.PacNotUtc
                })
                .ToListAsync();
        }

        public async Task<List<DTOLembrete>> BuscarPorPacienteAsync(int pacReg)
        {
            // The table-valued function gets the patient register and a fixed second argument of
            // 1; Dapper binds @pacReg from the anonymous object's property of the same name.
            string sql = @"
                SELECT *
                FROM dbo.fnPacLembrete(@pacReg, 1)
                ORDER BY PAC_LMB_DTHR DESC";

            // Reuses the context's connection instead of opening a new one. Dapper opens it for
            // the call if it is closed and maps columns to DTOLembrete properties by name, so
            // renamed columns silently stay unset.
            var conn = _context.Database.GetDbConnection();
            return (await conn.QueryAsync<DTOLembrete>(sql, new { pacReg })).ToList();
        }

        /// <summary>
        /// Projecting the single column means no entity is materialized or tracked, whatever the
        /// context's tracking settings.
        /// </summary>
        public async Task<DateTime?> ObterDataNascimentoPacienteAsync(int pacReg)
{
    // PacNasc is nullable, so an unknown patient returns null instead of DateTime.MinValue.
    return await _context.Pacs
        .Where(p => p.PacReg == pacReg)
        .Select(p => p.PacNasc)
        .FirstOrDefaultAsync();
}

        /// <summary>
        /// Only marks the entity as Added; the INSERT happens when the caller saves the context.
        /// </summary>
        public async Task AdicionarAsync(VcnAplic entity)
        {
            await _context.VcnAplics.AddAsync(entity);
        }

        /// <summary>
        /// Tracked on purpose: edits the caller makes to the returned entity are written on the
        /// next save. Null when no application has that id.
        /// </summary>
        public async Task<VcnAplic?> ObterPorIdAsync(int id)
        {
            return await _context.VcnAplics
                .FirstOrDefaultAsync(x => x.VcnAId == id);
        }

        /// <summary>
        /// Works in two steps. The database returns a flat anonymous projection, highest VcnAId
        /// first. The DTOs, including the nested one built by constructor, are then assembled in
        /// memory over that list.
        /// </summary>
        public async Task<List<DTOVacinaPaciente>> BuscarVacinasPacienteAsync(int pacReg)
        {
            var listaBruta = await _context.VcnAplics
            .AsNoTracking()
            .Where(c => c.VcnAPacReg == pacReg)
            .Select(c => new {
                c.VcnAId,
                c.VcnAData,
                c.VcnALoteNum,
                c.VcnADosagemQtd,
                c.VcnAAplAgenNum,
                c.VcnASeq,
                c.VcnASeqDosagem,
                c.VcnAVcnBulaSeq,
                c.VcnANomeCom,
                c.VcnAPAtiTextoLivreAplic,
                c.VcnAPAtiTextoLivre,
                c.VcnAVcnPesInicio,
                c.VcnAVcnPesFim,
                c.VcnrefInicialNum,
                c.VcnrefFinalNum,
                c.VcnrefPesqNum,
                c.VcnaPesNum,
                c.VcnrefUnidMedida,
                c.VcnInSys,
                c.VcnNxt,
                c.VcnAGrupo
            })
            .OrderByDescending(c => c.VcnAId)
            .ToListAsync(); 

            // Dose uses ?. so a null quantity stays null, while Lote calls plain ToString. The
            // DTOAplicativoVacina arguments are positional, so their order must match the
            // constructor's parameter order exactly.
            return listaBruta.Select(c => new DTOVacinaPaciente
            {
                Id = c.VcnAId,
                DT_SISTEMA = c.VcnAData,
                Lote = c.VcnALoteNum.ToString(),
                Dose = c.VcnADosagemQtd?.ToString(),
                LOCAL_APLICACAO = new DTOAplicativoVacina(
                    c.VcnAId,
                    c.VcnAAplAgenNum,
                    c.VcnASeq,
                    c.VcnASeqDosagem,
                    c.VcnAVcnBulaSeq,
                    c.VcnANomeCom,
                    c.VcnAPAtiTextoLivreAplic,
                    c.VcnAPAtiTextoLivre,
                    c.VcnAVcnPesInicio,
                    c.VcnAVcnPesFim,
                    c.VcnrefInicialNum,
                    c.VcnrefFinalNum,
                    c.VcnrefPesqNum,
                    c.VcnaPesNum,
                    c.VcnrefUnidMedida,
                    c.VcnInSys,
                    c.VcnNxt,
                    c.VcnAGrupo
                    )
            }).ToList();
        }

        /// <summary>
        /// Stages the note only; it is inserted when the caller saves.
        /// </summary>
        public async Task AdicionarNotaAsync(PacNot nota)
        {
            await _context.PacNots.AddAsync(nota);
        }

        // PRoblemas diagnostico



                        public async Task<int?> ObterVersaoPorDataAsync(decimal pacReg, DateTime dataOcorrencia)
                        {
                            // 1️⃣ Último PAC_VERSAO <= data da ocorrência
                            var versao = await _context.Tbhs
                                .AsNoTracking()
                                .Where(t => t.PacReg == pacReg && t.PacVersaoDtHr <= dataOcorrencia)
                                .OrderByDescending(t => t.PacVersaoDtHr)
                                .Select(t => t.PacVersao)
                                .FirstOrDefaultAsync();

                            // FirstOrDefaultAsync yields the default value when no row matches,
                            // and this check reads 0 as that miss, so a stored version 0 also
                            // falls through to the next step.
                            if (versao != 0)
                                return versao;

                            // 2️⃣ Se não existir, pega a PRÓXIMA (> data)
                            versao = await _context.Tbhs
                                .AsNoTracking()
                                .Where(t => t.PacReg == pacReg && t.PacVersaoDtHr >= dataOcorrencia)
                                .OrderBy(t => t.PacVersaoDtHr)
                                .Select(t => t.PacVersao)
                                .FirstOrDefaultAsync();

                            // Reached only when no history row is at or before the date. For
                            // example, with versions stamped at t=10 and t=20 and an occurrence at
                            // t=5, the first step finds nothing and this one returns the t=10
                            // version.
                            if (versao != 0)
                                return versao;

                            // 3️⃣ Se ainda não achar, pega a PRIMEIRA existente
                            versao = await _context.Tbhs
                                .AsNoTracking()
                                .Where(t => t.PacReg == pacReg)
                                .OrderBy(t => t.PacVersaoDtHr)
                                .Select(t => t.PacVersao)
                                .FirstOrDefaultAsync();

                            // Reached when neither step matched, which in practice means the
                            // patient has no history rows; the default 0 is turned into null for
                            // the caller.
                            if (versao == 0)
                                return null;

                            return versao;
                        }

                        /// <summary>
                        /// Null when the patient has no problem with that number. CodProfissional
                        /// takes DpdParam from the first linked Dpd with code MEDR, use PROF and
                        /// not deleted; the subquery is unordered, so with several matches the
                        /// database picks one. The same projection appears in three other methods
                        /// and must be changed in all four together.
                        /// </summary>
                        public async Task<DTOProblemaDiagnostico?> ObterProblemaDiagnosticoAsync(int pacReg, int pdgNum)
        {
            return await _context.Pdgs
            .AsNoTracking()
            .Where(p => p.PdgPac == pacReg && p.PdgNum == pdgNum)
            .Select(p => new DTOProblemaDiagnostico
            {
                PdgNum = p.PdgNum,
                PdgDescricao = p.PdgDescr,
                PdgDta = p.PdgDta,
                PdgHra = p.PdgHra,
                PdgTp = p.PdgTip,
                PdgOrdNum = p.PdgOrdNum,
                PdgOrdInst = p.PdgOrdInst,
                PdgPeriodicidade = p.PdgPeriodicidade,
                PdgDiasDuracao = p.PdgDiasDuracao,
                PdgUnico = p.PdgUnico,
                PdgCidCod = p.PdgCidCod,
                PdgObsCid = p.PdgObsCid,
                PdgPrincipal = p.PdgPrincipal,
                PdgPac = p.PdgPac,
                PdgHsp = p.PdgHsp,
                PdgSetorCid = p.PdgSetorCid,
                PdgDtInicio = p.PdgDthrIni,
                MotAltaCid = p.MotAltaCid,
                MotAltaCidExt = p.MotAltaCidExt,
                PdgIndicador = p.PdgIndicador,
                PdgStatus = p.PdgStat,
                PdgDthrInterrompido = p.PdgDthrInterrompido,
                PdgUsrInterrompido = p.PdgUsrInterrompido,
                PdgMotInterrompido = p.PdgMotInterrompido,
                PdgObsInterrompido = p.PdgObsInterrompido,
                PdgPri = p.PdgPri,
                PdgUsuInc = p.PdgUsrLoginReg,
                PdgDtInc = p.PdgDthrReg,
                PdgHrInc = p.PdgHrInc,
                PdgUsuAlt = p.PdgUsrLoginAlter,
                PdgDtAlt = p.PdgDthrAlter,
                PdgHrAlt = p.PdgHrAlt,
                PdgDelLogica = p.PdgDelLogica,
                PdgOrig = p.PdgOrig,
                PdgAutorTp = p.PdgAutorTp,
                CodProfissional = p.Dpds
                    .Where(x => x.DpdCod == "MEDR"
                            && x.DpdUsoCod == "PROF"
                            && x.DpdDelLogica == "N")
                    .Select(x => x.DpdParam)
                    .FirstOrDefault()
            })
            .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Stages the new problem only; the insert happens on the caller's save.
        /// </summary>
        public async Task AdicionarProblemaAsync(Pdg pdg)
        {
            await _context.Pdgs.AddAsync(pdg);
        }

        /// <summary>
        /// Returns true only when three things hold: a type X CID with this code exists, its action
        /// is OMI, and the patient's recorded sex differs from the CID's. For example, CID sex F
        /// with action OMI and patient sex M gives true.
        /// </summary>
        public async Task<bool> ValidarOmissaoCidAsync(string cidCod, int pacReg)
        {
            // 1. Busca os dados do CID
            var cid = await _context.Cids.AsNoTracking()
                .Where(c => c.CidCod == cidCod && c.CidTip == "X")
                .Select(c => new { c.CidSexo, c.CidSexoAcao })
                .FirstOrDefaultAsync();

            // An unknown code, or one that is not type X, never blocks.
            if (cid == null) return false;

            // Null CID values become empty strings. A CID with no sex but action OMI therefore
            // blocks every patient who has a recorded sex.
            var cidSexoValor = cid.CidSexo ?? "";
            var cidSexoAcao = cid.CidSexoAcao ?? "";

            // 2. Condições de bloqueio
            // Se o CID exige acao "OMI" (Omisso) E o sexo do paciente for DIFERENTE do definido no CID
            var pacSexo = await _context.Pacs.AsNoTracking()
                .Where(p => p.PacReg == pacReg)
                .Select(p => p.PacSexo)
                .FirstOrDefaultAsync();

            // A missing patient and a patient with null sex look the same here; both give false.
            if (pacSexo == null)
                return false;

            // Both conditions must hold; a mismatched sex alone, without action OMI, does not
            // block.
            return pacSexo != cidSexoValor && cidSexoAcao == "OMI";
        }

        /// <summary>
        /// Uses the same three-step fallback as ObterVersaoPorDataAsync, but casting to int? makes
        /// a miss come back as null. A stored version 0 is therefore returned as found instead of
        /// falling through.
        /// </summary>
        public async Task<int?> ObterPacVersaoPorDataAsync(int pacReg, DateTime data)
        { 
            var pacVersao = await _context.Tbhs
                .Where(x => x.PacReg == pacReg && x.PacVersaoDtHr <= data)
                .OrderByDescending(x => x.PacVersaoDtHr)
                .Select(x => (int?)x.PacVersao)
                .FirstOrDefaultAsync();

            // Null here means no history row is at or before the date; the search moves to the
            // earliest row after it.
            if (pacVersao != null)
                return pacVersao;

            pacVersao = await _context.Tbhs
                .Where(x => x.PacReg == pacReg && x.PacVersaoDtHr >= data)
                .OrderBy(x => x.PacVersaoDtHr)
                .Select(x => (int?)x.PacVersao)
                .FirstOrDefaultAsync();

            if (pacVersao != null)
                return pacVersao;

            pacVersao = await _context.Tbhs
                .Where(x => x.PacReg == pacReg)
                .OrderBy(x => x.PacVersaoDtHr)
                .Select(x => (int?)x.PacVersao)
                .FirstOrDefaultAsync();

            // Still null only when the patient has no history rows at all.
            return pacVersao;
        }

        /// <summary>
        /// Loads tracked rows marked principal for the same patient and hospitalization, except
        /// pdgNum, and demotes them. The changes are only written on the caller's save. Under EF
        /// Core's default null semantics, a null hspNum matches rows whose PdgHsp is null.
        /// </summary>
        public async Task AtualizarPrincipalAsync(int pacReg, int? hspNum, int pdgNum)
        {
            var lista =  await _context.Pdgs.Where(x =>  x.PdgPac == pacReg &&  x.PdgHsp == hspNum && x.PdgNum != pdgNum && x.PdgPrincipal == "S").ToListAsync();

            foreach(var pdgItem in lista)
            {
                // PdgPrincipal and PdgPri are changed together, so both fields agree for the
                // demoted rows.
                pdgItem.PdgPrincipal = "N";
                pdgItem.PdgPri = 2;  
            }
        }

        // Diagnosticos ativos
        public async Task<IEnumerable<DTOProblemaDiagnostico>> BuscarDiagnosticosAtivosAsync(long pacReg, long hspNum)
        {
            // Includes rows with status P whose start is still ahead, and rows with status A that
            // have started and are not yet past their interruption time. A null interruption
            // compares now with now, so the row stays active with no end. DateTime.Now is
            // translated into the SQL, so the database clock decides. Under EF Core null
            // semantics, a null PdgDelLogica passes the "not S" test.
            var diagnosticos = await _context.Pdgs
        .AsNoTracking()
        .Where(p => p.PdgPac == pacReg &&
                    p.PdgHsp == hspNum &&
                    p.PdgDelLogica != "S" &&
                    (
                        (p.PdgStat == "P" && DateTime.Now < p.PdgDthrIni) ||
                        (p.PdgStat == "A" &&
                         DateTime.Now >= p.PdgDthrIni &&
                         DateTime.Now <= (p.PdgDthrInterrompido ?? DateTime.Now))
                    ))
        .OrderBy(p => p.PdgDthrIni)
        .Select(item => new DTOProblemaDiagnostico
        {
            PdgNum = item.PdgNum,
            PdgDescricao = item.PdgDescr,
            PdgDta = item.PdgDta,
            PdgHra = item.PdgHra,
            PdgTp = item.PdgTip,
            PdgOrdNum = item.PdgOrdNum,
            PdgOrdInst = item.PdgOrdInst,
            PdgPeriodicidade = item.PdgPeriodicidade,
            PdgDiasDuracao = item.PdgDiasDuracao,
            PdgUnico = item.PdgUnico,
            PdgCidCod = item.PdgCidCod,
            PdgObsCid = item.PdgObsCid,
            PdgPrincipal = item.PdgPrincipal,
            PdgPac = item.PdgPac,
            PdgHsp = item.PdgHsp,
            PdgSetorCid = item.PdgSetorCid,
            PdgDtInicio = item.PdgDthrIni,
            MotAltaCid = item.MotAltaCid,
            MotAltaCidExt = item.MotAltaCidExt,
            PdgIndicador = item.PdgIndicador,
            PdgStatus = item.PdgStat,
            PdgDthrInterrompido = item.PdgDthrInterrompido,
            PdgUsrInterrompido = item.PdgUsrInterrompido,
            PdgMotInterrompido = item.PdgMotInterrompido,
            PdgObsInterrompido = item.PdgObsInterrompido,
            PdgPri = item.PdgPri,
            PdgUsuInc = item.PdgUsrLoginReg,
            PdgDtInc = item.PdgDthrReg,
            PdgHrInc = item.PdgHrInc,
            PdgUsuAlt = item.PdgUsrLoginAlter,
            PdgDtAlt = item.PdgDthrAlter,
            PdgHrAlt = item.PdgHrAlt,
            PdgDelLogica = item.PdgDelLogica,
            PdgOrig = item.PdgOrig,
            PdgAutorTp = item.PdgAutorTp,
            CodProfissional = item.Dpds
                .Where(x => x.DpdCod == "MEDR" &&
                            x.DpdUsoCod == "PROF" &&
                            x.DpdDelLogica == "N")
                .Select(x => x.DpdParam)
                .FirstOrDefault()
        })
        .ToListAsync();

            return diagnosticos;
        }

        /// <summary>
        /// Every problem of the patient, with no status, hospitalization or deletion filter,
        /// highest number first.
        /// </summary>
        public async Task<IEnumerable<DTOProblemaDiagnostico>> ListarProblemaDiagnosticoAsync(int pacReg)
        {
            var result = await _context.Pdgs
                .AsNoTracking()
                .Where(p => p.PdgPac == pacReg)
                .OrderByDescending(p => p.PdgNum)
                .Select(item => new DTOProblemaDiagnostico
                {
                    PdgNum = item.PdgNum,
                    PdgDescricao = item.PdgDescr,
                    PdgDta = item.PdgDta,
                    PdgHra = item.PdgHra,
                    PdgTp = item.PdgTip,
                    PdgOrdNum = item.PdgOrdNum,
                    PdgOrdInst = item.PdgOrdInst,
                    PdgPeriodicidade = item.PdgPeriodicidade,
                    PdgDiasDuracao = item.PdgDiasDuracao,
                    PdgUnico = item.PdgUnico,
                    PdgCidCod = item.PdgCidCod,
                    PdgObsCid = item.PdgObsCid,
                    PdgPrincipal = item.PdgPrincipal,
                    PdgPac = item.PdgPac,
                    PdgHsp = item.PdgHsp,
                    PdgSetorCid = item.PdgSetorCid,
                    PdgDtInicio = item.PdgDthrIni,
                    MotAltaCid = item.MotAltaCid,
                    MotAltaCidExt = item.MotAltaCidExt,
                    PdgIndicador = item.PdgIndicador,
                    PdgStatus = item.PdgStat,
                    PdgDthrInterrompido = item.PdgDthrInterrompido,
                    PdgUsrInterrompido = item.PdgUsrInterrompido,
                    PdgMotInterrompido = item.PdgMotInterrompido,
                    PdgObsInterrompido = item.PdgObsInterrompido,
                    PdgPri = item.PdgPri,
                    PdgUsuInc = item.PdgUsrLoginReg,
                    PdgDtInc = item.PdgDthrReg,
                    PdgHrInc = item.PdgHrInc,
                    PdgUsuAlt = item.PdgUsrLoginAlter,
                    PdgDtAlt = item.PdgDthrAlter,
                    PdgHrAlt = item.PdgHrAlt,
                    PdgDelLogica = item.PdgDelLogica,
                    PdgOrig = item.PdgOrig,
                    PdgAutorTp = item.PdgAutorTp,
                    CodProfissional = item.Dpds
                        .Where(x => x.DpdCod == "MEDR"
                                 && x.DpdUsoCod == "PROF"
                                 && x.DpdDelLogica == "N")
                        .Select(x => x.DpdParam)
                        .FirstOrDefault()
                })
                .ToListAsync();

            return result;
        }

        public async Task<DTOProblemaDiagnosticoPaginado> ListarHistoricoPaginadoAsync(
                int pacReg,
                int page,
                int pageSize,
                DateTime? dtIni,
                DateTime? dtFin,
                bool incluirAtivos,
                bool incluirResolvidos,
                bool incluirAfastados,
                bool incluirMonitoramento,
                bool incluirExcluidos)
        {
            // The query is only composed here and runs later. Dates filter only when both bounds
            // are given. The upper bound is cut to midnight by .Date, so a record registered at
            // 14:00 on the end day falls outside.
            var query = _context.Pdgs
                        .AsNoTracking()
                        .Where(p => p.PdgPac == pacReg);

                    // Filtro de Datas
                    if (dtIni.HasValue && dtFin.HasValue)
                        query = query.Where(p => p.PdgDthrReg >= dtIni.Value.Date && p.PdgDthrReg <= dtFin.Value.Date);

                    // Filtro de Status (dinâmico)
                    var filtrosPermitidos = new List<string>();
                    // Each flag adds a status code to the list of allowed values. These are digit
                    // codes, unlike the P and A letters used by BuscarDiagnosticosAtivosAsync.
                    if (incluirAtivos) filtrosPermitidos.Add("1");
                    if (incluirResolvidos) filtrosPermitidos.Add("2");
                    if (incluirAfastados) filtrosPermitidos.Add("3");
                    if (incluirMonitoramento) filtrosPermitidos.Add("4");
                    if (incluirExcluidos) filtrosPermitidos.Add("9");

                    // With no flag set the list is empty and no status filter is applied, so every
                    // status is returned, not none.
                    if (filtrosPermitidos.Any())
                        query = query.Where(p => filtrosPermitidos.Contains(p.PdgStat));

            // Still an IQueryable: the projection, including the CodProfissional subquery, is
            // translated into SQL by the count and page queries below.
            var projecao = query.Select(item => new DTOProblemaDiagnostico
            {
                PdgNum = item.PdgNum,
                PdgDescricao = item.PdgDescr,
                PdgDta = item.PdgDta,
                PdgHra = item.PdgHra,
                PdgTp = item.PdgTip,
                PdgOrdNum = item.PdgOrdNum,
                PdgOrdInst = item.PdgOrdInst,
                PdgPeriodicidade = item.PdgPeriodicidade,
                PdgDiasDuracao = item.PdgDiasDuracao,
                PdgUnico = item.PdgUnico,
                PdgCidCod = item.PdgCidCod,
                PdgObsCid = item.PdgObsCid,
                PdgPrincipal = item.PdgPrincipal,
                PdgPac = item.PdgPac,
                PdgHsp = item.PdgHsp,
                PdgSetorCid = item.PdgSetorCid,
                PdgDtInicio = item.PdgDthrIni,
                MotAltaCid = item.MotAltaCid,
                MotAltaCidExt = item.MotAltaCidExt,
                PdgIndicador = item.PdgIndicador,
                PdgStatus = item.PdgStat,
                PdgDthrInterrompido = item.PdgDthrInterrompido,
                PdgUsrInterrompido = item.PdgUsrInterrompido,
                PdgMotInterrompido = item.PdgMotInterrompido,
                PdgObsInterrompido = item.PdgObsInterrompido,
                PdgPri = item.PdgPri,
                PdgUsuInc = item.PdgUsrLoginReg,
                PdgDtInc = item.PdgDthrReg,
                PdgHrInc = item.PdgHrInc,
                PdgUsuAlt = item.PdgUsrLoginAlter,
                PdgDtAlt = item.PdgDthrAlter,
                PdgHrAlt = item.PdgHrAlt,
                PdgDelLogica = item.PdgDelLogica,
                PdgOrig = item.PdgOrig,
                PdgAutorTp = item.PdgAutorTp,
                CodProfissional = item.Dpds
                    .Where(x => x.DpdCod == "MEDR"
                             && x.DpdUsoCod == "PROF"
                             && x.DpdDelLogica == "N")
                    .Select(x => x.DpdParam)
                    .FirstOrDefault()
            });

            // A separate query counts every filtered row before paging, so Total covers all pages,
            // not just the one returned.
            var total = await projecao.CountAsync();

            // Sorts by PdgDtInc, which maps to PdgDthrReg, then skips (page - 1) * pageSize. For
            // example, page 3 with pageSize 20 skips 40 rows and takes 20, so page is expected to
            // start at 1.
            var dados = await projecao
                .OrderByDescending(p => p.PdgDtInc)
                .Skip((page - 1) * pageSize)
                .Take(pageSize)
                .ToListAsync();

            // Paginas rounds up: 45 rows with pageSize 20 gives ceil(2.25) = 3.
            return new DTOProblemaDiagnosticoPaginado
            {
                Dados = dados,
                Paginacao = new DTOPaginacao
                {
                    PaginaAtual = page,
                    Total = total,
                    Paginas = (int)Math.Ceiling((double)total / pageSize),
                    Limite = pageSize
                }
            };
        }

        /// <summary>
        /// Casting to int? makes MaxAsync return null on an empty set instead of throwing, and ?? 0
        /// then returns 0. For example, existing numbers 1, 2 and 5 give 5.
        /// </summary>
        public async Task<int> BuscarPdgMaxNumAsync(int pacReg)
        {
            return await _context.Pdgs
                .Where(p => p.PdgPac == pacReg)
                .Select(p => (int?)p.PdgNum)
                .MaxAsync() ?? 0;
        }

        /// <summary>
        /// Tracked lookup by patient and number, so changes to the returned entity are saved by the
        /// caller's next save.
        /// </summary>
        public async Task<Pdg?> ObterPdgPorNumeroAsync(int pac, int numero)
        {
            return await _context.Pdgs
                .FirstOrDefaultAsync(x => x.PdgPac == pac && x.PdgNum == numero);
        }

        /// <summary>
        /// Stages the entity only; it is written on the caller's save.
        /// </summary>
        public async Task AdicionarIhGcsAsync(IhGcs entity)
        {
            await _context.IhGcs.AddAsync(entity);
        }

        /// <summary>
        /// Tracked; returns the first row for the patient and hospitalization that is not logically
        /// deleted, or null.
        /// </summary>
        public async Task<IhGcs?> ObterIhGcsAsync(int pac, short hsp)
        {
            return await _context.IhGcs
                .FirstOrDefaultAsync(x =>
                    x.IhGcsPacReg == pac &&
                    x.IhGcsHspNum == hsp &&
                    x.IhGcsDelLogica != "S"
                );
        }

        /// <summary>
        /// Loads every CID not logically deleted, sorted by name, with no paging, so the result
        /// grows with the whole table.
        /// </summary>
        public async Task<IEnumerable<DTOCidDpg>> ListarCidsDropdownAsync()
        {
            return await _context.Cids
                .AsNoTracking()
                .Where(c => c.CidDelLogica == "N")
                .OrderBy(c => c.CidNome)
                .Select(c => new DTOCidDpg
                {
                    CidCod = c.CidCod,
                    CidTip = c.CidTip,
                    CidNome = c.CidNome
                })
                .ToListAsync();
        }

        /// <summary>
        /// Stages the Dpd only; it is inserted on the caller's save.
        /// </summary>
        public async Task AddDpdAsync(Dpd entity)
        {
            await _context.Dpds.AddAsync(entity);
        }

        /// <summary>
        /// Tracked lookup by the three-part key of patient, problem number and Dpd number; null
        /// when absent.
        /// </summary>
        public async Task<Dpd?> GetByIdDpdAsync(int pacReg, int pdgNum, int dpdNum)
        {
            return await _context.Dpds
            .FirstOrDefaultAsync(x =>
                x.DpdPacReg == pacReg &&
                x.DpdPdgNum == pdgNum &&
                x.DpdNum == dpdNum);
        }

        /// <summary>
        /// Nursing problems for one patient and hospitalization, highest number first. Logically
        /// deleted rows are not filtered out; DelLogica is passed through so the caller can tell
        /// them apart.
        /// </summary>
        public async Task<List<DTOProblemaEnfermagem>> BuscarProblemaEnfermagemAsync(int pacReg, int hspNum)
        {
            return await _context.PacienteEnfermDiag
                .AsNoTracking()
                .Where(p => p.PegdiagPac == pacReg && p.PegdiagHsp == hspNum)
                .OrderByDescending(p => p.PegdiagNum)
                .Select(p => new DTOProblemaEnfermagem
                {
                    Pac = p.PegdiagPac,
                    Hsp = p.PegdiagHsp,
                    Num = p.PegdiagNum,
                    Tipo = p.PegdiagTipo,
                    Descricao = p.PegdiagDescricao,
                    Responsavel = p.PegdiagResp,
                    Status = p.PegdiagStatus,
                    TipoResolvido = p.PegdiagResolvidoTipo,
                    Resolvido = p.PegdiagResolvidoJust,
                    DtHoraInterrupcao = p.PegdiagInterrDtHora,
                    UsuInterrupcao = p.PegdiagInterrUsu,
                    MotivoInterrupcao = p.PegdiagInterrMotivo,
                    JustificativaInterrupcao = p.PegdiagInterrJust,
                    DelLogica = p.PegdiagDelLogica
                })
                .ToListAsync();
        }
    }
}
