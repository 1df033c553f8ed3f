/*
 * Checks and uses the settings for the voice-registration license integration.
 * VerificarConfiguracaoAsync reports whether those settings are complete without throwing.
 * ValidarLicencaAsync posts a license request authenticated by API key, sends any locally stored
 * pending uses with it, and deletes those uses once the API accepts them. It returns the JWT and
 * connection id that RegistrarUsoAsync and LiberarLicencaAsync later send as a bearer token.
 * AdicionarPendenciaAsync stores a use locally so that the next validation for the same CPF
 * reports it.
 */
using Smart.Application.DTO.DoctorAssistant;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.ServiceUtil;
using Smart.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;

namespace Smart.Application.Services.Clinico
{
    public sealed class DaaiLicencaService
    {
        private readonly IDaaiRepository _daaiRepository;
        private readonly IUnitOfWork _unitOfWork;
        private readonly ContadorTabela _contadorTabela;
        private readonly FusoHorario _fusoHorario;
        private readonly IRequestContext _requestContext;

        public DaaiLicencaService(
            IDaaiRepository daaiRepository,
            IUnitOfWork unitOfWork,
            ContadorTabela contadorTabela,
            FusoHorario fusoHorario,
            IRequestContext requestContext)
        {
            _daaiRepository = daaiRepository;
            _unitOfWork = unitOfWork;
            _contadorTabela = contadorTabela;
            _fusoHorario = fusoHorario;
            _requestContext = requestContext;
        }

        /// <summary>
        /// Checks the API key, authentication URL, usage URL, client code and professional CPF in
        /// that order, and the first one missing decides the message. Configurado is true only when
        /// all five are present.
        /// </summary>
        public async Task<DTODaaiConfiguracao> VerificarConfiguracaoAsync(
            string? smkTipo = null,
            string? smkCod = null)
        {
            DaaiCfg? config = await _daaiRepository.BuscarConfiguracaoAsync();
            if (config == null || string.IsNullOrWhiteSpace(config.DaaiCfgApikey))
            {
                return Indisponivel("Integração de Registro por Voz não configurada (API Key não definida).");
            }

            if (string.IsNullOrWhiteSpace(config.DaaiCfgUrla))
            {
                return Indisponivel("URL de autenticação do Registro por Voz não configurada.");
            }

            if (string.IsNullOrWhiteSpace(config.DaaiCfgUrlr))
            {
                return Indisponivel("URL de registro de uso do Registro por Voz não configurada.");
            }

            Cfg? cfg = await _daaiRepository.BuscarCfgAsync();
            if (cfg == null || !cfg.CfgCltCodMw20.HasValue)
            {
                return Indisponivel("Código do cliente (CltCod) não configurado para o Registro por Voz.");
            }

            // The CPF belongs to the user of the current request, not to a caller-supplied value.
            string usuario = _requestContext.ClaimSmart.Usuario;
            string? cpfProfissional = await _daaiRepository.BuscarCpfProfissionalAsync(usuario);
            if (string.IsNullOrWhiteSpace(cpfProfissional))
            {
                return Indisponivel("Profissional sem CPF cadastrado, necessário para o Registro por Voz.");
            }

            string especialidade = await BuscarEspecialidadeDaaiAsync(smkTipo, smkCod);

            return new DTODaaiConfiguracao
            {
                Configurado = true,
                ApiKey = config.DaaiCfgApikey,
                CpfProfissional = cpfProfissional,
                Especialidade = especialidade
            };
        }

        /// <summary>
        /// Only the flag and the reason are set; key, CPF and specialty keep their defaults.
        /// </summary>
        private static DTODaaiConfiguracao Indisponivel(string motivo) =>
            new DTODaaiConfiguracao
            {
                Configurado = false,
                MotivoIndisponibilidade = motivo
            };

