/*
 * Declares async reads and two updates that gather rows keyed by Rcl, Apm (apmPac, apmHsp,
 * apmNum), Pex (pexPac, pexDthr), Osm and various codes. Most members return a single nullable
 * entity or a tuple that combines several entities. The largest member, BuscarDadosTissAsync,
 * bundles nested tuples so that one awaited call supplies all the parts it returns.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Smart.Domain.Entities;
using Smart.Application.DTO.Impressao;

namespace Smart.Application.Interfaces.Repositories
{
    public interface IImpressaoRepository
    {
        Task<Rcl?> BuscarRclParaNexoDataAsync(int rclPac, string rclCod, string rclTpcod, System.DateTime rclDthr);
        Task<NexoDoc?> BuscarNexoDocPorIdAsync(int nexoDocId);
        Task<List<Psc>> BuscarPscsPorApmAsync(int apmPac, short apmHsp, short apmNum);
        /// <summary>
        /// Returns all four entities as one nullable tuple whose members are declared non-nullable,
        /// so callers check the tuple as a whole for null.
        /// </summary>
        Task<(Pac Pac, Psc Psc, Apm Apm, Psv Psv)?> BuscarDadosReceitaControleEspecialAsync(int apmPac, short apmHsp, short apmNum);
        Task<Str?> BuscarStrPorCodAsync(string strCod);
        /// <summary>
        /// Emp is declared non-nullable inside the tuple, while Cde is nullable.
        /// </summary>
        Task<(Emp Emp, Cde? Cde)?> BuscarEmpComCdeAsync(int empCod);
        Task<Cde?> BuscarCdePorCodAsync(decimal cdeCod);
        Task<NexoDoc?> BuscarNexoDocReceitaAsync(int nexoDocId);
        Task<List<(Exm Exm, Exs Exs)>> BuscarExamesPedidoAsync(int pexPac, System.DateTime pexDthr);
        Task<Apm?> BuscarApmPorChaveAsync(int apmPac, short apmHsp, short apmNum);
        Task<Pex?> BuscarPexPorChaveAsync(int pexPac, System.DateTime pexDthr);
        Task<Rcl?> BuscarRclPorChaveAsync(int rclPac, string rclTpcod, string rclCod, System.DateTime rclDthr);
        Task<Cdg?> BuscarCdgPorChaveAsync(int? cdgSerie, int? cdgNum);
        Task<Cax?> BuscarCaxPorIdAsync(int caxId);
        Task<List<Hsp>> BuscarHspsAtivosPorPacienteAsync(int rclPac);
        Task<Pex?> BuscarPexParaTratamentoCamposAsync(int pexPac, System.DateTime pexDthr);
        Task<Ppl?> BuscarPplPorIdAsync(int? pplId);
        Task<Orp?> BuscarOrpPorNumAsync(int orpNum);
        Task<Pac?> BuscarPacPorRegAsync(int pacReg);
        Task<Cnv?> BuscarCnvPorCodAsync(string cnvCod);
        Task<Usr?> BuscarUsrPorLoginAsync(string usrLogin);
        Task<Emp?> BuscarEmpPorCodAsync(int empCod);
        Task<Psv?> BuscarPsvPorCodAsync(int psvCod);
        Task<List<(Iop Iop, Smk Smk)>> BuscarIopsComSmkPorOrpNumAsync(int orpNum);
        Task<TdcMtv?> BuscarTdcMtvPorCodAsync(int tdcMtvCod);
        Task<Tdc?> BuscarTdcPorCodAsync(string tdcCod);
        Task<Emp?> BuscarEmpPorCodParaOrpAsync(int empCod);
        Task<Cdg?> BuscarCdgEmCaxAsync(Cax cax, int? cdgSerie, int? cdgNum);
        Task<DTOImpressao> ObterMargensImpressaoAsync(DTOImpressao dtoImpressao);

        /// <summary>
        /// The outer tuple is nullable and every member is nullable, including Tiss, which is
        /// itself a nullable tuple. Tiss holds a Cfg, a list of Exm/Exs pairs with two optional
        /// strings each, and further plan and Emp values. strCod is optional and defaults to null.
        /// </summary>
        Task<(Pex? Pex, Pac? Pac, Cnv? Cnv, Psv? Psv, Emp? Emp, Emp? EmpCaixa, Osm? Osm,
            (Cfg? Cfg, List<(Exm Exm, Exs Exs, string? SmkCodTuss, string? SmkUnTpTabela)> Exames, string? NomePlan, Emp? EmpSol, string? CodPlanTiss, Emp? EmpExec, Cnv? CnvPlan)? Tiss)?>
            BuscarDadosTissAsync(int pexPac, DateTime pexDthr, string? strCod = null);

        Task<List<(string CboS, string Nome)>> BuscarEspecialidadesMedicoAsync(int medCod);
        /// <summary>
        /// Receives the same DTOImpressaoOpcao type as AtualizarPexTissDadosAsync, but targets an
        /// Osm instead of a Pex.
        /// </summary>
        Task AtualizarOsmTissDadosAsync(short osmSerie, int osmNum, DTOImpressaoOpcao opcoes);
        Task AtualizarPexTissDadosAsync(int pexPac, DateTime pexDthr, DTOImpressaoOpcao opcoes);
        /// <summary>
        /// Returns the image bytes together with their extension, or null.
        /// </summary>
        Task<(byte[] ImgImagem, string ImgExtensao)?> BuscarLogoConvenioAsync(string cnvCod);
        /// <summary>
        /// In each item Cod may be null, while Tipo and Nome are declared non-nullable and Qtde is
        /// a decimal.
        /// </summary>
        Task<List<(string? Cod, string Tipo, string Nome, decimal Qtde)>> BuscarItensPedidoAsync(int pexPac, DateTime pexDthr);
        Task<string> BuscarPlanoPacienteAsync(string pacPlnCod, string pacCnv);
        Task<string?> BuscarNomeCidAsync(string cidCod);
    }
}
