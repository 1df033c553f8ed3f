using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Models;

namespace Smart.Business.UTIL;

/// <summary>
/// Static helper to log unhandled exceptions into the <c>err</c> table.
/// The caller may supply the full connection string, RDBMS type, 
/// Oracle version (if applicable) and basic metadata about the running application.
/// </summary>
public static class RegistrarErroDatabase
{
    private static Unidade? _unidade;   // pode vir ou não      
    public static void SetUnidade(Unidade unidade)
    {
        _unidade = unidade;
    }

    /// <summary>
    /// Logs an error into the database specified by <paramref name="connectionString"/>.
    /// </summary>
    /// <param name="sistema">System/application code, e.g. <c>"Smart.Api"</c>.</param>
    /// <param name="versao">Assembly version.</param>
    /// <param name="usuario">Active smart user.</param>
    /// <param name="erro">Short message (<c>err_mensagem</c>).</param>
    /// <param name="erroDetalhado">Full stack trace or detailed info.</param>
    /// <param name="connectionString">Target database connection string.</param>
    /// <param name="tipoBanco">RDBMS identifier.</param>
    /// <param name="versaoOracle">Optional Oracle client/server version when <paramref name="tipoBanco"/> is Oracle.</param>
    public static int RegistrarErro(
        string sistema,
        string versao,
        string usuario,
        string erro,
        string erroDetalhado,
        string connectionString,
        string tipoBanco,
        string versaoOracle)
    {
        // The sequence number comes from the same database the error is written to.
        var numeroContador = ContadorTabela.ObterContadorSemUnidade(
            "ERR", 0,
            connectionString,
            tipoBanco,
            versaoOracle);

        // ObterErro reads the unit time through FusoHorario, which depends on the static unit set
        // there, not on the connection passed in.
        var err = ObterErro(numeroContador, sistema, versao, usuario, erro, erroDetalhado);
        gravarErro(new SmartDbErrContext(connectionString, tipoBanco, versaoOracle), err);

        // Returns the ERR sequence number so the caller can refer to the logged error.
        return numeroContador;
    }

    public static int RegistrarErro(
        string sistema,
        string versao,
        string usuario,
        string erro,
        string erroDetalhado)
    {
        // This overload depends on the unit already set here and in ContadorTabela.
        var numeroContador = ContadorTabela.ObterContador("ERR", 0);

        var err = ObterErro(numeroContador, sistema, versao, usuario, erro, erroDetalhado);

        gravarErro(new SmartDbErrContext(_unidade), err);

        return numeroContador;
    }

    public static Err ObterErro(
        int numeroContador,
        string sistema,
        string versao,
        string usuario,
        string erro,
        string erroDetalhado)
    {
        var fh = new Err
        {
            ErrSeq = numeroContador,
            ErrNumero = 999,
            ErrMensagem = erro,
            ErrDthr = FusoHorario.ObterHoraUnidade(),
            ErrAplic = sistema,
            ErrUsrSmart = usuario,
            ErrComputador = Environment.MachineName,
            ErrVersao = versao,
            ErrMsgLonga = erroDetalhado
        };
        return fh;
    }

    public static void gravarErro(SmartDbErrContext contexto, Err erro)
    {
        contexto.Errs.Add(erro);
        contexto.SaveChanges();
    }
}