        /// <summary>
        /// Returns "generic" when either code is blank, without querying. For example, smkTipo "C"
        /// with smkCod " " gives "generic". Otherwise the trimmed codes are looked up, and a blank
        /// result also falls back to "generic".
        /// </summary>
        private async Task<string> BuscarEspecialidadeDaaiAsync(string? smkTipo, string? smkCod)
        {
            if (string.IsNullOrWhiteSpace(smkTipo) || string.IsNullOrWhiteSpace(smkCod))
            {
                return "generic";
            }

            string? especialidade = await _daaiRepository.BuscarEspecialidadeDaaiAsync(smkTipo.Trim(), smkCod.Trim());
            return string.IsNullOrWhiteSpace(especialidade) ? "generic" : especialidade;
        }

        /// <summary>
        /// Missing settings throw SmartWarningException here, whereas HTTP and API failures come
        /// back as a result with Sucesso false.
        /// </summary>
        public async Task<DTODaaiLicencaResult> ValidarLicencaAsync(string cpf)
        {
            DaaiCfg? config = await _daaiRepository.BuscarConfiguracaoAsync();
            if (config == null || string.IsNullOrEmpty(config.DaaiCfgApikey))
            {
                throw new SmartWarningException("Configuração DAAI não encontrada ou API Key não definida.");
            }

            if (string.IsNullOrEmpty(config.DaaiCfgUrla))
            {
                throw new SmartWarningException("URL de autenticação DAAI não configurada.");
            }

            Cfg? cfg = await _daaiRepository.BuscarCfgAsync();
            if (cfg == null || !cfg.CfgCltCodMw20.HasValue)
            {
                throw new SmartWarningException("Código do cliente (CltCod) não configurado.");
            }

            // These are uses saved by AdicionarPendenciaAsync for this CPF; they are reported as
            // part of the license request.
            List<DaaiPnd> pendencias = await _daaiRepository.BuscarPendenciasPorCpfAsync(cpf);

            DTODaaiLicencaAuthRequest authRequest = new DTODaaiLicencaAuthRequest
            {
                CltCod = cfg.CfgCltCodMw20.Value,
                Profissional = cpf
            };

            if (pendencias.Count > 0)
            {
                // Null fields get defaults: the current time for the date, the requested CPF for
                // the professional, 0 for duration and connection id, and "OK" for status.
                authRequest.LicenseUses = pendencias.Select(p => new DTODaaiLicenseUse
                {
                    Data = p.DaaiPndDthr ?? DateTime.Now,
                    Procedimento = p.DaaiPndProced ?? "",
                    Profissional = p.DaaiPndPsvCpf ?? cpf,
                    Duracao = (int)(p.DaaiPndDuracao ?? 0),
                    Status = p.DaaiPndStatus ?? "OK",
                    IdConexao = (int)(p.DaaiPndApiId ?? 0)
                }).ToList();
            }

            JsonSerializerOptions jsonOptions = new JsonSerializerOptions
            {
                Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
            };

            using HttpClient client = new HttpClient();
            // License authentication uses the API key header, while usage registration uses the
            // returned JWT instead.
            client.DefaultRequestHeaders.Add("X-Api-Key", config.DaaiCfgApikey);

            StringContent content = new StringContent(
                JsonSerializer.Serialize(authRequest, jsonOptions),
                Encoding.UTF8,
                "application/json"
            );

            HttpResponseMessage response = await client.PostAsync(config.DaaiCfgUrla, content);

            // Returning before the deletion below keeps the pending uses stored so a later call
            // can send them again.
            if (!response.IsSuccessStatusCode)
            {
                string errorContent = await response.Content.ReadAsStringAsync();
                return new DTODaaiLicencaResult
                {
                    Sucesso = false,
                    MensagemErro = $"Erro na validação de licença DAAI. Código: {response.StatusCode}, Mensagem: {errorContent}"
                };
            }

            string responseContent = await response.Content.ReadAsStringAsync();
            // Case-insensitive matching lets response property names bind regardless of casing.
            DTODaaiLicencaAuthResponse? authResponse = JsonSerializer.Deserialize<DTODaaiLicencaAuthResponse>(responseContent, new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            });

