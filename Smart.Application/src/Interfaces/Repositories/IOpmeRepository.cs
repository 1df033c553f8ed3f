using Smart.Application.DTO.Opme;
using Smart.Domain.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Smart.Application.Interfaces.Repositories
{
    /// <summary>
    /// Data access for OPME quotes, covering the PEX header per service order, PEO items and the
    /// SMK/MAT/STR catalogue.
    /// </summary>
    public interface IOpmeRepository
    {
        // ----- OSM -----
        Task<Osm?> BuscarOsmAsync(short osmSerie, int osmNum);

        // ----- PEX (capa do orçamento por OS) -----
        Task<Pex?> BuscarPexPorOsmAsync(short osmSerie, int osmNum);

        /// <summary>PEX por chave (com tracking). Null se não existir.</summary>
        Task<Pex?> BuscarPexTrackingAsync(int pexPac, System.DateTime pexDthr);

        /// <summary>
        /// Non-tracking counterpart of BuscarPexTrackingAsync; entities from it must go through
        /// AtualizarPex before changes are saved.
        /// </summary>
        Task<Pex?> BuscarPexAsync(int pexPac, System.DateTime pexDthr);

        /// <summary>
        /// Nullable result: the patient's agreement may have no value for this indicator.
        /// </summary>
        Task<string?> BuscarCnvIndGuiaContadorPacienteAsync(int pacReg);

        // ----- Itens (PEO) -----
        Task<List<Peo>> BuscarItensPorPexAsync(int pexPac, System.DateTime pexDthr);
        /// <summary>
        /// Items are keyed by the PEX composite key (pexPac, pexDthr) plus peoNum, so the DateTime
        /// must match exactly.
        /// </summary>
        Task<Peo?> BuscarItemAsync(int pexPac, System.DateTime pexDthr, int peoNum);
        Task<Peo?> BuscarItemTrackingAsync(int pexPac, System.DateTime pexDthr, int peoNum);
        /// <summary>Próximo PEO_NUM (MAX+1) para o orçamento informado.</summary>
        Task<int> BuscarProximoPeoNumAsync(int pexPac, System.DateTime pexDthr);
        /// <summary>Soma PEO_VALOR_TOTAL dos itens ATIVOS do orçamento.</summary>
        Task<decimal> SomarValorItensAsync(int pexPac, System.DateTime pexDthr);

        // ----- Catálogo SMK / MAT / STR -----
        Task<Smk?> BuscarSmkAsync(string smkTipo, string smkCod);
        /// <summary>
        /// Batch form of BuscarSmkAsync; with an empty code list the result is an empty list.
        /// </summary>
        Task<List<Smk>> BuscarSmksAsync(string smkTipo, IEnumerable<string> smkCods);
        Task<Mat?> BuscarMatAsync(int matCod);
        Task<Mat?> BuscarMatPorSmkCodAsync(string smkCod);
        Task<List<Mat>> BuscarMatsPorSmkCodsAsync(IEnumerable<string> smkCods);

        /// <summary>
        /// Each catalogue row carries its SMK; the MAT and STR parts are nullable and may be
        /// absent.
        /// </summary>
        Task<List<(Smk Smk, Mat? Mat, Str? Str)>> BuscarCatalogoAsync(DTOOpmeCatalogoBusca filtro);
        /// <summary>
        /// All filters are optional strings; which combination narrows the search is decided by the
        /// implementation.
        /// </summary>
        Task<List<(Smk Smk, Str? Str)>> BuscarKitsAsync(string? codigo, string? nome,
            string? rotulo = null, string? codAmb = null, string? codSiaSus = null, string? codSihSus = null,
            string? setor = null);

        // ----- Kit: componentes (PEX_KIT - CMP) -----
        Task<List<Cmp>> BuscarComponentesKitAsync(string smkCodKit);

        // ----- Escrita -----
        void AdicionarItem(Peo peo);
        /// <summary>Desfaz uma inserção do item no change tracker (usado quando a gravação no banco falha,
        /// para não restar entidade "Added" trackeada que contamine o próximo SaveChanges do request).</summary>
        void DesfazerAdicaoItem(Peo peo);
        /// <summary>
        /// Update and remove only register changes; persisting them needs a later SaveChanges by
        /// the caller.
        /// </summary>
        void AtualizarItem(Peo peo);
        void RemoverItem(Peo peo);
        void AtualizarPex(Pex pex);
    }
}
