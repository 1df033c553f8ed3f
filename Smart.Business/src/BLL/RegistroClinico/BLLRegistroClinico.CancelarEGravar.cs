/*
 * Cancels clinical records, saves their content, creates records from service-order items and
 * saves dynamic-form data, all in one partial class. CancelarRegistroClinico checks the record
 * against several rules before it marks it cancelled. When the record belongs to a service order,
 * it also cancels the billed item and writes a log row. GravarRegistroClinico turns RTF text and
 * descriptor fields into one HTML body and hands it to GravarDadosRcl.
 * GerarRegistroClinicoSobreOrdemServico and GravarRclFormulario build new records or form data.
 * Each database write is wrapped in _auditoria.IniciaQuery before it and RealizaAuditoria after
 * it.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;
using Smart.Business.BLL.ControleDeAcesso;
using Smart.Business.DTO;
using Smart.Business.DTO.FormularioCompletoPKModel;
using Smart.Business.DTO.OrdemDeServico;
using Smart.Business.DTO.RCL;
using Smart.Business.DTO.RegistroClinico;
using Smart.Business.DTO.Usuario;
using Smart.Business.Extensao;
using Smart.Business.UTIL;
using Smart.Database.Context;
using Smart.Database.Models;
using Syncfusion.DocIO.DLS;
using ZXing.QrCode.Internal;

namespace Smart.Business.BLL.RegistroClinico
{
    public partial class BLLRegistroClinico : BLL
    {
        /// <summary>
        /// Finds one record by patient, type, code and timestamp and checks the reason, form
        /// check-in, permission, status and responsible professional in that order. It then sets
        /// the cancellation fields and returns the same DTO, with CancelarVinculoSigop set when an
        /// odontology plan row exists.
        /// </summary>
        public DTORclCancelamento CancelarRegistroClinico(DTORclCancelamento dtoCancelamento)
        {
            // The context is disposed when the method returns, so every change made below must be
            // persisted by the single SaveChanges near the end.
            using var _context = _smartDbRclContext.CreateDbContext();

            // The reason is checked before any query, so an empty or null reason fails without
            // touching the database.
            if (dtoCancelamento.MotivoCancelamento.IsNullOrEmpty())
            {
                throw new SmartWarningException("490 - Motivo de cancelamento inválido.");
            }

            // Left join of the record with its service configuration (Smk) on code and type; the
            // anonymous key members must have matching names and types for the join to compile,
            // and smk is null when no configuration row matches.
            var resultado = _context.Rcls.Where(rcl => rcl.RclPac == dtoCancelamento.RclPac
                                                           && rcl.RclTpcod == dtoCancelamento.RclTpCod
                                                            && rcl.RclCod == dtoCancelamento.RclCod
                                                            && rcl.RclDthr == dtoCancelamento.RclDthr)
                                                .GroupJoin(_context.Smks, rcl => new { rcl.RclCod, rcl.RclTpcod }, smk => new { RclCod = smk.SmkCod, RclTpcod = smk.SmkTipo },
                (rcl, joinSmk) =>
                new { rcl, joinSmk }).SelectMany(t => t.joinSmk.DefaultIfEmpty(),
                (t, smk) => new { t.rcl, smk }).FirstOrDefault();


            if (resultado == null)
            {
                throw new SmartWarningException("Registro clínico não encontrado.");
            }

            // For dynamic forms (type Z) the linked hospitalization row is read, and cancelling is
            // refused once its status is the check-in value E; a missing hospitalization row lets
            // the check pass.
            if (resultado.smk.SmkFichaClinica == Constantes.SMKFICHACLINICA_FORMULARIODINAMICO_Z)
            {
                var hspFicha = _context.Hsps.Where(x => x.HspPac == dtoCancelamento.RclPac && x.HspNum == resultado.rcl.RclHsp).FirstOrDefault();
                if (hspFicha != null)
                {
                    if (hspFicha.HspStat == Constantes.HSPSTAT_CHECKIN_E)
                    {
                        throw new SmartWarningException("490 - Não é permitido cancelar o Resumo de Alta após o Checkin");
                    }
                }
            }

            var _bLLControleDeAcesso = _serviceProvider.GetRequiredService<BLLControleDeAcesso>();

            // The pattern `is > 0` is false for null, so records with no service order or order 0
            // need the CN_DELLD permission instead of CN_ELDOS.
            if (resultado.rcl.RclOsm is > 0)
            {
                if (!_bLLControleDeAcesso.BuscaPermissao(claim.Usuario, "CN_ELDOS"))
                {
                    throw new SmartWarningException("490 - Você não possui permissão para cancelar Registros Clínicos com OS (CONS - EXCL REG CLINIC OS)");
                }
            }
            else
            {
                if (!_bLLControleDeAcesso.BuscaPermissao(claim.Usuario, "CN_DELLD"))
                {
                    throw new SmartWarningException("490 - Você não possui permissão para cancelar Registros Clínicos (CONS - APAGAR LAUDO)");
                }
            }


            // Only the statuses listed here block cancellation; any other status falls through and
            // is cancelled.
            switch (resultado.rcl.RclStat)
            {
                case Constantes.RCLSTAT_CANCELADO_G:
                case Constantes.RCLSTAT_AGUARDANDOVALIDACAO_H:
                case Constantes.RCLSTAT_SUSPENSO_J:
                case Constantes.RCLSTAT_APROVADOP_Q:
                case Constantes.RCLSTAT_EXCLUIDO_W:
                    throw new SmartWarningException("490 - Cancelamento não disponível para este item.");

                case Constantes.RCLSTAT_IMPRESSO_I:
                    throw new SmartWarningException($"490 - Este documento foi impresso logo não poderá ser cancelado.");

                case Constantes.RCLSTAT_ENTREGUE_E:
                    throw new SmartWarningException($"490 - Este documento não poderá ser cancelado porque já foi entregue ao paciente.");
            }


            // Resolves the logged-in user's professional through Usrs.UsrPsv; a user with no
            // linked professional yields null and is refused just like a different professional.
            var psvUsuario = (from u in _context.Usrs
                              join p in _context.Psvs on u.UsrPsv equals p.PsvCod
                              where u.UsrLogin == claim.Usuario
                              select p).FirstOrDefault();

            if (psvUsuario == null || psvUsuario.PsvCod != resultado.rcl.RclMed)
            {
                throw new SmartWarningException("490 - Apenas o médico responsável pelo Registro Clínico pode cancelar o documento.");
            }

            // One timestamp is reused for the record, the billed item and the log row so all three
            // carry the same time.
            var horaUnidade = _fusoHorario.ObterHoraUnidade();

            resultado.rcl.RclStat = Constantes.RCLSTAT_CANCELADO_C;
            resultado.rcl.RclUsrLogin = this.claim.Usuario;
            resultado.rcl.RclDthrAtual = horaUnidade;
            resultado.rcl.RclDelMotivo = dtoCancelamento.MotivoCancelamento;
            resultado.rcl.RclDelDthr = horaUnidade;
            resultado.rcl.RclDelUsrLogin = this.claim.Usuario;
            // The signature indicator is cleared on cancellation.
            resultado.rcl.RclIndAss = null;

            _auditoria.IniciaQuery();
            // Update only marks the entity as modified; nothing reaches the database until
            // SaveChanges.
            _context.Update(resultado.rcl);
            _auditoria.RealizaAuditoria();

            if (resultado.rcl.RclOsm is > 0)
            {
                // The billed item is found by the record's order series, order number and item
                // number; when none matches, only the record is cancelled.
                var smm = _context.Smms.Where(x => x.SmmOsmSerie == resultado.rcl.RclOsmSerie && x.SmmOsm == resultado.rcl.RclOsm && x.SmmNum == resultado.rcl.RclSmm).FirstOrDefault();
                if (smm != null)
                {
                    // Only items whose billing status is A or P are cancelled, zeroed and logged;
                    // items in any other state are left unchanged and no log row is added.
                    if (smm.SmmSfat == "A" || smm.SmmSfat == "P")
                    {
                        smm.SmmExec = Constantes.SMMEXEC_CANCELADO_C;
                        smm.SmmSfat = Constantes.SMMSFAT_CANCELADO_C;
                        smm.SmmVlr = 0;
                        smm.SmmMotivoCancela = "Cancelamento de Laudo";
                        smm.SmmRep = this.claim.Usuario;
                        smm.SmmDthrAlter = horaUnidade;
                        smm.SmmPrecoCusto = 0;

                        _auditoria.IniciaQuery();
                        _context.Smms.Update(smm);
                        _auditoria.RealizaAuditoria();

                        // Log row with status C tying the cancellation to the order item,
                        // persisted by the same SaveChanges as the record.
                        var ald = new Ald()
                            {
                                AldOsmSerie = smm.SmmOsmSerie,
                                AldOsmNum = smm.SmmOsm,
                                AldSmmNum = smm.SmmNum,
                                AldDthr = horaUnidade,
                                AldUsrLogin = this.claim.Usuario,
                                AldStat = "C",
                                AldObs = "Cancelamento de Documento"
                            }
                            ;

                        _auditoria.IniciaQuery();
                        _context.Alds.Add(ald);
                        _auditoria.RealizaAuditoria();
                    }
                }
            }

            // Only when the WEB/PXCODONTO setting is "S" is the odontology context queried; a
            // matching plan row only sets a flag for the caller and deletes nothing here.
            if (_ini.GetIni("WEB", "PXCODONTO", "") == "S")
            {
                var odonto = _smartDbOdontoContext.CreateDbContext().OdontoPlanoRcls.Where(x => x.RclPac == dtoCancelamento.RclPac &&
                                                                        x.RclCod == dtoCancelamento.RclCod &&
                                                                        x.RclTpcod == dtoCancelamento.RclTpCod &&
                                                                        x.RclDthr == dtoCancelamento.RclDthr).FirstOrDefault();

                if (odonto != null)
                {
                    dtoCancelamento.CancelarVinculoSigop = true;
                }
            }

            // One SaveChanges persists the record, item and log row together.
            _auditoria.IniciaQuery();
            _context.SaveChanges();
            _auditoria.RealizaAuditoria();
            return dtoCancelamento;
        }
        /// <summary>
        /// Builds the content to store from the DTO, checks the signature when signing, loads the
        /// form structure and current situation, and then delegates to GravarDadosRcl with status
        /// Q, returning its result.
        /// </summary>
        public async Task<DTORegistroClinico> GravarRegistroClinico(DTORegistroClinico rcl)
        {
            // textoRcdsHtml starts as the raw input and is later replaced by the template output;
            // textoRcdsRft holds the serialized descriptor fields; htmlParaGravar is their
            // combination.
            string textoRcdsHtml = rcl.RtfText;
            string textoRcdsRft = "";
            string htmlParaGravar = "";

            //Valida DTO
            if (rcl.RclIndAss.IsNullOrEmpty())
            {
                // The whole content-building block runs only when the record has no signature
                // indicator; otherwise htmlParaGravar stays "" and textoRcdsHtml keeps the raw
                // RtfText.
                ValidarRegistroClinicoRcdDto(rcl);

                try
                {
                    var textoEvolucao = "";
                    // textoEvolucao becomes the evolution cell marker only when the converted HTML
                    // is non-empty; if it stays "", Contains("") is true, so the next branch runs
                    // for any non-null RtfText whose HTML is empty or contains the marker.
                    if (rcl.RtfText != null && (_htmlAgilityUtil.ConverterParaHtml(rcl.RtfText)) != "")
                    {
                        textoEvolucao = "<td style=\"\">";
                    }
                    if (rcl.RtfText != null && _htmlAgilityUtil.ConverterParaHtml(rcl.RtfText).Contains(textoEvolucao))
                    {
                        if (rcl.RcdsRft?.Count > 0)
                        {
                            // Here at least one descriptor with code 999 (the evolution field)
                            // must be present.
                            if (rcl.RcdsRft is null
                                ||
                                rcl.RcdsRft.Where(x => x.RcdDscCod == 999)?.Count() == 0)
                            {
                                throw new SmartWarningException("490 - Não pode haver campo Evolução em branco.");
                            }
                            else
                            {
                                // With the default setting "N", the 999 field must also hold a
                                // non-empty value; with any other value an empty evolution is
                                // accepted.
                                if (_ini.GetIni("INT", "ModeloEvolucaoUnicaLinha", "N") == "N")
                                { 
                                    var valorEvolucao = rcl.RcdsRft.Where(x => x.RcdDscCod == 999).Select(x => x.RcdValor).FirstOrDefault();
                                    if (valorEvolucao.IsNullOrEmpty())
                                    {
                                        throw new SmartWarningException("490 - Não pode haver campo Evolução em branco.");
                                    }
                                }
                                //Gravar todos exceto o codigo 999. Enviar versão antiga para o rft
                                var lstRcds = rcl.RcdsRft?.Where(x => x.RcdDscCod != 999).ToList();
                                // Every field except 999 is serialized into the legacy text form.
                                textoRcdsRft = CarregaTextoRclTxt(lstRcds);
                            }
                        }
                    }
                    else
                    {
                        if (rcl.RcdsRft?.Count > 0)
                        {
                            // Without the marker, all descriptor fields are serialized unchanged.
                            textoRcdsRft = CarregaTextoRclTxt(rcl.RcdsRft);
                        }
                    }

                    // The caller's descriptor list is discarded here and rebuilt from RtfText by
                    // CarregaRcdsRft.
                    rcl.RcdsRft = new();

                    //Correção de caracteres no primeiro parse do html de entrada
                    textoRcdsHtml = _htmlAgilityUtil.ConverterCaractereEspecialHtmlEntradaParaSaida(textoRcdsHtml);


                    var listRcds = _rtf.ObterColunaRclTxt(textoRcdsHtml).ToList();

                    //Grava os registros não transformados. Exemplo Loops, Checkbox e Gráficos
                    rcl.RcdsRft = CarregaRcdsRft(rcl);

                    // From here textoRcdsHtml is the template output built from the DTO, not the
                    // converted input.
                    textoRcdsHtml = _mustache.ReplaceTextCnesRclRtf(rcl);

                    // Combines the two texts: both empty gives "", one empty gives the other, and
                    // for example "A" and "@#5@1&x" give "A @#5@1&x".
                    if (textoRcdsHtml is null or "")
                    {
                        htmlParaGravar = textoRcdsRft;
                    }
                    else
                    {
                        if (textoRcdsRft is null or "")
                        {
                            htmlParaGravar = textoRcdsHtml;
                        }
                        else
                        {
                            htmlParaGravar = textoRcdsHtml + " " + textoRcdsRft;
                        }
                    }

                }
                catch (Exception e)
                {
                    // Any exception in the block, including the blank-evolution warnings above, is
                    // rewrapped as a new warning carrying the base exception text.
                    throw new SmartWarningException($"490 - Descri 3-1" + e.GetBaseException().ToString());
                }
            }

            // Signing checks the XML signature in RtfText, passing the INT/VALIDARASSINATURARCL
            // setting (default "N").
            if (rcl.AssinarLaudo)
            {
                //Caso tenha documento XML valida assinatura
                //Se presente Signature com check de Assinatura
                _rtfXmlBll.VerificarDocumentoAssinado(rcl.RtfText, _ini.GetIni("INT", "VALIDARASSINATURARCL", "N"));
            }

            var eh = _serviceProvider.GetRequiredService<ExamesHojeBLL>();

            // RclDthr must have a value; .Value throws otherwise.
            var rclFormulario = await _formularioCompletoPkService.BuscarEstruturaFormularioPk(new FormularioPkRequest()
            {
                RclPac = rcl.RclPac,
                RclTpCod = rcl.RclTpcod,
                RclCod = rcl.RclCod,
                RclDthr = rcl.RclDthr!.Value,
            });

            // A missing form structure is tolerated only for records whose status is C.
            if(rclFormulario is null && rcl.RclStat != Constantes.RCLSTAT_CANCELADO_C)
            {
                throw new SmartWarningException("Rcl não encontrado");
            }

            var situacaoAtual = "";
            if (rclFormulario != null)
            {
                var menorDthr = rclFormulario.Etapas.Select(x => x.ExsDthr).Min();
                // A signed report is set to situation "FN"; otherwise the situation is looked up
                // from the highest step item id. Without RclOsm or RclOsmSerie no situation is
                // looked up.
                situacaoAtual = rcl.AssinarLaudo ? "FN" : (rcl.RclOsm is null || rcl.RclOsmSerie is null) ? "" : eh.ObterSituacaoAtual(rcl.RclPac, (int)rcl.RclOsm, (short)rcl.RclOsmSerie, rclFormulario.Etapas.Select(x => x.ExsItemId).Max(), null);
            }

            // The final conversion runs on the combined text, including when the content-building
            // block was skipped.
            htmlParaGravar = _htmlAgilityUtil.ConverterParaHtml(htmlParaGravar);


            // Rcd comes from the form structure when one was found, otherwise from the rebuilt
            // descriptor list; hospitalization and professional default to 0 when null.
            var retorno = GravarDadosRcl(new DTOFinalizarRclRequest()
            {
                AssinarLaudo = rcl.AssinarLaudo,
                BloqueioRegistroClinico = rcl.RclBloqueio,
                CadCBO = "",
                CadCID = "",
                CadMensagem = "",
                ConteudoRtf = htmlParaGravar,
                Pac = rcl.RclPac,
                EliminarAtendimentoSemAtendimentos = _ini.GetIni("INT", "EliminarAtendimentoSemAtendimentos", "N") == "S",
                Stat = Constantes.RCLSTAT_APROVADOP_Q, //Q - ASSINADO POR "APROVAÇÃO" PELO MÉDICO (AUXILIAR - Mustache)
                SituacaoFinalAtual = situacaoAtual,
                TextoRtf = textoRcdsHtml,
                Tipo = rcl.RclTpcod,
                Cod = rcl.RclCod,
                Dthr = rcl.RclDthr!.Value,
                Rcd = rclFormulario != null ? rclFormulario.Rcd : rcl.RcdsRft,
                RclFormulario = rclFormulario,
                RclHsp = rcl.RclHsp ?? 0,
                VarAuxiliar = _ini.GetIni("CONFIG_MV", "WEBLAUDO_LAUDO_COM_ASSINATURA", "N"),
                Psv = rcl.RclMed ?? 0,
                SiglaConselho = "CRM",
                SiglaUf = "TO",
            }, rcl);

            return retorno;
        }

        /// <summary>
        /// Serializes fields as "@#code@attribute&amp;value" with no separator; for example
        /// (5,1,"x") and (7,2,"y") give "@#5@1&amp;x@#7@2&amp;y", and an empty list gives "".
        /// </summary>
        private string CarregaTextoRclTxt(List<Rcd> rcds)
        {
            var texto = "";

            foreach (var rcd in rcds)
            {
                texto += "@#" + rcd.RcdDscCod + "@" + rcd.RcdAtrNum + "&" + rcd.RcdValor;
            }

            return texto;
        }

        /// <summary>
        /// Rebuilds descriptor rows from the key/value pairs that ObterColunaRclTxt extracts from
        /// RtfText. Only keys with an "@" prefix become rows, split by Descritor.GetDescAtr into
        /// descriptor code and attribute and keyed to the record's four identifying fields.
        /// </summary>
        private List<Rcd> CarregaRcdsRft(DTORegistroClinico rcl)
        {
            List<Rcd> rcds = new();


            foreach (var item in _rtf.ObterColunaRclTxt(rcl.RtfText))
            {
                if (item.Key.Substring(0, Constantes.INT_UM) == "@")
                {
                    var getDescAtr = Descritor.GetDescAtr(item.Key);
                    var rcd = new Rcd()
                    {
                        RcdRclPac = rcl.RclPac,
                        RcdRclTpcod = rcl.RclTpcod,
                        RcdRclCod = rcl.RclCod,
                        RcdRclDthr = rcl.RclDthr,
                        RcdDscCod = getDescAtr.descricao,
                        RcdAtrNum = (short)getDescAtr.atributo,
                        RcdValor = item.Value,
                        RcdUnid = ""
                    };
                    rcds.Add(rcd);
                }
            }

            return rcds;
        }

        /// <summary>
        /// Creates a new record with status A for one service-order item, stamped with the unit's
        /// current time. When pexDthr is given, it also stores a PexRcl link row. Missing order,
        /// patient or item raise errors, and a service not set to generate records raises a
        /// warning.
        /// </summary>
        public Rcl GerarRegistroClinicoSobreOrdemServico(DTONovaOs ordemServico, DTONovaSmm itemOrdemServico, int? OrpNum = 0, DateTime? pexDthr = null,
                                                         int exsItemId = 0, short? pexHsp = 0)
        {
            using var _context = _smartDbRclContext.CreateDbContext();

            var osm = _context.Osms.FirstOrDefault(o => o.OsmSerie == ordemServico.OsmSerie && o.OsmNum == ordemServico.OsmNum);
            if (osm == null)
            {
                throw new SmartErrorException("Ocorreu um erro ao buscar a ordem de serviço.");
            }
            // Patient 0 on the order means no patient is attached.
            if (osm.OsmPac == 0)
            {
                throw new SmartErrorException("Paciente não identificado.[PAC03]");
            }
            var pac = _context.Pacs.FirstOrDefault(p => p.PacReg == osm.OsmPac);
            if (pac == null)
            {
                throw new SmartErrorException("Ocorreu um erro ao buscar o paciente.");
            }
            var smm = _context.Smms.FirstOrDefault(s => s.SmmOsmSerie == osm.OsmSerie && s.SmmOsm == osm.OsmNum && s.SmmNum == itemOrdemServico.SmmNum);
            if (smm == null)
            {
                throw new SmartErrorException("Ocorreu um erro ao buscar o item da ordem de serviço.");
            }
            var smk = _context.Smks.FirstOrDefault(s => s.SmkCod == smm.SmmCod && s.SmkTipo == smm.SmmTpcod);

            if (smk.SmkIndGeraLaudo == "N")
            {
                throw new SmartWarningException("Este serviço não está parametrizado para gerar registro clínico");
            }


            // RclMed becomes 0 when the user has no linked professional.
            var usuario = (from u in _context.Usrs
                           join p in _context.Psvs on u.UsrPsv equals p.PsvCod
                           where u.UsrLogin == claim.Usuario
                           select p).FirstOrDefault();

            Rcl newRcl = new()
            {
                RclDthr = _fusoHorario.ObterHoraUnidade(),
                RclTpcod = smk.SmkTipo,
                RclCod = smk.SmkCod,
                RclPac = pac.PacReg,
                RclMed = usuario == null ? 0 : usuario.PsvCod,
                RclEnviadoCspar = Constantes.RCLENVIADOCSPAR_N,
                RclIndComplexidade = Constantes.RCLINDCOMPLEXIDADE_N,
                RclCcihIndCultura = Constantes.RCLCCHIINDCULTURA_N,
                RclOsmSerie = osm.OsmSerie,
                RclOsm = osm.OsmNum,
                RclSmm = smm.SmmNum,
                RclStat = "A"
            };

            // The optional numbers default to 0; null or 0 leaves the field unset, because
            // comparing null with > is false.
            if (OrpNum > 0)
                newRcl.RclOrpNum = OrpNum;

            if (pexHsp > 0)
                newRcl.RclHsp = pexHsp;

            try
            {
                // The record is saved before the link row is built so the link can reuse its
                // timestamp; the two saves are separate, so a failure in the second leaves the
                // record already stored.
                _auditoria.IniciaQuery();
                _context.Rcls.Add(newRcl);
                _context.SaveChanges();
                _auditoria.RealizaAuditoria();


                // The link is written only for a real date; null or DateTime.MinValue skips it.
                // Its id comes from the "PXR" table counter.
                if (pexDthr != null && pexDthr != DateTime.MinValue)
                {
                    PexRcl pexRcl = new()
                    {
                        PexRclId = _contadorTabela.ObterContador("PXR", 0),
                        PexRclPexPac = pac.PacReg,
                        PexRclPexDthr = pexDthr.Value,
                        PexRclRclCod = smk.SmkCod,
                        PexRclRclTpcod = smk.SmkTipo,
                        PexRclRclDthr = newRcl.RclDthr,
                        PexExsItemId = exsItemId
                    };

                    _auditoria.IniciaQuery();
                    _context.PexRcls.Add(pexRcl);
                    _context.SaveChanges();
                    _auditoria.RealizaAuditoria();
                }
            }
            catch (DbUpdateConcurrencyException sqlEx)
            {
                throw new SmartErrorException($"Ocorreu uma falha ao inserir em RCL.\n{sqlEx.Message}");
            }

            return newRcl;
        }


        /// <summary>
        /// The first element supplies the record key and flags, so the array must not be empty.
        /// When novo is set, the record is created first, and all elements' JSON fragments are then
        /// merged into one array for GravarDadosFormulario.
        /// </summary>
        public async Task<DTOSaveRclPkRequest[]> GravarRclFormulario(DTOSaveRclPkRequest[] dtoRequest)
        {
            var _bLLUsuario = _serviceProvider.GetRequiredService<Usuario.BLLUsuario>();
            var request = new DTOUsuarioFiltro() { UsrLogin = this.claim.Usuario };
            var usuario = _bLLUsuario.BuscarPsv(request);

            if (dtoRequest[0].novo)
            {
                NovoRclFormulario(dtoRequest[0].rclPac, dtoRequest[0].rclTpCod,
                    dtoRequest[0].rclCod, dtoRequest[0].rclDthr,
                    usuario.PsvCod, dtoRequest[0].rclhsp, dtoRequest[0].rclBloqueio);
            }


            DTORegistroClinico dTOCadastroRcl = new()
            {
                RclPac = dtoRequest[0].rclPac,
                RclTpcod = dtoRequest[0].rclTpCod,
                RclCod = dtoRequest[0].rclCod,
                RclDthr = dtoRequest[0].rclDthr,
                RclStat = dtoRequest[0].rclStat,
                RclBloqueio = dtoRequest[0].rclBloqueio
            };

            List<string> itens = new();

            // Percorra cada string original
            foreach (var dado in dtoRequest)
            {
                // Remove "[" e "]" se a string os contiver
                if (dado.dados.StartsWith("[") && dado.dados.EndsWith("]"))
                {
                    dado.dados = dado.dados.Substring(1, dado.dados.Length - 2);
                }

                // Adicione a string limpa à lista
                itens.Add(dado.dados);
            }

            // Concatene todas as strings da lista, separando-as por "," e removendo "," no final
            var jsonJuntado = string.Join(",", itens.Select(item => item.TrimEnd(',')));

            if (jsonJuntado.EndsWith(","))
            {
                jsonJuntado = jsonJuntado.Substring(0, jsonJuntado.Length - 1);
            }

            if (jsonJuntado.StartsWith(","))
            {
                jsonJuntado = jsonJuntado.Substring(1);
            }

            // Adicione os colchetes ao JSON concatenado
            var jsonResultado = "[" + jsonJuntado + "]";

            // The login sent is the current user's, copied into the filter above.
            await GravarDadosFormulario(dTOCadastroRcl, request.UsrLogin, jsonResultado);

            return dtoRequest;
        }
    }
}
