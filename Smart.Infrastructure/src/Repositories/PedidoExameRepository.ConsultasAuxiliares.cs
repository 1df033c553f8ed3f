using Dapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Smart.Infrastructure.Extensao;
using Smart.Application.DTO.Cdg;
using Smart.Application.DTO.PedidoExame;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Domain.Enums;
using Smart.Infrastructure.Persistence.Context;
using Smart.Application.Interfaces.Services;
using System.Data;

namespace Smart.Infrastructure.Persistence.Repositories;

public partial class PedidoExameRepository : IPedidoExameRepository
{
    #region Consultas auxiliares

    /// <summary>
    /// Busca o PRE_CCV do SMK informado, com fallback na tabela base.
    /// </summary>
    public async Task<string?> BuscarCodigoConvenioPorSmkAsync(string smkTipo, string smkCod, string cnvTab, string cnvTabm, string cnvBase)
    {
        if (string.IsNullOrWhiteSpace(smkTipo) || string.IsNullOrWhiteSpace(smkCod))
            return null;

        // Type "M" reads from the cnvTabm table, and every other type reads from cnvTab. The base
        // table is then tried as a second pass.
        string tabPrincipal = smkTipo == "M" ? cnvTabm : cnvTab;
        string? codigo;

        if (!string.IsNullOrWhiteSpace(tabPrincipal))
        {
            codigo = await _context.Pres
                .AsNoTracking()
                .Where(p => p.PreTabCod == tabPrincipal && p.PreSmkTipo == smkTipo && p.PreSmkCod == smkCod)
                .Select(p => p.PreCcv)
                .FirstOrDefaultAsync();

            // A blank PRE_CCV counts as not found and falls through to the base table, not as a
            // valid empty code.
            if (!string.IsNullOrWhiteSpace(codigo))
                return codigo.Trim();
        }

        // Without a base table, a miss in the main table ends in null.
        if (string.IsNullOrWhiteSpace(cnvBase))
            return null;

        codigo = await _context.Pres
            .AsNoTracking()
            .Where(p => p.PreTabCod == cnvBase && p.PreSmkTipo == smkTipo && p.PreSmkCod == smkCod)
            .Select(p => p.PreCcv)
            .FirstOrDefaultAsync();

        return string.IsNullOrWhiteSpace(codigo) ? null : codigo.Trim();
    }

    /// <summary>
    /// Busca o setor de execução no SMK informado (SMK_STR).
    /// </summary>
    public async Task<string?> BuscarSetorExecPorSmkAsync(string smkTipo, string smkCod)
    {
        if (string.IsNullOrEmpty(smkTipo) || string.IsNullOrEmpty(smkCod))
            return null;

        return await _context.Smks
            .Where(s => s.SmkTipo == smkTipo && s.SmkCod == smkCod)
            .Select(s => s.SmkStr)
            .FirstOrDefaultAsync();
    }

    /// <summary>
    /// Verifica SMK_INTERN do SMK informado.
    /// Retorna true se o SMK é externo (intern = 'N').
    /// </summary>
    public async Task<bool> VerificarSmkInternNaoAsync(string smkTipo, string smkCod)
    {
        if (string.IsNullOrEmpty(smkTipo) || string.IsNullOrEmpty(smkCod))
            return false;

        var intern = await _context.Smks
            .Where(s => s.SmkTipo == smkTipo && s.SmkCod == smkCod)
            .Select(s => s.SmkIntern)
            .FirstOrDefaultAsync();

        // The result is true only for an explicit "N", ignoring case and surrounding blanks. A
        // missing SMK row or a null SMK_INTERN gives false.
        return !string.IsNullOrEmpty(intern) && intern.Trim().ToUpper() == "N";
    }

