using Smart.Domain;
using Smart.Domain.Entities;
using System;
using System.Threading.Tasks;

namespace Smart.Application.Interfaces.Repositories
{
    /// <summary>
    /// Interface para queries de email.
    /// </summary>
    public interface IEmailRepository
    {
        /// <summary>
        /// Busca dados do paciente pelo registro.
        /// </summary>
        Task<Pac?> BuscarPacPorRegAsync(int pacReg);

        /// <summary>
        /// Busca a SMK pelo código e tipo.
        /// </summary>
        Task<Smk?> BuscarSmkPorCodETipoAsync(string smkCod, string smkTipo);

        /// <summary>
        /// Busca o tipo de documento pelo código.
        /// </summary>
        Task<Tdp?> BuscarTdpPorCodAsync(string tdpCod);

        /// <summary>
        /// Busca a requisição médica (APM) pelo número.
        /// </summary>
        Task<Apm?> BuscarApmAsync(int? apmPac, short? apmHsp, short? apmNum);

        /// <summary>
        /// Busca o pedido de exames (PEX) por paciente e data.
        /// </summary>
        Task<Pex?> BuscarPexPorPacEDthrAsync(int? pexPac, DateTime? pexDthr);

        /// <summary>
        /// Busca o registro RCL por paciente, tipo, código e data.
        /// </summary>
        Task<Rcl?> BuscarRclAsync(int? rclPac, string? rclTpcod, string? rclCod, DateTime? rclDthr);

        /// <summary>
        /// Busca uma OSM pela série e número.
        /// </summary>
        Task<Osm?> BuscarOsmPorSerieENumAsync(short? osmSerie, int? osmNum);

        /// <summary>
        /// Returns null when no provider has the code.
        /// </summary>
        Task<Psv?> BuscarPsvPorCodAsync(int psvCod);

        /// <summary>
        /// Records an e-mail send; each call adds a new entry.
        /// </summary>
        Task AdicionarEnvEmailAsync(EnvEmail envEmail);
    }

}
