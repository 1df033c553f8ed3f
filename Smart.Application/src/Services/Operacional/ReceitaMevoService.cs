/*
 * Builds the JSON payload that opens a new Mevo prescription for a patient, and stores the
 * documents the integration returns afterwards. ObterDadosNovaReceitaAsync gathers patient,
 * prescriber, company, allergy, CID and configuration data through the repository and other
 * services, then serializes it; ObterConfigMevoAsync supplies the settings it reads.
 * GravarReceitaExternaAsync is the return path. A prescription becomes NexoPsc, NexoDoc and
 * NexoReceita rows plus prescription records written through PrescricaoService. Each certificate
 * page becomes NexoPsc and NexoDoc rows plus a clinical record whose code comes from
 * BuscarDeParaAsync. Each private write ends with its own audit-and-save sequence, so the steps
 * are saved one by one rather than as a single unit.
 */
using Smart.Application.DTO;
using Smart.Application.DTO.Clinico;
using Smart.Application.DTO.Empresa;
using Smart.Application.DTO.Paciente;
using Smart.Application.DTO.Prescricao;
using Smart.Application.DTO.Prescricao.Mevo;
using Smart.Application.DTO.RCL;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.ServiceUtil;
using Ini = Smart.Application.ServiceUtil.Ini;
using Smart.Application.Services.Atendimento;
using Smart.Application.Services.Clinico;
using Smart.Domain.Entities;
using Smart.Util;
using Newtonsoft.Json;

namespace Smart.Application.Services.Operacional
{
    /// <summary>
    /// Has no state of its own beyond the injected collaborators; _prescricaoService is mutated in
    /// GravarPscAsync, so that instance carries the external-prescription flags into its next call.
    /// </summary>
    public sealed class ReceitaMevoService
    {
        private readonly IReceitaMevoRepository _receitaMevoRepository;
        private readonly IRequestContext _requestContext;
        private readonly Ini _ini;
        private readonly FusoHorario _fusoHorario;
        private readonly Auditoria _auditoria;
        private readonly RecepcaoService _recepcaoService;
        private readonly RegistroClinicoService _registroClinicoService;
        private readonly PrescricaoService _prescricaoService;
        private readonly AlergiaService _alergiaService;

        public ReceitaMevoService(IReceitaMevoRepository receitaMevoRepository, IRequestContext requestContext, Ini ini, FusoHorario fusoHorario, Auditoria auditoria, RecepcaoService recepcaoService, RegistroClinicoService registroClinicoService, PrescricaoService prescricaoService, AlergiaService alergiaService)
        {
            this._receitaMevoRepository = receitaMevoRepository;
            this._requestContext = requestContext;
            this._ini = ini;
            this._fusoHorario = fusoHorario;
            this._auditoria = auditoria;
            this._recepcaoService = recepcaoService;
            this._registroClinicoService = registroClinicoService;
            this._prescricaoService = prescricaoService;
            this._alergiaService = alergiaService;
        }