    /// <summary>
    /// Busca o tipo de atendimento do SMK.
    /// Lógica:
    /// 1. Busca no SMK informado (smkTipo/smkCod)
    /// 2. Se não encontrou ou atende = '2' (qualquer) → busca primeiro filho em CMP onde SMK_COD = CMP_COD
    /// Retorna ATENDIMENTO: '1' = Normal, '2' = Qualquer (usa '1' como padrão)
    /// </summary>
    public async Task<string?> BuscarTipoAtendeDoSmkAsync(string smkTipo, string smkCod)
    {
        if (string.IsNullOrEmpty(smkTipo) || string.IsNullOrEmpty(smkCod))
            return null;

        var atende = await _context.Smks
            .Where(s => s.SmkTipo == smkTipo && s.SmkCod == smkCod)
            .Select(s => s.SmkIndAtende)
            .FirstOrDefaultAsync();

        // A null atende also covers the case where no SMK row exists. In that case the child and
        // variant lookups still run.
        if (string.IsNullOrEmpty(atende) || atende == "2")
        {
            // Busca primeiro componente pelo CmpItem onde CMP_COD = smk informado
            var sub = await _context.Set<Cmp>()
                .Where(c => c.CmpCod == smkCod)
                .Select(c => c.CmpItem)
                .FirstOrDefaultAsync();

            if (!string.IsNullOrEmpty(sub))
            {
                var subSmk = await _context.Smks
                    .Where(s => s.SmkTipo == smkTipo && s.SmkCod == sub)
                    .Select(s => new { s.SmkIndAtende, s.SmkSmk, s.SmkSmkTipo })
                    .FirstOrDefaultAsync();

                // The child's value is returned as soon as it differs from "2". Only a child with
                // "2" goes one level deeper through SMK_SMK.
                if (subSmk != null && subSmk.SmkIndAtende != "2")
                    return subSmk.SmkIndAtende;

                // Um nível mais profundo
                if (subSmk != null && !string.IsNullOrEmpty(subSmk.SmkSmk))
                {
                    var subSmk2 = await _context.Smks
                        .Where(s => s.SmkTipo == subSmk.SmkSmkTipo && s.SmkCod == subSmk.SmkSmk)
                        .Select(s => s.SmkIndAtende)
                        .FirstOrDefaultAsync();

                    if (!string.IsNullOrEmpty(subSmk2))
                        return subSmk2;
                }
            }

            // Fallback: tenta variante
            var varPai = !decimal.TryParse(smkCod, out var exmCod) ? null : await _context.Set<ExmVar>()
                .Where(ev => ev.ExmVExmCod == exmCod && ev.ExmPadrao == "S")
                .Select(ev => ev.ExmPai)
                .FirstOrDefaultAsync();

            // The variant lookup is tried only when the component path gave no answer and the code
            // is a number. It uses the parent of the default variant (EXM_PADRAO = 'S').
            if (!string.IsNullOrEmpty(varPai))
            {
                var varSmk = await _context.Smks
                    .Where(s => s.SmkTipo == smkTipo && s.SmkCod == varPai)
                    .Select(s => s.SmkIndAtende)
                    .FirstOrDefaultAsync();

                if (!string.IsNullOrEmpty(varSmk))
                    return varSmk;
            }
        }

        // When atende was "2" and no child or variant gave a value, "2" is returned as is. The
        // default "1" is used only when atende was null.
        return atende ?? "1";
    }

    /// <summary>
    /// Verifica se SMK existe por tipo e código.
    /// </summary>
    public async Task<bool> ExisteSmkAsync(string smkTipo, string smkCod)
    {
        if (string.IsNullOrWhiteSpace(smkTipo) || string.IsNullOrWhiteSpace(smkCod))
            return false;

        return await _context.Smks
            .AsNoTracking()
            .AnyAsync(smk => smk.SmkTipo == smkTipo && smk.SmkCod == smkCod);
    }

    /// <summary>
    /// Busca pastas de favoritos de exames (FDL) do usuário.
    /// Apenas tipo EXM, não deletadas logicamente, visíveis para todos (FDL_USRLOGIN IS NULL) ou do próprio usuário.
    /// </summary>
    public async Task<List<Fdl>> BuscarPastasExamesAsync(string usrLogin)
    {
        // Folders are shared when FDL_USRLOGIN is null, and otherwise visible only to their owner.
        // Logically deleted folders are excluded.
        return await _context.Fdls
            .AsNoTracking()
            .Where(x => x.FdlTipo == "EXM" &&
                        x.FdlDelLogica == "N" &&
                        (x.FdlUsrLogin == null || x.FdlUsrLogin == usrLogin))
            .OrderBy(x => x.FdlNome)
            .ToListAsync();
    }

    /// <summary>
    /// Busca intervalos de busca para filtro por dia.
    /// </summary>
    public async Task<List<DTOBusResumo>> BuscarIntervalosAsync()
    {
        // These codes are compared exactly against BUS_COD, including the 3-character "12/". Only
        // active (A) rows among them are returned.
        var codigos = new[] { "1/1", "2/2", "3/3", "4/4", "6/6", "8/8", "12/" };

        return await _context.Buss
            .AsNoTracking()
            .Where(x => x.BusStatus == "A" && codigos.Contains(x.BusCod!))
            .Select(x => new DTOBusResumo
            {
                BusCod = x.BusCod,
                BusNome = x.BusNome,
                BusQtDia = x.BusQtDia
            })
            .ToListAsync();
    }

    /// <summary>
    /// Busca itens de exame de um pedido (VA_ITEM_EXAME + SMK + EXM + GRE).
    /// Cada item leva o nome (SMK_NOME) e o código (SMK_COD, 0 quando não é numérico) do SMK, as
    /// duas primeiras colunas, lidas pela posição.
    /// </summary>
    public async Task<List<DTOItemExame>> BuscarItemExamesAsync(Pex pedido)
    {
        const string sql = """
            SELECT
                smk.SMK_NOME,
                smk.SMK_COD,
                smk.SMK_TIPO,
                smk.SMK_TEMPO_EXEC,
                exm.EXM_GRE,
                exm.EXM_NOME_EXAME,
                gre.GRE_NOME,
                exm.EXM_FACE
            FROM VA_ITEM_EXAME vai
            INNER JOIN SMK ON vai.VAI_SMK_COD = SMK.SMK_COD
            LEFT JOIN EXM ON SMK.SMK_COD = EXM.EXM_COD
                AND SMK.SMK_TIPO = 'E'
            LEFT JOIN GRE ON exm.EXM_GRE = gre.GRE_COD
            WHERE vai.VAI_PEX_PAC = :pacReg
              AND vai.VAI_DTHR_SOLIC = :pexDthr
            """;

        // Passing EF's current transaction lets the Dapper command run on the same connection and
        // transaction, so it sees rows written but not yet committed. PEX_DTHR is truncated to the
        // minute to match VAI_DTHR_SOLIC.
        return (await _context.Database
            .GetDbConnection()
            .QueryAsync<(string? SmkNome, string SmkCod)>(sql, new { pacReg = pedido.PexPac, pexDthr = pedido.PexDthr.SemSegundos() }, _context.Database.CurrentTransaction?.GetDbTransaction()))
            .Select(i => new DTOItemExame { ExsExmCod = decimal.TryParse(i.SmkCod, out var cod) ? cod : 0, ExmNome = i.SmkNome })
            .ToList();
    }

