/*
 * Declares read-only lookups for building a report: an Rcl by its composite key, Smk and Ldf rows,
 * the Rcd rows under an Rcl, attributes, and Dic/Dsc pairs.
 */
using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories;

public interface ILaudoRepository
{
    Task<Rcl?> BuscarRclPorChaveAsync(
        DateTime? rclDthr,
        int? rclPac,
        string rclCod,
        string rclTpcod);

    Task<Smk?> BuscarSmkPorChaveAsync(string smkCod, string smkTipo);

    Task<Ldf?> BuscarLdfPorSmkAsync(string smk);
    /// <summary>
    /// Takes rclPac before rclDthr, the reverse of BuscarRclPorChaveAsync.
    /// </summary>
    Task<List<Rcd>> BuscarRcdsPorRclAsync(
        int? rclPac,
        DateTime? rclDthr,
        string rclCod,
        string rclTpcod);
    Task<Atr?> BuscarAtrPorChaveAsync(int dscCod, short atrNum);
    Task<List<(Dic dic, Dsc dsc)>> BuscarDescritoresPorSmkAsync(string rclCod);
}