        public async Task<string> ObterDadosNovaReceitaAsync(int pacReg, int psvCod)
        {
            // Height is multiplied by this factor, so a stored height of 1.75 is sent as "175";
            // the cast truncates, so 1.759 also gives "175".
            int medidaUnidade = 100;

            var pacienteBanco = await _receitaMevoRepository.BuscarPacienteParaMevoAsync(pacReg);

            // Only the patient is mandatory here; a missing prescriber or company leaves the
            // matching fields as empty strings further down.
            if (pacienteBanco == null)
            {
                throw new SmartErrorException("Parâmetro Paciente inválido");
            }

            var prestadorBanco = await _receitaMevoRepository.BuscarPrestadorParaMevoAsync(psvCod);
            var cidadePaciente = await _receitaMevoRepository.BuscarNomeCidadeAsync(pacienteBanco.PacCdeCod);
            // The company comes from the unit of the sector in the caller's claims, not from the
            // patient or the prescriber.
            var unidadeSetor = await _recepcaoService.BuscarUnidadeSetorAsync(_requestContext.ClaimSmart.Setor);
            var empresa = await _receitaMevoRepository.BuscarEmpresaAsync(unidadeSetor.StrEmpCod);
            var tipoLogradouro = await _receitaMevoRepository.BuscarTipoLogradouroAsync(empresa?.EmpEndTpLog);
            var cidadeEmpresa = await _receitaMevoRepository.BuscarNomeCidadeAsync(empresa?.EmpCdeCod);

            var alergias = await _alergiaService.ObterAlergiasDetalhadasAsync(pacReg);
            // Each allergy contributes its substance, or its type when the substance is null;
            // blank results are dropped, so an allergy with neither value is not sent.
            var alergiasNomes = alergias
                .Select(a => a.Substancia ?? a.Tipo)
                .Where(t => !string.IsNullOrWhiteSpace(t))
                .ToList();

            var cidPaciente = await _receitaMevoRepository.BuscarCidPacienteAsync(pacReg);

            var config = await ObterConfigMevoAsync();
            // The flag is true only for the exact value "S"; a missing entry (Find returns null)
            // or any other value means no digital certificate is required.
            string? certExigido = config.Find(x => x.Id == "INTEGRACAO_NEXODATA_EXIGIR_CERT_DIGITAL")?.Valor;
            bool exigirCert = certExigido == "S";

            // The council state comes from the prescriber's city state first and falls back to the
            // prescriber's own state field; when both are empty the request is refused before any
            // payload is built.
            string uf = !string.IsNullOrEmpty(prestadorBanco?.PsvCidUf) ? prestadorBanco.PsvCidUf
                      : !string.IsNullOrEmpty(prestadorBanco?.PsvUf) ? prestadorBanco.PsvUf
                      : "";

            if (string.IsNullOrEmpty(uf))
            {
                throw new SmartWarningException("O campo UF do prestador precisa ser informado para usar a integração Mevo.");
            }

            // The nested blocks (Medico = { ... }) use collection and member initializers on
            // existing objects, so DTONovaReceitaMevo must already create Medico, Paciente,
            // Estabelecimento, Contato and RegistroProntuarioEletronico, or these assignments
            // throw NullReferenceException.
            var novaReceitaMevo = new DTONovaReceitaMevo
            {
                Token = await _ini.GetIni("CONSULT", "NEXOTOKEN"),
                LaunchStage = await _ini.GetIni("CONSULT", "NEXOSTAGE", "HOMOLOG"),
                CertificadoDigitalObrigatorio = exigirCert,
                SubParceiro = empresa?.EmpRazSoc,
                CID10 = cidPaciente,
                RegistroProntuarioEletronico = { ReferenciaExterna = "0" },
                Medico =
                {
                    RegistroProfissional =
                    {
                        Numero = prestadorBanco?.PsvCrm?.ToString() ?? "",
                        Conselho = prestadorBanco?.PsvConselho ?? "",
                        UF = uf
                    },
                    Nome = prestadorBanco?.PsvNome ?? "",
                    Documento = prestadorBanco?.PsvCpf ?? "",
                    Sexo = prestadorBanco?.PsvSexo ?? "",
                    Email = prestadorBanco?.PsvEmail ?? "",
                    ReferenciaExterna = prestadorBanco?.PsvCod.ToString() ?? ""
                },
                Paciente =
                {
                    Nascimento = pacienteBanco.PacNasc?.ToString("yyyy-MM-dd") ?? "",
                    NomeMae = pacienteBanco.PacNomeMae ?? "",
                    Peso = pacienteBanco.PacPeso.HasValue ? ((int)pacienteBanco.PacPeso.Value).ToString() : "",
                    Altura = pacienteBanco.PacAlt.HasValue ? ((int)(pacienteBanco.PacAlt.Value * medidaUnidade)).ToString() : "",
                    Sexo = pacienteBanco.PacSexo ?? "",
                    Alergias = alergiasNomes,
                    Nome = pacienteBanco.PacNome,
                    Documento = pacienteBanco.PacNumcpf ?? "",
                    Endereco =
                    {
                        Endereco1 = pacienteBanco.PacEnd ?? "",
                        Endereco2 = pacienteBanco.PacCompExtra ?? "",
                        Cidade = cidadePaciente ?? "",
                        Bairro = pacienteBanco.PacComp ?? "",
                        CodigoPostal = pacienteBanco.PacCep ?? "",
                        Estado = pacienteBanco.PacUf ?? ""
                    },
                    ReferenciaExterna = pacienteBanco.PacReg.ToString(),
                    TelefoneCelular = pacienteBanco.PacCelular ?? "",
                    Email = pacienteBanco.PacEmail ?? ""
                },
                Estabelecimento =
                {
                    Nome = empresa?.EmpRazSoc ?? "",
                    Logo = await _ini.GetIni("CONSULT", "NEXOLOGO"),
                    Endereco =
                    {
                        Endereco1 = string.Join(" ", new[] { tipoLogradouro?.Trim(), empresa?.EmpEnd?.Trim(), empresa?.EmpEndNum?.Trim() }.Where(s => !string.IsNullOrEmpty(s))),
                        Bairro = empresa?.EmpEndBairro ?? "",
                        Cidade = cidadeEmpresa ?? "",
                        Estado = empresa?.EmpUfeSigla ?? "",
                        CodigoPostal = empresa?.EmpCep ?? ""
                    }
                },
                Contato =
                {
                    TelefoneComercial = empresa?.EmpFone ?? ""
                },
                ReferenciaExterna = "",
                Emitir = false,
                TemBeneficio = false,
                ExibirCertificadoLocal = true
            };

            // These fields are set after the initializer so the serialized JSON carries empty
            // lists and strings for them.
            novaReceitaMevo.Medico.Especialidades = new List<string>();
            novaReceitaMevo.Medico.Endereco = "";
            novaReceitaMevo.Paciente.Responsaveis = new List<Responsavel>();
            novaReceitaMevo.RegistroProntuarioEletronico.TipoConsulta = "";
            novaReceitaMevo.RegistroProntuarioEletronico.TipoDoenca = "";
            novaReceitaMevo.RegistroProntuarioEletronico.TipoAtendimento = "";

            // Runs over the finished object before serialization, so the JSON reflects whatever
            // this helper changes.
            Requisicao.RemoverEspacosRequisicao(novaReceitaMevo);
            return JsonConvert.SerializeObject(novaReceitaMevo, Formatting.Indented);
        }

