/*
 * Creates or updates a company's referral of external services, stores the services linked to it
 * and emails the company about it. The public entry point checks the request and loads the company
 * before any write. It then branches on encId: no id or zero creates a header with a
 * counter-issued id, and any other value reloads and edits the stored header. Both paths commit
 * the header first, then the service links, then fill an HTML template from the ini settings and
 * send it over SMTP. The listing methods pass their filters to the repository; only the
 * active-service listing sets a default type and demands a filter.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using HtmlAgilityPack;
using Smart.Application.DTO.Email;
using Smart.Application.DTO.Encaminhamento;
using Smart.Application.DTO.EncaminhamentoSmk;
using Smart.Application.DTO.ServicoMaterialKit;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Mapper.ServicoMaterialKit;
using Smart.Application.ServiceUtil;
using Ini = Smart.Application.ServiceUtil.Ini;
using Smart.Domain.Entities;
using Smart.Util;

namespace Smart.Application.Services.Cadastros
{
    public sealed class SmkService
    {
        private readonly ISmkRepository _smkRepository;
        private readonly IUnitOfWork _unitOfWork;
        private readonly ContadorTabela _contadorTabela;
        private readonly FusoHorario _fusoHorario;
        private readonly Ini _ini;
        private readonly Tempo _tempo;
        private readonly IEnvioEmailSmtp _envioEmailSmtp;

        public SmkService(
            ISmkRepository smkRepository,
            IUnitOfWork unitOfWork,
            ContadorTabela contadorTabela,
            FusoHorario fusoHorario,
            Ini ini,
            Tempo tempo,
            IEnvioEmailSmtp envioEmailSmtp)
        {
            _smkRepository = smkRepository;
            _unitOfWork = unitOfWork;
            _contadorTabela = contadorTabela;
            _fusoHorario = fusoHorario;
            _ini = ini;
            _tempo = tempo;
            _envioEmailSmtp = envioEmailSmtp;
        }

        /// <summary>
        /// Required fields are checked in this order and the first blank one throws a
        /// SmartWarningException. The company is looked up before any write, so an unknown empCod
        /// stops the call with nothing stored.
        /// </summary>
        public async Task<EncLabExt> CadastrarEncaminhamentoServicosExternos(DTOEncaminhamentoSmk body)
        {
            if (string.IsNullOrEmpty(body.prioridade))
                throw new SmartWarningException("É necessário informar a prioridade");

            if (string.IsNullOrEmpty(body.status))
                throw new SmartWarningException("É necessário informar o status");

            if (string.IsNullOrEmpty(body.strAtendente))
                throw new SmartWarningException("É necessário informar o setor atendente");

            if (string.IsNullOrEmpty(body.strSolicitante))
                throw new SmartWarningException("É necessário informar o setor solicitante");

            if (body.empCod == 0)
                throw new SmartWarningException("É necessário informar a empresa");

            if (body.servicos.Count == 0)
                throw new SmartWarningException("É necessário informar os serviços");

            var emp = await _smkRepository.BuscarEmpresaPorCodigoAsync(body.empCod)
                      ?? throw new SmartWarningException("Empresa não encontrada.");

            EncLabExt enc = new EncLabExt();
            // Null and 0 both mean a new referral. Any other value is taken as the id of a stored
            // one.
            if (body.encId == null || body.encId == 0)
            {
                enc = await CriarNovoEncaminhamentoAsync(body, emp);
            }
            else
            {
                enc = await AtualizarEncaminhamentoAsync(body, emp);
            }

            return enc;
        }

        private async Task<EncLabExt> CriarNovoEncaminhamentoAsync(
            DTOEncaminhamentoSmk body,
            Emp emp)
        {
            // The id comes from the "ELE" table counter and the time from the unit's clock.
            // int.Parse throws on a non-numeric psv before anything is added.
            var enc = new EncLabExt
            {
                EncLeId = await _contadorTabela.ObterContador("ELE"),
                EncLeStatus = body.status,
                EncLePrioridade = body.prioridade,
                EncLeDthr = await _fusoHorario.ObterHoraUnidade(),
                EncLeDescricao = body.descricao,
                EncLeAtdStrCod = body.strAtendente,
                EncLeSolStrCod = body.strSolicitante,
                EncLeEmpCod = body.empCod,
                EncLePsvCod = int.Parse(body.psv)
            };

            _smkRepository.AdicionarEncaminhamento(enc);
            // The header is committed on its own because the service rows below carry its EncLeId.
            await _unitOfWork.CommitAsync();

            // Adiciona os serviços do encaminhamento
            var smkList = new List<EncLabExtSmk>();
            body.servicos.ForEach(el =>
            {
                EncLabExtSmk encLabExtSmk = new()
                {
                    EncLesSmkCod = el.smkCod,
                    EncLesSmkTipo = el.smkTipo,
                    EncLesEncLeId = enc.EncLeId
                };
                smkList.Add(encLabExtSmk);
            });

            // The caller has already rejected an empty servicos, so this list holds one row per
            // service sent.
            if (smkList.Count > 0)
            {
                _smkRepository.AdicionarServicosEncaminhamento(smkList);
                await _unitOfWork.CommitAsync();
            }

            // The mail is built only after both commits. A mail or SMTP settings error therefore
            // surfaces as an exception while the referral stays saved.
            await EnviarEmailEncaminhamentoAsync(
                enc,
                emp,
                body.strAtendente,
                body.strSolicitante);

            return enc;
        }


        private async Task<EncLabExt> AtualizarEncaminhamentoAsync(
            DTOEncaminhamentoSmk body,
            Emp emp)
        {
            // An id with no stored referral returns an empty EncLabExt, with no error, no changes
            // and no mail.
            var encs = await _smkRepository.BuscarEncaminhamentoPorIdAsync(body.encId!.Value);
            if (encs == null)
                return new EncLabExt();

            // Atualiza os dados
            encs.EncLeStatus = body.status;
            encs.EncLePrioridade = body.prioridade;
            encs.EncLeDescricao = body.descricao;
            encs.EncLeAtdStrCod = body.strAtendente;
            encs.EncLeSolStrCod = body.strSolicitante;
            encs.EncLeEmpCod = body.empCod;
            // EncLeDthr is left unchanged, so the mail's $data still shows when the referral was
            // created.
            encs.EncLePsvCod = int.Parse(body.psv);

            _smkRepository.AtualizarEncaminhamento(encs);
            await _unitOfWork.CommitAsync();

            // Verifica se os serviços já existem
            foreach (var el in body.servicos)
            {
                // Each service is looked up by referral id and smkCod, and only missing ones are
                // added, each with its own commit. Links already stored keep their old type, and
                // links missing from the body stay in place. If the body holds smkCod 7 twice, the
                // first pass adds it and commits, so the second lookup finds it and adds nothing.
                var listaLeServicos = await _smkRepository
                    .BuscarServicoEncaminhamentoAsync(body.encId.Value, el.smkCod);

                if (listaLeServicos == null)
                {
                    var encLabExtSmk = new EncLabExtSmk
                    {
                        EncLesSmkCod = el.smkCod,
                        EncLesSmkTipo = el.smkTipo,
                        EncLesEncLeId = encs.EncLeId
                    };
                    _smkRepository.AdicionarServicoEncaminhamento(encLabExtSmk);
                    await _unitOfWork.CommitAsync();
                }
            }

            await EnviarEmailEncaminhamentoAsync(
            encs!,
            emp,
            body.strAtendente,
            body.strSolicitante);

            return encs;
        }

        private async Task EnviarEmailEncaminhamentoAsync(
        EncLabExt enc,
        Emp emp,
        string strAtendenteCod,
        string strSolicitanteCod)
        {
            // Without a company address no mail is sent and the ini settings are not read.
            if (string.IsNullOrEmpty(emp.EmpEmail))
                return;

            var smtpHost = await _ini.GetIni("SMART", "SMTP_HOST", "");
            var smtpPort = await _ini.GetIni("SMART", "SMTP_PORT", "");
            var smtpUser = await _ini.GetIni("SMART", "SMTP_USER", "");
            var smtpPwd = await _ini.GetIni("SMART", "SMTP_PWD", "");
            var smtpSsl = await _ini.GetIni("SMART", "SMTP_SSL", "");
            // The sender defaults to the SMTP user when SMTP_FROM is not set.
            var smtpFrom = await _ini.GetIni("SMART", "SMTP_FROM", smtpUser);

            var configuracaoSmtp = new DTOConfiguracaoSmtp
            {
                Host = smtpHost,
                Porta = ParseSmtpPort(smtpPort),
                Usuario = smtpUser,
                Senha = smtpPwd,
                Ssl = smtpSsl
            };

            // Placeholders are swapped by plain text replacement. A placeholder whose lookup finds
            // nothing (provider or sector) stays in the mail as written. The id and date are
            // inserted without HTML encoding, while all names and free text are encoded.
            string emailBody = await _ini.GetIni("SMART", "EMAIL_ENC", "");
            emailBody = emailBody.Replace("$solicitacao", enc.EncLeId.ToString() ?? "");
            emailBody = emailBody.Replace("$data",
                _tempo.FormatarData(enc.EncLeDthr, "yyyy-MM-dd HH:mm:ss").ToString("yyyy-MM-dd HH:mm:ss"));

            var psv = await _smkRepository.BuscarPrestadorPorCodigoAsync(enc.EncLePsvCod);
            if (psv != null)
                emailBody = emailBody.Replace("$solicitante", WebUtility.HtmlEncode(psv.PsvNome));

            emailBody = emailBody.Replace("$empresa", WebUtility.HtmlEncode(emp.EmpNomeFantasia));

            var strAtend = await _smkRepository.BuscarSetorPorCodigoAsync(strAtendenteCod);
            if (strAtend != null)
                emailBody = emailBody.Replace("$strAtend", WebUtility.HtmlEncode(strAtend.StrNome));

            var strSolic = await _smkRepository.BuscarSetorPorCodigoAsync(strSolicitanteCod);
            if (strSolic != null)
                emailBody = emailBody.Replace("$strSolic", WebUtility.HtmlEncode(strSolic.StrNome));

            // WebUtility.HtmlEncode returns null for null, and Replace with null removes the
            // match, so a missing priority or description simply drops its placeholder.
            emailBody = emailBody.Replace("$prioridade", WebUtility.HtmlEncode(enc.EncLePrioridade));
            emailBody = emailBody.Replace("$descricao", WebUtility.HtmlEncode(enc.EncLeDescricao));

            // The company address is the only recipient. The subject is fixed and the body is sent
            // as HTML.
            await _envioEmailSmtp.EnviarAsync(configuracaoSmtp, new DTOMensagemEmail
            {
                Remetente = smtpFrom,
                Destinatarios = new[] { emp.EmpEmail },
                Assunto = "Encaminhamento de Solicitação de Serviço",
                CorpoHtml = emailBody
            });
        }


        /// <summary>
        /// Passes the filters straight to the repository without checking them.
        /// </summary>
        public async Task<List<DTOEncaminhamento>> ListarEncaminhamentoAsync(
        int psvcod,
        int pacreg,
        DateTime dthrIni,
        DateTime dthrFim)
        {
            return await _smkRepository.ListarEncaminhamentosAsync(
                psvcod,
                pacreg,
                dthrIni,
                dthrFim);
        }
        
        public async Task<List<DTOSmk>> ListarServicosAtivosAsync(
        string smkTipo,
        string smkCod,
        string smkNome,
        string smkRot,
        string busca)
        {
            // A blank type falls back to "S". The type alone is not a filter: with smkTipo "" and
            // smkNome "abc" the search runs on type S and name "abc", but with every text filter
            // blank it throws.
            if (string.IsNullOrEmpty(smkTipo))
                smkTipo = "S";

            if (string.IsNullOrEmpty(smkCod) &&
                string.IsNullOrEmpty(smkNome) &&
                string.IsNullOrEmpty(smkRot) &&
                string.IsNullOrEmpty(busca))
            {
                throw new SmartWarningException("É necessário informar um filtro");
            }

            var list = await _smkRepository.BuscarServicosAtivosContendoAsync(
                smkTipo,
                smkCod,
                smkNome,
                smkRot,
                busca);

            // The entities are mapped to DTOs here, unlike BuscarListaSmkAtivoAsync, which returns
            // them as stored.
            return SmkDTOSmk.ToDtoList(list);
        }

        public async Task<List<DTOSmk>> ListarServicosExternosAsync(int empCod, string busca)
        {
            // Forwards the company code and search text without checks.
            return await _smkRepository.ListarServicosExternosPorEmpresaAsync(empCod, busca);
        }

        private static int ParseSmtpPort(string smtpPort)
        {
            // Only a positive integer passes. "", "abc", "0" and "-25" all throw, while any
            // positive value is accepted as given.
            if (int.TryParse(smtpPort, out var porta) && porta > 0)
                return porta;

            throw new SmartErrorException("Configuracao SMTP invalida: parametro SMART/SMTP_PORT nao informado ou invalido.");
        }

        public async Task<List<DTOSmk>> ListarServicoEncaminhamentoAsync(
        int empCod,
        int? encId)
        {
            // encId may be null, and it is passed to the repository as received.
            return await _smkRepository.ListarServicosEncaminhamentoPorEmpresaAsync(
                empCod,
                encId);
        }

        public async Task<List<Smk>> BuscarListaSmkAtivoAsync(string smkTipo, string smkCod, string smkNome, string smkRot,string busca)
        {
            // Uses the same repository search as ListarServicosAtivosAsync but without its default
            // type or filter check.
            var lstSmk = await _smkRepository
                .BuscarServicosAtivosContendoAsync(smkTipo, smkCod, smkNome, smkRot,busca);

            return lstSmk;
        }

    }
}