    /// <summary>
    /// These methods only stage changes in the EF context. Nothing reaches the database until the
    /// caller saves the context.
    /// </summary>
    public void AdicionarPex(Pex pex) => _context.Pexs.Add(pex);
    public void AtualizarPex(Pex pex) => _context.Pexs.Update(pex);
    public void AdicionarExs(Exs exs) => _context.Exss.Add(exs);
    public void AtualizarExs(Exs exs) => _context.Exss.Update(exs);
    public void RemoverExs(Exs exs) => _context.Exss.Remove(exs);
    public void AdicionarExm(Exm exm) => _context.Exms.Add(exm);
    public void AdicionarOdontoPex(OdontoPex odontoPex) => _context.OdontoPexes.Add(odontoPex);
    public void AdicionarSmm(Smm smm) => _context.Smms.Add(smm);
    public void AtualizarSmm(Smm smm) => _context.Smms.Update(smm);
    public void AtualizarOsm(Osm osm) => _context.Osms.Update(osm);
    public void AtualizarRcl(Rcl rcl) => _context.Rcls.Update(rcl);
    public void RemoverGihRange(IEnumerable<Gih> gihs) => _context.Gihs.RemoveRange(gihs);

    /// <summary>
    /// Busca o categorômetro do SMK.
    /// </summary>
    public async Task<string?> BuscarCtfCategPorSmkAsync(string smkTipo, string smkCod)
    {
        const string sql = """
            SELECT smk.SMK_CTF_CATEG
            FROM SMK
            WHERE smk.SMK_TIPO = :smkTipo
              AND smk.SMK_COD  = :smkCod
            """;

        return (await _context.Database
            .GetDbConnection()
            .QueryAsync<string?>(sql, new { smkTipo, smkCod }, _context.Database.CurrentTransaction?.GetDbTransaction()))
            .FirstOrDefault();
    }

    /// <summary>
    /// Busca a variante não complementar do exame comparando a OBS com EXM_VAR_KEYWORDS.
    /// Recorta as palavras da OBS e as palavras-chave de cada variante (sem acentos, em maiúsculas)
    /// e retorna a primeira variante com alguma palavra-chave presente na OBS.
    /// </summary>
    public async Task<ExmVar?> BuscarVarianteNaoComplAsync(decimal exmCod, string? obs)
    {
        if (string.IsNullOrWhiteSpace(obs))
            return null;

        // Recorta palavras-chave da OBS: strip acentos, remove caracteres especiais, uppercase, split
        var tokensObs = StripAccents(obs.ToUpper())
            .Split(new[] { ' ', ',', ';', '.', '-', '/', '(', ')', '[', ']', '{', '}' },
                   StringSplitOptions.RemoveEmptyEntries)
            .Select(k => k.Trim())
            .Where(k => !string.IsNullOrWhiteSpace(k))
            .Distinct()
            .ToList();

        // An OBS made only of separators yields no tokens, and then no query is run.
        if (tokensObs.Count == 0)
            return null;

        const string sql = """
            SELECT ev.EXM_COD AS ExmCod,
                   ev.EXM_SEQ AS ExmSeq,
                   ev.EXM_PAI AS ExmPai,
                   ev.EXM_PAI_TIPO AS ExmPaiTipo,
                   ev.EXM_VARIANTE_COMPL AS ExmVarianteCompl,
                   ev.EXM_VAR_KEYWORDS AS ExmVarKeywords,
                   ev.EXM_VAR_FMT AS ExmVarFmt,
                   ev.EXM_VAR_UM AS ExmVarUm,
                   ev.EXM_VAR_HELP AS ExmVarHelp,
                   ev.EXM_VAR_ORDEM AS ExmVarOrdem,
                   ev.EXM_PADRAO AS ExmPadrao
            FROM EXM_VAR ev
            WHERE ev.EXM_COD = :exmCod
              AND (ev.EXM_VARIANTE_COMPL IS NULL OR ev.EXM_VARIANTE_COMPL = 'N')
            """;

        var candidatos = (await _context.Database
            .GetDbConnection()
            .QueryAsync<ExmVar>(sql, new { exmCod }, _context.Database.CurrentTransaction?.GetDbTransaction()))
            .Where(c => !string.IsNullOrWhiteSpace(c.ExmVarKeywords))
            .ToList();

        // The SQL has no ORDER BY, so when several variants match, which one is returned depends
        // on the row order the database gives. The first match wins.
        foreach (var candidato in candidatos)
        {
            // Recorta EXM_VAR_KEYWORDS em palavras individuais (strip acentos),
            // e testa se QUALQUER keyword aparece entre as palavras da OBS (igualdade exata case+acento-insensitive).
            var keywordsCandidato = StripAccents(candidato.ExmVarKeywords!.ToUpper())
                .Split(new[] { ' ', ',', ';', '.', '-', '/', '(', ')', '[', ']', '{', '}' },
                       StringSplitOptions.RemoveEmptyEntries)
                .Select(k => k.Trim())
                .Where(k => !string.IsNullOrWhiteSpace(k) && k.Length >= 3)
                .Distinct()
                .ToList();

            // Matching is whole-word equality, not substring. The OBS "TORACICO" does not match
            // the keyword TORAX.
            if (keywordsCandidato.Any(kw => tokensObs.Contains(kw, StringComparer.OrdinalIgnoreCase)))
            {
                return candidato;
            }
        }

        return null;
    }

