/*
 * Gathers medication-restriction data from three sources. The first two methods use the EF Core
 * context: one maps medication codes to the Pat codes linked to them through Bpt, and the other
 * maps Pat descriptions back to their codes. VerificaPermissaoMedicamento runs a stored procedure
 * on the Contingencia database and returns its output values as a tuple. BuscaTipoSistema opens
 * its own Oracle connection to the SysOps database and reads a single value. None of the methods
 * needs another to be called first.
 */
using System;
using System.Data;
using System.Linq;
using Smart.Application.DTO.Prescricao;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Dapper;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Threading.Tasks;
using Oracle.ManagedDataAccess.Client;
using Smart.Domain;
using Smart.Util;

namespace Smart.Infrastructure.Persistence.Repositories;

public partial class PrescricaoRepository : IPrescricaoRepository
{
    public async Task<Dictionary<string, List<string>>> ListarPatsVetadosPorMedicamentosAsync(IEnumerable<string> codigosMedicamento)
    {
        // Blank codes are dropped, and the rest are trimmed and deduplicated ordinally, so " A1 "
        // and "A1" become one key while "a1" stays separate.
        var codigos = codigosMedicamento
            .Where(c => !string.IsNullOrWhiteSpace(c))
            .Select(c => c.Trim())
            .Distinct(StringComparer.Ordinal)
            .ToList();

        // Every cleaned code gets a key, so a code with no Pats yields an empty list rather than a
        // missing key; empty input returns an empty dictionary without querying.
        var resultado = codigos.ToDictionary(c => c, _ => new List<string>(), StringComparer.Ordinal);
        if (codigos.Count == 0)
        {
            return resultado;
        }

        // Consulta por medicamento para evitar método muito grande no EF Core e melhorar legibilidade.
        foreach (var codigo in codigos)
        {
            // One query per code: it joins Bpt to Pats on the Pat code and keeps the distinct Pat
            // codes whose Bpt row names this medication.
            var lista = await _context.Bpt.AsNoTracking()
                .Join(_context.Pats.AsNoTracking(), bpt => bpt.BptPatCod, pat => pat.PatCod, (bpt, pat) => new { bpt, pat })
                .Where(x => x.bpt.BptBulMed == codigo)
                .Select(x => x.pat.PatCod)
                .Distinct()
                .ToListAsync();

            // The key always exists here, because resultado was built from codigos.
            if (resultado.TryGetValue(codigo, out var pats))
            {
                pats.AddRange(lista);
            }
        }

        return resultado;
    }

    public async Task<List<DTORestricaoPat>> PacRestringe(List<string> pats)
    {
        var lista = new List<DTORestricaoPat>();
        foreach (var pat in pats)
        {
            // Matches by exact description and takes the first hit. Descriptions with no match are
            // skipped, so the result can be shorter than pats but keeps its order.
            var patEncontrado = await _context.Pats.AsNoTracking().FirstOrDefaultAsync(x => x.PatDescri == pat);
            if (patEncontrado is not null)
            {
                lista.Add(new DTORestricaoPat
                {
                    PatCod = patEncontrado.PatCod,
                    PatDescri = pat
                });
            }
        }
        return lista;
    }

    public async Task<(bool Sucesso, int PacRetorno, string Unidade, string TemNecessitaPrescr, string Mensagem)> VerificaPermissaoMedicamento(string bulMed, int pacReg)
    {
        // The five names in outputNames are the values read back from the first returned row
        // below.
        var resultado = await Conexao.QueryAsync(
            BaseDeDados.Contingencia,
            "PKG_ATUALIZA_VETADOS_DIX.PR_VERIFICA_RESTRICAO_MED",
            parameters: new
            {
                P_EV_BUL_MED = bulMed,
                P_EV_PAC_REG = pacReg,
                SN_SUCESSO = 0,
                N_PAC_RETORNO = 0,
                V_UNIDADE = "",
                V_NEC_PRESCR = "",
                V_MSG = "",
            },
            commandType: CommandType.StoredProcedure,
            outputNames:
            [
                    "SN_SUCESSO",
                    "N_PAC_RETORNO",
                    "V_UNIDADE",
                    "V_NEC_PRESCR",
                    "V_MSG"
            ]
        );

        dynamic retorno = resultado.FirstOrDefault();

        // A null success value becomes false; otherwise it is converted, so 1 gives true and 0
        // gives false.
        var sucesso = retorno.SN_SUCESSO == null ? false : Convert.ToBoolean((object)retorno.SN_SUCESSO);

        return (sucesso, retorno.N_PAC_RETORNO, retorno.V_UNIDADE, retorno.V_NEC_PRESCR, retorno.V_MSG);
    }

    public async Task<decimal> BuscaTipoSistema()
    {
        // Uses its own SysOps connection instead of _context; await using disposes it when the
        // method ends.
        await using var conexao = new OracleConnection(Configurations.BD[(int)BaseDeDados.SysOps].GetConnectionString());

        try
        {
            await conexao.OpenAsync();
            string sql = "SELECT DLA_COD FROM tab_dla";


            using var cmd = new OracleCommand(sql, conexao);

            // ExecuteScalar reads only the first column of the first row, so only one DLA_COD is
            // returned even if tab_dla holds several rows.
            object? escalar = await cmd.ExecuteScalarAsync();

            return decimal.Parse(escalar.ToString());
        }
        catch (Exception ex)
        {
            throw;
        }
        finally
        {
            // Closes only when the connection is open, so the close is skipped if OpenAsync
            // failed.
            if (conexao.State == ConnectionState.Open)
            {
                await conexao.CloseAsync();
            }
        }
    }
}
