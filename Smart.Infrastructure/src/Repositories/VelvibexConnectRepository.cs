using Dapper;
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.Agenda;
using Smart.Application.DTO.FilaDeEspera;
using Smart.Application.DTO.Guia.ConsultaGuiaSp;
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.DTO.Orcamento;
using Smart.Application.DTO.Paciente;
using Smart.Application.DTO.Prestador;
using Smart.Application.DTO.VelvibexConnect;
using Smart.Application.DTO.Requisicao;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Mapper.OdontoPlanoDenteFace;
using Smart.Application.Mapper.Paciente;
using Smart.Application.ServiceUtil;
using Ini = Smart.Application.ServiceUtil.Ini;
using Smart.Application.UTIL;
using Smart.Application.UTIL.Syncfusion;
using Smart.Domain.Constants;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public class VelvibexConnectRepository : IVelvibexConnectRepository
    {
        private readonly SmartDbContext _context;
        private readonly IUnitOfWork _unitOfWork;
        private readonly Ini _ini;
        private readonly IRequestContext _requestContext;
        private readonly InfoBancoService _infoBancoService;
        private readonly FusoHorario _fusoHorario;
        private readonly SyncFusion _syncFusion;

        public VelvibexConnectRepository(
            SmartDbContext context,
            IUnitOfWork unitOfWork,
            Ini ini,
            IRequestContext requestContext,
            InfoBancoService infoBancoService,
            FusoHorario fusoHorario,
            SyncFusion syncFusion)
        {
            _context = context;
            _unitOfWork = unitOfWork;
            _ini = ini;
            _requestContext = requestContext;
            _infoBancoService = infoBancoService;
            _fusoHorario = fusoHorario;
            _syncFusion = syncFusion;
        }

        /*
         * Atualiza o plano como sincronizado com o Sigop
         */
        public async Task AtualizaPlanoSincronizado(OdontoPlano odontoPlano, bool success)
        {
            // A null plan is a no-op, and nothing is committed.
            if (odontoPlano == null)
            {
                return;
            }
            // The sync flag is stored as "S" on success and "N" on failure, and it is committed at
            // once through the unit of work.
            odontoPlano.SincronizadoSigop = success ? "S" : "N";
            _context.Update(odontoPlano);
            await _unitOfWork.CommitAsync();
        }

        /*
         * Atualiza o orçamento como sincronizado com o Sigop
         */
        public async Task AtualizarOrcamentoSincronizado(dynamic orcamento, bool success)
        {
            // The dynamic argument must convert to DTOOrcamentoVelvibexConnect. Its budget code is
            // converted to int to find the budget.
            DTOOrcamentoVelvibexConnect orc = orcamento;

            int orpNum = Convert.ToInt32(orc.orcamentoCodigo);

            var orcamentoExistente = await _context.Orps
                .Where(o => o.OrpNum == orpNum)
                .FirstOrDefaultAsync();

            orcamentoExistente.SincronizadoSigop = success ? "S" : "N";
            _context.Update(orcamentoExistente);
            await _unitOfWork.CommitAsync();
        }


        public async Task<decimal> BuscarTotalOrcamento(int orpNum)
        {
            // Summing as decimal? makes an empty item set give null, which becomes 0 instead of an
            // error. The result is rounded to 2 places. For example, 3 × 33.333 = 99.999 becomes
            // 100.00.
            var totalItens = await _context.Iops
                .AsNoTracking()
                .Where(i => i.IopOrpNum == orpNum)
                .SumAsync(i => (decimal?)i.IopQtde * i.IopValor) ?? 0;

            return Math.Round(totalItens, 2);
        }
        public async Task<decimal> BuscarValorLiquidoOrcamento(int orpNum)
        {
            var orp = await _context.Orps
                .AsNoTracking()
                .Where(o => o.OrpNum == orpNum)
                .FirstOrDefaultAsync();

            var totalItens = await _context.Iops
                .AsNoTracking()
                .Where(i => i.IopOrpNum == orpNum)
                .SumAsync(i => (decimal?)i.IopQtde * i.IopValor) ?? 0;

            // Net value is the item total minus the budget discount, rounded to 2 places. For
            // example, 150.00 − 20.00 = 130.00.
            return Math.Round(totalItens - orp.OrpValDesc, 2);
        }
        public async Task<dynamic> BuscaSituacaoDente(OdontoPlano odontoPlano)
        {
            List<string> faces = new List<string>();

            // Only the first face row of the plan is used. Without one, an empty list is returned.
            OdontoPlanoDenteFace face = await _context.OdontoPlanoDenteFaces
                .AsNoTracking()
                .Where(f => f.OdontoPlano == odontoPlano.PlanoCod)
                .FirstOrDefaultAsync();

            if (face != null)
            {
                DTOOdontoPlanoDenteFace dto = OdontoPlanoDenteFaceDTOOdontoPlanoDenteFace.ToDto(face);
                // The join key on the tooth side is the plan's tooth code, not the row's own code.
                // The Where clause then keeps only teeth that match an odontogram tooth of this
                // plan's odontogram.
                Dente dente = await _context.Dentes
                    .Join(_context.OdontoDentes,
                        d => odontoPlano.DenteCod,
                        o => o.DenteCod,
                        (d, o) => new { Dente = d, OdontoDente = o })
                     .AsNoTracking()
                    .Where(x => x.Dente.DenteCod == x.OdontoDente.DenteCod && x.OdontoDente.OdontogramaCod == odontoPlano.OdontoCod)
                    .Select(x => x.Dente)
                    .FirstOrDefaultAsync();


                // Faces are added in this fixed order: left, right, top, low, center, fundo. A
                // face flagged on the plan but missing on the tooth adds an empty string.
                if (dto.FaceLeft)
                {
                    string stringFace = await ObterFaceNome(dente?.DenteFaceLeft);
                    faces.Add(stringFace);
                }
                if (dto.FaceRight)
                {
                    string stringFace = await ObterFaceNome(dente?.DenteFaceRight);
                    faces.Add(stringFace);
                }
                if (dto.FaceTop)
                {
                    var stringFace = await ObterFaceNome(dente?.DenteFaceTop);
                    faces.Add(stringFace);

                }
                if (dto.FaceLow)
                {
                    var stringFace = await ObterFaceNome(dente?.DenteFaceLow);
                    faces.Add(stringFace);
                }
                if (dto.FaceCenter)
                {
                    var stringFace = await ObterFaceNome(dente?.DenteFaceCenter);
                    faces.Add(stringFace);

                }
                if (dto.FaceFundo)
                {
                    var stringFace = await ObterFaceNome(dente?.DenteFaceFundo);
                    faces.Add(stringFace);
                }
            }

            return faces;
        }
        /*
         * Buscar o endpoint de agendamento no VelvibexConnect
         */
        public async Task<string> ObterEndpointAgendamentoAsync()
        {
            // Only the path registered under the id "AGENDAMENTO_SLOT" is returned. It is null
            // when not registered.
            return await _context.PconnectEndpoint
            .AsNoTracking()
            .Where(e => e.PconnectEndpointId == "AGENDAMENTO_SLOT")
            .Select(x => x.PconnectEndpointPath)
            .FirstOrDefaultAsync();
        }

        /*
         * Monta os dados do paciente pata enviar ao Velvibex Connect no caso do Agendamento não ter o paciente cadastrado na agenda eletrônica
         */
        public async Task<DTOPacienteDetalhe> ObterDadosPacienteAgendaAsync(int pacReg)
        {

            DTOPacienteDetalhe dto = null;

            var resultado = await _context.Pacs
                .AsNoTracking()
                .Where(x => x.PacReg == pacReg)
                .Join(_context.ClsPacs,
                    pac => pac.PacReg, // Chave da tabela Patient
                    cls => cls.ClsPPacReg,         // Chave da tabela PatientCpl
                    (pac, cls) => new { pac, cls })
                .FirstOrDefaultAsync();

            if (resultado != null)
            {
                Pac pac = resultado.pac;
                ClsPac pat = resultado.cls;

                dto = PacienteDTOPacienteDetalhe.ToDTO(pac, pat, null, DateTime.Now.Year, null);
                // A placeholder passport is always generated, with a random suffix from 1 to
                // 999999. A new one is made on every call, so it differs between calls for the
                // same patient.
                dto.clspNumPassaport = "888888-" + new Random().Next(1, 1000000).ToString();

                // RG and CPF are replaced with placeholders only when the stored value is null or
                // empty. Stored values are kept.
                if (string.IsNullOrEmpty(pat.ClspNumRg))
                {
                    dto.clspNumRg = "888888-" + new Random().Next(1, 1000000).ToString();
                }

                if (string.IsNullOrEmpty(pat.ClspNumCpf))
                {
                    dto.clspNumCpf = "888.888.888-88";
                }
            }
            return dto;
        }

        public async Task<DTOAgendamentoDetalhe> ObterDadosAgendamentoAgendaAsync(int agmMed, string agmLoc, DateTime dthrIni, string agmExt)
        {
            var query = from a in _context.Agms
                        join p in _context.Plns on a.Agm_cod equals p.PlnCod
                        join s in _context.AgendaEtapas on a.Agm_etp equals s.Agm_etp_cod
                        join x in _context.Cnvs on a.AgmCrtId equals x.CnvCod
                        join c in _context.Gccs on x.CnvCod equals c.GCpCnv
                        where a.AgmMed == agmMed && a.AgmLoc == agmLoc && a.AgmDthrIni == dthrIni && a.AgmExt == agmExt
                        select new DTOAgendamentoDetalhe
                        {
                            // The end time is moved back one whole day while its time of day is
                            // kept. For example, an end on day 10 at 14:30 becomes day 9 at 14:30.
                            // The confirmed, arrival and attendance times below get the same
                            // shift, and only when they have a value.
                            AGM_DTHR_FIM = a.AgmDthrFim.Date.AddDays(-1) + a.AgmDthrFim.TimeOfDay,
                            AGM_DTHR_CONFIRMADA = (a.AgmDthrConfirmada.HasValue)
                                ? a.AgmDthrConfirmada.Value.Date.AddDays(-1) + a.AgmDthrConfirmada.Value.TimeOfDay
                                : null,
                            AGM_DTHR_CHEGADA = (a.AgmDthrChegada.HasValue)
                                ? a.AgmDthrChegada.Value.Date.AddDays(-1) + a.AgmDthrChegada.Value.TimeOfDay
                                : null,
                            AGM_DTHR_ATEND = (a.AgmDthrAtend.HasValue)
                                ? a.AgmDthrAtend.Value.Date.AddDays(-1) + a.AgmDthrAtend.Value.TimeOfDay
                                : null,
                            PLANO_NOME = p.PlanoNome,
                            CNV_NOME = x.CnvNome,
                            CNV_CRT_CODIGO = Convert.ToInt32(a.AgmCrtId)
                        };

            return await query.FirstOrDefaultAsync();

        }
        public async Task<string> ObterCategoriaNomeAsync(int csmkCod)
        {
            // A missing category gives an empty string rather than null.
            return await _context.Csmks.AsNoTracking().Where(x => x.CsmkCod == csmkCod).Select(x => x.CsmkDesc).FirstOrDefaultAsync() ?? "";
        }
        public async Task<string> ObterProjetoNomeAsync(int empCod)
        {
            return await _context.Emps
                .Join(
                    _context.CtrSss,
                    Emp => Emp.EmpCod,   
                    Ctr => Ctr.CtrSEmpCod, 
                    (Emp, Ctr) => new { Emp, Ctr })
                .AsNoTracking()
                .Where(x => x.Ctr.CtrSTipoCtr == "P" && x.Emp.EmpCod == empCod)
                .Select(x => x.Emp.EmpNomeFantasia)
                .FirstOrDefaultAsync();
        }

        public async Task<Loc> ObterLocalAsync(string locCod)
        {
            return await _context.Locs.AsNoTracking().Where(e => e.LocCod == locCod).FirstOrDefaultAsync();
        }
        public async Task<string> ObterSetorNomeAsync(string strCod)
        {
            return await _context.Strs.AsNoTracking().Where(e => e.StrCod == strCod).Select(x => x.StrNome).FirstOrDefaultAsync();
        }

        public async Task<Usr> ObterUsuarioAsync(string usrLogin)
        {
            return await _context.Usrs.AsNoTracking().Where(e => e.UsrLogin == usrLogin).FirstOrDefaultAsync();
        }
        public async Task<DTORequisicao> EnviaEncerramentoAgendaAsync(DTOFilaDeEsperaListaFila fila)
        {
            string url = await _ini.GetIni("WEB", "PXCON_URL", "");
            if (string.IsNullOrEmpty(url))
            {
                throw new SmartWarningException("URL da integração velvibex connect não configurada");
            }

            var agm = await (from Agm in _context.Agms
                             join Pln in _context.Plns on Agm.Agm_cod equals Pln.PlnCod
                             join Cnv in _context.Cnvs on Agm.AgmCrtId equals Cnv.CnvCod

                             // Join condicional: Só executa se AgenValCod estiver preenchido
                             join Gcc in _context.Gccs on (fila.AgenValCod != null ? Cnv.CnvCod : null) equals
                                                          (fila.AgenValCod != null ? Gcc.GCpCnv : null)
                                                          into gccJoin
                             from Gcc in gccJoin.DefaultIfEmpty()

                                 // Join condicional: Só executa se Gcc for preenchido (o que depende do join anterior)
                             join Smk in _context.Smks on (Gcc != null ? Gcc.GCpSmkCodigoOdo : null) equals
                                                          (Smk.SmkCod)
                                                          into smkJoin
                             from Smk in smkJoin.DefaultIfEmpty()

                             join Ctf in _context.Ctfs on Smk.SmkCtf equals Ctf.CtfCod
                             join Fle in _context.Fles on Agm.AgmCenagPacFle equals Fle.FleCod
                             join Psv in _context.Psvs on Agm.AgmMed equals Psv.PsvCod
                             where Agm.AgmReg == fila.AgenReg
                             select new { Agm, Pln, Cnv, Gcc, Smk, Ctf, Fle, Psv }).FirstOrDefaultAsync();



            // Verifica se o agendamento foi realizado no Odonto sigop
            if (!fila.AgenQtdeExecutada.HasValue && !fila.AgenQtdeProgramada.HasValue)
            {
                return null;
            }
            var loc = await (from Loc in _context.Locs
                             where Loc.LocCod == fila.AgenLoc
                             select Loc).FirstOrDefaultAsync();



            var usuario = await (from Usr in _context.Usrs
                                 where Usr.UsrLogin == fila.UsrLogin
                                 select Usr).FirstOrDefaultAsync();



            DateTime dthrChegada = fila.AgenDthrIni;

            // When anything was executed, the arrival time is reported 15 minutes before the
            // scheduled start. For example, a start at 10:00 gives an arrival at 09:45. Otherwise
            // the arrival equals the start.
            if (fila.AgenQtdeExecutada > 0)
            {
                dthrChegada = fila.AgenDthrIni.AddMinutes(-15);
            }
            var paciente = await ObterDadosPacienteAgendaAsync(fila.AgenPac.Value);

            VelvibexConnectFila msg = new VelvibexConnectFila()
            {
                idAgendamento = agm.Agm.AgmReg.ToString(),
                medicoCodigo = agm.Psv.PsvCod,
                medicoNome = agm.Psv.PsvNome.Trim(),
                confirmada = fila.AgenConf == 0 ? "N" : "S",
                agendamentoExterno = "N",
                cancelado = fila.AgenCancel == 0 ? "N" : fila.AgenCancel == 1 ? "S" : fila.AgenCancel == 2 ? "S" : "S",
                nomeSocialAlertar = paciente.clspNomeSocial != null ? "S" : "N",
                horarios = new List<DTOHorario>(),
                status = new DTOStatus(),
                paciente = new DTOPaciente()
            };

            msg.horarios.Add(new DTOHorario()
            {
                dataHoraDe = agm.Agm.AgmDthrIni.ToString("yyyy-MM-ddTHH:mm:ss.fff").Trim(),
                dataHoraPara = agm.Agm.AgmDthrFim.ToString("yyyy-MM-ddTHH:mm:ss.fff").Trim()
            });

            msg.status = new DTOStatus()
            {
                dataHora = dthrChegada.ToString("yyyy-MM-ddTHH:mm:ss.fff").Trim(),
                codigo = fila.AgenQtdeExecutada == 1 ? "ED" : "EE",
                nomeUsuario = null
            };

            msg.paciente = new DTOPaciente()
            {
                pacienteCodigo = agm.Agm.AgmPacReg.ToString(),
                pacienteNome = paciente.pacNome.Trim(),
                cpf = paciente.clspNumCpf.Trim(),
                rg = paciente.clspNumRg.Trim(),
                passaporte = paciente.clspNumPassaport.Trim(),
                dataNascimento = Convert.ToDateTime(paciente.clspDtNasc).ToString("yyyy-MM-ddTHH:mm:ss.fff").Trim(),
                nomeMae = paciente.clspMaeNomeResp?.Trim() ?? "MAE IGNORADA",
                celular = paciente.clspNumCel == null ? "888888-" + new Random().Next(1, 1000000).ToString() : paciente.clspNumCel.Trim(),
                cns = paciente.clspNumCnsAssoc == null ? "898001160082946" : paciente.clspNumCnsAssoc.Trim(),
            };

            msg.convenio = new Application.DTO.Convenio.DTOConvenioCabecalio()
            {
                convenioCodigo = agm.Cnv.CnvCod,
                convenioNome = agm.Cnv.CnvNome,

                planoCodigo = agm.Agm.PlanoCod,
                planoNome = agm.Pln.PlanoNome,

                faleCerteMtr = agm.Agm.AgmMatriculaFle ?? "6754897",
                faleCerteNome = agm.Fle.FleNome,
                nomeCategoria = agm.Smk?.SmkCsmkCod == null ? agm.Ctf.CtfNome : await ObterCategoriaNomeAsync((int)agm.Smk.SmkCsmkCod)
            };

            if (msg.convenio.nomeCategoria == "ISENÇÃO EXPRESSA DE PAGAMENTO" || msg.convenio.nomeCategoria == "ISENÇÃO ESPECIAL COM VALIDADE")
            {
                msg.convenio.exclusao = true;
            }

            string categoriaNome;

            // Without a category code on the service, the category name is taken from the service
            // class (Ctf) that matches the service's class code and type.
            if (agm.Smk?.SmkCsmkCod == null)
            {
                categoriaNome = await _context.Ctfs
                   .Where(e => e.CtfCod == agm.Smk.SmkCtf &&
                               e.CtfTipo == agm.Smk.SmkTipo)
                   .Select(e => e.CtfNome)
                   .FirstOrDefaultAsync();
            }
            else
            {
                categoriaNome = await ObterCategoriaNomeAsync((int)agm.Smk?.SmkCsmkCod);
            }

            msg.guia = new DTOGuia()
            {
                idExterno = agm.Agm.AgmReg.ToString(),
                codigoWorkflow = agm.Smk?.SmkCod,
                guiaCodigo = agm.Smk?.SmkCod,
                tipoGuia = agm.Smk?.SmkTipo
            };
            msg.guia.itens.Add(new Application.DTO.Guia.DTOGuiaItem
            {
                idExterno = agm.Agm.AgmPacReg.ToString(),
                servicoCodigo = agm.Smk.SmkCod.Trim(),
                nomeCategoria = categoriaNome,
                serv = new DTOServico()
                {
                    procedimentoCodigo = agm.Smk.SmkCod.Trim(),
                    procedimentoNome = agm.Smk.SmkNome.Trim(),
                },
                convenio = new Application.DTO.Guia.DTOGuiaConvenio()
                {
                    convenioCodigo = agm.Cnv.CnvCod,
                    convenioNome = agm.Cnv.CnvNome,
                    planoCodigo = agm.Agm.PlanoCod,
                    planoNome = agm.Pln.PlanoNome,
                    faleCerteMtr = agm.Agm.AgmMatriculaFle ?? "6754897",
                    faleCerteNome = agm.Fle.FleNome,
                },
                prestador = new DTOPrestador()
                {
                    prestadorCodigo = agm.Psv.PsvCod,
                    prestadorNome = agm.Psv.PsvNome,
                    solicitanteEditavel = true,
                    stSolicitanteCod = agm.Agm.AgmMed,
                    stSolicitanteNome = agm.Psv.PsvNome,
                    cboCodigo = "223405",
                    cboDescricao = "Odontólogo"
                },
                qtdeSolicitada = fila.AgenQtdeExecutada > 0 ? fila.AgenQtdeExecutada : (fila.AgenQtdeProgramada > 0 ? fila.AgenQtdeProgramada : 1),
                valorCh = 0,
                valorCo = 0,
                valorFilme = 0,
                valorIndireto = 0,
                valorMaterial = 0,
                valorMedicamento = 0,
                valorTotal = 0
            });
            msg.idAgendamentoExterno = null;
            msg.tipoAgendamento = fila.AgenDtipo.Value;

            var usr = new DTOVelvibexConnectUsuario
            {
                idLogIntegracao = usuario.UsrReg.ToString(),
                login = usuario.UsrLogin,
                nome = usuario.UsrNome,
                email = usuario.UsrEmail,
                senha = null, // Nao enviar senha, por seguranca
                ativo = usuario.UsrAtivoSn ? "S" : "N",
                ehAdministrador = false,
                primeiroAcesso = false,
                dataHoraUltimoAcesso = DateTime.Now,
                dataCadastro = DateTime.Now
            };
            msg.usuario = usr;

            // The scheduling path is appended to the configured base URL. The base URL is
            // therefore expected to have no trailing path of its own.
            url += "/api/agendamentos/modalidade/SLOT/estabelecimentos/EA0112032231920";

            string usuarioVelvibex = await _ini.GetIni("WEB", "PXUSR", "");
            if (usuarioVelvibex == "")
            {
                throw new SmartWarningException("Usuário VelvibexConnect não configurado");
            }
            string senha = await _ini.GetIni("WEB", "PXPWD", "");
            if (senha == "")
            {
                throw new SmartWarningException("Senha VelvibexConnect não configurada");
            }

            // Basic authentication: "user:password" is encoded as UTF-8 and then Base64. Both
            // values must be configured, or a warning exception stops the request.
            string credenciaisConvertidas = Convert.ToBase64String(Encoding.UTF8.GetBytes($"{usuarioVelvibex}:{senha}"));

            var headers = new List<DTOHeader>();
            var head = new DTOHeader();
            head.key = "Authorization";
            head.value = "Basic " + credenciaisConvertidas;
            headers.Add(head);

            DTORequisicao req = new DTORequisicao()
            {
                url = url,
                metodo = "PUT",
                headers = headers,
                body = System.Text.Json.JsonSerializer.Serialize(msg)
            };

            return req;
        }
        public async Task<DTORequisicao> EnviaOdontologiaSigop(Rcl rcl)
        {
            string url = await _ini.GetIni("WEB", "PXCON_URL", "");
            if (string.IsNullOrEmpty(url))
            {
                throw new SmartWarningException("URL da integração velvibex connect não configurada");
            }


            var odontoPlanoRcl = await _context.OdontoPlanoRcls
                .Where(x => x.RclPac == rcl.RclPac && x.RclCod == rcl.RclCod && x.RclTpcod == rcl.RclTpcod && x.RclDthr == rcl.RclDthr)
                .FirstOrDefaultAsync();


            // A clinical record with neither a treatment series nor a number, or with no plan-link
            // row, cannot be tied to a plan, so it is rejected.
            if ((!rcl.RclOsm.HasValue && !rcl.RclOsmSerie.HasValue) || odontoPlanoRcl == null)
            {
                throw new SmartWarningException("O Registro clínico informado não possui vinculo com nenhum plano de tratamento.");
            }

            var odontoPlano = await _context.OdontoPlanos
                .Where(x => x.PlanoCod == odontoPlanoRcl.PlanoCod &&
                            x.OsmSerie == rcl.RclOsmSerie &&
                            x.OsmNum == rcl.RclOsm &&
                            x.SmmNum == rcl.RclSmm)
                .FirstOrDefaultAsync();
            
            // The plan must match the record's plan, series, number and Smm together.
            if (odontoPlano == null)
            {
                throw new SmartWarningException("Plano de tratamento não encontrado");
            }
            var odontograma = await _context.Odontos
                .Where(x => x.OdontoCod == odontoPlano.OdontoCod)
                .FirstOrDefaultAsync();

            int denteCod = 0;
            string local = "";
            List<string> faces = new List<string>();
            // "faces" is filled only when the plan points at a tooth. Otherwise it stays empty and
            // no faces list is sent.
            if (odontoPlano.DenteCod != null)
            {
                var odontoDente = await _context.OdontoDentes
                    .Where(d => d.DenteCod == odontoPlano.DenteCod)
                    .FirstOrDefaultAsync();

                var dente = await _context.Dentes
                    .Where(d => d.DenteCod == odontoDente.DenteCod)
                    .FirstOrDefaultAsync();

                denteCod = dente.DenteCod;
                faces = await BuscaSituacaoDente(odontoPlano);

            }
            if (odontoPlano.OdontoRaizCod != null)
            {
                var odontoRaiz = await _context.OdontoRaizs
                    .Where(d => d.OdontoRaizCod == odontoPlano.OdontoRaizCod)
                    .FirstOrDefaultAsync();

                var denteRaiz = await _context.Dentes
                    .Where(d => d.DenteCod == odontoRaiz.DenteRaizCod)
                    .FirstOrDefaultAsync();
                local = "Raiz " + denteRaiz.DenteCod;
            }
            if (odontoPlano.OdontoArcadaCod != null)
            {
                var odontoArcada = await _context.OdontoArcadas
                    .Where(d => d.OdontoArcadaCod == odontoPlano.OdontoArcadaCod)
                    .FirstOrDefaultAsync();

                var arcada = await _context.DenteArcada
                    .Where(d => d.ArcadaCod == odontoArcada.ArcadaCod)
                    .FirstOrDefaultAsync();

                local = "Arcada " + arcada.ArcadaNome;
            }
            if (odontoPlano.OdontoHemiarcoCod != null)
            {
                var odontoHemiarco = await _context.OdontoHemiarcos
                    .Where(d => d.OdontoHemiarcoCod == odontoPlano.OdontoHemiarcoCod)
                    .FirstOrDefaultAsync();

                var hemiarco = await _context.DenteHemiarcos
                    .Where(d => d.HemiarcoCod == odontoHemiarco.HemiarcoCod)
                    .FirstOrDefaultAsync();

                local = "Hemiarco " + hemiarco.HemiarcoNome;
            }
            if (odontoPlano.OdontoSextanteCod != null)
            {
                var odontoSextante = await _context.OdontoSextantes
                    .Where(d => d.OdontoSextanteCod == odontoPlano.OdontoSextanteCod)
                    .FirstOrDefaultAsync();

                var sextante = await _context.DenteSextantes
                    .Where(d => d.DenteSextanteCod == odontoSextante.SextanteCod)
                    .FirstOrDefaultAsync();

                local = "Sextante " + sextante.DenteSextanteNome;
            }
            if (odontoPlano.OdontoLocalCod != null)
            {
                var odontoLocal = await _context.OdontoLocals
                    .Where(d => d.OdontoLocalId == odontoPlano.OdontoLocalCod)
                    .FirstOrDefaultAsync();

                local = odontoLocal.OdontoLocalDescr;

            }
            // The order of these blocks matters. Each later block overwrites "local", so the free
            // text always wins when present. After it comes the local code, then sextant,
            // hemi-arch, arch and root.
            if (!string.IsNullOrEmpty(odontoPlano.OdontoLocalTexto))
            {
                local = odontoPlano.OdontoLocalTexto;
            }

            var smk = await _context.Smks
                .Where(s => s.SmkCod == odontoPlano.SmkCod && s.SmkTipo == odontoPlano.SmkTipo)
                .FirstOrDefaultAsync();

            var ogp = await _context.Ogps
                .Where(o => o.OgpId == odontoPlano.OgpCod)
                .FirstOrDefaultAsync();

            var osm = await _context.Osms
                .Where(x => x.OsmSerie == odontoPlano.OsmSerie && x.OsmNum == odontoPlano.OsmNum)
                .FirstOrDefaultAsync();

            var psvNome = await _context.Psvs
                .Where(x => x.PsvCod == odontograma.OdontoPsvCod)
                .Select(x => x.PsvNome)
                .FirstOrDefaultAsync();

            var pacNome = await _context.Pacs
                .Where(x => x.PacReg == odontograma.OdontoPac)
                .Select(x => x.PacNome)
                .FirstOrDefaultAsync();

            String cdgTexto = "";

            var cdg = await _context.Cdgs
                .Where(x => x.CdgSerie == rcl.RclCdgSerie && x.CdgNum == rcl.RclCdgNum)
                .FirstOrDefaultAsync();

            var psvRcl = await _context.Psvs
               .Where(x => x.PsvCod == rcl.RclMed)
               .FirstOrDefaultAsync();

            // A positive CdgCaxId means the document text is read from the database that Caxs row
            // points to, using a separate context. If the document is not found there, the text
            // stays empty.
            if (cdg?.CdgCaxId != null && cdg.CdgCaxId > 0)
            {
                var caxBanco = await _context.Caxs.Where(x => x.CaxId == cdg.CdgCaxId).FirstOrDefaultAsync();
                var conexaoBanco = new ConexaoBanco(caxBanco,_infoBancoService._tipoBanco);
                var dbContext = new SmartDbCaxContext(conexaoBanco);
                var caxCdg = await dbContext.Cdg.Where(x => x.CdgSerie == rcl.RclCdgSerie && x.CdgNum == rcl.RclCdgNum).FirstOrDefaultAsync();
                if (caxCdg != null)
                {
                    cdgTexto = caxCdg.CdgTexto;
                }
            }
            else
            {
                cdgTexto = cdg?.CdgTexto;
            }

            var ctf = await _context.Ctfs.Where(x => x.CtfCod == smk.SmkCtf && x.CtfTipo == odontoPlano.SmkTipo).FirstOrDefaultAsync();

            var csmk = await _context.Csmks.Where(x => x.CsmkCod == smk.SmkCsmkCod).FirstOrDefaultAsync();

            var agm = await _context.Agms.Where(x => x.AgmOsmNum == rcl.RclOsm && x.AgmOsmSerie == rcl.RclOsmSerie).FirstOrDefaultAsync();

            DTOOdontologiaVelvibexConnect odontologia = new DTOOdontologiaVelvibexConnect()
            {
                idTratamento = odontograma.OdontoCod,
                pacienteCodigo = odontograma.OdontoPac,
                pacienteNome = pacNome.Trim(),
                dataDocumento = odontograma.OdontoDthr.ToString("yyyy-MM-ddTHH:mm:ss.fff").Trim(),
                planoPrestadorCodigo = odontograma.OdontoPsvCod,
                planoPrestadorNome = psvNome.Trim(),
                status = odontograma.OdontoStatus.Trim(),
                possuiAparelho = odontograma.OdontoPossuiAparelho == true ? 1 : 0,
                possuiContencao = odontograma.OdontoPossuiContencao == true ? 1 : 0,
                proteseTotalSuperior = odontograma.ProteseTotalSuperior == true ? 1 : 0,
                proteseTotalnferior = odontograma.ProteseTotalInferior == true ? 1 : 0,
                deciduo = odontograma.Deciduo == true ? 1 : 0,
                dataEncerramento = odontograma.DthrEncerramento == null ? "" : odontograma.DthrEncerramento.Value.ToString("yyyy-MM-ddTHH:mm:ss.fff").Trim(),
                tratamento = new List<DTOOdontologiaTratamento>()
            };


            DateTime hora = await _fusoHorario.ObterHoraUnidade();

            DTOOdontologiaTratamento dtoTratamento = new DTOOdontologiaTratamento()
            {
                tratamentoDataCadastro = odontoPlano.PlanoDthr.ToString("yyyy-MM-ddTHH:mm:ss.fff").Trim(),
                tratamentoDataExecucao = odontoPlano.PlanoDthrExecucao == null ? hora.ToString("yyyy-MM-ddTHH:mm:ss.fff").Trim() : odontoPlano.PlanoDthrExecucao.Value.ToString("yyyy-MM-ddTHH:mm:ss.fff").Trim(),
                tratamentoDente = denteCod,
                tratamentoLocal = local?.Trim() ?? "",
                tratamentoStatus = odontoPlano.PlanoStatus?.Trim() ?? "",
                classeTipo = smk.SmkTipo.Trim(),
                classeCodigo = smk.SmkCod.Trim(),
                classeNome = ctf.CtfNome.Trim(),
                servicoCodigo = smk.SmkCod.Trim(),
                servicoNome = smk.SmkNome.Trim(),
                atendimentoSerie = odontoPlano.OsmSerie ?? 0,
                atendimentoNumero = odontoPlano.OsmNum ?? 0,
                atendimentoData = osm.OsmDthr.ToString("yyyy-MM-ddTHH:mm:ss.fff").Trim(),
                agendamentoCodigo = agm?.AgmId,
                orcamentoCodigo = rcl?.RclOrpNum,
                prestadorCodigo = psvRcl.PsvCod,
                prestadorNome = psvRcl.PsvNome.Trim(),
                documentoData = rcl.RclDthr.ToString("yyyy-MM-ddTHH:mm:ss.fff").Trim(),
                documentoSerie = rcl.RclCdgSerie ?? 0,
                documentoNumero = rcl.RclCdgNum ?? 0,
                documentoStatus = rcl.RclStat?.Trim() ?? "",
                base64 = cdgTexto ?? ""
            };
            if (csmk != null)
            {
                dtoTratamento.categoriaNome = csmk.CsmkDesc;
                dtoTratamento.categoriaCodigo = csmk.CsmkCod.ToString();
            }
            if (faces.Count > 0)
            {
                dtoTratamento.faces = new List<string>();
                dtoTratamento.faces.AddRange(faces);
            }

            var rcds = await _context.Rcds.AsNoTracking().Where(r => r.RcdRclPac == rcl.RclPac && r.RcdRclTpcod == rcl.RclTpcod && r.RcdRclCod == rcl.RclCod && r.RcdRclDthr == rcl.RclDthr).ToListAsync();

            if (dtoTratamento.resultado == null)
            {
                dtoTratamento.resultado = new List<DTOOdontologiaResultado>();
            }

            // The result list is either one entry per stored attribute row or, when there are no
            // rows, a single "Texto Livre" entry. The two are never mixed.
            if (rcds.Count() > 0)
            {
                foreach (Rcd rcd in rcds)
                {
                    DTOOdontologiaResultado rsd = new DTOOdontologiaResultado()
                    {
                        atributo = rcd.RcdAtrNum.ToString(),
                        valor = rcd.RcdValor,
                        codigo = rcd.RcdDscCod.ToString()
                    };
                    dtoTratamento.resultado.Add(rsd);
                }
            }
            else
            {
                string? textoLivre;
                try
                {
                    // Text that starts with "{\rtf" after leading whitespace is treated as RTF and
                    // converted to plain text. Any other text is sent as it is.
                    if (!string.IsNullOrEmpty(rcl.RclTxt) && rcl.RclTxt.TrimStart().StartsWith("{\\rtf"))
                    {
                        textoLivre = _syncFusion.ConvertRtfToPlainText(rcl.RclTxt);
                    }
                    else
                    {
                        textoLivre = rcl.RclTxt ?? "";
                    }
                }
                catch
                {
                    textoLivre = rcl.RclTxt ?? "";
                }
                DTOOdontologiaResultado rest = new DTOOdontologiaResultado()
                {
                    atributo = "Texto Livre",
                    valor = textoLivre,
                    codigo = "Texto Livre"
                };
                dtoTratamento.resultado.Add(rest);
            }
            
            odontologia.tratamento.Add(dtoTratamento);

            url += "/api/v1/smart/resultado/pep/odontograma";

            string usuarioVelvibex = await _ini.GetIni("WEB", "PXUSR", "");
            if (usuarioVelvibex == "")
            {
                throw new SmartWarningException("Usuário VelvibexConnect não configurado");
            }
            string senha = await _ini.GetIni("WEB", "PXPWD", "");
            if (senha == "")
            {
                throw new SmartWarningException("Senha VelvibexConnect não configurada");
            }

            string credenciaisConvertidas = Convert.ToBase64String(Encoding.UTF8.GetBytes($"{usuarioVelvibex}:{senha}"));

            var headers = new List<DTOHeader>();
            var head = new DTOHeader();
            head.key = "Authorization";
            head.value = "Basic " + credenciaisConvertidas;
            headers.Add(head);

            DTORequisicao req = new DTORequisicao()
            {
                url = url,
                metodo = "POST",
                headers = headers,
                body = System.Text.Json.JsonSerializer.Serialize(odontologia, new JsonSerializerOptions
                {
                    Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
                })
            };

            return req;
        }

        public async Task<string> ObterFaceNome(int? faceCod)
        {
            // A null face code gives an empty string without querying.
            if (!faceCod.HasValue)
            {
                return "";
            }

            string face = await _context.Faces
            .AsNoTracking()
            .Where(f => f.FaceCod == faceCod.Value)
            .Select(f => f.FaceNome)
            .FirstOrDefaultAsync();

            // Only the first two characters of the face name are kept, plus a trailing space, so
            // that several faces can be joined one after another. For example, a name starting
            // with "Me" gives "Me ". A missing or blank name gives an empty string, so nothing is
            // added for that face.
            return string.IsNullOrWhiteSpace(face) ? "" : face.Substring(0, 2) + " ";
        }
        
        public async Task<string> ObterLocalDescricao(OdontoPlano plano)
        {
            string localPlano = "";

            int? denteCod = await _context.OdontoDentes
                 .Join(
                         _context.Dentes,
                         odontoDente => odontoDente.DenteCod,
                         dente => dente.DenteCod,
                         (odontoDente, dente) => new { odontoDente, dente })
                 .AsNoTracking()
                 .Where(x => x.dente.DenteCod == plano.DenteCod && x.odontoDente.OdontogramaCod == plano.OdontoCod)
                 .Select(x => x.dente.DenteCod)
                 .FirstOrDefaultAsync();

            OdontoPlanoDenteFace face = await _context.OdontoPlanoDenteFaces
                .AsNoTracking()
                .Where(f => f.OdontoPlano == plano.PlanoCod)
                .FirstOrDefaultAsync();


            if (face != null)
            {
                DTOOdontoPlanoDenteFace dto = OdontoPlanoDenteFaceDTOOdontoPlanoDenteFace.ToDto(face);
                Dente dente = await _context.Dentes
                    .Join(_context.OdontoDentes,
                        d => plano.DenteCod,
                        o => o.DenteCod,
                        (d, o) => new { Dente = d, OdontoDente = o })
                     .AsNoTracking()
                    .Where(x => x.Dente.DenteCod == x.OdontoDente.DenteCod && x.OdontoDente.OdontogramaCod == plano.OdontoCod)
                    .Select(x => x.Dente)
                    .FirstOrDefaultAsync();


                if (dto.FaceLeft)
                {
                    string stringFace = await ObterFaceNome(dente?.DenteFaceLeft);
                    localPlano += stringFace;
                }
                if (dto.FaceRight)
                {
                    string stringFace = await ObterFaceNome(dente?.DenteFaceRight);
                    localPlano += stringFace;
                }
                if (dto.FaceTop)
                {
                    var stringFace = await ObterFaceNome(dente?.DenteFaceTop);
                    localPlano += stringFace;
                }
                if (dto.FaceLow)
                {
                    var stringFace = await ObterFaceNome(dente?.DenteFaceLow);
                    localPlano += stringFace;
                }
                if (dto.FaceCenter)
                {
                    var stringFace = await ObterFaceNome(dente?.DenteFaceCenter);
                    localPlano += stringFace;

                }
                if (dto.FaceFundo)
                {
                    var stringFace = await ObterFaceNome(dente?.DenteFaceFundo);
                    localPlano += stringFace;
                }

                // The "Face(s) " prefix is added only when at least one face produced text. For
                // example, two faces give "Face(s) Me Di" once the trailing space is trimmed.
                if (!string.IsNullOrWhiteSpace(localPlano))
                {
                    localPlano = "Face(s) " + localPlano.Trim();
                }
            }

            // Only one location kind is looked up, in this order: root, arch, hemi-arch, sextant,
            // then local code. Each is checked only when its code is above zero. When a root,
            // arch, hemi-arch or sextant name is found, that name is returned at once. This
            // replaces any face text and skips the free text below.
            if (plano.OdontoRaizCod != null && plano.OdontoRaizCod > 0)
            {
                var raizDente = await (from r in _context.OdontoRaizs.AsNoTracking()
                                       join d in _context.Dentes.AsNoTracking()
                                       on r.DenteRaizCod equals d.DenteCod
                                       where r.OdontoRaizCod == plano.OdontoRaizCod && r.DenteRaizCod == denteCod
                                       select d.DenteCod).FirstOrDefaultAsync();
                if (raizDente > 0)
                {
                    return "Raiz " + raizDente;
                }
            }
            else if (plano.OdontoArcadaCod != null && plano.OdontoArcadaCod > 0)
            {
                var arcada = await (from odontoArcada in _context.OdontoArcadas
                                    join arcadaEntity in _context.DenteArcada
                                    on odontoArcada.ArcadaCod equals arcadaEntity.ArcadaCod
                                    where odontoArcada.OdontoArcadaCod == plano.OdontoArcadaCod
                                    select arcadaEntity.ArcadaNome)
                          .FirstOrDefaultAsync();

                if (!string.IsNullOrWhiteSpace(arcada))
                {
                    return "Arcada " + arcada;
                }
            }
            else if (plano.OdontoHemiarcoCod != null && plano.OdontoHemiarcoCod > 0)
            {
                var hemiarco = await (from odontoHemiarco in _context.OdontoHemiarcos
                                      join hemiarcoEntity in _context.DenteHemiarcos
                                      on odontoHemiarco.HemiarcoCod equals hemiarcoEntity.HemiarcoCod
                                      where odontoHemiarco.OdontoHemiarcoCod == plano.OdontoHemiarcoCod
                                      select hemiarcoEntity.HemiarcoNome)
                          .FirstOrDefaultAsync();

                if (!string.IsNullOrWhiteSpace(hemiarco))
                {
                    return "Hemiarco " + hemiarco;
                }
            }
            else if (plano.OdontoSextanteCod != null && plano.OdontoSextanteCod > 0)
            {
                var sextante = await (from odontoSextante in _context.OdontoSextantes
                                      join sextanteEntity in _context.DenteSextantes
                                      on odontoSextante.SextanteCod equals sextanteEntity.DenteSextanteCod
                                      where odontoSextante.OdontoSextanteCod == plano.OdontoSextanteCod
                                      select sextanteEntity.DenteSextanteNome)
                         .FirstOrDefaultAsync();

                if (!string.IsNullOrWhiteSpace(sextante))
                {
                    return "Sextante " + sextante;
                }
            }
            else if (plano.OdontoLocalCod != null && plano.OdontoLocalCod > 0)
            {
                // If no description is found, the face text built above is kept. The free text is
                // still appended after it.
                localPlano = await _context.OdontoLocals
                   .AsNoTracking()
                    .Where(x => x.OdontoLocalId == plano.OdontoLocalCod)
                    .Select(x => x.OdontoLocalDescr)
                    .FirstOrDefaultAsync() ?? localPlano;
            }

            // The free text is appended after a space, and the trailing Trim removes the leading
            // space when nothing came before it. For example, an empty location plus "distal"
            // gives "distal".
            if (!string.IsNullOrWhiteSpace(plano.OdontoLocalTexto))
            {
                localPlano += " " + plano.OdontoLocalTexto;
            }

            return localPlano?.Trim();
        }
        public async Task<Orp> GetOrp(int orpNum)
        {
            var orp = await _context.Orps.
                AsNoTracking()
                .Where(x => x.OrpNum == orpNum)
                .FirstOrDefaultAsync();

            return orp;
        }
        public async Task<Iop> GetIops(int orpNum)
        {
            var orp = await _context.Iops.
                AsNoTracking()
                .Where(x => x.IopOrpNum == orpNum)
                .FirstOrDefaultAsync();

            return orp;
        }
        public async Task<DTOPacienteDetalhe> ObterPacienteDetalheAsync(int pacReg)
        {
            DTOPacienteDetalhe dto = null;

            var resultado = await _context.Pacs
                .AsNoTracking()
                .Where(x => x.PacReg == pacReg)
                .Join(_context.ClsPacs,
                    pac => pac.PacReg, // Chave da tabela Patient
                    cls => cls.ClsPPacReg,         // Chave da tabela PatientCpl
                    (pac, cls) => new { pac, cls })
                .FirstOrDefaultAsync();

            if (resultado != null)
            {
                Pac pac = resultado.pac;
                ClsPac pat = resultado.cls;

                dto = PacienteDTOPacienteDetalhe.ToDTO(pac, pat, null, DateTime.Now.Year, null);

                // Same placeholder rules as ObterDadosPacienteAgendaAsync: the passport is always
                // random, and RG and CPF are filled only when empty.
                dto.clspNumPassaport = "888888-" + new Random().Next(1, 1000000).ToString();
                if (string.IsNullOrEmpty(pat.ClspNumRg))
                {
                    dto.clspNumRg = "888888-" + new Random().Next(1, 1000000).ToString();
                }
                if (string.IsNullOrEmpty(pat.ClspNumCpf))
                {
                    dto.clspNumCpf = "888.888.888-88";
                }
            }
            return dto;
        }
        public async Task<OdontoPlano> GetOdontoPlano(int orpNum)
        {
            var plano = await _context.OdontoPlanos.
                AsNoTracking()
                .Where(x => x.OrpNum == orpNum)
                .FirstOrDefaultAsync();

            return plano;
        }
        public async Task<List<DTOOdontoItem>> ObterItensOdontoAsync(int orpNum)
        {
            var itens = await _context.OdontoPlanos
                .AsNoTracking()
                .Where(x => x.OrpNum == orpNum)
                .Select(p => new DTOOdontoItem
                {
                    CodigoSmk = p.SmkCod,
                    DescricaoProc = p.SmkCod,
                    TabelaProc = p.SmkTipo == "CO" ? "CBHPT" : p.SmkTipo,
                    TabelaProcCodigo = p.SmkTipo == "CO" ? "6" : (p.SmkTipo == "SR" ? "19" : "0"),
                    Sigla = p.SmkCod,
                    CodigoProcedimento = p.SmkCod,
                    Observacao = p.OdontoLocalTexto,
                    Quantidade = p.Qtde,
                    SerieOsm = p.OsmSerie,
                    NumeroOsm = p.OsmNum,
                    ValorUni = p.PlanoValOrcGlosa,
                    SmkCod = p.SmkCod,
                    SmkTipo = p.SmkTipo,
                    CodigoPlano = p.PlanoCod,
                    Status = p.PlanoStatus,

                    DenteCod = p.DenteCod,

                    IdentDente = p.OdontoDenteCodNavigation != null
                        ? p.OdontoDenteCodNavigation.DenteCod
                        : p.OdontoRaizCod != null
                            ? p.OdontoRaizCodNavigation.DenteRaizCod
                            : p.DenteCod
                })
                .OrderBy(p => p.DescricaoProc)
                .ToListAsync();

            return itens;
        }
        public async Task<DTOOrcamentoDetalhe> ObterOrcamentoDetalheAsync(int orpNum)
        {
            var detalhe = new DTOOrcamentoDetalhe();
            var subtitulo = "";


            var orcamento = await _context.Orps.
                AsNoTracking()
                .Where(x => x.OrpNum == orpNum)
                .FirstOrDefaultAsync();

            // An unknown budget number gives null rather than an empty detail object.
            if (orcamento == null)
            {
                return null;
            }

            // Same item total as BuscarTotalOrcamento, but not rounded here. An empty budget gives
            // 0.
            var total = await _context.Iops
                .AsNoTracking()
                .Where(i => i.IopOrpNum == orpNum)
                .SumAsync(i => (decimal?)i.IopQtde * i.IopValor) ?? 0;


            detalhe.OrpNum = orcamento.OrpNum;
            detalhe.OrpDthr = orcamento.OrpDthr;
            detalhe.PacCod = orcamento.OrpPacReg;
            detalhe.PacNome = orcamento.OrpPacNome;
            detalhe.OrpValOrig = total;
            detalhe.OrpValDesc = orcamento.OrpValDesc;
            // The net total is total minus discount without rounding. This is unlike
            // BuscarValorLiquidoOrcamento.
            detalhe.OrpValTotal = total - orcamento.OrpValDesc;
            detalhe.OrpStatus = orcamento.OrpStatus;
            detalhe.OrpQtdMedAprov = orcamento.OrpQtdMedAprov;
            detalhe.OrpQtdMedProgr = orcamento.OrpQtdMedProgr;
            detalhe.OrpPropDthr = orcamento.OrpPropDthr;
            // The billing flag is 1 only when OrpCsCod is exactly "C".
            detalhe.OrpFaturarPlano = orcamento.OrpCsCod == "C" ? 1 : 0;
            detalhe.OrpFilaEspera = orcamento.OrpRestEsperaCod;
            detalhe.orcamento = orcamento;
            detalhe.prestador = await _context.Psvs.AsNoTracking().FirstOrDefaultAsync(p => p.PsvCod == orcamento.OrpPsvSolic);
            detalhe.unidade = await _context.Strs.AsNoTracking().FirstOrDefaultAsync(s => s.StrCod == orcamento.OrpStrSolic);
            detalhe.tdcMtv = await _context.TdcMtvs.AsNoTracking().FirstOrDefaultAsync(t => t.TdcMtvCod == orcamento.OrpTdcMtvCod);

            // Orcamento Cabecalio

            var orcamentoCabecalho = await _context.Orps
                .AsNoTracking()
                .Where(c => c.OrpNum == orpNum)
                .Select(c => new Application.DTO.Orcamento.DTOOrcamentoCabecalho
                {

                    OrpNum = c.OrpNum,
                    SerieOPP = "",
                    NumOrcamento = c.OrpNum,
                    DataOrcamento = c.OrpDthr,
                    Paciente = c.OrpPacReg,
                    PacienteNome = c.OrpPacNome,
                    PlanoCod = c.OrpPlanoCod ?? 0,
                    PlanoNome = c.OrpPlano,
                    OrcamentoStatus = c.OrpStatus,
                    OrpQtdMedAprov = c.OrpQtdMedAprov,
                    OrpQtdMedProgr = c.OrpQtdMedProgr,
                    OrpPropDthr = c.OrpPropDthr,
                    OrpFilaEspera = c.OrpRestEsperaCod
                }).FirstOrDefaultAsync();

            detalhe.Cabecalho = orcamentoCabecalho;

            // Tabela na aplicacao Orcamento, pegar o texto da grid IopGrid
            var gradeCompleta = await _context.Iops
                .AsNoTracking()
                .Where(i => i.IopOrpNum == orpNum)
                .Select(i => new Application.DTO.Orcamento.DTOOrcamentoItem
                {
                    SrvPctFatCod = i.IopPctFatCod,
                    SigtapCodigo = i.IopProcCod ?? "0",
                    Sigla = i.IopSigla,
                    CodigoEspTratamento = i.IopEspCod,
                    SmkCod = i.IopSmkCod,
                    SmkTipo = i.IopSmkTipo,
                    EspTratDesc = i.IopEspNome,
                    LocalDescricao = i.IopLocal,
                    IopDthr = i.IopDthr,
                    QtdSolic = i.IopQtdeSolic,
                    QtdAprov = i.IopQtdeAprov,
                    IopQtde = i.IopQtde,
                    QtdProgr = i.IopQtdeProgr,
                    Total = i.IopQtde * i.IopValor,
                    IopStatus = i.IopStatus,
                    IopSituacao = i.IopSituacao,
                    PctMcnCod = i.IopPctMCod,
                    PctMcnDesc = i.IopPctMNome,
                    ItemCabId = i.IopOrpItnCod,
                    PacAtnCod = i.IopPacAtnCod,
                    FdpPctCod = i.FdpPctCod

                })
                .ToListAsync();

            // Items are grouped in memory by item header and package. A missing header id becomes
            // 0, so items without a header share one group per package.
            var grades = gradeCompleta
                .GroupBy(i => new { i.ItemCabId, i.PctMcnCod, i.PctMcnDesc })
                .Select(g => new Application.DTO.Orcamento.DTOOrcamentoGrade
                {
                    ItemCabId = g.Key.ItemCabId ?? 0,
                    PctMcnCod = g.Key.PctMcnCod,
                    PctMcnDesc = g.Key.PctMcnDesc,
                    Itens = g.ToList()
                })
                .ToList();

            detalhe.Grades = grades;


            // Sit
            var propostas = await _context.Sits
                .AsNoTracking()
                .Where(s => s.SitOrpNum == orpNum)
                .Select(s => new Application.DTO.Orcamento.DTOOrcamentoProposta
                {
                    SitReg = s.SitReg,
                    SitUsrLogin = s.SitUsrLogin,
                    SitPropDthr = s.SitPropDthr,
                    SitProp = s.SitProp,
                    SitCloseVerDthr = s.SitCloseVerDthr,
                    SitCloseVerUsrLogin = s.SitCloseVerUsrLogin,
                    SitCloseAutDthr = s.SitCloseAutDthr,
                    SitCloseAutUsrLogin = s.SitCloseAutUsrLogin,
                    SitPlanoAprovSn = s.SitPlanoAprovSn
                })
                .ToListAsync();

            detalhe.Propostas = propostas;
            // The subtitle shows the budget number, for example "Visualizar Orçamento Nr.42".
            subtitulo = "Visualizar Orçamento Nr." + orcamento.OrpNum;
            detalhe.Subtitulo = subtitulo;

            return detalhe;
        }

        public async Task<Agm> ObterAgmAsync(short? OrpOsmSerie, int? OrpOsmNum)
        {
            // Series and number must both match. A null argument matches no row, so the result is
            // null.
            var agm = await _context.Agms
                .AsNoTracking()
                .Where(x => (int)x.AgmOsmSerie == OrpOsmSerie && x.AgmOsmNum == OrpOsmNum).FirstOrDefaultAsync();

            return agm;
        }



        /// <summary>
        /// Items are sorted by procedure code, since the description is filled with the same code.
        /// </summary>
        public async Task<List<DTOOrcamentoItemVelvibexConnect>> ObterItensOrcamentoAsync(int orpNum)
        {
            // Consulta principal para buscar itens
            var itensOrcamento = await _context.Iops
                .AsNoTracking()
                .Where(x => x.IopOrpNum == orpNum)
                .Select(oi => new DTOOrcamentoItemVelvibexConnect
                {
                    iop = oi,
                    CodigoSmk = oi.IopSmkCod,
                    DescricaoProc = oi.IopSmkCod,
                    TabelaProc = oi.IopPctCod,
                    TabelaProcCodigo = oi.IopPctCod,
                    Sigla = oi.IopSigla,
                    CodigoProcedimento = oi.IopSmkCod,
                    Observacao = oi.IopObs,
                    Quantidade = oi.IopQtde,
                    SerieOsm = oi.IopOrpSerieIdentOsm,
                    NumeroOsm = oi.IopOrpIdentOsm,
                    ValorUni = oi.IopValor,
                    SmkCod = oi.IopSmkCod,
                    SmkTipo = oi.IopSmkTipo,
                    CodigoPlano = null,
                    ContratadoSerie = null,
                    ContratadoNum = null,
                    CodigoExecutante = null,
                    ExecutanteTipo = null,
                    AdicionarFdpGlosa = false,
                    Status = oi.IopStatus
                })
                .OrderBy(oi => oi.DescricaoProc)
                .ToListAsync();

            foreach (var item in itensOrcamento)
                item.smk = await _context.Smks.AsNoTracking().FirstOrDefaultAsync(s => s.SmkTipo == item.SmkTipo && s.SmkCod == item.SmkCod);

            return itensOrcamento;
        }
    }
}