    /// <summary>
    /// Busca a variante complementar do exame a partir de um token da OBS.
    /// Os tokens de cada variante vêm de EXM_VAR_KEYWORDS (separados por '|'), reduzidos aos
    /// quatro primeiros caracteres em maiúsculas; a variante só é retornada se estiver marcada como padrão.
    /// Sem variante padrão correspondente, retorna null.
    /// </summary>
    public async Task<ExmVar?> BuscarVarianteComplAsync(decimal exmCod, string obsToken)
    {
        if (string.IsNullOrWhiteSpace(obsToken))
            return null;

        const string sql = """
            SELECT ev.EXM_COD AS ExmCod,
                   ev.EXM_SEQ AS ExmSeq,
                   ev.EXM_PAI AS ExmPai,
                   ev.EXM_PAI_TIPO AS ExmPaiTipo,
                   ev.EXM_VARIANTE_COMPL AS ExmVarianteCompl,
                   ev.EXM_VAR_KEYWORDS AS ExmVarKeywords,
                   ev.EXM_VAR_FMT AS ExmVarFmt,
                   ev.EXM_VAR_UM AS ExmVarUm,
                   ev.EXM_VAR_HELP AS ExmVarHelp,
                   ev.EXM_VAR_ORDEM AS ExmVarOrdem,
                   ev.EXM_PADRAO AS ExmPadrao
            FROM EXM_VAR ev
            WHERE ev.EXM_COD = :exmCod
              AND ev.EXM_VARIANTE_COMPL = 'S'
            """;

        var candidatos = (await _context.Database
            .GetDbConnection()
            .QueryAsync<ExmVar>(sql, new { exmCod }, _context.Database.CurrentTransaction?.GetDbTransaction()))
            .Where(c => !string.IsNullOrWhiteSpace(c.ExmVarKeywords))
            .ToList();

        foreach (var candidato in candidatos)
        {
            // Para cada token de EXM_VAR_KEYWORDS (pipe-separado),
            // testa se obsToken.Contains(varToken) onde varToken = primeiro 4 chars uppercase
            var tokensVariante = candidato.ExmVarKeywords!
                .Split('|')
                .Select(t => t.Trim())
                .Where(t => t.Length >= 4)
                .Select(t => t[..4].ToUpper())
                .Distinct()
                .ToList();

            // A variant that matches but is not marked EXM_PADRAO = 'S' is skipped, and the loop
            // goes on to the next candidate rather than stopping.
            if (tokensVariante.Any(t => obsToken.Contains(t, StringComparison.OrdinalIgnoreCase)))
            {
                // Só retorna se o candidato está marcado como padrão; senão continua o loop
                if (candidato.ExmPadrao == "S")
                    return candidato;
            }
        }

        return null;
    }

    /// <summary>Existe alguma EXM_VAR complementar para este exame?</summary>
    public async Task<bool> ExisteVarianteComplAsync(decimal exmCod)
    {
        const string sql = """
            SELECT COUNT(*) FROM EXM_VAR
            WHERE EXM_VAR.EXM_COD = :exmCod
              AND EXM_VAR.EXM_VARIANTE_COMPL = 'S'
            """;

        var count = await _context.Database
            .GetDbConnection()
            .ExecuteScalarAsync<int>(sql, new { exmCod }, _context.Database.CurrentTransaction?.GetDbTransaction());
        return count > 0;
    }

    /// <summary>Lista todas as variações de exame (EXM_VAR) com palavras-chave para um exame.</summary>
    public async Task<List<ExmVar>> BuscarVariacoesExameAsync(decimal exmCod)
    {
        // Todas as EXM_VAR com EXM_VAR_KEYWORDS não nulos/vazios, sem filtro de complemento
        const string sql = """
            SELECT ev.EXM_COD AS ExmCod,
                   ev.EXM_SEQ AS ExmSeq,
                   ev.EXM_PAI AS ExmPai,
                   ev.EXM_PAI_TIPO AS ExmPaiTipo,
                   ev.EXM_VARIANTE_COMPL AS ExmVarianteCompl,
                   ev.EXM_VAR_KEYWORDS AS ExmVarKeywords,
                   ev.EXM_VAR_FMT AS ExmVarFmt,
                   ev.EXM_VAR_UM AS ExmVarUm,
                   ev.EXM_VAR_HELP AS ExmVarHelp,
                   ev.EXM_VAR_ORDEM AS ExmVarOrdem,
                   ev.EXM_PADRAO AS ExmPadrao
            FROM EXM_VAR ev
            WHERE ev.EXM_COD = :exmCod
            """;

        return (await _context.Database
            .GetDbConnection()
            .QueryAsync<ExmVar>(sql, new { exmCod }, _context.Database.CurrentTransaction?.GetDbTransaction()))
            .Where(c => !string.IsNullOrWhiteSpace(c.ExmVarKeywords))
            .ToList();
    }