        public async Task<List<ConfigMevo>> ObterConfigMevoAsync()
        {
            List<ConfigMevo> configMevo = new List<ConfigMevo>();
            // Sector "999" builds its two settings from the integration setting and the current
            // user's certificate setting, both defaulting to "N". Any other sector copies its
            // stored parameter rows as they are, so which Ids exist there depends entirely on the
            // data.
            if (_requestContext.ClaimSmart.Setor == "999")
            {
                var mevoBanco = await _receitaMevoRepository.BuscarIntegracaoMevoAsync();
                // Only the first integration row is used when several are returned.
                var integracaoMevoFirst = mevoBanco.FirstOrDefault();

                var certDigitalMevoUsuario = await _receitaMevoRepository.BuscarCertDigitalMevoUsuarioAsync(_requestContext.ClaimSmart.Usuario);

                configMevo.Add(new ConfigMevo
                {
                    Id = "INTEGRACAO_NEXODATA",
                    Valor = integracaoMevoFirst?.StrPValor ?? "N"
                });

                configMevo.Add(new ConfigMevo
                {
                    Id = "INTEGRACAO_NEXODATA_EXIGIR_CERT_DIGITAL",
                    Valor = certDigitalMevoUsuario?.StrPValor ?? "N"
                });
            }
            else
            {
                var parametrosBanco = await _receitaMevoRepository.BuscarConfigMevoSetorAsync(_requestContext.ClaimSmart.Setor);
                foreach (var parametro in parametrosBanco)
                {
                    ConfigMevo configMevoItem = new ConfigMevo();

                    configMevoItem.Id = parametro.StrPId;
                    configMevoItem.Valor = parametro.StrPValor;

                    configMevo.Add(configMevoItem);
                }
            }

            return configMevo;
        }

