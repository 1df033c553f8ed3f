/*
 * Builds the odontogram view for one record code. Buscar first checks that the record exists
 * through the odonto context factory. It then takes the header object from
 * BuscarCabecalhoOdontograma and sets each of its collection properties from a helper call keyed
 * by the same code. Four context factories are kept for separate databases, and the base BLL
 * receives the shared services.
 */
using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Smart.Business.DTO.GestaoModel;
using Smart.Business.DTO.ItemModel;
using Smart.Business.DTO.OdontogramaMod;
using Smart.Business.Extensao;
using Smart.Business.Extensions;
using Smart.Business.Service;
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Models;

namespace Smart.Business.BLL.OdontogramaMod;

public partial class BLLOdontograma : BLL
{
    #region Atributos e Construtor

    /// <summary>
    /// Each factory creates a new context on request, so every caller owns and disposes its own
    /// instance.
    /// </summary>
    private readonly IDbContextFactory<SmartDbOdontoContext> _smartDbOdontoContext;
    private readonly IDbContextFactory<SmartDbSmkContext> _smartDbSmkContext;
    private readonly IDbContextFactory<SmartDbRclContext> _smartDbRclContext;
    private readonly IDbContextFactory<SmartDbOrpContext> _smartDbOrpContext;

    /// <summary>
    /// Stores the four factories; every other dependency goes straight to the base BLL constructor.
    /// </summary>
    public BLLOdontograma(
        IDbContextFactory<SmartDbOdontoContext> smartDbOdontoContext,
        IDbContextFactory<SmartDbSmkContext> smartDbSmkContext,
        IDbContextFactory<SmartDbRclContext> smartDbRclContext,
        IDbContextFactory<SmartDbOrpContext> smartDbOrpContext,
        RTF rtf, IServiceProvider serviceProvider, DatabaseSmart databaseSmart, SmartDbContextFactory dbFactory, Smart.Database.Service.InfoBancoService infoBancoService,
            Smart.Database.Interface.IRequestContext iRequestContext,
            Microsoft.Extensions.Caching.Memory.IMemoryCache memoryCache,
            Database.Context.SmartDbIniContext smartDbIniContext,
            Database.Context.SmartDbServiceContext smartDbServiceContext,
            Database.Context.SmartDbAudContext smartDbAudContext) : base( smartDbAudContext, smartDbServiceContext, smartDbIniContext, infoBancoService, databaseSmart, serviceProvider, dbFactory, rtf, iRequestContext, memoryCache)
    {
        _smartDbOdontoContext = smartDbOdontoContext;
        _smartDbSmkContext = smartDbSmkContext;
        _smartDbRclContext = smartDbRclContext;
        _smartDbOrpContext = smartDbOrpContext;

    }
    #endregion

    #region Métodos
    public DTOOdontogramaBusca Buscar(int odontoCod)
        {            
        // Disposed when Buscar returns, which is after all the helper calls below have run.
        using var banco = _smartDbOdontoContext.CreateDbContext();

        var odonto = banco.Odontos
            .Where(o => o.OdontoCod == odontoCod)
            .FirstOrDefault();

        // A missing code throws SmartErrorException before any helper runs, so callers never get a
        // partly filled result.
        if(odonto is null)
            throw new SmartErrorException("Registro não encontrado");

        // The header is the container that the following assignments fill, each with the same
        // odontoCod.
        var odontograma = BuscarCabecalhoOdontograma(odontoCod);

        odontograma.OdontoDentes = buscarDentes(odontoCod);
        odontograma.OdontoRaizes = buscarRaizes(odontoCod);
        odontograma.OdontoArcadas = buscarArcadas(odontoCod);
        odontograma.OdontoHemiarco = buscarHemiarcos(odontoCod);
        odontograma.OdontoSextante = buscarSextantes(odontoCod);
        // These two calls differ only in the section string, "Dentes" or "Arcada"; both pass
        // false.
        odontograma.QuadroLateralDente = BuscarDadosQuadroLateral(odontoCod, "Dentes", false);
        odontograma.QuadroLateralArcada = BuscarDadosQuadroLateral(odontoCod, "Arcada", false);


        return odontograma;
        }
    #endregion

}