    /// <summary>
    /// Busca incremento de pedido por exame e faixa de quantidade.
    /// SQL: SELECT... FROM EXM_INC WHERE EXM_COD = :exmCod AND EXM_INC_QT_INI <= :qt AND EXM_INC_QT_FIM >= :qt.
    /// </summary>
    public async Task<ExmInc?> BuscarIncrementoPorQtAsync(decimal exmCod, int qt)
    {
        const string sql = """
            SELECT ei.EXM_COD AS ExmCod,
                   ei.EXM_INC_QT_INI AS ExmIncQtIni,
                   ei.EXM_INC_QT_FIM AS ExmIncQtFim,
                   ei.EXM_INC_QT_DTHR AS ExmIncQtDthr,
                   ei.EXM_INC_DTHR AS ExmIncDthr
            FROM EXM_INC ei
            WHERE ei.EXM_COD = :exmCod
              AND ei.EXM_INC_QT_INI <= :qt
              AND ei.EXM_INC_QT_FIM >= :qt
            """;

        return (await _context.Database
            .GetDbConnection()
            .QueryAsync<ExmInc>(sql, new { exmCod, qt }, _context.Database.CurrentTransaction?.GetDbTransaction()))
            .FirstOrDefault();
    }

    /// <summary>
    /// Verifica se existe incremento para o exame.
    /// SQL: SELECT COUNT(*) FROM EXM_INC WHERE EXM_COD = :exmCod.
    /// </summary>
    public async Task<bool> ExisteIncrementoAsync(decimal exmCod)
    {
        const string sql = """
            SELECT COUNT(*) FROM EXM_INC
            WHERE EXM_INC.EXM_COD = :exmCod
            """;

        var count = await _context.Database
            .GetDbConnection()
            .ExecuteScalarAsync<int>(sql, new { exmCod }, _context.Database.CurrentTransaction?.GetDbTransaction());
        return count > 0;
    }

    /// <summary>Existe ligação pai→filho no CMP?</summary>
    public async Task<bool> ExisteComponenteAsync(string smkCodPai, string smkCodFilho)
    {
        return await _context.Cmps
            .AnyAsync(c => c.CmpCod == smkCodPai && c.CmpItem == smkCodFilho);
    }

    /// <summary>Busca nome da classificação de risco para um pedido.</summary>
    public async Task<string?> BuscarClassificacaoRiscoNomeAsync(int pacReg, DateTime pexDthr)
    {
        const string sql = """
            SELECT cr.CLA_NOME FROM VA_ITEM_EXAME ie
            LEFT JOIN CLA cr ON ie.VAI_CLA_RISCO_COD = cr.CLA_COD
            WHERE ie.VAI_PEX_PAC = :pacReg AND ie.VAI_DTHR_SOLIC = :pexDthr
            FETCH FIRST 1 ROWS ONLY
            """;

        return await _context.Database
            .GetDbConnection()
            .ExecuteScalarAsync<string?>(sql, new { pacReg, pexDthr = pexDthr.SemSegundos() }, _context.Database.CurrentTransaction?.GetDbTransaction());
    }

    /// <summary>SELECT DISTINCT EXS.EXS_TAP_COD, EXS_SVC_COD, EXS_ORD, EXS_FILA_PSV FROM EXS WHERE PEX_PAC AND PEX_DTHR.</summary>
    public async Task<List<(short? ExsPexHsp, string ExsTapCod, short? ExsPexOsmSerie, int? ExsPexOsmNum)>> BuscarExsTapCodDistintosAsync(int pexPac, DateTime pexDthr)
    {
        const string sql = """
            SELECT DISTINCT e.EXS_TAP_COD, e.EXS_SVC_COD, e.EXS_ORD, e.EXS_FILA_PSV
            FROM EXS e
            WHERE e.EXS_PEX_PAC = :pexPac AND e.EXS_PEX_DTHR = :pexDthr
            """;

        var rows = await _context.Database
            .GetDbConnection()
            .QueryAsync<dynamic>(sql, new { pexPac, pexDthr = pexDthr.SemSegundos() }, _context.Database.CurrentTransaction?.GetDbTransaction());

        // Each column is cast from dynamic to its tuple type. The nullable casts let TAP_COD, ORD
        // and FILA_PSV come back null, while EXS_SVC_COD is cast to a plain string.
        return rows.Select(r => ((short?)r.EXS_TAP_COD, (string)r.EXS_SVC_COD, (short?)r.EXS_ORD, (int?)r.EXS_FILA_PSV)).ToList();
    }

