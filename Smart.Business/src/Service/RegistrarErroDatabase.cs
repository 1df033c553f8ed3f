/*
 * Records an error entry and returns the sequence number it was stored under. Each RegistrarErro
 * overload draws a number from ContadorTabela, builds the Err with ObterErro and persists it with
 * gravarErro. One overload uses the injected error context and the default counter. The other
 * takes connection details and uses them both for the counter and for a newly built context.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Smart.Database.Context;
using Smart.Database.Models;

namespace Smart.Business.Service;

public class RegistrarErroDatabase
{

    private FusoHorario _fusoHorario;

    protected ContadorTabela _contadorTabela;
    
    private readonly IMemoryCache _memoryCache;
    private readonly SmartDbServiceContext _smartDbServiceContext;
    
    private readonly SmartDbErrContext _smartDbErrContext;

    
    /// <summary>
    /// The counter and time helpers are built here from the service context rather than injected.
    /// </summary>
    public RegistrarErroDatabase(IMemoryCache memoryCache,SmartDbServiceContext smartDbServiceContext ,SmartDbErrContext smartDbErrContext) {
        _smartDbErrContext = smartDbErrContext;
        _smartDbServiceContext = smartDbServiceContext;
        _memoryCache = memoryCache;
        _fusoHorario = new FusoHorario(_smartDbServiceContext, _memoryCache);
        _contadorTabela = new ContadorTabela(_smartDbServiceContext);
    }
    public int RegistrarErro(string sistema,string versao,string usuario, string erro,string erroDetalhado, string connectionString, string tipoBanco, string versaoOracle)
    {
        var errSeq = _contadorTabela.ObterContadorSemUnidade("ERR", 0, connectionString, tipoBanco, versaoOracle);
        var err = this.ObterErro(errSeq,sistema,versao,usuario,erro,erroDetalhado);
        // A new context is created from the same connection details used for the counter, so the
        // entry is written to that database and not through the injected one.
        this.gravarErro(new SmartDbErrContext(connectionString, tipoBanco, versaoOracle),err);
        return errSeq;
    }
    
    public int RegistrarErro(string sistema,string versao,string usuario, string erro,string erroDetalhado)
    {
        var errSeq = _contadorTabela.ObterContador("ERR", 0);
        var err = this.ObterErro(errSeq,sistema,versao,usuario,erro,erroDetalhado);
        this.gravarErro(_smartDbErrContext,err);
        return errSeq;
    }
    
    /// <summary>
    /// Only builds the entity and saves nothing until gravarErro is called. ErrComputador records
    /// the name of the machine running this process.
    /// </summary>
    public Err ObterErro(int numeroContador,string sistema,string versao,string usuario, string erro,string erroDetalhado)
    {
        return new Err()
        {
            ErrSeq = numeroContador,
            ErrNumero = 999,
            ErrMensagem = erro,
            ErrDthr = _fusoHorario.ObterHoraUnidade(),
            ErrAplic = sistema,
            ErrUsrSmart = usuario,
            ErrComputador = System.Environment.MachineName,
            ErrVersao = versao,
            ErrMsgLonga = erroDetalhado
        };
    }
    
    /// <summary>
    /// Adds the entry and commits immediately, so any other changes already pending in the given
    /// context are saved along with it.
    /// </summary>
    public void gravarErro(SmartDbErrContext contexto,Err erro)
    {
        contexto.Errs.Add(erro);
        contexto.SaveChanges();
    }

}
