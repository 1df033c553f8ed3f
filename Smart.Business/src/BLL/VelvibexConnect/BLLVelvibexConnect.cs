/*
 * Builds dental treatment and appointment data for an external HTTP service, sends it, and records
 * on the local rows whether each send succeeded. The odontogram export starts from a clinical
 * record. It follows the record's link to a treatment plan and gathers the odontogram, patient,
 * provider, location, document text and results into one JSON payload. EnviaRequisicao then posts
 * that payload, logs the call and throws when the status is not a success. The wrapper methods set
 * the plan's or budget's sync flag to "S" or "N" through a context they open themselves. Every
 * method opens and disposes its own context from the injected factories, and endpoint and
 * credentials come from the WEB section of the ini.
 */
using Smart.Business.DTO.OdontogramaMod;
using Smart.Business.DTO.VelvibexConnect;
using Smart.Business.DTO.Requisicao;
using Smart.Business.DTO.SigopMed;
using Smart.Business.Extensao;
using Smart.Business.Service;
using Smart.Business.UTIL;
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Interface;
using Smart.Database.Models;
using Smart.Database.Service;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace Smart.Business.BLL.VelvibexConnect
{
    public partial class BLLVelvibexConnect : BLL
    {
        /// <summary>
        /// These are factories, not contexts: each method calls CreateDbContext and disposes the
        /// context, so an entity loaded in one method is detached when it reaches another method.
        /// </summary>
        private readonly IDbContextFactory<SmartDbOrpContext> _smartDbOrpContext;
        private readonly IDbContextFactory<SmartDbOdontoContext> _smartDbOdontoContext;
        private readonly IDbContextFactory<SmartDbAgendaContext> _smartDbAgendaContext;

        /// <summary>
        /// Only the three context factories are stored here; every other dependency is passed
        /// straight to the base BLL constructor.
        /// </summary>
        public BLLVelvibexConnect(
            IDbContextFactory<SmartDbOrpContext> smartDbOrpContext,
            IDbContextFactory<SmartDbOdontoContext> smartDbOdontoContext,
            IDbContextFactory<SmartDbAgendaContext> smartDbAgendaContext,
            RTF rtf,
            IServiceProvider serviceProvider,
            DatabaseSmart databaseSmart,
            SmartDbContextFactory dbFactory,
            InfoBancoService infoBancoService,
            IRequestContext iRequestContext,
            IMemoryCache memoryCache,
            SmartDbIniContext smartDbIniContext,
            SmartDbServiceContext smartDbServiceContext,
            SmartDbAudContext smartDbAudContext) : base(smartDbAudContext, smartDbServiceContext, smartDbIniContext, infoBancoService, databaseSmart, serviceProvider, dbFactory, rtf, iRequestContext, memoryCache)
        {
            _smartDbOrpContext = smartDbOrpContext;
            _smartDbOdontoContext = smartDbOdontoContext;
            _smartDbAgendaContext = smartDbAgendaContext;
        }

        /// <summary>
        /// Sends a budget payload and then marks the matching Orp row as synchronized. If a
        /// SmartErrorException escapes the send, the row is marked "N" and the exception is
        /// rethrown, so the caller still sees the failure. The DTO it was given is returned
        /// unchanged.
        /// </summary>
        private DTOOrcamentoVelvibexConnect EnviaRequisicaoOrcamento(DTORequisicao requisicao, DTOOrcamentoVelvibexConnect orcamentoEnviar)
        {
            try
            {
                // Envia requisição para o VelvibexConnect
                EnviaRequisicao(requisicao, "ORCAMENTO", "orp", orcamentoEnviar.orcamentoCodigo);

                // Atualiza tabela ORP para mostrar que o registro foi sincronizado
                AtualizarOrcamentoSincronizado(orcamentoEnviar, true);
            }
            catch (SmartErrorException)
            {
                AtualizarOrcamentoSincronizado(orcamentoEnviar, false);
                throw;
            }

            return orcamentoEnviar;
        }

        /// <summary>
        /// Returns the first two characters of the face name followed by a space, so successive
        /// calls concatenate into text such as "Ve Oc ". It returns an empty string for a null code
        /// or for a missing or blank name, so callers can append the result unconditionally.
        /// </summary>
        private string ObterFaceNome(SmartDbOdontoContext _contexto, int? faceCod)
        {
            if (!faceCod.HasValue)
            {
                return "";
            }

            var faceNome = _contexto.Faces
                .Where(f => f.FaceCod == faceCod.Value)
                .Select(f => f.FaceNome)
                .FirstOrDefault();

            if (!string.IsNullOrWhiteSpace(faceNome))
            {
                return faceNome.Substring(0, 2) + " ";
            }

            return "";
        }

        /// <summary>
        /// Builds a readable location for a plan. Face abbreviations are built first, but a root,
        /// arch, hemiarch or sextant that resolves returns at once and replaces them. A matching
        /// local description also replaces them, and the plan's free text is appended last. The
        /// result is trimmed and may be empty.
        /// </summary>
        public string ObterLocalDescricao(OdontoPlano plano, SmartDbOdontoContext _contexto)
        {
            string localDescricao = "";

            int? denteFdi = _contexto.OdontoDentes
                .Join(_contexto.Dentes,
                    odontoDente => odontoDente.DenteCod,
                    dente => dente.DenteSu,
                    (odontoDente, dente) => new { odontoDente, dente })
                .Where(h => h.odontoDente.OdontoDenteCod == plano.OdontoDenteCod)
                .Select(h => h.dente)
                .FirstOrDefault()?.DenteFdi;

            // Only the first face record of the plan is read; its boolean flags choose which of
            // the tooth's face codes get named.
            OdontoPlanoDenteFace odontoPlanoDenteFace = _contexto.OdontoPlanoDenteFaces
                .Where(f => f.OdontoPlano == plano.PlanoCod)
                .FirstOrDefault();

            if (odontoPlanoDenteFace != null)
            {
                var odontoPlanoDenteFaceDTO = Mapper.Map<OdontoPlanoDenteFace, DTOOdontoPlanoDenteFace>(odontoPlanoDenteFace);
                // The outer key selector is the plan's constant OdontoDenteCod, so every tooth
                // pairs with the odontogram tooth carrying that code. The Where then keeps the
                // tooth whose DenteSu equals that odontogram tooth's DenteCod.
                var denteFace = _contexto.Dentes
                    .Join(_contexto.OdontoDentes,
                        d => plano.OdontoDenteCod,
                        o => o.OdontoDenteCod,
                        (d, o) => new { d, o })
                    .Where(h => h.d.DenteSu == h.o.DenteCod)
                    .Select(h => h.d)
                    .FirstOrDefault();

                // Faces are appended in the fixed order left, right, top, low, center, fundo. For
                // example, a left face named "Distal" and a top face named "Oclusal" give "Face(s)
                // Di Oc" after the Trim.
                if (odontoPlanoDenteFaceDTO.FaceLeft)
                    localDescricao += ObterFaceNome(_contexto, denteFace?.DenteFaceLeft);
                if (odontoPlanoDenteFaceDTO.FaceRight)
                    localDescricao += ObterFaceNome(_contexto, denteFace?.DenteFaceRight);
                if (odontoPlanoDenteFaceDTO.FaceTop)
                    localDescricao += ObterFaceNome(_contexto, denteFace?.DenteFaceTop);
                if (odontoPlanoDenteFaceDTO.FaceLow)
                    localDescricao += ObterFaceNome(_contexto, denteFace?.DenteFaceLow);
                if (odontoPlanoDenteFaceDTO.FaceCenter)
                    localDescricao += ObterFaceNome(_contexto, denteFace?.DenteFaceCenter);
                if (odontoPlanoDenteFaceDTO.FaceFundo)
                    localDescricao += ObterFaceNome(_contexto, denteFace?.DenteFaceFundo);

                if (!string.IsNullOrWhiteSpace(localDescricao))
                    localDescricao = "Face(s) " + localDescricao.Trim();
            }

            // Root, arch, hemiarch and sextant are tried in that order, and the first that yields
            // a value returns immediately. A code that is null (a lifted comparison with null is
            // false), zero or finds no row falls through to the next check.
            if (plano.OdontoRaizCod > 0)
            {
                int? denteRaiz = _contexto.OdontoRaizs
                    .Join(_contexto.Dentes,
                        r => r.DenteRaizCod,
                        d => d.DenteSu,
                        (r, d) => new { r, d })
                    .Where(h => h.r.OdontoRaizCod == plano.OdontoRaizCod)
                    .Select(h => h.d.DenteFdi)
                    .FirstOrDefault();

                // The selected DenteFdi comes back as 0 from FirstOrDefault when no row matches,
                // and this test rejects that.
                if (denteRaiz > 0)
                    return $"Raiz {denteRaiz}";
            }

            if (plano.OdontoArcadaCod > 0)
            {
                string denteArcada = _contexto.OdontoArcada
                    .Join(_contexto.DenteArcada,
                        odontoArcada => odontoArcada.ArcadaCod,
                        arcada => arcada.ArcadaCod,
                        (odontoArcada, arcada) => new { odontoArcada, arcada })
                    .Where(h => h.odontoArcada.OdontoArcadaCod == plano.OdontoArcadaCod)
                    .Select(h => h.arcada.ArcadaNome)
                    .FirstOrDefault();

                if (!string.IsNullOrWhiteSpace(denteArcada))
                    return $"Arcada {denteArcada}";
            }

            if (plano.OdontoHemiarcoCod > 0)
            {
                string denteHemiarco = _contexto.OdontoHemiarcos
                    .Join(_contexto.DenteHemiarcos,
                        odontoHemiarco => odontoHemiarco.HemiarcoCod,
                        hemiarco => hemiarco.HemiarcoCod,
                        (odontoHemiarco, hemiarco) => new { odontoHemiarco, hemiarco })
                    .Where(h => h.odontoHemiarco.OdontoHemiarcoCod == plano.OdontoHemiarcoCod)
                    .Select(h => h.hemiarco.HemiarcoNome)
                    .FirstOrDefault();

                if (!string.IsNullOrWhiteSpace(denteHemiarco))
                    return $"Hemiarco {denteHemiarco}";
            }

            if (plano.OdontoSextanteCod > 0)
            {
                string denteSextante = _contexto.OdontoSextantes
                    .Join(_contexto.DenteSextantes,
                        odontoSextante => odontoSextante.SextanteCod,
                        sextante => sextante.DenteSextanteCod,
                        (odontoSextante, sextante) => new { odontoSextante, sextante })
                    .Where(h => h.odontoSextante.OdontoSextanteCod == plano.OdontoSextanteCod)
                    .Select(h => h.sextante.DenteSextanteNome)
                    .FirstOrDefault();

                if (!string.IsNullOrWhiteSpace(denteSextante))
                    return $"Sextante {denteSextante}";
            }

            // A matching local description replaces any face text; when no row is found, the ??
            // keeps what was already built.
            if (plano.OdontoLocalCod > 0)
                localDescricao = _contexto.OdontoLocals.Where(x => x.OdontoLocalId == plano.OdontoLocalCod).Select(x => x.OdontoLocalDescr).FirstOrDefault() ?? localDescricao;

            // The free text is appended after a space: "Face(s) Di" plus "cervical" gives "Face(s)
            // Di cervical". When nothing was built before, the final Trim removes the leading
            // space.
            if (!string.IsNullOrWhiteSpace(plano.OdontoLocalTexto))
                localDescricao = $"{localDescricao} {plano.OdontoLocalTexto}";

            return localDescricao?.Trim();
        }

        /// <summary>
        /// Sums quantity × unit value over the budget's items and rounds to two places using
        /// Math.Round's default midpoint-to-even rule. Example: 2 × 12.50 + 1 × 7.25 = 32.25.
        /// </summary>
        private decimal BuscarTotalOrcamento(int orpNum)
        { 
            using (var _contexto = _smartDbOrpContext.CreateDbContext())
            {
                return Math.Round((decimal)_contexto.Iops.Where(i => i.IopOrpNum == orpNum).Sum(i => i.IopQtde * i.IopValor), 2);
            }
        }

        /// <summary>
        /// Uses the same item sum minus the budget's OrpValDesc discount, and rounds only after the
        /// subtraction. With the example above and a 2.25 discount, 32.25 − 2.25 gives 30.00.
        /// </summary>
        private decimal BuscarValorLiquidoOrcamento(int orpNum)
        {
            using (var _contexto = _smartDbOrpContext.CreateDbContext())
            {
                var orc = _contexto.Orps.Where(o => o.OrpNum == orpNum).FirstOrDefault();
                return Math.Round((decimal)_contexto.Iops.Where(i => i.IopOrpNum == orpNum).Sum(i => i.IopQtde * i.IopValor) - orc.OrpValDesc, 2);
            }
        }

        /// <summary>
        /// Exports one clinical record (Rcl) as an odontogram payload with a single treatment entry
        /// and sends it. Missing configuration, a missing plan link or a missing plan raise
        /// SmartWarningException before anything is sent. The plan's sync flag is then updated by
        /// EnviaRequisicaoOdonto.
        /// </summary>
        public void EnviaOdontologiaSigop(Rcl rcl)
        {
            using (var _contexto = _smartDbOdontoContext.CreateDbContext())
            {
                // The endpoint is read first so nothing is queried when it is not configured; the
                // API path is appended just before sending.
                string url = _ini.GetIni("WEB", "PXCON_URL", "");

                if (string.IsNullOrEmpty(url))
                {
                    throw new SmartWarningException("URL da integração velvibex connect não configurada");
                }

                // The plan link is found by the record's full key: patient, code, type code and
                // timestamp must all match.
                OdontoPlanoRcl odontoPlanoRcl = _contexto.OdontoPlanoRcls.Where(x => x.RclPac == rcl.RclPac
                                                                                && x.RclCod == rcl.RclCod
                                                                                && x.RclTpcod == rcl.RclTpcod
                                                                                && x.RclDthr == rcl.RclDthr).FirstOrDefault();
                // The export needs both a service order reference (either the number or the series
                // being set is enough here) and a plan link.
                if ((rcl.RclOsm == null && rcl.RclOsmSerie == null) || odontoPlanoRcl == null)
                {
                    throw new SmartWarningException("O Registro clínico informado não possui vinculo com nenhum plano de tratamento.");
                }

                // The plan must match the linked plan code and also the record's service order
                // series, number and RclSmm. A link to a plan from another service order therefore
                // finds nothing.
                OdontoPlano odontoPlano = _contexto.OdontoPlanos.Where(x => x.PlanoCod == odontoPlanoRcl.PlanoCod
                                                                        && x.OsmSerie == rcl.RclOsmSerie
                                                                        && x.OsmNum == rcl.RclOsm
                                                                        && x.SmmNum == rcl.RclSmm).FirstOrDefault();

                if (odontoPlano == null)
                {
                    throw new SmartWarningException("Plano de tratamento não encontrado");
                }

                Odonto odontograma = _contexto.Odontos.Where(x => x.OdontoCod == odontoPlano.OdontoCod).FirstOrDefault();

                // These defaults are what gets sent when the plan has no tooth: tooth 0, an empty
                // location and no face list.
                int fdiDente = 0;
                string localTratamento = "";
                List<string> chart = new List<string>();
                // The tooth's FDI number and the chart strings are taken only when the plan
                // references a tooth.
                if (odontoPlano.OdontoDenteCod != null)
                {
                    OdontoDente odontoDente = _contexto.OdontoDentes.Where(d => d.OdontoDenteCod == odontoPlano.OdontoDenteCod).FirstOrDefault();
                    var dente = _contexto.Dentes.Where(d => d.DenteSu == odontoDente.DenteCod).FirstOrDefault();
                    fdiDente = dente.DenteFdi;
                    chart = BuscaSituacaoDente(odontoPlano);

                }
                // Unlike ObterLocalDescricao, these checks do not stop at the first hit. Each
                // later non-null code overwrites localTratamento, so local beats sextant, sextant
                // beats hemiarch, hemiarch beats arch and arch beats root. Non-empty free text
                // below replaces all of them.
                if (odontoPlano.OdontoRaizCod != null)
                {
                    var odontoRaiz = _contexto.OdontoRaizs.Where(d => d.OdontoRaizCod == odontoPlano.OdontoRaizCod).FirstOrDefault();
                    var dente = _contexto.Dentes.Where(d => d.DenteSu == odontoRaiz.DenteRaizCod).FirstOrDefault();
                    localTratamento = "Raiz " + dente.DenteFdi;
                }
                if (odontoPlano.OdontoArcadaCod != null)
                {
                    var odontoArcada = _contexto.OdontoArcadas.Where(d => d.OdontoArcadaCod == odontoPlano.OdontoArcadaCod).FirstOrDefault();
                    var arcada = _contexto.DenteArcada.Where(d => d.ArcadaCod == odontoArcada.ArcadaCod).FirstOrDefault();
                    localTratamento = "Arcada " + arcada.ArcadaNome;
                }
                if (odontoPlano.OdontoHemiarcoCod != null)
                {
                    var odontoHemiarco = _contexto.OdontoHemiarcos.Where(d => d.OdontoHemiarcoCod == odontoPlano.OdontoHemiarcoCod).FirstOrDefault();
                    var hemiarco = _contexto.DenteHemiarcos.Where(d => d.HemiarcoCod == odontoHemiarco.HemiarcoCod).FirstOrDefault();
                    localTratamento = "Hemiarco " + hemiarco.HemiarcoNome;
                }
                if (odontoPlano.OdontoSextanteCod != null)
                {
                    var odontoSextante = _contexto.OdontoSextantes.Where(d => d.OdontoSextanteCod == odontoPlano.OdontoSextanteCod).FirstOrDefault();
                    var sextante = _contexto.DenteSextantes.Where(d => d.DenteSextanteCod == odontoSextante.SextanteCod).FirstOrDefault();
                    localTratamento = "Sextante " + sextante.DenteSextanteNome;
                }
                if (odontoPlano.OdontoLocalCod != null)
                {
                    localTratamento = _contexto.OdontoLocals.Where(d => d.OdontoLocalId == odontoPlano.OdontoLocalCod).FirstOrDefault().OdontoLocalDescr;
                }

                if (!string.IsNullOrEmpty(odontoPlano.OdontoLocalTexto))
                {
                    localTratamento = odontoPlano.OdontoLocalTexto;
                }

                Smk smk = _contexto.Smks.Where(s => s.SmkCod == odontoPlano.SmkCod && s.SmkTipo == odontoPlano.SmkTipo).FirstOrDefault();
                Ogp ogp = _contexto.Ogps.Where(o => o.OgpId == odontoPlano.OgpCod).FirstOrDefault();
                // The service order is matched on the plan's series and number; its timestamp
                // becomes atendimentoData.
                Osm osm = _contexto.Osms.Where(x => (int)x.OsmSerie == odontoPlano.OsmSerie && x.OsmNum == odontoPlano.OsmNum).FirstOrDefault();

                string prestadorNome = _contexto.Psvs.Where(x => x.PsvCod == odontograma.OdontoPsvCod).Select(x => x.PsvNome).FirstOrDefault();
                string pacNome = _contexto.Pacs.Where(x => x.PacReg == odontograma.OdontoPac).Select(x => x.PacNome).FirstOrDefault();
                string textoRcl = "";
                Cdg cdg = _contexto.Cdgs.Where(x => x.CdgSerie == rcl.RclCdgSerie && x.CdgNum == rcl.RclCdgNum).FirstOrDefault();
                Psv psvMed = _contexto.Psvs.Where(x => x.PsvCod == rcl.RclMed).FirstOrDefault();

                // When the document row points to a positive CdgCaxId, the text is read from a
                // separate database. A context is built from that Cax connection and the same
                // series and number are looked up there; if that lookup finds nothing, textoRcl
                // stays empty. Otherwise the local document text is used, or null when there is no
                // document.
                if (cdg?.CdgCaxId != null && cdg.CdgCaxId > 0)
                {
                    Cax cax = _contexto.Caxes.Where(x => x.CaxId == cdg.CdgCaxId).FirstOrDefault();
                    ConexaoBanco conexaoBanco = new ConexaoBanco(cax, _infoBancoService._tipoBanco);
                    SmartDbCaxContext _contextocax = new SmartDbCaxContext(conexaoBanco);
                    Cdg cdgcax = _contextocax.Cdg.Where(x => x.CdgSerie == rcl.RclCdgSerie && x.CdgNum == rcl.RclCdgNum).FirstOrDefault();
                    if (cdgcax != null)
                    {
                        textoRcl = cdgcax.CdgTexto;
                    }
                }
                else
                {
                    textoRcl = cdg?.CdgTexto;
                }

                // The class name comes from the Ctf row matching the service's SmkCtf and the
                // plan's type. The service category is optional and only filled in further down.
                Ctf ctf = _contexto.Ctfs.Where(x => x.CtfCod == smk.SmkCtf && x.CtfTipo == odontoPlano.SmkTipo).FirstOrDefault();
                Csmk csmk = _contexto.Csmks.Where(x => x.CsmkCod == smk.SmkCsmkCod).FirstOrDefault();

                // Takes the first appointment tied to the record's service order; its id is sent
                // as a nullable value.
                Agm agm = _contexto.Agms.Where(x => x.AgmOsmNum == rcl.RclOsm && x.AgmOsmSerie == rcl.RclOsmSerie).FirstOrDefault();

                // All dates use the "yyyy-MM-ddTHH:mm:ss.fff" format. Each nullable flag becomes 1
                // only when it is true; false and null both become 0. A missing closing date is
                // sent as an empty string.
                DTOOdontologiaVelvibexConnect odonto = new DTOOdontologiaVelvibexConnect
                {
                    idTratamento = odontograma.OdontoCod,
                    pacienteCodigo = odontograma.OdontoPac,
                    pacienteNome = pacNome.Trim(),
                    dataDocumento = odontograma.OdontoDthr.ToString("yyyy-MM-ddTHH:mm:ss.fff").Trim(),
                    planoPrestadorCodigo = odontograma.OdontoPsvCod,
                    planoPrestadorNome = prestadorNome.Trim(),
                    status = odontograma.OdontoStatus.Trim(),
                    possuiAparelho = odontograma.OdontoPossuiAparelho == true ? 1 : 0,
                    possuiContencao = odontograma.OdontoPossuiContencao == true ? 1 : 0,
                    proteseTotalSuperior = odontograma.ProteseTotalSuperior == true ? 1 : 0,
                    proteseTotalnferior = odontograma.ProteseTotalInferior == true ? 1 : 0,
                    deciduo = odontograma.Deciduo == true ? 1 : 0,
                    dataEncerramento = odontograma.DthrEncerramento == null ? "" : odontograma.DthrEncerramento.Value.ToString("yyyy-MM-ddTHH:mm:ss.fff").Trim(),
                    tratamento = new List<DTOOdontologiaTratamento>()
                };

                // When the plan has no execution date, the unit's current time from _fusoHorario
                // is sent instead. classeCodigo and servicoCodigo both carry SmkCod, and missing
                // service order or document numbers become 0.
                DTOOdontologiaTratamento trat = new DTOOdontologiaTratamento
                {
                    tratamentoDataCadastro = odontoPlano.PlanoDthr.ToString("yyyy-MM-ddTHH:mm:ss.fff").Trim(),
                    tratamentoDataExecucao = odontoPlano.PlanoDthrExecucao == null ? _fusoHorario.ObterHoraUnidade().ToString("yyyy-MM-ddTHH:mm:ss.fff").Trim() : odontoPlano.PlanoDthrExecucao.Value.ToString("yyyy-MM-ddTHH:mm:ss.fff").Trim(),
                    tratamentoDente = fdiDente,
                    tratamentoLocal = localTratamento?.Trim() ?? "",
                    tratamentoStatus = odontoPlano.PlanoStatus?.Trim() ?? "",
                    classeTipo = smk.SmkTipo.Trim(),
                    classeCodigo = smk.SmkCod.Trim(),
                    classeNome = ctf.CtfNome.Trim(),
                    servicoCodigo = smk.SmkCod.Trim(),
                    servicoNome = smk.SmkNome.Trim(),
                    atendimentoSerie = odontoPlano.OsmSerie == null ? 0 : odontoPlano.OsmSerie.Value,
                    atendimentoNumero = odontoPlano.OsmNum == null ? 0 : odontoPlano.OsmNum.Value,
                    atendimentoData = osm.OsmDthr.ToString("yyyy-MM-ddTHH:mm:ss.fff").Trim(),
                    agendamentoCodigo = agm?.AgmId,
                    orcamentoCodigo = rcl?.RclOrpNum,
                    prestadorCodigo = psvMed.PsvCod,
                    prestadorNome = psvMed.PsvNome.Trim(),
                    documentoData = rcl.RclDthr.ToString("yyyy-MM-ddTHH:mm:ss.fff").Trim(),
                    documentoSerie = rcl.RclCdgSerie == null ? 0 : rcl.RclCdgSerie.Value,
                    documentoNumero = rcl.RclCdgNum == null ? 0 : rcl.RclCdgNum.Value,
                    documentoStatus = rcl.RclStat?.Trim() ?? "",
                    base64 = textoRcl ?? ""
                };
                // The category is set only when a Csmk row was found. The face list is set only
                // when the chart has entries; otherwise it stays at the DTO's default.
                if (csmk != null)
                {
                    trat.categoriaNome = csmk.CsmkDesc;
                    trat.categoriaCodigo = csmk.CsmkCod.ToString();
                }
                if (chart.Count > 0)
                {
                    trat.faces = new List<string>();
                    trat.faces.AddRange(chart);
                }
                // Loads the result rows for the same record key, without tracking, since they are
                // only read.
                List<Rcd> rcds = _contexto.Rcds.Where(r => r.RcdRclPac == rcl.RclPac && r.RcdRclTpcod == rcl.RclTpcod && r.RcdRclCod == rcl.RclCod && r.RcdRclDthr == rcl.RclDthr).AsNoTracking().ToList();

                if (trat.resultado == null)
                {
                    trat.resultado = new List<DTOOdontologiaResultado>();
                }

                DTOOdontologiaResultado res;
                // Each Rcd row becomes one result with its attribute number, value and descriptor
                // code as strings. When there are none, a single "Texto Livre" result carries the
                // record's own text instead.
                if (rcds.Count() > 0)
                {
                    foreach (Rcd rcd in rcds)
                    {

                        res = new DTOOdontologiaResultado
                        {
                            atributo = rcd.RcdAtrNum.ToString(),
                            valor = rcd.RcdValor,
                            codigo = rcd.RcdDscCod.ToString(),
                        };
                        trat.resultado.Add(res);
                    }
                }
                else
                {
                    string textoRclConvertido;

                    try
                    {
                        // Text counts as RTF when it starts with "{\rtf" after leading whitespace,
                        // and it is converted to plain text. Any exception during conversion falls
                        // back to the raw text, so a bad RTF body does not stop the export.
                        if (!string.IsNullOrEmpty(rcl.RclTxt) && rcl.RclTxt.TrimStart().StartsWith(@"{\rtf"))
                        {
                            textoRclConvertido = _syncFusion.ConvertRtfToPlainText(rcl.RclTxt);
                        }
                        else
                        {
                            textoRclConvertido = rcl.RclTxt ?? "";
                        } 
                    }
                    catch 
                    {
                        textoRclConvertido = rcl.RclTxt ?? "";
                    }

                    res = new DTOOdontologiaResultado
                    {
                        atributo = "Texto Livre",
                        valor = textoRclConvertido,
                        codigo = "Texto Livre"
                    };

                    trat.resultado.Add(res);
                }

                odonto.tratamento.Add(trat);

                // The path is appended to the configured base URL, so that URL is expected without
                // this suffix.
                url += "/api/v1/smart/resultado/pep/odontograma";

                string usuario = _ini.GetIni("WEB", "PXUSR", "");
                if (usuario == "")
                {
                    throw new SmartWarningException("Usuário VelvibexConnect não configurado");
                }

                string senha = _ini.GetIni("WEB", "PXPWD", "");
                if (senha == "")
                {
                    throw new SmartWarningException("Senha VelvibexConnect não configurada");
                }

                // Builds the Basic authorization value as Base64 of the UTF-8 string
                // "user:password", taken from the two ini entries checked above.
                var keyValue = Convert.ToBase64String(Encoding.UTF8.GetBytes($"{usuario}:{senha}"));

                List<DTOHeader> headersSigop = new List<DTOHeader>();
                DTOHeader header = new()
                {
                    key = "Authorization",
                    value = "Basic " + keyValue
                };
                headersSigop.Add(header);

                DTORequisicao requisicao = new()
                {
                    url = url,
                    metodo = "POST",
                    headers = headersSigop,
                };

                JsonSerializerOptions options = new()
                {
                    Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
                };

                requisicao.body = JsonSerializer.Serialize(odonto, options);
                EnviaRequisicaoOdonto(requisicao, odontoPlano);
            }
        }

        /// <summary>
        /// Sends the odontogram request and sets the plan's sync flag to "S". If a
        /// SmartErrorException escapes, the flag is set to "N" and the exception is rethrown.
        /// </summary>
        private void EnviaRequisicaoOdonto(DTORequisicao requisicao, OdontoPlano odontoPlano)
        {
            try
            {
                // Envia requisição para o VelvibexConnect
                EnviaRequisicao(requisicao, "ODONTO");
                AtualizaPlanoSincronizado(odontoPlano, true);
            }
            catch (SmartErrorException)
            {
                AtualizaPlanoSincronizado(odontoPlano, false);
                throw;
            }
        }


        /// <summary>
        /// Sends the request synchronously, logs request and response, and throws when the status
        /// is not a success. The tabela and chave arguments only reach the log call.
        /// </summary>
        public void EnviaRequisicao(DTORequisicao requisicao, string tipo, string? tabela = null, string? chave = null)
        {
            // A new HttpClient is created for each call and disposed at the end. That is why
            // headers placed on DefaultRequestHeaders apply only to this one request.
            using var client = new HttpClient();
            
            // Cabeçalhos HTTP
            if (requisicao.headers is not null)
            {
                foreach (var header in requisicao.headers)
                {
                    client.DefaultRequestHeaders.Add(header.key, header.value);
                }
            }
            

            // Cria a requisição
            var httpRequest = new HttpRequestMessage(new HttpMethod(requisicao.metodo), requisicao.url);

            // Corpo da requisição
            if (requisicao.body is not null)
            {
                // A body is attached only for "POST", "PUT" and "PATCH", compared
                // case-sensitively. Any other method, including lowercase "post", is sent without
                // its body.
                if (requisicao.metodo == "POST"
                    || requisicao.metodo == "PUT"
                    || requisicao.metodo == "PATCH")
                {
                    httpRequest.Content = new StringContent(requisicao.body, Encoding.UTF8, "application/json");
                }
            }

            // Envia requisição e pega resposta
            var response = client.Send(httpRequest);

            // The log name is chosen from tipo. "ORCAMENTO" and "AGENDAMENTO" have their own
            // names, and any other value, "ODONTO" included, uses the odontogram name. Logging
            // happens before the status check, so failed calls are logged too.
            var logWs = _serviceProvider.GetRequiredService<Business.BLL.LogWs.BLLLogWs>();
            string nomeMetodo = "POST PEP - Odontograma Exportar";

            if (tipo == "ORCAMENTO")
            {
                nomeMetodo = "POST PEP - Orçamento Exportar";
            }
            else if (tipo == "AGENDAMENTO")
            {
                nomeMetodo = "POST Agenda - Agendamento Exportar";
            }

            logWs.LogarRequisicao(requisicao, response, nomeMetodo, tabela, chave);

            if (!response.IsSuccessStatusCode)
            {
                // The error body is read by blocking on the async call and goes into the exception
                // message together with the status code.
                string erro = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                throw new SmartWarningException($"Erro ao sincronizar com VelvibexConnect. Código: {response.StatusCode}, Mensagem: {erro}");
            }
        }

        /// <summary>
        /// Sets the plan's sync flag through a fresh context. Because the entity came from another
        /// context, Update attaches it with every property marked modified, so all current values
        /// of the passed object are written. A null plan writes nothing.
        /// </summary>
        private void AtualizaPlanoSincronizado(OdontoPlano odontoPlano, bool success)
        {
            using var _contexto = _smartDbOdontoContext.CreateDbContext();

            if (odontoPlano == null)
            {
                return;
            }

            odontoPlano.SincronizadoSigop = success ? "S" : "N";
            _contexto.Update(odontoPlano);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// The argument is cast to the budget DTO, and any other type throws InvalidCastException.
        /// The Orp row is looked up by the budget code converted to int, and the flag is written as
        /// "S" or "N".
        /// </summary>
        private void AtualizarOrcamentoSincronizado(object orcamento, bool success)
        {
            using var _contexto = _smartDbOrpContext.CreateDbContext();

            var orc = (DTOOrcamentoVelvibexConnect)orcamento;
            Orp orp = _contexto.Orps.Where(o => o.OrpNum == Convert.ToInt32(orc.orcamentoCodigo)).FirstOrDefault();

            orp.SincronizadoSigop = success ? "S" : "N";
            _contexto.Update(orp);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Maps a waiting-queue entry to a DTOAgenda and pushes one status change for it.
        /// AtpDuracao is the whole minutes between start and end (09:00 to 09:45 gives 45). Null
        /// codes default to 0, and the filled DTO is returned to the caller.
        /// </summary>
        public async Task<DTOAgenda> EnviaEncerramentoAgendaAsync(Business.DTO.FilaDeEspera.DTOFilaDeEsperaListaFila fila)
        {
            DTOAgenda agenda = new DTOAgenda
            {
                AgmId = fila.AgmId,
                AgmInicio = fila.AgmAtppDthr,
                AgmTermino = fila.AgmDthrFim,
                AgmData = fila.AgmData,
                Categoria = new DTOAgendaCategoria
                {
                    Id = fila.OsmClaId
                },
                AgmTev = new DTOAgendaTev
                {
                    TevId = Convert.ToInt32(fila.AgmTev),
                },
                Ate = new DTOAgendaAte
                {
                    AteCod = fila.AgmAte ?? 0,
                    AteSerie = Convert.ToInt16(fila.AgmAtes ?? 0),
                    AteAtdCod = fila.AtendimentoCod,
                    AteGrupo = fila.AtendimentoCodGrupo,
                    AteNom = fila.Atendimento,
                },
                Psv = new DTOAgendaPsv
                {
                    PsvCod = fila.AgmPsv ?? 0,
                    PsvNom = fila.Psvativo
                },
                Pac = new DTOAgendaPac
                {
                    PacReg = fila.AgmPac ?? 0,
                    PacNome = fila.Paciente
                },
                Atp = new DTOAgendaAtp
                {
                    AtpCod = fila.AgmAtp ?? 0,
                    AtpDescr = fila.Atendimentopsv,
                    AtpGrupo = Convert.ToInt32(fila.AgmGrupo),
                    AtpDuracao = Convert.ToInt32((fila.AgmDthrFim.Subtract(fila.AgmAtppDthr)).TotalMinutes),
                },
                ForadeHora = false,
                AgmTipo = 1,
                AtpVinculados = new List<DTOAgendaAtp>(),
                IopInserido = false
            };

            //Regra necessária para verificar se o aparelho já chegou.
            if (fila.Fluxo != null && fila.Fluxo.DatAparelhoChegou != null 
                && fila.AgmOrpNum != null 
                && _ini.GetIni("WEB", "INTEGRACAO_VELVIBEX_CONNECT", "N") == "S" 
                && fila.ExecutandoPreparo == "N")
            {
                // This branch wins whenever its conditions hold, even if a closing date exists. It
                // needs an arrival date, a budget number, the integration setting equal to "S" and
                // ExecutandoPreparo equal to "N".
                await AlteraStatusAgendamentoVelvibexConnect(agenda, "EmExecucao");
            }
            else if (fila.DatEncerramento == null)
            {
                // With no closing date, the appointment is reported as waiting to be executed.
                await AlteraStatusAgendamentoVelvibexConnect(agenda, "AguardandoExecucao");
            }
            else
            {
                // AgmPstId is set before the status call, so both that call and the returned DTO
                // carry "OK".
                agenda.AgmPstId = "OK";
                await AlteraStatusAgendamentoVelvibexConnect(agenda, "Realizada");
            }

            return agenda;
        }
    }
}