    /// <summary>Verifica se o paciente já tem protocolo ativo.</summary>
    public async Task<bool> ExisteProtocoloAtivoAsync(int pacReg, int? hspNum, string tapCod)
    {
        const string sql = """
            SELECT 1 FROM TAP_PAC tap
            WHERE tap.TAP_PAC_REG = :pacReg AND tap.TAP_COD = :tapCod AND tap.TAP_STATUS = 'A'
              AND (tap.TAP_HSP_NUM = :hspNum OR tap.TAP_ATEND IS NOT NULL)
            FETCH FIRST 1 ROWS ONLY
            """;

        // SELECT 1 yields no row when nothing matches, so ExecuteScalar returns null and the
        // result is false. An active protocol with TAP_ATEND filled counts for any hspNum,
        // including a null one.
        return await _context.Database
            .GetDbConnection()
            .ExecuteScalarAsync<int?>(sql, new { pacReg, hspNum, tapCod }, _context.Database.CurrentTransaction?.GetDbTransaction()) is not null;
    }

    /// <summary>Busca a duração prevista em horas do tipo de protocolo.</summary>
    public async Task<int?> BuscarTapDuracaoAsync(string tapCod)
    {
        return await _context.Taps
            .Where(t => t.TapCod == tapCod)
            .Select(t => t.TapDuracaoPrevistaH)
            .FirstOrDefaultAsync();
    }

    public void AdicionarApp(App app) => _context.Apps.Add(app);

    /// <summary>
    /// Busca o código de anamnese (AMO_COD) pelo código SMK e observação.
    /// SQL: SELECT AMO_COD FROM AMO_PRONTUARIO WHERE AMO_COD = :smkCod AND SUBSTR(AMO_DEST_NAVEG, 1, LENGTH(:obs)) = :obs
    /// Retorna o primeiro resultado ou null se não encontrar.
    /// </summary>
    public async Task<string?> BuscarAmoCodPorSmkEObsAsync(string smkCod, string obs)
    {
        const string sql = """
            SELECT amo.AMO_COD
            FROM AMO_PRONTUARIO amo
            WHERE amo.AMO_COD = :smkCod
              AND SUBSTR(amo.AMO_DEST_NAVEG, 1, LENGTH(:obs)) = :obs
            FETCH FIRST 1 ROWS ONLY
            """;

        return await _context.Database
            .GetDbConnection()
            .ExecuteScalarAsync<string?>(sql, new { smkCod, obs }, _context.Database.CurrentTransaction?.GetDbTransaction());
    }

    /// <summary>
    /// Verifica se já existe RCL com a mesma dthr (para atualizar vs inserir dthr).
    /// </summary>
    public async Task<bool> ExisteRclComDthrAsync(int pacReg, string smkCod, DateTime dthr)
    {
        // The match on RCL_DTHR is exact, to the second and below, and uses type "S" only.
        return await _context.Rcls
            .AnyAsync(r => r.RclPac == pacReg && r.RclTpcod == "S" && r.RclCod == smkCod && r.RclDthr == dthr);
    }

    /// <summary>
    /// Atualiza RCLs de uma OSM com data de coleta.
    /// Se já existe RCL com a mesma dthr, atualiza só DTCOLETA.
    /// </summary>
    public async Task AtualizarRclColetaAsync(short osmSerie, int osmNum, int smmNum, int pacReg, string smkCod, DateTime dtColeta)
    {
        var rcls = await _context.Rcls
            .Where(r => r.RclOsmSerie == osmSerie && r.RclOsm == osmNum && r.RclSmm == smmNum)
            .ToListAsync();

        // The existence check runs once, before the loop, for the single (pacReg, smkCod,
        // dtColeta) key. Its result applies to every RCL of the OSM/SMM: either all of them get
        // RCL_DTHR = dtColeta, or none do.
        var existeRcl = await ExisteRclComDthrAsync(pacReg, smkCod, dtColeta);

        foreach (var rcl in rcls)
        {
            rcl.RclDtColeta = dtColeta;
            // RCL_DTHR is only moved to dtColeta when no RCL already uses that date and time, so
            // two RCLs for the same patient and SMK never end up sharing it. RCL_DTCOLETA is
            // always set.
            if (!existeRcl)
                rcl.RclDthr = dtColeta;
        }
    }

    /// <summary>
    /// Atualiza SMM com data/hora de execução (coleta).
    /// </summary>
    public async Task AtualizarSmmDthrExecColetaAsync(short osmSerie, int osmNum)
    {
        var now = DateTime.Now;
        await _context.Database.GetDbConnection().ExecuteAsync(
            """
            UPDATE SMM SET SMM_DTHR_EXEC = TO_DATE(:dt, 'DD/MM/YYYY HH24:MI:SS')
            WHERE SMM_OSM_SERIE = :serie AND SMM_OSM_NUM = :num
              AND SMM_DTHR_EXEC = '30/12/1899 00:00:00'
            """,
            new
            {
                serie = osmSerie,
                num = osmNum,
                dt = now.ToString("dd/MM/yyyy HH:mm:ss")
            },
            _context.Database.CurrentTransaction?.GetDbTransaction());
    }

