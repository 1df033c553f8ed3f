/*
 * Handles referrals of service/material items to external labs and the lookup of active items. The
 * referral method validates the request and loads the company. It then either creates a header
 * with an id taken from the table counter, plus one child link per item, or updates an existing
 * header and adds only the item links it lacks. After either branch it emails the company from an
 * ini template whenever the company has an address. The listing method composes optional filters
 * over active items of one type and returns at most 30 rows ordered by code. Each method creates
 * and disposes its own context from the injected factory.
 */
using Smart.Business.DTO.EncaminhamentoSmk;
using Smart.Business.DTO.ServicoMaterialKit;
using Smart.Business.Extensao;
using Smart.Business.Service;
using Smart.Business.Service.Fuso;
using Smart.Business.UTIL;
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Interface;
using Smart.Database.Models;
using Smart.Database.Service;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Smart.Business.BLL.ServicoMaterialKit
{
    public class BLLSmk : BLL
    {
        /// <summary>
        /// Factory, not a context: each method opens a fresh context per call.
        /// </summary>
        private readonly IDbContextFactory<SmartDbSmkContext> _smartDbSmkContext;

        public BLLSmk(
            IDbContextFactory<SmartDbSmkContext> smkContextFactory,
            RTF rtf,
            IServiceProvider serviceProvider,
            DatabaseSmart databaseSmart,
            SmartDbContextFactory dbFactory,
            InfoBancoService infoBancoService,
            IRequestContext iRequestContext,
            IMemoryCache memoryCache,
            SmartDbIniContext smartDbIniContext,
            SmartDbServiceContext smartDbServiceContext,
            SmartDbAudContext smartDbAudContext) : 
            base( 
                smartDbAudContext, 
                smartDbServiceContext, 
                smartDbIniContext, 
                infoBancoService, 
                databaseSmart, 
                serviceProvider, 
                dbFactory,
                rtf,
                iRequestContext,
                memoryCache)
        {
            _smartDbSmkContext = smkContextFactory;
        }

        /// <summary>
        /// An `encId` of 0 means create, and any other value means update. The method returns the
        /// saved header, or an unsaved blank header when the id to update does not exist.
        /// </summary>
        public async Task<EncLabExt> CadastrarEncaminhamentoServicosExternos(DTOEncaminhamentoSmk body)
        {
            await using var _contexto = _smartDbSmkContext.CreateDbContext();
            EncLabExt enc;

            // Checks run in this order and the first missing field throws, so the message reports
            // only that field; `empCod` 0 counts as missing, and `servicos` must not be null.
            if (string.IsNullOrEmpty(body.prioridade))
            {
                throw new SmartWarningException("É necessário informar a prioridade");
            }
            if (string.IsNullOrEmpty(body.status))
            {
                throw new SmartWarningException("É necessário informar o status");
            }
            if (string.IsNullOrEmpty(body.strAtendente))
            {
                throw new SmartWarningException("É necessário informar o setor atendente");
            }
            if (string.IsNullOrEmpty(body.strSolicitante))
            {
                throw new SmartWarningException("É necessário informar o setor solicitante");
            }
            if (body.empCod == 0)
            {
                throw new SmartWarningException("É necessário informar a empresa");
            }
            if (body.servicos.Count == 0)
            {
                throw new SmartWarningException("É necessário informar os serviços");
            }
            // The company is loaded before branching because both paths need its email address and
            // trading name for the notification.
            var emp = await _contexto.Emps.FirstOrDefaultAsync(x => x.EmpCod == body.empCod)
                ?? throw new SmartWarningException("Empresa não encontrada.");

            // Created up front so that the update branch has an object to return when no stored
            // referral matches.
            enc = new EncLabExt();
            if (body.encId == 0)
            {
                // The id comes from the table counter keyed "ELE" and is assigned before insert,
                // so child rows can reference it.
                enc.EncLeId = _contadorTabela.ObterContador("ELE", 0);
                enc.EncLeStatus = body.status;
                enc.EncLePrioridade = body.prioridade;
                // The timestamp comes from the unit's time-zone service and is set only on
                // creation; updates keep the original value.
                enc.EncLeDthr = _fusoHorario.ObterHoraUnidade();
                enc.EncLeDescricao = body.descricao;
                enc.EncLeAtdStrCod = body.strAtendente;
                enc.EncLeSolStrCod = body.strSolicitante;
                enc.EncLeEmpCod = body.empCod;
                // `psv` must hold an integer string, otherwise `int.Parse` throws before anything
                // is saved.
                enc.EncLePsvCod = int.Parse(body.psv);

                _contexto.Add(enc);
                // The header is saved first and the children in a separate save, so a failure
                // while saving the children leaves the header stored.
                _contexto.SaveChanges();

                var smkList = new List<EncLabExtSmk>();
                // One link per entry in `servicos`; duplicate entries in the request are not
                // merged on this path.
                body.servicos.ForEach(el =>
                {
                    var smk = new EncLabExtSmk()
                    {
                        EncLesSmkCod = el.smkCod,
                        EncLesSmkTipo = el.smkTipo,
                        EncLesEncLeId = enc.EncLeId
                    };
                    smkList.Add(smk);
                });

                // Validation already required at least one service, so on this path the list is
                // non-empty.
                if (smkList.Count > 0)
                {
                    await _contexto.AddRangeAsync(smkList);
                    await _contexto.SaveChangesAsync();
                }

                // The port is parsed from the ini, so an empty or non-numeric value throws here,
                // after the referral has been saved.
                if (!string.IsNullOrEmpty(emp.EmpEmail))
                {
                    var smtp = new EmailSMTP(
                        _ini.GetIni("SMART", "SMTP_HOST", ""),
                        int.Parse(_ini.GetIni("SMART", "SMTP_PORT", "")),
                        _ini.GetIni("SMART", "SMTP_USER", ""),
                        _ini.GetIni("SMART", "SMTP_PWD", ""));

                    // `Replace` substitutes every occurrence of each placeholder; a null value,
                    // such as an empty description, removes the placeholder text.
                    var corpoEmail = _ini.GetIni("SMART", "EMAIL_ENC", "");
                    corpoEmail = corpoEmail.Replace("$solicitacao", enc.EncLeId.ToString());
                    // The stored timestamp is rendered as year-month-day hour:minute:second.
                    corpoEmail = corpoEmail.Replace("$data", _tempo.FormatarData(enc.EncLeDthr, "yyyy-MM-dd HH:mm:ss").ToString("yyyy-MM-dd HH:mm:ss"));

                    // Indexing `[0]` throws when no row has that code, so the requester and both
                    // sector codes must exist for the email to be built.
                    var solicitante = _contexto.Psvs
                           .Where(x => x.PsvCod == enc.EncLePsvCod)
                           .ToList()[0].PsvNome;

                    corpoEmail = corpoEmail.Replace("$solicitante", solicitante);
                    corpoEmail = corpoEmail.Replace("$empresa", emp.EmpNomeFantasia);

                    var strAtend = _contexto.Strs
                           .Where(x => x.StrCod == body.strAtendente)
                           .ToList()[0].StrNome;
                    corpoEmail = corpoEmail.Replace("$strAtend", strAtend);

                    var strSolic = _contexto.Strs
                           .Where(x => x.StrCod == body.strSolicitante)
                           .ToList()[0].StrNome;
                    corpoEmail = corpoEmail.Replace("$strSolic", strSolic);
                    corpoEmail = corpoEmail.Replace("$prioridade", enc.EncLePrioridade);
                    corpoEmail = corpoEmail.Replace("$descricao", enc.EncLeDescricao);

                    // The message goes only to the company address, with a fixed subject and no
                    // copies or attachments.
                    await smtp.EnviarEmail(
                        _ini.GetIni("SMART", "SMTP_FROM", ""),
                        new string[] { emp.EmpEmail },
                        Array.Empty<string>(),
                        corpoEmail,
                        "Encaminhamento de Solicitação de Serviço",
                        new string[] { },
                        null,
                        "anexo.pdf");
                }

                return enc;
            }
            else
            {
                // Looks up the header by the id supplied in the request; a missing id leads to the
                // blank return below.
                var encs = _contexto.EncLabExts.Where(s => s.EncLeId == body.encId).FirstOrDefault();
                if (encs != null)
                {
                    // `EncLeDthr` is left untouched, so the update email's `$data` shows the
                    // creation time.
                    encs.EncLeStatus = body.status;
                    encs.EncLePrioridade = body.prioridade;
                    encs.EncLeDescricao = body.descricao;
                    encs.EncLeAtdStrCod = body.strAtendente;
                    encs.EncLeSolStrCod = body.strSolicitante;
                    encs.EncLeEmpCod = body.empCod;
                    encs.EncLePsvCod = int.Parse(body.psv);

                    _contexto.EncLabExts.Update(encs);
                    _contexto.SaveChanges();

                    // Adds only items not yet linked, matched by referral id and item code (the
                    // type is not compared). Links missing from the request are kept, and each new
                    // link is saved individually.
                    body.servicos.ForEach(el =>
                    {
                        var servico = _contexto.EncLabExtSmks.Where(s => s.EncLesEncLeId == body.encId && s.EncLesSmkCod == el.smkCod).FirstOrDefault();
                        if (servico == null)
                        {
                            var smk = new EncLabExtSmk();
                            smk.EncLesSmkCod = el.smkCod;
                            smk.EncLesSmkTipo = el.smkTipo;
                            smk.EncLesEncLeId = encs.EncLeId;

                            _contexto.Add(smk);
                            _contexto.SaveChanges();
                        }
                    });

                    // Same notification as on creation, filled from the updated header.
                    if (!string.IsNullOrEmpty(emp.EmpEmail))
                    {
                        var smtp = new EmailSMTP(
                        _ini.GetIni("SMART", "SMTP_HOST", ""),
                        int.Parse(_ini.GetIni("SMART", "SMTP_PORT", "")),
                        _ini.GetIni("SMART", "SMTP_USER", ""),
                        _ini.GetIni("SMART", "SMTP_PWD", ""));

                        var corpoEmail = _ini.GetIni("SMART", "EMAIL_ENC", "");
                        corpoEmail = corpoEmail.Replace("$solicitacao", encs.EncLeId.ToString());
                        corpoEmail = corpoEmail.Replace("$data", _tempo.FormatarData(encs.EncLeDthr, "yyyy-MM-dd HH:mm:ss").ToString("yyyy-MM-dd HH:mm:ss"));

                        var solicitante = _contexto.Psvs
                               .Where(x => x.PsvCod == encs.EncLePsvCod)
                               .ToList()[0].PsvNome;

                        corpoEmail = corpoEmail.Replace("$solicitante", solicitante);
                        corpoEmail = corpoEmail.Replace("$empresa", emp.EmpNomeFantasia);

                        var strAtend = _contexto.Strs
                               .Where(x => x.StrCod == body.strAtendente)
                               .ToList()[0].StrNome;
                        corpoEmail = corpoEmail.Replace("$strAtend", strAtend);

                        var strSolic = _contexto.Strs
                               .Where(x => x.StrCod == body.strSolicitante)
                               .ToList()[0].StrNome;
                        corpoEmail = corpoEmail.Replace("$strSolic", strSolic);
                        corpoEmail = corpoEmail.Replace("$prioridade", encs.EncLePrioridade);
                        corpoEmail = corpoEmail.Replace("$descricao", encs.EncLeDescricao);

                        await smtp.EnviarEmail(
                            _ini.GetIni("SMART", "SMTP_FROM", ""),
                            new string[] { emp.EmpEmail },
                            Array.Empty<string>(),
                            corpoEmail,
                            "Encaminhamento de Solicitação de Serviço",
                            new string[] { },
                            null,
                            "anexo.pdf");
                    }

                    return encs;
                }
                else
                {
                    // No referral has this id: the blank header from above is returned, with
                    // nothing saved and no email sent.
                    return enc;
                }
            }
        }

        /// <summary>
        /// Lists active items of one type, with the type defaulting to "S". At least one of code,
        /// name, rot or `busca` is required. For example, `busca` "hem" returns items whose name,
        /// code or rot contains "HEM" in any case, sorted by code, first 30 only.
        /// </summary>
        public List<DTOSmk> ListarServicosAtivos(
            string smkTipo,
            string? smkCod,
            string? smkNome,
            string? smkRot,
            string busca
        )
        {
            using var _contexto = _smartDbSmkContext.CreateDbContext();
            var listaAux = new List<DTOSmk>();

            if (smkTipo.IsNullOrEmpty())
            {
                smkTipo = "S";
            }

            // Only items with status "A" are considered.
            var query = _contexto.Smks
                .Where(x => x.SmkTipo == smkTipo && x.SmkStatus == "A");

            // The type alone does not count as a filter; without any other filter the method
            // throws before the query runs.
            if (string.IsNullOrEmpty(smkCod) && string.IsNullOrEmpty(smkNome) && string.IsNullOrEmpty(smkRot) && string.IsNullOrEmpty(busca))
            {
                throw new SmartWarningException("É necessário informar um filtro");
            }
            if (!string.IsNullOrEmpty(smkCod))
            {
                query = query
                    .Where(x => x.SmkCod == smkCod);
            }
            if (!string.IsNullOrEmpty(smkNome))
            {
                // Name and rot filters are case-insensitive substring matches on the trimmed
                // input, and they combine with AND.
                query = query
                    .Where(x => x.SmkNome.ToUpper().Contains(smkNome.Trim().ToUpper()));
            }
            if (!string.IsNullOrEmpty(smkRot))
            {
                query = query
                    .Where(x => x.SmkRot.ToUpper().Contains(smkRot.Trim().ToUpper()));
            }
            if (!string.IsNullOrEmpty(busca))
            {
                query = query
                    .Where(x => x.SmkNome.ToUpper().Contains(busca.Trim().ToUpper())
                                || x.SmkCod.ToUpper().Contains(busca.Trim().ToUpper())
                                || x.SmkRot.ToUpper().Contains(busca.Trim().ToUpper()));
            }

            // The cap of 30 applies after ordering by code, so the same filters always yield the
            // lowest 30 codes.
            var q = query.OrderBy(x => x.SmkCod).Take(30).ToList();

            // Copies five fields of each row into a DTO.
            foreach (var x in q)
            {
                var dto = new DTOSmk();
                dto.smkTipo = x.SmkTipo;
                dto.smkCod = x.SmkCod;
                dto.smkRot = x.SmkRot;
                dto.smkNome = x.SmkNome;
                dto.smkIndSigiloso = x.SmkIndSigiloso;
                listaAux.Add(dto);
            }

            return listaAux;
        }
    }
}
