using Smart.Application.DTO.Orcamento;
using Smart.Domain.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Smart.Application.Interfaces.Repositories
{
    /// <summary>Data Layer do orçamento geral (ORP/IOP). Nenhuma regra de negócio aqui;
    /// a Application faz o mapeamento para DTO e as validações de negócio.</summary>
    public interface IOrcamentoRepository
    {
        // ---------- CABEÇALHO ORP ----------
        Task<Orp?> BuscarOrpPorNumAsync(int orpNum);
        /// <summary>
        /// Tracking variants exist so that edits made by the Application are saved by its own
        /// SaveChangesAsync.
        /// </summary>
        Task<Orp?> BuscarOrpPorNumTrackingAsync(int orpNum);
        /// <summary>Busca ORPs com STR. Tupla: (Orp, StrNome).</summary>
        Task<List<(Orp orp, string strNome)>> BuscarOrpsComStrAsync(DTOOrcamento filtro);

        // ---------- ITENS IOP ----------
        Task<Iop?> BuscarIopAsync(int orpNum, int iopNum, string smkCod);
        /// <summary>
        /// Items are keyed by orpNum, iopNum and smkCod here; the ByNum variants drop the SMK
        /// filter.
        /// </summary>
        Task<Iop?> BuscarIopTrackingAsync(int orpNum, int iopNum, string smkCod);
        /// <summary>Obtém o item pelo par (orpNum, iopNum) sem filtrar por SMK — usado para rejeição, cancelamento e edição.</summary>
        Task<Iop?> BuscarIopPorNumAsync(int orpNum, int iopNum);
        Task<Iop?> BuscarIopPorNumTrackingAsync(int orpNum, int iopNum);
        Task<List<Iop>> BuscarIopsPorOrpAsync(int orpNum);
        /// <summary>Lista IOPs com dados da SMK para montar a grid do orçamento.</summary>
        Task<List<(Iop iop, Smk smk)>> BuscarIopsComSmkAsync(int orpNum);
        /// <summary>
        /// Returns a decimal total; how inactive items are treated is not stated by the contract.
        /// </summary>
        Task<decimal> SomarValorIopsAsync(int orpNum);

        // ---------- DADOS DE APOIO ----------
        Task<Pac?> BuscarPacPorRegAsync(int pacReg);
        Task<EncLabExt?> BuscarEncLabExtAsync(int encId);
        Task<EncLabExt?> BuscarEncLabExtTrackingAsync(int encId);
        Task<Osm?> BuscarOsmPorPacHspAsync(int pacReg, short hspNum);

        /// <summary>Tipos de atendimento. Tupla: (Codigo, Descricao).</summary>
        Task<List<(string StrCod, string StrNome)>> BuscarStrsAtendimentoAsync();
        Task<StrVal?> BuscarStrValAsync(string strCod);
        /// <summary>Convênios ativos vigentes agora. Tupla: (Codigo, Descricao).</summary>
        Task<List<(string CnvCod, string CnvNome)>> BuscarCnvsAtivosAsync(System.DateTime horaUnidade);
        Task<List<Pln>> BuscarPlnsAsync();
        /// <summary>Legs ativos. Tupla: (Codigo, Descricao).</summary>
        Task<List<(string LegCod, string LegDescr)>> BuscarLegsAtivosAsync();
        Task<List<Tdc>> BuscarTdcsAsync(string? busca, string? tdcCod);
        Task<List<TdcMtv>> BuscarTdcMtvsAsync(string tdcCod);
        /// <summary>
        /// A nullable motive code is accepted; the answer for null is left to the implementation.
        /// </summary>
        Task<bool> VerificaIsencaoAsync(int? tdcMtvCod);
        Task<StatusPgtOrc?> BuscarStatusPgtOrcAsync(string codStatus);
        Task<string?> BuscarStatusExecutavelAsync(string codStatus);

        Task<List<DTOOrcamentoEmpresaContrato>> BuscarEmpresasContratoAsync(string strCod, string tipoContrato);

        /// <summary>
        /// osmSerie is int here, while the service-order lookups elsewhere use short.
        /// </summary>
        Task<Orp?> BuscarOrpVinculadoPexAsync(int osmSerie, int osmNum, string smkCod, string smkTipo);

        // ---------- ESCRITA (tracking gerenciado pela Application + SaveChangesAsync) ----------
        void AdicionarOrp(Orp orp);
        /// <summary>
        /// Write methods only change tracker state; nothing reaches the database until the
        /// Application calls SaveChangesAsync.
        /// </summary>
        void AtualizarOrp(Orp orp);
        void AdicionarIop(Iop iop);
        void AtualizarIop(Iop iop);
        void RemoverIop(Iop iop);
        void AtualizarEncLabExt(EncLabExt enc);
    }
}