    /// <summary>
    /// Ajusta RCL DTHR para igualar DTHR do agendamento existente do paciente.
    /// Quando existe pedido no AGM de paciente em atendimento na data,
    /// todas as RCLs da OS devem ter DTHR igual ao agendamento.
    /// </summary>
    public async Task AjustarRclDthrColetaAsync(int pacReg, short osmSerie, int osmNum)
    {
        // The EXISTS clause repeats the subquery's filter so that RCL_DTHR is left unchanged when
        // the patient has no matching appointment. Without it the scalar subquery would yield NULL
        // and overwrite every RCL of the order with NULL. ROWNUM = 1 takes one appointment when
        // several match, with no ordering.
        var sql = @"
            UPDATE RCL r1
            SET r1.RCL_DTHR = (
                SELECT agm.AGM_HINI
                FROM AGM agm, FLE fle
                WHERE agm.AGM_ID = fle.FLE_AGM_COD_ATENDE
                  AND agm.AGM_STAT = 'E'
                  AND fle.FLE_STATUS = 'E'
                  AND agm.AGM_PAC = :pacReg
                  AND agm.AGM_TPSMK = 'S'
                  AND ROWNUM = 1
            )
            WHERE r1.RCL_OSM_SERIE = :osmSerie
              AND r1.RCL_OSM = :osmNum
              AND EXISTS (SELECT 1 FROM AGM agm, FLE fle
                  WHERE agm.AGM_ID = fle.FLE_AGM_COD_ATENDE
                    AND agm.AGM_STAT = 'E'
                    AND fle.FLE_STATUS = 'E'
                    AND agm.AGM_PAC = :pacReg
                    AND agm.AGM_TPSMK = 'S')
            ";
        await _context.Database.GetDbConnection().ExecuteAsync(sql, new { pacReg, osmSerie, osmNum }, _context.Database.CurrentTransaction?.GetDbTransaction());
    }

    /// <summary>
    /// Confirma agendamentos de serviço do dia.
    /// AGM_STAT 'A' → 'E' para AGM_PAC = :pacReg, AGM_TPSMK = 'S' e AGM_HINI no dia do pedido.
    /// </summary>
    public async Task ConfirmarAgmPorPexAsync(int pacReg, DateTime pexDthr)
    {
        var dtIni = pexDthr.Date;
        // The window is inclusive at 23:59:59. A time later within that last second falls outside
        // it.
        var dtFim = pexDthr.Date.Add(new TimeSpan(23, 59, 59));
        var agms = await _context.Agms
            .Where(a => a.AgmPac == pacReg &&
                        a.AgmTpsmk == "S" &&
                        a.AgmStat == "A" &&
                        a.AgmHini >= dtIni && a.AgmHini <= dtFim)
            .ToListAsync();

        foreach (var agm in agms)
        {
            // The entities are tracked, so the 'A' → 'E' change is persisted on the caller's next
            // save.
            agm.AgmStat = "E";
        }
    }

    /// <summary>
    /// Busca a fila PSV (EAT_FILA_PSV) associada ao exame em ESP/AGT/EAT.
    /// Tenta primeiro a especialidade padrão vigente; senão, qualquer especialidade do exame.
    /// </summary>
    public async Task<int?> BuscarExmEPsvFilaAsync(decimal exmCod, string? strSolic)
    {
        const string sql = """
            SELECT eat.EAT_FILA_PSV
            FROM ESP esp
            INNER JOIN AGT agt ON esp.ESP_COD = agt.AGT_ESP_COD AND (esp.ESP_EXM IS NOT NULL OR esp.ESP_EXM <> 0)
            INNER JOIN EAT eat ON agt.AGT_SEQ = eat.EAT_AGT_SEQ
                AND (TRUNC(SYSDATE) BETWEEN eat.EAT_PER_INI AND eat.EAT_PER_FIM
                     OR (eat.EAT_PER_INI IS NULL AND eat.EAT_PER_FIM IS NULL))
            WHERE esp.ESP_EXM = :exmCod
              AND (agt.AGT_DEF_ESPEC IS NULL OR agt.AGT_DEF_ESPEC = 'S')
            """;

        var filaPsv = await _context.Database
            .GetDbConnection()
            .ExecuteScalarAsync<int?>(sql, new { exmCod }, _context.Database.CurrentTransaction?.GetDbTransaction());

        // ExecuteScalar returns the first column of the first row, so with several current default
        // specialties one of them is picked. The fallback ignores both the validity period and the
        // default flag.
        if (filaPsv.HasValue)
            return filaPsv;

        // Fallback: qualquer especialidade do exame
        const string sqlFallback = """
            SELECT eat.EAT_FILA_PSV
            FROM ESP esp
            INNER JOIN AGT agt ON esp.ESP_COD = agt.AGT_ESP_COD AND (esp.ESP_EXM IS NOT NULL OR esp.ESP_EXM <> 0)
            INNER JOIN EAT eat ON agt.AGT_SEQ = eat.EAT_AGT_SEQ
            WHERE esp.ESP_EXM = :exmCod
            """;

        return await _context.Database
            .GetDbConnection()
            .ExecuteScalarAsync<int?>(sqlFallback, new { exmCod }, _context.Database.CurrentTransaction?.GetDbTransaction());
    }

