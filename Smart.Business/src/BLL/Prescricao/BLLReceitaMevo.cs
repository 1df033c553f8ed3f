/*
 * Builds the JSON request that opens a new external prescription, and stores the prescription that
 * comes back. ObterDadosNovaReceita reads the patient, provider, city, establishment and
 * address-type rows, and the patient's allergies, CIDs and configuration flags, into one nested
 * DTO. It then serializes that DTO. GravarReceitaExterna writes the returned prescription in a
 * fixed order: header, PDF document, medication rows, then the internal prescription through
 * BLLPrescricao. Every method opens and disposes its own short-lived context. The claim set in the
 * constructor supplies the sector and user that the lookups depend on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Smart.Business.DTO.Prescricao;
using Smart.Database.Context;
using Smart.Database.Interface;
using Smart.Database.Models;
using Smart.Business.Extensao;
using Smart.Database.Service;
using Smart.Database;
using System.Data.Common;
using Smart.Business.UTIL;
using Smart.Business.Service;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Microsoft.IdentityModel.Tokens;
using Smart.Business.BLL.Recepcao;

namespace Smart.Business.BLL.Prescricao
{
    public partial class BLLReceitaMevo : BLL
    {

        /// <summary>
        /// Context factories for the patient, reception and prescription databases. Each method
        /// creates its own context from them inside a using block, so no tracked entity or open
        /// connection carries over from one call to the next.
        /// </summary>
        private readonly IDbContextFactory<SmartDbPacienteContext> _pacienteContextFactory;
        private readonly IDbContextFactory<SmartDbRecepcaoContext> _recepcaoContextFactory;
        private readonly IDbContextFactory<SmartDbPscContext> _pscContextFactory;
        public BLLReceitaMevo(IDbContextFactory<SmartDbPacienteContext> pacienteContextFactory, IDbContextFactory<SmartDbRecepcaoContext> recepcaoContextFactory, IDbContextFactory<SmartDbPscContext> pscContextFactory, RTF rtf, IServiceProvider serviceProvider, DatabaseSmart databaseSmart, SmartDbContextFactory dbFactory, InfoBancoService infoBancoService, IRequestContext iRequestContext, IMemoryCache memoryCache, SmartDbIniContext smartDbIniContext, SmartDbServiceContext smartDbServiceContext, SmartDbAudContext smartDbAudContext) : base(smartDbAudContext, smartDbServiceContext, smartDbIniContext, infoBancoService, databaseSmart, serviceProvider, dbFactory, rtf, iRequestContext, memoryCache)
        {
            _pacienteContextFactory = pacienteContextFactory;
            _recepcaoContextFactory = recepcaoContextFactory;
            _pscContextFactory = pscContextFactory;

            // The claim is taken from the request context only when the base class has not already
            // set one, and the audit object gets the same claim only if it has none yet.
            if (claim == null)
                claim = iRequestContext.ClaimSmart;

            if (_auditoria._claimsSmart == null)
                _auditoria._claimsSmart = claim;
        }

        /// <summary>
        /// Returns the indented JSON of a DTONovaReceitaMevo for patient pacReg and provider
        /// psvCod. An unknown patient raises SmartErrorException. A provider with no UF raises
        /// SmartWarningException. The establishment comes from the company of the unit linked to
        /// the caller's sector.
        /// </summary>
        public string ObterDadosNovaReceita(int pacReg, int psvCod)
        {
            using (var _context = _pacienteContextFactory.CreateDbContext())
            {
                // Projects only the columns the payload needs, so the whole patient entity is
                // neither loaded nor tracked.
                var paciente = _context.Pacs
                   .Where(p => p.PacReg == pacReg)
                   .Select(p => new
                   {
                       p.PacReg,
                       p.PacCdeCod,
                       p.PacNasc,
                       p.PacNomeMae,
                       p.PacPeso,
                       p.PacAlt,
                       p.PacSexo,
                       p.PacNome,
                       p.PacNumcpf,
                       p.PacEnd,
                       p.PacCompExtra,
                       p.PacComp,
                       p.PacCep,
                       p.PacUf,
                       p.PacCelular,
                       p.PacEmail
                   })
                   .FirstOrDefault();

                if (paciente == null)
                    throw new SmartErrorException("Parâmetro Paciente inválido");

                // Takes the first provider with this code. Its council, UF and personal fields
                // fill the Medico section, and its UF also drives the check below.
                var prestador = _context.Psvs
                    .Where(x => x.PsvCod == psvCod)
                    .Select(psv => new
                    {
                        psv.PsvCrm,
                        psv.PsvConselho,
                        psv.PsvCidUf,
                        psv.PsvUf,
                        psv.PsvNome,
                        psv.PsvCpf,
                        psv.PsvSexo,
                        psv.PsvEmail,
                        psv.PsvCod
                    })
                    .FirstOrDefault();

                // Criar cdePaciente
                var cdePaciente = _context.Cdes
                    .Where(x => x.CdeCod == paciente.PacCdeCod)
                    .Select(c => c.CdeNome)
                    .FirstOrDefault();

                // Criar str 
                var bllRecep = _serviceProvider.GetRequiredService<BLLRecepcao>();
                // The unit found for the claim's sector supplies StrEmpCod, which selects the
                // establishment whose name, address and phone go into the payload.
                var str = bllRecep.BuscarUnidadeSetor(claim.Setor);

                // Criar emp
                var emp = _context.Emps
                    .Where(x => x.EmpCod == str.StrEmpCod)
                    .Select(e => new
                    {
                        e.EmpEndTpLog,
                        e.EmpCdeCod,
                        e.EmpEnd,
                        e.EmpEndNum,
                        e.EmpEndBairro,
                        e.EmpUfeSigla,
                        e.EmpCep,
                        e.EmpRazSoc,
                        e.EmpFone
                    })
                    .FirstOrDefault();


                // The address type name comes from the reception database, so a second context is
                // opened just for this lookup and disposed right after it.
                string tpLogradouro;
                using (var _contextRecep = _recepcaoContextFactory.CreateDbContext())
                {
                    // Matches the establishment's address type key against CepTits. If there is no
                    // match, tpLogradouro stays null and is simply dropped from the joined street
                    // line below.
                    tpLogradouro = _contextRecep.CepTits
                    .Where(x => x.ChaveTipo == emp.EmpEndTpLog)
                    .Select(tpLog => tpLog.NomeTipo)
                    .FirstOrDefault();
                }


                // Criar cdeEmp
                var cdeEmp = _context.Cdes
                    .Where(x => x.CdeCod == emp.EmpCdeCod)
                    .Select(c => c.CdeNome)
                    .FirstOrDefault();


                // Both lists go into the payload as they are: the allergy names under
                // Paciente.Alergias and the CID list under CID10.
                var alergias = ObterAlergiasPacienteMevo(paciente.PacReg);
                var cids = ObterCidPacienteMevo(paciente.PacReg);

                // True only when the configuration holds this id with the exact value "S". A
                // missing entry gives null and so false. If several entries share the id, Find
                // uses the first.
                var exigirCertificadoDigital = ObterConfigMevo().Find(x => x.Id == "INTEGRACAO_NEXODATA_EXIGIR_CERT_DIGITAL")?.Valor == "S";

                // PsvCidUf takes precedence over PsvUf. For example, an empty PsvCidUf with PsvUf
                // "SP" gives "SP". If both are empty, the result is "" and the exception below is
                // thrown.
                var uf = !string.IsNullOrEmpty(prestador.PsvCidUf) ? prestador.PsvCidUf :
                         !string.IsNullOrEmpty(prestador.PsvUf) ? prestador.PsvUf : "";

                if (uf.IsNullOrEmpty())
                    throw new SmartWarningException("O campo UF do prestador precisa ser informado para usar a integração Mevo.");

                // Nested initializers such as RegistroProntuarioEletronico = { ... } have no new,
                // so they set properties on objects the DTO already holds. Those sub-objects must
                // therefore be created by DTONovaReceitaMevo itself. Peso is truncated to a whole
                // number: 72.6 becomes "72". Altura is multiplied by 100 before truncation: 1.75
                // becomes "175". The establishment street joins only the non-empty trimmed parts,
                // so "Rua", " Sete " and null give "Rua Sete".
                DTONovaReceitaMevo dtoMevo = new DTONovaReceitaMevo
                {
                    Token = _ini.GetIni("CONSULT", "NEXOTOKEN", ""),
                    LaunchStage = _ini.GetIni("CONSULT", "NEXOSTAGE", "HOMOLOG"),
                    CertificadoDigitalObrigatorio = exigirCertificadoDigital,
                    SubParceiro = emp.EmpRazSoc,
                    CID10 = cids,
                    RegistroProntuarioEletronico =
                    {
                        ReferenciaExterna = "0",
                        TipoConsulta = "",
                        TipoDoenca = "",
                        TipoAtendimento = ""
                    },
                    Medico =
                    {
                        RegistroProfissional = { Numero = prestador?.PsvCrm.ToString() ?? "", Conselho = prestador?.PsvConselho ?? "", UF = uf },
                        Endereco = "",
                        Nome = prestador?.PsvNome ?? "",
                        Documento = prestador?.PsvCpf ?? "",
                        Sexo = prestador?.PsvSexo ?? "",
                        Email = prestador?.PsvEmail ?? "",
                        ReferenciaExterna = prestador?.PsvCod.ToString() ?? "",
                        Especialidades = new List<string>()
                    },
                    Paciente =
                    {
                        Nascimento = paciente.PacNasc?.ToString("yyyy-MM-dd") ?? "",
                        NomeMae = paciente.PacNomeMae ?? "",
                        Peso = paciente.PacPeso == null ? "" : ((int)paciente.PacPeso.Value).ToString(),
                        Altura = paciente.PacAlt == null ? "" : ((int)(paciente.PacAlt.Value * 100)).ToString(),
                        Sexo = paciente.PacSexo ?? "",
                        Alergias = alergias,
                        Nome = paciente.PacNome,
                        Documento = paciente.PacNumcpf ?? "",
                        Endereco =
                        {
                            Endereco1 = paciente.PacEnd ?? "",
                            Endereco2 = paciente.PacCompExtra ?? "",
                            Cidade = cdePaciente ?? "",
                            Bairro = paciente.PacComp ?? "",
                            CodigoPostal = paciente.PacCep ?? "",
                            Estado = paciente.PacUf ?? ""
                        },
                        ReferenciaExterna = paciente.PacReg.ToString(),
                        TelefoneCelular = paciente.PacCelular ?? "",
                        Email = paciente.PacEmail ?? "",
                        Responsaveis = new List<Responsavel>()
                    },
                    Estabelecimento =
                    {
                        Nome = emp.EmpRazSoc ?? "",
                        Logo = _ini.GetIni("CONSULT", "NEXOLOGO", ""),
                        Endereco =
                        {
                            Endereco1 = string.Join(" ", new[] { tpLogradouro?.Trim(), emp.EmpEnd?.Trim(), emp.EmpEndNum?.Trim() }.Where(s => !string.IsNullOrEmpty(s))),
                            Bairro = emp.EmpEndBairro ?? "",
                            Cidade = cdeEmp ?? "",
                            Estado = emp.EmpUfeSigla ?? "",
                            CodigoPostal = emp.EmpCep ?? ""
                        }
                    },
                    Contato =
                    {
                        TelefoneComercial = emp.EmpFone ?? "",
                    },
                    ReferenciaExterna = "",
                    Emitir = false,
                    TemBeneficio = false,
                    ExibirCertificadoLocal = true
                };
                // Runs over the finished DTO before serialization, so anything it changes ends up
                // in the returned JSON.
                Requisicao.RemoverEspacosRequisicao(dtoMevo);
                // Newtonsoft serializes the whole nested DTO with indentation. The caller receives
                // text, not the object.
                return JsonConvert.SerializeObject(dtoMevo, Formatting.Indented);
            }
        }

        /// <summary>
        /// Returns the allergy names of patient pacReg from two sources combined with UNION. One
        /// source is allergy links of type 'A'. The other is 'MED' records tied to the patient's
        /// prescriptions with status A, P or M. UNION removes names that appear in both sources.
        /// </summary>
        private List<string> ObterAlergiasPacienteMevo(int pacReg)
        {
            using (var _context = _pacienteContextFactory.CreateDbContext())
            {
                // The query runs as a raw ADO.NET command on the context's own connection, so it
                // bypasses the EF model and its change tracking.
                var command = _context.Database.GetDbConnection().CreateCommand();
                // The first branch joins app, tap and pat with implicit joins. The second takes
                // pat rows linked through dpd. Its dpd_pdg_num filter keeps only dpd rows whose
                // prescription in pdg belongs to the same patient and has status 'A', 'P' or 'M'.
                // Both branches use the same @p_pacreg parameter.
                command.CommandText = @"SELECT PAT.PAT_NOME
                                        FROM app,
                                             tap, 
                                             pat
                                        WHERE (app.app_hsp_num IS NULL
                                               OR tap.tap_ind_definitivo = 'S')
                                          AND  app_pat_cod = PAT_COD
                                          AND  tap_tipo = 'A'
                                          AND (tap.tap_cod = app.app_tap_cod)
                                          AND ((app.app_pac_reg = @p_pacreg)
                                               AND (app.app_hsp_num = -1
                                                    OR (tap.tap_ind_definitivo = 'S')
                                                    OR (-1 < 0)))
                                        UNION 
                                        SELECT pat.pat_nome
                                        FROM pat,
                                             dpd
                                        LEFT OUTER JOIN cid ON (CID.CID_COD = DPD.DPD_CID_COD
                                                                AND CID.CID_TIP = DPD.DPD_CID_TIP)
                                        LEFT OUTER JOIN etd ON (DPD.DPD_ETD_TIPO = ETD.ETD_TIPO
                                                                AND DPD.DPD_ETD_COD = ETD.ETD_COD
                                                                AND DPD.DPD_ETD_CID_COD = ETD.ETD_CID_COD
                                                                AND DPD.DPD_ETD_CID_TIP = ETD.ETD_CID_TIP)
                                        WHERE ((DPD.DPD_PAC_REG = @p_pacreg))
                                           AND pat.pat_cod = dpd.dpd_pat_cod
                                           AND dpd.dpd_tipo = 'MED'
                                           AND dpd.dpd_pdg_num in  (SELECT PDG.PDG_NUM
                                                                    FROM pac,
                                                                         pdg
                                                                    LEFT OUTER JOIN cid ON (CID.CID_TIP = PDG.PDG_TIP
                                                                                            AND CID.CID_COD = PDG.PDG_CID)
                                                                    LEFT OUTER JOIN usr ON (USR.USR_LOGIN = PDG.PDG_USR_LOGIN_REG)
                                                                    WHERE (PAC.PAC_REG = PDG.PDG_PAC)
                                                                      AND (PDG.PDG_PAC = @p_pacreg)
                                                                      AND pdg.pdg_stat  IN ('A','P','M') )";

                // The patient number is bound as a parameter rather than concatenated into the SQL
                // text. The single parameter object serves every @p_pacreg occurrence.
                var parameter = command.CreateParameter();
                parameter.ParameterName = "@p_pacreg";
                parameter.Value = pacReg;
                command.Parameters.Add(parameter);

                // ExecuteReader needs an open connection, and the command does not open one
                // itself. The connection is closed when the context is disposed.
                _context.Database.OpenConnection();
                using var reader = command.ExecuteReader();
                var alergias = new List<string>();
                // Reads column 0 of each row in the order the database returns it. If there are no
                // rows, the result is an empty list.
                while (reader.Read())
                {
                    alergias.Add(reader.GetString(0));
                }
                return alergias;
            }
        }
        /// <summary>
        /// Returns the two integration flags as Id/Valor pairs. For sector "999" both entries are
        /// always present, with "N" as the default when no matching row exists. For any other
        /// sector, only the rows stored for that sector are returned, with their raw values. That
        /// list can be empty or contain repeated ids.
        /// </summary>
        public List<ConfigMevo> ObterConfigMevo()
        {
            using (var _context = _recepcaoContextFactory.CreateDbContext())
            {
                var configs = new List<ConfigMevo>();

                // Sector "999" is handled differently. The integration flag is read from any
                // sector that has it set to "S". The certificate flag is read from the sectors
                // linked to the current user through Stus.
                if (claim.Setor == "999")
                {
                    // Filters in the database, loads every matching row, and then keeps the first.
                    // Only its value is used below.
                    var integracao_nexodata = _context.StrParms
                        .Where(x => x.StrPId == "INTEGRACAO_NEXODATA" && x.StrPValor == "S")
                        .ToList()
                        .FirstOrDefault();

                    // Joins the parameters with the user-sector links, so a row counts only if it
                    // belongs to a sector linked to claim.Usuario and has the value "S".
                    var exigirCertDigital = (from strParm in _context.StrParms
                                             join stu in _context.Stus on strParm.StrPStrCod equals stu.StuStrCod
                                             where stu.StuUsrLogin == claim.Usuario
                                                   && strParm.StrPValor == "S"
                                                   && strParm.StrPId == "INTEGRACAO_NEXODATA_EXIGIR_CERT_DIGITAL"
                                             select new
                                             {
                                                 StrPStrCod = strParm.StrPStrCod,
                                                 StrPValor = strParm.StrPValor,
                                                 StrPId = strParm.StrPId
                                             }).ToList().FirstOrDefault();

                    // Both entries are always added in this branch, so lookups by Id never miss.
                    // Valor is "S" only when a matching row was found.
                    configs.Add(new ConfigMevo()
                    {
                        Id = "INTEGRACAO_NEXODATA",
                        Valor = integracao_nexodata?.StrPValor ?? "N"
                    });
                    configs.Add(new ConfigMevo()
                    {
                        Id = "INTEGRACAO_NEXODATA_EXIGIR_CERT_DIGITAL",
                        Valor = exigirCertDigital?.StrPValor ?? "N"
                    });

                }
                else
                {
                    // Only the caller's own sector is consulted, and both ids are fetched in one
                    // query.
                    var usuStr = _context.StrParms
                        .Where(x => (x.StrPId == "INTEGRACAO_NEXODATA" || x.StrPId == "INTEGRACAO_NEXODATA_EXIGIR_CERT_DIGITAL") && x.StrPStrCod == claim.Setor)
                        .ToList();

                    foreach (var params_ in usuStr)
                    {
                        var item = new ConfigMevo
                        {
                            Id = params_.StrPId,
                            Valor = params_.StrPValor
                        };
                        configs.Add(item);
                    }
                }
                return configs;
            }
        }

        /// <summary>
        /// Stores an external prescription once per idPrescricao. If a header with that id already
        /// exists, nothing is written and the same DTO instance is returned unchanged, so a
        /// repeated call with the same id is a no-op.
        /// </summary>
        public DTOReceitaMevoGravar GravarReceitaExterna(DTOReceitaMevoGravar dtoReceitaMevo)
        {
            using (var _pscContextFactory = this._pscContextFactory.CreateDbContext())
            {
                // Only the header table decides whether the prescription already exists. The
                // document and medication tables are not checked.
                if (_pscContextFactory.NexoPscs.Where(x => x.NexoPscId == dtoReceitaMevo.idPrescricao).FirstOrDefault() == null)
                {
                    // Order matters: the NexoPsc header is saved first and NexoDoc and NexoReceita
                    // carry the same idPrescricao. Each step commits on its own, so if a later
                    // step throws (for example a bad base64 PDF), the Nexo rows already saved for
                    // this id are removed before the exception is passed on, so a retry with the
                    // same id is not skipped by the check above.
                    GravarNexoPsc(dtoReceitaMevo);
                    try
                    {
                        GravarNexoDoc(dtoReceitaMevo);
                        GravarNexoReceita(dtoReceitaMevo);
                        GravarPsc(dtoReceitaMevo);
                    }
                    catch
                    {
                        RemoverNexoParcial(dtoReceitaMevo);
                        throw;
                    }
                }
                // The input object is returned as received. None of the helpers assign anything
                // back to it.
                return dtoReceitaMevo;
            }
        }

        /// <summary>
        /// Deletes the medication rows, then the document, then the header for this id, with a
        /// separate SaveChanges after each. Dependents are removed before the header they point to.
        /// Each RemoveRange loads the matching rows first. If there are none, the step deletes
        /// nothing.
        /// </summary>
        private void RemoverNexoParcial(DTOReceitaMevoGravar dtoReceitaMevo)
        {
            using (var _pscContextFactory = this._pscContextFactory.CreateDbContext())
            {
                // The three deletes share one audit bracket, opened before the first save and
                // closed after the last.
                _auditoria.IniciaQuery();
                _pscContextFactory.NexoReceitas.RemoveRange(_pscContextFactory.NexoReceitas.Where(x => x.NexoReceitaNexoPscId == dtoReceitaMevo.idPrescricao));
                _pscContextFactory.SaveChanges();
                _pscContextFactory.NexoDocs.RemoveRange(_pscContextFactory.NexoDocs.Where(x => x.NexoDocId == dtoReceitaMevo.idPrescricao));
                _pscContextFactory.SaveChanges();
                _pscContextFactory.NexoPscs.RemoveRange(_pscContextFactory.NexoPscs.Where(x => x.NexoPscId == dtoReceitaMevo.idPrescricao));
                _pscContextFactory.SaveChanges();
                _auditoria.RealizaAuditoria();
            }
        }

        /// <summary>
        /// Writes the header row that GravarReceitaExterna checks for. It stores the id, the modal
        /// URL, the internal reference, the patient, the provider and the signature flag, and sets
        /// the status to "prescricao".
        /// </summary>
        private void GravarNexoPsc(DTOReceitaMevoGravar dtoReceitaMevo)
        {
            using (var _pscContextFactory = this._pscContextFactory.CreateDbContext())
            {
                NexoPsc nexoPsc = new NexoPsc();
                nexoPsc.NexoPscId = dtoReceitaMevo.idPrescricao;
                nexoPsc.NexoPscSts = "prescricao";
                nexoPsc.NexoPscModal = dtoReceitaMevo.urlModal;
                nexoPsc.NexoPscReferencia = dtoReceitaMevo.referenciaInterna;
                nexoPsc.NexoPscPacReg = dtoReceitaMevo.pacReg;
                nexoPsc.NexoPscPsvCod = dtoReceitaMevo.psvCod;
                // The boolean is stored as the text "S" or "N".
                nexoPsc.NexoPscAssdigital = dtoReceitaMevo.docCertDigital ? "S" : "N";
                _pscContextFactory.NexoPscs.Add(nexoPsc);

                // As in the other save helpers, SaveChanges sits between IniciaQuery and
                // RealizaAuditoria.
                _auditoria.IniciaQuery();
                _pscContextFactory.SaveChanges();
                _auditoria.RealizaAuditoria();
            }
        }

        /// <summary>
        /// Stores the prescription PDF as a RECEITA document keyed by the prescription id.
        /// </summary>
        private void GravarNexoDoc(DTOReceitaMevoGravar dtoReceitaMevo)
        {
            using (var _pscContextFactory = this._pscContextFactory.CreateDbContext())
            {                
                NexoDoc nexoDoc = new NexoDoc();
                nexoDoc.NexoDocId = dtoReceitaMevo.idPrescricao;
                nexoDoc.NexoDocTipo = "RECEITA";
                // Convert.FromBase64String throws FormatException on malformed input and
                // ArgumentNullException on null. Either exception reaches the catch in
                // GravarReceitaExterna, which removes the header already saved.
                nexoDoc.NexoDocPdf = Convert.FromBase64String(dtoReceitaMevo.pdfBase64);
                _pscContextFactory.NexoDocs.Add(nexoDoc);

                _auditoria.IniciaQuery();
                _pscContextFactory.SaveChanges();
                _auditoria.RealizaAuditoria();
            }
        }

        /// <summary>
        /// Adds one row per medication, each carrying the prescription id and the medication's own
        /// id and fields. All rows are committed by a single SaveChanges. An empty list adds
        /// nothing, but the save and audit calls still run.
        /// </summary>
        private void GravarNexoReceita(DTOReceitaMevoGravar dtoReceitaMevo)
        {
            using (var _pscContextFactory = this._pscContextFactory.CreateDbContext())
            {
                var nexoReceita = new NexoReceita();
                foreach (var item in dtoReceitaMevo.medicamentos)
                {
                    nexoReceita = new NexoReceita();
                    nexoReceita.NexoReceitaNexoPscId = dtoReceitaMevo.idPrescricao;
                    nexoReceita.NexoReceitaId = item.idPrescricaoMedicamento;
                    nexoReceita.NexoReceitaNome = item.nome;
                    nexoReceita.NexoReceitaLabel = item.label;
                    nexoReceita.NexoReceitaPosologia = item.posologia;
                    nexoReceita.NexoReceitaComentario = item.comentario;
                    nexoReceita.NexoReceitaQuantidade = item.quantidade;
                    nexoReceita.NexoReceitaEmbalagem = item.embalagem;
                    nexoReceita.NexoReceitaUsoContinuo = item.usoContinuo;
                    nexoReceita.NexoReceitaViaAdministracao = item.viaAdministracao;
                    nexoReceita.NexoReceitaUnidade = item.unidade;
                    _pscContextFactory.NexoReceitas.Add(nexoReceita);
                }
                _auditoria.IniciaQuery();
                _pscContextFactory.SaveChanges();
                _auditoria.RealizaAuditoria();
            }
        }

        /// <summary>
        /// Builds the internal prescription as one header entry of type "I" plus one entry of type
        /// "M" per medication, all with status "T". Each entry is flagged as external and carries
        /// the external prescription id. BLLPrescricao then saves them in one call. With two
        /// medications, the array holds three entries.
        /// </summary>
        private void GravarPsc(DTOReceitaMevoGravar dtoReceitaMevo)
        {
            using (var _pscContextFactory = this._pscContextFactory.CreateDbContext())
            {
                var prescricoes = new List<DTOPscResumo>();
                var pscResumoCabecalho = new DTOPscResumo();
                // hspNum is narrowed to short. In C#'s default unchecked context a value outside
                // the short range wraps, so 40000 becomes -25536.
                pscResumoCabecalho.PscHsp = (short)dtoReceitaMevo.hspNum;
                pscResumoCabecalho.PscMed = dtoReceitaMevo.psvCod;
                pscResumoCabecalho.PscPac = dtoReceitaMevo.pacReg;
                pscResumoCabecalho.PscTip = "I";
                pscResumoCabecalho.PscStat = "T";
                pscResumoCabecalho.PscReceitaExterna = true;
                pscResumoCabecalho.PscTxtReceitaExterna = "";
                pscResumoCabecalho.PscCodIntegraNexodata = dtoReceitaMevo.idPrescricao;
                prescricoes.Add(pscResumoCabecalho);

                // Each medication's label becomes the text of its item entry. The header entry
                // keeps an empty text.
                foreach (var medicamento in dtoReceitaMevo.medicamentos)
                {
                    var pscResumoItem = new DTOPscResumo();
                    pscResumoItem.PscHsp = (short)dtoReceitaMevo.hspNum;
                    pscResumoItem.PscMed = dtoReceitaMevo.psvCod;
                    pscResumoItem.PscPac = dtoReceitaMevo.pacReg;
                    pscResumoItem.PscTip = "M";
                    pscResumoItem.PscStat = "T";
                    pscResumoItem.PscReceitaExterna = true;
                    pscResumoItem.PscTxtReceitaExterna = medicamento.label;
                    pscResumoItem.PscCodIntegraNexodata = dtoReceitaMevo.idPrescricao;
                    prescricoes.Add(pscResumoItem);
                }
                // The flags are set on the resolved instance before GravarReceita runs, so that
                // call sees this prescription as external and linked to idPrescricao.
                var bllPrescricao = _serviceProvider.GetRequiredService<BLLPrescricao>();
                bllPrescricao.receitaExterna = true;
                bllPrescricao.codIntegraNexodata = dtoReceitaMevo.idPrescricao;
                bllPrescricao.GravarReceita(prescricoes.ToArray());

            }
        }
    }
}