        public async Task<DTOReceitaMevoGravar> GravarReceitaExternaAsync(DTOReceitaMevoGravar dtoReceitaMevo)
        {
            // An existing NexoPsc row for this id makes the whole call a no-op that returns the
            // input unchanged, so a repeated call for a prescription already stored writes
            // nothing.
            var receitaMevoBanco = await _receitaMevoRepository.BuscarNexoPscAsync(dtoReceitaMevo.idPrescricao);

            if (receitaMevoBanco == null)
            {
                if (dtoReceitaMevo.tipoDocumento == "RECEITA")
                {
                    // The header row is saved before the try block, so a failure here leaves
                    // nothing to remove, while failures in the later steps trigger the removal
                    // below.
                    await GravarNexoPscAsync(dtoReceitaMevo);
                    try
                    {
                        await GravarNexoDocAsync(dtoReceitaMevo);
                        await GravarNexoReceitaAsync(dtoReceitaMevo);
                        await GravarPscAsync(dtoReceitaMevo);
                    }
                    catch
                    {
                        // A later step failed (e.g. a bad base64 PDF): the rows saved for this id go, so a retry is not skipped.
                        await _receitaMevoRepository.RemoverNexoAsync(dtoReceitaMevo.idPrescricao);
                        await _auditoria.IniciaQuery();
                        await _receitaMevoRepository.SalvarAlteracoesAsync();
                        await _auditoria.RealizaAuditoria();
                        throw;
                    }
                }
                else if (dtoReceitaMevo.tipoDocumento == "ATESTADO")
                {
                    // The prescriber for the certificates is the logged-in user, not
                    // dtoReceitaMevo.psvCod; when none is found the clinical record gets 0 as its
                    // doctor.
                    var prestadorBanco = await _receitaMevoRepository.BuscarPrestadorPorUsuarioAsync(_requestContext.ClaimSmart.Usuario);

                    // The list position doubles as the PDF page index, so the first certificate
                    // takes page 0 of the combined PDF and the order of atestados must match the
                    // page order. Unlike the prescription branch, nothing here is undone if a
                    // later certificate fails.
                    for (int pagina = 0; pagina < dtoReceitaMevo.atestados.Count; pagina++)
                    {
                        var atestado = dtoReceitaMevo.atestados[pagina];

                        // Normaliza o tipo do atestado para o valor esperado pelo depara
                        var tipoNormalizado = atestado.tipo?.ToUpperInvariant() ?? "";
                        string valorExterno;
                        // ACOMPANHANTE is tested first, so a type mentioning both words maps to
                        // it; "atestado de comparecimento" becomes "ATESTADO DE COMPARECIMENTO"
                        // and maps to COMPARECIMENTO, and anything else, including a null type,
                        // maps to ATESTADO.
                        if (tipoNormalizado.Contains("ACOMPANHANTE")) valorExterno = "ACOMPANHANTE";
                        else if (tipoNormalizado.Contains("COMPARECIMENTO")) valorExterno = "COMPARECIMENTO";
                        else valorExterno = "ATESTADO";

                        // Extrai apenas a página correspondente deste atestado
                        var pdfBase64Pagina = PdfHelper.ExtrairPagina(dtoReceitaMevo.pdfBase64, pagina, atestado.tipo);

                        // Each page is stored under its own certificate id, while the existence
                        // check above only looked at the outer idPrescricao.
                        var dtoNexo = new DTOReceitaMevoGravar
                        {
                            idPrescricao = atestado.idPrescricaoAtestado,
                            docCertDigital = dtoReceitaMevo.docCertDigital,
                            referenciaInterna = dtoReceitaMevo.referenciaInterna,
                            urlModal = dtoReceitaMevo.urlModal,
                            pacReg = dtoReceitaMevo.pacReg,
                            psvCod = dtoReceitaMevo.psvCod,
                            hspNum = dtoReceitaMevo.hspNum,
                            tipoDocumento = "ATESTADO",
                            pdfBase64 = pdfBase64Pagina
                        };

                        await GravarNexoPscAsync(dtoNexo);
                        await GravarNexoDocAsync(dtoNexo);

                        // Maps the normalized type to an internal code in the CSK table; a missing
                        // mapping throws, so no clinical record is written for this page.
                        string codigoSmk = await BuscarDeParaAsync("CSK", valorExterno, "SM", 0);

                        var smkBanco = await _receitaMevoRepository.BuscarSmkPorCodigoAsync(codigoSmk);

                        // The record is stamped with the unit's local time and keeps the
                        // certificate id, which links it back to the NexoPsc and NexoDoc rows
                        // written above.
                        DTORegistroClinico registroclinico = new DTORegistroClinico
                        {
                            RclDthr = await _fusoHorario.ObterHoraUnidade(),
                            RclTpcod = smkBanco.SmkTipo,
                            RclCod = smkBanco.SmkCod,
                            RclPac = dtoReceitaMevo.pacReg,
                            RclMed = prestadorBanco?.PsvCod ?? 0,
                            RclStat = "L",
                            RclCodIntegraNexodata = atestado.idPrescricaoAtestado
                        };

                        await _registroClinicoService.GravarRegistroClinicoAsync(registroclinico);
                    }
                }
            }

            return dtoReceitaMevo;
        }