    /// <summary>Busca PSVs distintos associados aos exames do pedido ainda sem fila.</summary>
    public async Task<List<int>> BuscarFilaPsvDistintosNaoGeraOsAsync(int pexPac, DateTime pexDthr, string? strSolic)
    {
        // Only exams that still have no EXS_FILA_PSV are considered, and only agenda rows not
        // marked as the default specialty.
        const string sql = """
            SELECT DISTINCT eat.EAT_FILA_PSV
            FROM EXS e
            INNER JOIN ESP esp ON e.EXS_SVC_COD = esp.ESP_COD
                AND (esp.ESP_EXM IS NOT NULL OR esp.ESP_EXM <> 0)
            INNER JOIN AGT agt ON esp.ESP_COD = agt.AGT_ESP_COD
                AND (esp.ESP_EXM IS NOT NULL OR esp.ESP_EXM <> 0)
            INNER JOIN EAT eat ON agt.AGT_SEQ = eat.EAT_AGT_SEQ
            WHERE e.EXS_PEX_PAC = :pexPac AND e.EXS_PEX_DTHR = :pexDthr AND e.EXS_FILA_PSV IS NULL
              AND (agt.AGT_DEF_ESPEC IS NULL OR agt.AGT_DEF_ESPEC = 'N')
            """;

        var rows = await _context.Database
            .GetDbConnection()
            .QueryAsync<int>(sql, new { pexPac, pexDthr = pexDthr.SemSegundos() }, _context.Database.CurrentTransaction?.GetDbTransaction());

        return rows.ToList();
    }

    /// <summary>Verifica se paciente já está na fila no período.</summary>
    public async Task<bool> VerificarPacienteNaFilaAsync(int pacReg, int psvCod, DateTime dtIni, DateTime dtFim)
    {
        // Only statuses A, E and P count as being in the queue. An entry already moved to T does
        // not block a new one.
        return await _context.Fles.AnyAsync(f =>
            f.FlePacReg == pacReg &&
            f.FlePsvCod == psvCod &&
            f.FleDthrChegada >= dtIni && f.FleDthrChegada <= dtFim &&
            (f.FleStatus == "A" || f.FleStatus == "E" || f.FleStatus == "P"));
    }

    /// <summary>Busca maior FLE_ORDEM do período para um PSV.</summary>
    public async Task<decimal> BuscarMaxFleOrdemAsync(int psvCod, DateTime dtIni, DateTime dtFim)
    {
        // The period bounds are inclusive on both ends, the same as in the queue presence check.
        return await _context.Fles
            .Where(f => f.FlePsvCod == psvCod && f.FleDthrChegada >= dtIni && f.FleDthrChegada <= dtFim)
            .Select(f => f.FleOrdem)
            .DefaultIfEmpty(0)
            .MaxAsync();
    }

    /// <summary>Insere FLE no contexto.</summary>
    public void AdicionarFle(Fle fle) => _context.Fles.Add(fle);

    /// <summary>Atualiza status FLE: E→P.</summary>
    public async Task AtualizarFleStatusProcAsync(int pacReg, DateTime dtIni, DateTime dtFim)
    {
        var fles = await _context.Fles
            .Where(f => f.FlePacReg == pacReg && f.FleDthrChegada >= dtIni && f.FleDthrChegada <= dtFim && f.FleStatus == "E")
            .ToListAsync();

        // Only E entries become P. Entries in any other status inside the window are left as they
        // are.
        foreach (var fle in fles)
            fle.FleStatus = "P";
    }

    /// <summary>Atualiza status FLE: E/P→T.</summary>
    public async Task AtualizarFleStatusTriagemAsync(int pacReg, DateTime dtIni, DateTime dtFim)
    {
        var fles = await _context.Fles
            .Where(f => f.FlePacReg == pacReg && f.FleDthrChegada >= dtIni && f.FleDthrChegada <= dtFim && (f.FleStatus == "E" || f.FleStatus == "P"))
            .ToListAsync();

        // E and P entries both move to T. The change is saved with the context, like the other
        // tracked updates.
        foreach (var fle in fles)
            fle.FleStatus = "T";
    }

    /// <summary>Atualiza FLE_DTHR_CHEGADA com data da coleta.</summary>
    public async Task AtualizarFleDthrChegadaAsync(int pacReg, short osmSerie, int osmNum, int smmNum, DateTime dtColeta)
    {
        var fles = await _context.Fles
            .Where(f => f.FlePacReg == pacReg && f.FleOsmSerie == osmSerie && f.FleOsmNum == osmNum && f.FleSmmNum == smmNum)
            .ToListAsync();

        // Every queue entry tied to this OSM/SMM gets the collection time as its arrival time.
        // This can move it into a different day window for the period-based queue queries.
        foreach (var fle in fles)
            fle.FleDthrChegada = dtColeta;
    }

    public void RemoverOsm(Osm osm) => _context.Osms.Remove(osm);

    #endregion

    /// <summary>
    /// O texto sem acentos: cada letra decomposta perde as marcas combinantes.
    /// </summary>
    private static string StripAccents(string texto)
    {
        var decomposto = texto.Normalize(System.Text.NormalizationForm.FormD);
        var semAcentos = decomposto.Where(c => System.Globalization.CharUnicodeInfo.GetUnicodeCategory(c) != System.Globalization.UnicodeCategory.NonSpacingMark);
        return new string(semAcentos.ToArray()).Normalize(System.Text.NormalizationForm.FormC);
    }
}
