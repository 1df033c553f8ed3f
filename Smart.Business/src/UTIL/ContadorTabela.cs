/*
 * Hands out sequential numbers per counter type and series from the cnt table. Each call opens its
 * own context and a serializable transaction, reads the row under an update lock, and then either
 * creates the row at 1 or increments it. It commits before returning, so concurrent callers on the
 * same pair wait rather than get the same number. The unit used by default is a plain static field
 * shared by all threads, unlike the per-flow state of the other helpers.
 */
using HtmlAgilityPack;
using Microsoft.EntityFrameworkCore;
using Microsoft.IdentityModel.Tokens;
using Smart.Business.Extensao;
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Models;

namespace Smart.Business.UTIL;

public static class ContadorTabela
{
    private static Unidade? _unidade;
    public static void SetUnidade(Unidade unidade)
    {
        _unidade = unidade;
    }

    public static int ObterContador(string tipoContador, int serie)
    {
        // Empty strings make GetContext fall back to the unit set by SetUnidade.
        return ObterContadorTabela(tipoContador, serie, "", "", "");
    }

    public static int ObterContadorSemUnidade(string tipoContador, int serie, string? connectionString, string? tipoBanco, string? versaoOracle)
    {
        return ObterContadorTabela(tipoContador, serie, connectionString, tipoBanco, versaoOracle);
    }

    /// <summary>
    /// Obtém e incrementa de forma transacional e segura o contador para o tipo e série informados.
    /// </summary>
    public static int ObterContadorTabela(string tipo, int serie, string? connectionString = null, string? tipoBanco = null, string? versaoOracle = null)
    {
        using var context = GetContext(connectionString, tipoBanco, versaoOracle); // seu DbContext

        using var trans = context.Database.BeginTransaction(System.Data.IsolationLevel.Serializable);

        try
        {
            // Busca com lock de linha
            var contador = context.Cnts
                .FromSqlRaw("SELECT * FROM cnt WITH (UPDLOCK) WHERE cnt_tipo = {0} AND cnt_serie = {1}", tipo, serie)
                .FirstOrDefault();

            if (contador == null)
            {
                // Se não existir, cria o contador com valor inicial
                var novo = new Cnt
                {
                    CntTipo = tipo,
                    CntSerie = (short)serie,
                    CntNum = 1
                };
                context.Cnts.Add(novo);
                context.SaveChanges();
                trans.Commit();
                return 1;
            }

            // Incrementa e salva
            contador.CntNum = contador.CntNum + 1;
            context.SaveChanges();
            trans.Commit();
            // A stored value of 41 is saved and returned as 42. A null stored value throws here
            // and ends in the catch.
            return contador.CntNum.Value;
        }
        catch (Exception)
        {
            // Any failure, including one during the first-row insert, rolls back and is replaced
            // by a SmartErrorException naming the type and series.
            trans.Rollback();
            throw new SmartErrorException($"Erro ao obter ou atualizar o contador '{tipo}' para a série '{serie}'.");
        }
    }

    private static SmartDbErrContext GetContext(string? connectionString, string? tipoBanco, string? versaoOracle)
    {
        // The explicit connection is used as soon as any one of the three values is non-empty.
        if (connectionString.IsNullOrEmpty() && tipoBanco.IsNullOrEmpty() && versaoOracle.IsNullOrEmpty())
            return new SmartDbErrContext(_unidade);

        return new SmartDbErrContext(connectionString, tipoBanco, versaoOracle);
    }
}