        /// <summary>
        /// Tries the given company first and falls back to the company-zero lookup when the result
        /// is null or empty. Every exception, including the not-configured one thrown here, is
        /// rewrapped with a prefix, giving for example "Erro ao buscar Depara: Depara (CSK) não
        /// configurado para o valor (ATESTADO)".
        /// </summary>
        public async Task<string> BuscarDeParaAsync(string p_sdepara_codigo, string p_sdepara_valor_externo, string p_sIdIntegracao, int p_nempresacod)
        {
            string retorno = string.Empty;

            try
            {
                retorno = await _receitaMevoRepository.BuscarDeParaAsync(p_sdepara_codigo, p_sdepara_valor_externo, p_sIdIntegracao, p_nempresacod) ?? string.Empty;

                if (string.IsNullOrEmpty(retorno))
                {
                    retorno = await _receitaMevoRepository.BuscarDeParaEmpresaZeroAsync(p_sdepara_codigo, p_sdepara_valor_externo, p_sIdIntegracao) ?? string.Empty;

                    if (string.IsNullOrEmpty(retorno))
                    {
                        throw new SmartErrorException($"Depara ({p_sdepara_codigo}) não configurado para o valor ({p_sdepara_valor_externo})");
                    }
                }

            }
            catch (Exception ex)
            {
                throw new SmartErrorException("Erro ao buscar Depara: " + ex.Message);
            }

            return retorno;

        }

        private async Task GravarNexoPscAsync(DTOReceitaMevoGravar dtoReceitaMevo)
        {
            // Every header starts with status "prescricao", and the digital-signature flag is
            // stored as "S" or "N".
            var nexoPsc = new NexoPsc
            {
                NexoPscId = dtoReceitaMevo.idPrescricao,
                NexoPscSts = "prescricao",
                NexoPscModal = dtoReceitaMevo.urlModal,
                NexoPscReferencia = dtoReceitaMevo.referenciaInterna,
                NexoPscPacReg = dtoReceitaMevo.pacReg,
                NexoPscPsvCod = dtoReceitaMevo.psvCod,
                NexoPscAssdigital = dtoReceitaMevo.docCertDigital ? "S" : "N"
            };
            await _receitaMevoRepository.AdicionarNexoPscAsync(nexoPsc);
            // IniciaQuery, save and RealizaAuditoria run in this order in every write of this
            // class.
            await _auditoria.IniciaQuery();
            await _receitaMevoRepository.SalvarAlteracoesAsync();
            await _auditoria.RealizaAuditoria();
        }