            // A body of "null" deserializes to null and is treated like Success false. The API's
            // message is used when it sent one.
            if (authResponse == null || !authResponse.Success)
            {
                return new DTODaaiLicencaResult
                {
                    Sucesso = false,
                    MensagemErro = authResponse?.Message ?? "Resposta inválida da API de licença DAAI."
                };
            }

            // Pending uses are deleted and committed only after the API accepted them, so a failed
            // request leaves them for the next validation.
            if (pendencias.Count > 0)
            {
                await _daaiRepository.RemoverPendenciasPorCpfAsync(cpf);
                await _unitOfWork.CommitAsync();
            }

            return new DTODaaiLicencaResult
            {
                Sucesso = true,
                Jwt = authResponse.Jwt,
                IdConexao = authResponse.IdConexao
            };
        }

        /// <summary>
        /// Sends exactly one use record and expects the JWT from ValidarLicencaAsync as token. A
        /// non-success status throws with the status code and response body.
        /// </summary>
        public async Task RegistrarUsoAsync(string cpf, string procedimento, string profissional, int duracao, string status, int idConexao, string token)
        {
            DaaiCfg? config = await _daaiRepository.BuscarConfiguracaoAsync();
            if (config == null || string.IsNullOrEmpty(config.DaaiCfgUrlr))
            {
                throw new SmartWarningException("URL de registro DAAI não configurada.");
            }

            DTODaaiLicencaRegistroRequest registroRequest = new DTODaaiLicencaRegistroRequest
            {
                LicenseUses = new List<DTODaaiLicenseUse>
                {
                    new DTODaaiLicenseUse
                    {
                        Data = DateTime.Now,
                        Procedimento = procedimento,
                        Profissional = profissional,
                        Duracao = duracao,
                        Status = status,
                        IdConexao = idConexao
                    }
                }
            };

            JsonSerializerOptions jsonOptions = new JsonSerializerOptions
            {
                Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
            };

            using HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);

            StringContent content = new StringContent(
                JsonSerializer.Serialize(registroRequest, jsonOptions),
                Encoding.UTF8,
                "application/json"
            );

            HttpResponseMessage response = await client.PostAsync(config.DaaiCfgUrlr, content);

            if (!response.IsSuccessStatusCode)
            {
                string errorContent = await response.Content.ReadAsStringAsync();
                throw new SmartWarningException($"Erro ao registrar uso DAAI. Código: {response.StatusCode}, Mensagem: {errorContent}");
            }
        }

        /// <summary>
        /// Releasing is sent as a use with status CANCELADO, duration -1 and blank procedure and
        /// professional, for the given connection id.
        /// </summary>
        public async Task LiberarLicencaAsync(string cpf, int idConexao, string token)
        {
            await RegistrarUsoAsync(cpf, "", "", -1, "CANCELADO", idConexao, token);
        }

        /// <summary>
        /// The id comes from the "DAAI_PND" table counter and the timestamp from the unit's local
        /// time. The row is committed at once, so it survives until ValidarLicencaAsync sends and
        /// removes it.
        /// </summary>
        public async Task AdicionarPendenciaAsync(string cpf, int idConexao, string procedimento, int duracao, string status)
        {
            DaaiPnd pendencia = new DaaiPnd
            {
                DaaiPndId = await _contadorTabela.ObterContador("DAAI_PND", 0),
                DaaiPndApiId = idConexao,
                DaaiPndPsvCpf = cpf,
                DaaiPndProced = procedimento,
                DaaiPndDuracao = duracao,
                DaaiPndStatus = status,
                DaaiPndDthr = await _fusoHorario.ObterHoraUnidade()
            };

            await _daaiRepository.AdicionarPendenciaAsync(pendencia);
            await _unitOfWork.CommitAsync();
        }
    }
}
