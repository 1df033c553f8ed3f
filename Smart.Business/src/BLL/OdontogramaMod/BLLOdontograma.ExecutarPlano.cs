/*
 * Executes one step of a dental treatment plan, plus two small lookups: the patient's open Hsps
 * and Odontos entries, and the situation list for a given type. ExecutarPlano runs in a fixed
 * order. It applies the restriction rules and checks budget approval, finds or creates the order,
 * and adds the plan's procedure as an item when it is missing. It then reuses or creates a
 * clinical record linked to the plan, and returns everything in one DTOPlanoExecucao. Each private
 * helper opens its own context from the factory, so each save is committed on its own, not in one
 * shared transaction. Once an item is added, the plan DTO is replaced by the re-read plan row, and
 * the later lookups use its order and item keys.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Smart.Business.BLL.OrdemDeServico;
using Smart.Business.BLL.Paciente;
using Smart.Business.BLL.RegistroClinico;
using Smart.Business.DTO.AtendimentoHospitalar;
using Smart.Business.DTO.OdontogramaMod;
using Smart.Business.DTO.OrdemDeServico;
using Smart.Business.DTO;
using Smart.Business.DTO.RCL;
using Smart.Business.Extensao;
using Smart.Business.UTIL;
using Smart.Database.Context;
using Smart.Database.Models;
using Syncfusion.Compression.Zlib;
using Smart.Business.BLL.Orcamento;
using System.Data;
using Smart.Business.BLL.PrestadorServico;
using Smart.Business.BLL.Configuracoes;
using Smart.Business.DTO.Paciente;
using Smart.Business.DTO.Prestador;
using Smart.Business.DTO.Engines;

namespace Smart.Business.BLL.OdontogramaMod
{
    public partial class BLLOdontograma : BLL
    {

        //metodo para buscar o tam com base no paciente e trazer os o plano dele para mostrar o tratamento ja feito.
        public object BuscarTam(int paciente)
        {
            using SmartDbOdontoContext _contexto = _smartDbOdontoContext.CreateDbContext();
            // Takes the first Hsps row for the patient whose HspStat is "A". If there is none,
            // HspNum below falls back to 0.
            var encontrarHspAberto = _contexto.Hsps.Where(h => h.HspPac == paciente && h.HspStat == "A").FirstOrDefault();
            // A plan counts as open when its status is anything other than C, D or F. No ordering
            // is applied, so if several match, the database's first row wins.
            var encontrarPlanoAberto = _contexto.Odontos.Where(o => o.OdontoPac == paciente && o.OdontoStatus != "C" && o.OdontoStatus != "D" && o.OdontoStatus != "F").FirstOrDefault();

            // Returns an anonymous object in which 0 in HspNum or OdontoCod means nothing open was
            // found.
            return new {
                HspPac = paciente,
                HspNum = encontrarHspAberto?.HspNum ?? 0,
                OdontoCod = encontrarPlanoAberto?.OdontoCod ?? 0,
            };
        }

        public List<DTOSituacaoOdontograma> buscarSituacaoOdontograma(string tipo)
        {
            using SmartDbOdontoContext _contexto = _smartDbOdontoContext.CreateDbContext();


            // A null or empty type is rejected before any query runs.
            if (string.IsNullOrEmpty(tipo))
            {
                throw new SmartWarningException("Informe um tipo");
            }

            // Each row whose SituacaoTipo equals tipo is mapped one by one. The result is an empty
            // list when none match.
            var resultado = _contexto.OdontoSituacaos.Where(o => o.SituacaoTipo == tipo).ToList();

            var listasitu = new List<DTOSituacaoOdontograma>();

            foreach(var situ in resultado)
            {
                listasitu.Add(Mapper.Map<OdontoSituacao, DTOSituacaoOdontograma>(situ));
            }

            return listasitu;
        }

        public async Task<DTOPlanoExecucao> ExecutarPlano(DTOOdontoPlano plano)
        {

            var _bllRegraOdontograma = _serviceProvider.GetRequiredService<BLLRegrasOdontograma>();
            var _rcl = _serviceProvider.GetRequiredService<BLLRegistroClinico>();
            await using var _contexto = _smartDbOdontoContext.CreateDbContext();

            // The restriction check is on by default: the ini key ODONTO/VALIDARGA defaults to
            // "S". A restricted plan aborts with the rule's message.
            if (_ini.GetIni("ODONTO", "VALIDARGA", "S") == "S")
            {
                var solicitacaoRestricao = _bllRegraOdontograma.ValidaRestricao(plano);
                if (solicitacaoRestricao.Restriction)
                {
                    throw new SmartWarningException(solicitacaoRestricao.RestrictionMessage);
                }
            }

            // This throws when OrpNum is 0. Otherwise it returns BLLOrp's approval message, and
            // any non-empty message stops the execution here.
            var validacaoOrcamento = await ValidaOrcamento(plano);

            if (!string.IsNullOrEmpty(validacaoOrcamento))
            {
                throw new SmartWarningException(validacaoOrcamento);
            }

            await ValidaOrcamento(plano);

            // The ini key CONSULT/T_PEX_SUS defaults to "N" and decides whether a plan without
            // OsmNum skips the order lookup.
            var permitePex = _ini.GetIni("CONSULT", "T_PEX_SUS", "N");

            var ordemServico = new DTONovaOs();
            var itemOrdemServico = new DTONovaSmm();

            // With "S" and no OsmNum on the plan, a new order is always created. Otherwise an
            // existing order is looked up first, and one is created only when the search returns
            // null.
            if (permitePex == "S" && !plano.OsmNum.HasValue)
            {
                ordemServico = await CriaOsPlano(plano);
            }
            else
            {
                ordemServico = await BuscaOs(plano);

                if (ordemServico == null)
                {
                    ordemServico = await CriaOsPlano(plano);
                }
            }

            // Looks for an active item on this order with the plan's SmkCod and SmkTipo. Items
            // whose SmmExec is X or C are ignored, so a cancelled item leads to a new one being
            // added.
            var verificaSeExisteItemOs = await _contexto.Smms
                .Where(x => x.SmmOsmSerie == ordemServico.OsmSerie &&
                       x.SmmOsm == ordemServico.OsmNum &&
                       x.SmmCod == plano.SmkCod &&
                       x.SmmTpcod == plano.SmkTipo &&
                       !new[] { "X", "C" }.Contains(x.SmmExec))
                .FirstOrDefaultAsync();


            // A new item is added when the plan has no SmmNum or no active matching item exists.
            // The returned plan carries the new OsmSerie, OsmNum and SmmNum, which the
            // clinical-record lookup below filters on.
            if (!plano.SmmNum.HasValue || verificaSeExisteItemOs == null)
            {
                plano = await AdicionaItemNaOs(ordemServico, itemOrdemServico, plano);
            }
            else
            {
                // Reuses the plan's existing item, found by OsmNum, OsmSerie and SmmNum. This
                // throws if that item is gone.
                itemOrdemServico = BuscarItemOs(plano);

            }

            // Reusing an open record (status A or X) for this plan and item keeps repeated
            // executions from creating duplicate clinical records.
            var registro = BuscarRegistrosClinicosAbertos(plano);

            if (registro == null)
            {
                // The new record is generated from the order, the item and the plan's OrpNum, then
                // linked to the plan so the lookup above finds it next time.
                var novoRegistroClinico = _serviceProvider.GetRequiredService<BLLRegistroClinico>().GerarRegistroClinicoSobreOrdemServico(
                    ordemServico, itemOrdemServico, pOrpNum: plano.OrpNum
                );

                registro = VincularRegistroClinicoComPlano(plano, novoRegistroClinico);
            }

            // Only the key fields are copied; they are used to load the full record and its
            // report.
            var dtoRegistro = new DTORegistroClinico
            {
                RclPac = registro.RclPac,
                RclCod = registro.RclCod,
                RclDthr = registro.RclDthr,
                RclTpcod = registro.RclTpcod
            };

            // BuscarPlano is called with 0 for every filter not in use and is indexed at [0], so
            // at least one plan row with this OdontoCod and PlanoCod has to exist.
            var planoExecucao = new DTOPlanoExecucao
            {
                OrdemServico = ordemServico,
                RegistroClinico = _rcl.ObterLaudoRegistroClinico(_rcl.ObterRegistroClinico(dtoRegistro)).FirstOrDefault(),
                Paciente = await BuscarPaciente(plano),
                OdontoPlano = BuscarPlano(pOrpNum: 0, pOdontoCod: plano.OdontoCod, pPacRef: 0, pOdontoPac: 0, pOrpOsm: 0, pOrpOsmSerie: 0, pOdontoPsvCod: 0, pPlanoCod: plano.PlanoCod)[0],
                PrestadorServico = BuscarPrestador(plano)
            };

            return planoExecucao;
        }

        /// <summary>
        /// The link row takes its Id from the "OPR" table counter. It is saved at once in its own
        /// context, so it stays even if a later step of ExecutarPlano throws.
        /// </summary>
        private OdontoPlanoRcl VincularRegistroClinicoComPlano(DTOOdontoPlano plano, Rcl registro)
        {
            using var _contexto = _smartDbOdontoContext.CreateDbContext();

            var odontoPlanoRcl = new OdontoPlanoRcl
            {
                RclPac = registro.RclPac,
                RclDthr = registro.RclDthr,
                RclTpcod = registro.RclTpcod,
                RclCod = registro.RclCod,
                PlanoCod = plano.PlanoCod,
                Id = _contadorTabela.ObterContador("OPR", 0)
            };

            _contexto.Add(odontoPlanoRcl);
            _contexto.SaveChanges();

            return odontoPlanoRcl;
        }

        private DTONovaSmm BuscarItemOs(DTOOdontoPlano plano)
        {
            using var _contexto = _smartDbOdontoContext.CreateDbContext();
            var smm = _contexto.Smms.Where(o => o.SmmOsm == plano.OsmNum && o.SmmOsmSerie == plano.OsmSerie && o.SmmNum == plano.SmmNum).FirstOrDefault();

            if (smm == null)
            {
                throw new SmartWarningException("Item da OS não encontrado.");
            }

            return Mapper.Map<Smm, DTONovaSmm>(smm);
        }

        private OdontoPlanoRcl BuscarRegistrosClinicosAbertos(DTOOdontoPlano plano)
        {
            using var _contexto = _smartDbOdontoContext.CreateDbContext();
            // The join matches only on RclDthr; the other key parts (RclPac, RclTpcod, RclCod) are
            // compared in the where clause.
            return
                (from odontoPlano in _contexto.OdontoPlanoRcls
                join rcl in _contexto.Rcls on odontoPlano.RclDthr equals rcl.RclDthr
                where odontoPlano.RclPac == rcl.RclPac
                    && odontoPlano.RclTpcod == rcl.RclTpcod
                    && odontoPlano.RclCod == rcl.RclCod
                    && odontoPlano.PlanoCod == plano.PlanoCod
                    && rcl.RclOsmSerie == plano.OsmSerie
                    && rcl.RclOsm == plano.OsmNum
                    && rcl.RclSmm == plano.SmmNum
                    && (rcl.RclStat == "A" || rcl.RclStat == "X")
                select odontoPlano).FirstOrDefault();
        }

        /// <summary>
        /// OrpNum 0 throws, while a null OrpNum passes this check and is sent to
        /// ValidaAprovacaoOrcamento as 0 by GetValueOrDefault.
        /// </summary>
        private async Task<string> ValidaOrcamento(DTOOdontoPlano plano)
        {
            if (plano.OrpNum == 0)
            {
                throw new SmartWarningException("Plano de trabalho não orçado");
            }
            return await _serviceProvider.GetRequiredService<BLLOrp>().ValidaAprovacaoOrcamento(plano.OrpNum.GetValueOrDefault());
        }

        private DTOPrestador BuscarPrestador(DTOOdontoPlano plano)
        {
            using var _contexto = _smartDbOdontoContext.CreateDbContext();
            // Finds the provider from the plan's OdontoPsvCod and returns the first match, or null
            // if there is none.
            var odonto = _contexto.Odontos.Where(o => o.OdontoCod == plano.OdontoCod).FirstOrDefault();

            var bll = _serviceProvider.GetRequiredService<BLLPrestadorServico>();
            return bll.BuscarPrestador(new DTOPrestador {
                PsvCod = odonto.OdontoPsvCod, 
            }).FirstOrDefault();
        }

        private async Task<DTOPaciente> BuscarPaciente(DTOOdontoPlano plano)
        {
            using var _contexto = _smartDbOdontoContext.CreateDbContext();

            // Loads the patient from the plan's OdontoPac through the cached search, with the full
            // profile because buscaResumida is false.
            var odonto = _contexto.Odontos.Where(o => o.OdontoCod == plano.OdontoCod).FirstOrDefault();

            var bll = _serviceProvider.GetRequiredService<BLLPaciente>();
            return (await bll.BuscaComCacheAsync(new DTOPacienteFiltro {
                PacReg = odonto.OdontoPac,
                buscaResumida = false,
            })).FirstOrDefault();
        }

        /// <summary>
        /// Builds a search filter for an existing order for the plan's patient and returns the
        /// first result, or null when nothing is found.
        /// </summary>
        private async Task<DTONovaOs> BuscaOs(DTOOdontoPlano plano)
        {
            using var _contexto = _smartDbOdontoContext.CreateDbContext();
            var _os = _serviceProvider.GetRequiredService<BLLOs>();

            var odonto = _contexto.Odontos.Where(o => o.OdontoCod == plano.OdontoCod).FirstOrDefault();

            var ordem = new DTONovaOs();
            ordem.mostrarItens = true;

            // OsmNum is copied first, so the HspNum branch keeps the plan's number when no Osms
            // row matches the HspNum.
            if (plano.OsmNum.HasValue)
            {
                ordem.OsmNum = plano.OsmNum.Value;
            }
            // With HspNum > 0, the first Osms row for this patient and HspNum supplies both serie
            // and number.
            if ((plano.HspNum ?? 0) > 0)
            {
                var osHsp = await _contexto.Osms
                .Where(x => x.OsmPac == odonto.OdontoPac && x.OsmHspNum == plano.HspNum)
                .AsNoTracking()
                .FirstOrDefaultAsync();

                if (osHsp != null)
                {
                    ordem.OsmSerie = osHsp.OsmSerie;
                    ordem.OsmNum = osHsp.OsmNum;
                }

                // Example: HspNum 5, no matching Osms row and a null OsmNum leave both values
                // empty, so the search is bounded by the unit's current time from _fusoHorario
                // instead.
                if (ordem.OsmNum == null || ordem.OsmSerie == null)
                {
                    ordem.inicioFiltro = _fusoHorario.ObterHoraUnidade();
                }
            }
            else if (plano.OsmNum.HasValue)
            {
                ordem.OsmNum = plano.OsmNum.Value;
                // The serie is copied only when the plan has one; a number without a serie still
                // falls through to the time filter below.
                if (plano.OsmSerie.HasValue)
                {
                    ordem.OsmSerie = (short)plano.OsmSerie.Value;
                }

                if (ordem.OsmNum == null || ordem.OsmSerie == null)
                {
                    ordem.inicioFiltro = _fusoHorario.ObterHoraUnidade();
                }
            }
            else
            {
                if (plano.OsmSerie.HasValue)
                {
                    ordem.OsmSerie = (short)plano.OsmSerie.Value;
                }

                if (ordem.OsmNum == null || ordem.OsmSerie == null)
                {
                    ordem.inicioFiltro = _fusoHorario.ObterHoraUnidade();
                }
            }

            // The patient filter is always applied, whichever branch ran.
            ordem.OsmPac = odonto.OdontoPac;
            var resultado = await _os.Buscar(ordem);
            if (resultado.Count == 0)
            {
                return null;
            }
            return resultado[0];
        }

        /// <summary>
        /// Writes one item (quantity 1, SmmExec and SmmSfat "A") for the plan's procedure, then
        /// points the plan row at it.
        /// </summary>
        private async Task<DTOOdontoPlano> AdicionaItemNaOs(DTONovaOs ordemServico, DTONovaSmm item, DTOOdontoPlano plano)
        {
            await using var _contexto = _smartDbOdontoContext.CreateDbContext();
            int quantidade = 1;

            var _bllOs = _serviceProvider.GetRequiredService<BLLOs>();
            item.SmmOsmSerie = (short)ordemServico.OsmSerie;
            item.SmmOsm = (int)ordemServico.OsmNum;
            // The item number is the list count plus one, so an order with 3 loaded items gets
            // item 4. When itens is null, 0 is sent.
            item.SmmNum = ordemServico.itens == null ? 0 : (ordemServico.itens.Count + 1);
            item.SmmTpcod = plano.SmkTipo;
            item.SmmCod = plano.SmkCod;
            item.SmmQt = quantidade;
            item.SmmExec = "A";
            item.SmmSfat = "A";
            // The item is attributed to the current user, taken from the claim.
            item.SmmRep = claim.Usuario;
            item.SmmStr = (ordemServico.OsmStr);
            item.SmmMed = Convert.ToInt32(ordemServico.OsmMreq);
            item.SmmVlr = (float?)plano.SmkValor;

            // GravarSmm persists the item and returns the saved version, which replaces the local
            // one.
            item = await _bllOs.GravarSmm(item);

            if (ordemServico.itens == null)
            {
                ordemServico.itens = new List<DTONovaSmm>();
            }
            // Appending to the in-memory order means the order that ExecutarPlano returns lists
            // the new item.
            ordemServico.itens.Add(item);

            var planoExistente = await _contexto.OdontoPlanos
                .FirstOrDefaultAsync(p => p.PlanoCod == plano.PlanoCod);

            if (planoExistente != null)
            {
                // The plan row is updated with the new item's serie, order and item numbers. It is
                // saved only when the row exists.
                planoExistente.OsmSerie = (int)item.SmmOsmSerie;
                planoExistente.OsmNum = (int)item.SmmOsm;
                planoExistente.SmmNum = (int)item.SmmNum;

                await _contexto.SaveChangesAsync();
            }


            // The mapped plan row, not the incoming DTO, becomes the plan that ExecutarPlano
            // continues with.
            DTOOdontoPlano retorno = Mapper.Map<OdontoPlano, DTOOdontoPlano>(planoExistente);

            return retorno;
        }
    }
}