        private async Task GravarNexoDocAsync(DTOReceitaMevoGravar dtoReceitaMevo)
        {
            var nexoDoc = new NexoDoc
            {
                NexoDocId = dtoReceitaMevo.idPrescricao,
                NexoDocTipo = dtoReceitaMevo.tipoDocumento,
                NexoDocPdf = Convert.FromBase64String(dtoReceitaMevo.pdfBase64)
            };
            await _receitaMevoRepository.AdicionarNexoDocAsync(nexoDoc);
            await _auditoria.IniciaQuery();
            await _receitaMevoRepository.SalvarAlteracoesAsync();
            await _auditoria.RealizaAuditoria();
        }

        private async Task GravarNexoReceitaAsync(DTOReceitaMevoGravar dtoReceitaMevo)
        {
            // Adds one row per medicine, keyed by the prescription id and the medicine's own id,
            // then saves them all at once; an empty list adds nothing but still runs the save.
            foreach (var medicamento in dtoReceitaMevo.medicamentos)
            {
                var nexoReceita = new NexoReceita
                {
                    NexoReceitaNexoPscId = dtoReceitaMevo.idPrescricao,
                    NexoReceitaId = medicamento.idPrescricaoMedicamento,
                    NexoReceitaNome = medicamento.nome,
                    NexoReceitaLabel = medicamento.label,
                    NexoReceitaPosologia = medicamento.posologia,
                    NexoReceitaComentario = medicamento.comentario,
                    NexoReceitaQuantidade = medicamento.quantidade,
                    NexoReceitaEmbalagem = medicamento.embalagem,
                    NexoReceitaUsoContinuo = medicamento.usoContinuo,
                    NexoReceitaViaAdministracao = medicamento.viaAdministracao,
                    NexoReceitaUnidade = medicamento.unidade
                };
                await _receitaMevoRepository.AdicionarNexoReceitaAsync(nexoReceita);
            }

            await _auditoria.IniciaQuery();
            await _receitaMevoRepository.SalvarAlteracoesAsync();
            await _auditoria.RealizaAuditoria();
        }

        private async Task GravarPscAsync(DTOReceitaMevoGravar dtoReceitaMevo)
        {
            List<DTOPscResumo> prescricao = new List<DTOPscResumo>();

            // The first entry, type "I", is the prescription header with empty text; each medicine
            // then adds a type "M" entry carrying its label, so two medicines give an array of
            // three.
            prescricao.Add(new DTOPscResumo
            {
                PscHsp = (short)dtoReceitaMevo.hspNum,
                PscMed = dtoReceitaMevo.psvCod,
                PscPac = dtoReceitaMevo.pacReg,
                PscTip = "I",
                PscStat = "A",
                PscReceitaExterna = true,
                PscTxtReceitaExterna = "",
                PscCodIntegraNexodata = dtoReceitaMevo.idPrescricao
            });

            foreach (var medicamento in dtoReceitaMevo.medicamentos)
            {
                prescricao.Add(new DTOPscResumo
                {
                    PscHsp = (short)dtoReceitaMevo.hspNum,
                    PscMed = dtoReceitaMevo.psvCod,
                    PscPac = dtoReceitaMevo.pacReg,
                    PscTip = "M",
                    PscStat = "A",
                    PscReceitaExterna = true,
                    PscTxtReceitaExterna = medicamento.label,
                    PscCodIntegraNexodata = dtoReceitaMevo.idPrescricao
                });
            }

            // These flags are set on the shared service before GravarReceitaAsync runs, so it sees
            // this call as an external prescription with this integration id; they are not reset
            // afterwards.
            _prescricaoService.receitaExterna = true;
            _prescricaoService.codIntegraNexodata = dtoReceitaMevo.idPrescricao;

            await _prescricaoService.GravarReceitaAsync(prescricao.ToArray());
        }
    }
}
