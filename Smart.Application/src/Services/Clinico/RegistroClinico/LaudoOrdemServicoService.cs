using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.ServiceUtil;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Clinico.RegistroClinico
{
    /// <summary>
    /// Liga os itens da Ordem de Serviço (SMM) ao Laudo (RCL).
    /// 
    /// Cada item da OS que passa por aqui é avaliado: o serviço decide se o item merece
    /// um laudo, se já existe um, e cria/reabre/cancela conforme o caso.
    /// </summary>
    public sealed class LaudoOrdemServicoService
    {
        private readonly IRegistroClinicoRepository _registroClinicoRepository;
        private readonly IUnitOfWork _unitOfWork;
        private readonly IRequestContext _requestContext;
        private readonly FusoHorario _fusoHorario;
        private readonly Auditoria _auditoria;
        private readonly Smart.LaudoGen.Contracts.ILaudoRtfPlaceholderService _laudoRtf;

        public LaudoOrdemServicoService(
            IRegistroClinicoRepository registroClinicoRepository,
            IUnitOfWork unitOfWork,
            IRequestContext requestContext,
            FusoHorario fusoHorario,
            Auditoria auditoria,
            Smart.LaudoGen.Contracts.ILaudoRtfPlaceholderService laudoRtf)
        {
            _registroClinicoRepository = registroClinicoRepository;
            _unitOfWork = unitOfWork;
            _requestContext = requestContext;
            _fusoHorario = fusoHorario;
            _auditoria = auditoria;
            _laudoRtf = laudoRtf;
        }

        /// <summary>
        /// Garante que existe um laudo em aberto para o item da OS.
        /// 
        /// O que faz: avalia se o item merece um laudo — só itens do tipo "S",
        /// não cancelados, com médico preenchido e cujo serviço gera laudo.
        /// Se já existe um laudo do item e ele está cancelado, é reaberto;
        /// se existe em qualquer outro estado, nada muda. Se não existe, é criado.
        /// </summary>
        public async Task GarantirLaudoAbertoDoItemAsync(short osmSerie, int osmNum, int smmNum)
        {
            Smm? smm = await _registroClinicoRepository.BuscarSmmAsync(osmSerie, osmNum, smmNum);
            if (smm == null)
                return;

            // Só itens do tipo "S" geram laudo por aqui.
            if (smm.SmmTpcod != "S")
                return;

            if (smm.SmmExec == "C" || smm.SmmSfat == "C") // C = Cancelado
                return;

            if (smm.SmmMed <= 0)
                return;

            Smk? smk = await _registroClinicoRepository.BuscarSmkPorCodigoAsync(smm.SmmCod, smm.SmmTpcod);
            if (smk == null)
                return;

            // Serviço marcado para não gerar laudo.
            if (smk.SmkIndGeraLaudo == "N")
                return;

            Rcl? existente = await _registroClinicoRepository.BuscarRclPorItemOsAsync(
                osmSerie, osmNum, smmNum, smk.SmkTipo, smk.SmkCod);

            string? rtfInicial;
            DateTime dthr;

            // An existing report stops creation no matter what state it is in. Only "C" is
            // changed, so a finished report is never replaced by a new one.
            if (existente != null)
            {
                // Já existe um registro para este item. Se ele está cancelado,
                // é reaberto, liberando o item para aparecer de novo.
                if(existente.RclStat == "C")
                {
                    DateTime agoraR = await _fusoHorario.ObterHoraUnidade();
                    // When reopened, the report takes the item's current execution state and
                    // physician, not the values it had before it was cancelled.
                    existente.RclStat = StatusLaudoParaExecucao(smm.SmmExec);
                    existente.RclMed = smm.SmmMed;
                    existente.RclDelUsrLogin = null;
                    existente.RclDelMotivo = null;
                    existente.RclDelDthr = null;
                    // The signature flag is cleared on reopen as well as on cancel, so a reopened
                    // report always starts unsigned.
                    existente.RclIndAss = null;
                    existente.RclDthrAtual = agoraR;
                    existente.RclUsrLogin = _requestContext.ClaimSmart.Usuario;

                    // The same sequence is used on every write path: start the audit query, then
                    // persist, commit, and record the audit.
                    await _auditoria.IniciaQuery();
                    await _registroClinicoRepository.AtualizarRclAsync(existente);
                    await _unitOfWork.CommitAsync();
                    await _auditoria.RealizaAuditoria();
                }

                return;
            }

            // The order and patient lookups happen only on the creation path, after the
            // existing-report check. Reopening needs neither of them.
            Osm? osm = await _registroClinicoRepository.BuscarOsmAsync(osmSerie, osmNum);
            // OsmPac equal to 0 means the order has no patient, so no report is created.
            if (osm == null || osm.OsmPac == 0)
                return;

            Pac? pac = await _registroClinicoRepository.BuscarPacienteAsync(osm.OsmPac);
            if (pac == null)
                return;

            // A data/hora do laudo é a do atendimento (osm.OsmDthr) quando ele é de hoje;
            // senão, a hora atual. Se já existir outro laudo do mesmo paciente + exame
            // nesse instante, avança segundo a segundo até achar um horário livre.
            DateTime agora = await _fusoHorario.ObterHoraUnidade();
            // The date part of the order time is compared with the unit's current local time. An
            // order dated 09:15 today keeps 09:15, while an order from yesterday takes the current
            // time.
            dthr = osm.OsmDthr.Date == agora.Date ? osm.OsmDthr : agora;
            // The collision check runs on patient, service type and code, not on the order item.
            // Two items of the same exam for one patient, created at the same instant, get times
            // one second apart.
            dthr = await ResolverDthrSemColisaoAsync(pac.PacReg, smk.SmkTipo, smk.SmkCod, dthr);

            // This may be null when the service has SmkLd "15" or no template text. The report is
            // then created without initial RTF.
            rtfInicial = await MontarRtfInicialAsync(smk, pac.PacReg);

            Rcl novoRcl = new()
            {
                RclLaudoRtf = rtfInicial,
                RclDthr = dthr,
                RclTpcod = smk.SmkTipo,
                RclCod = smk.SmkCod,
                RclPac = pac.PacReg,
                RclMed = smm.SmmMed,
                RclEnviadoCspar = "N",  // laudo ainda não foi enviado
                RclIndComplexidade = "N",
                RclCcihIndCultura = "N",
                RclOsmSerie = osmSerie,
                RclOsm = osmNum,
                RclSmm = smmNum,
                RclStat = StatusLaudoParaExecucao(smm.SmmExec),
                RclVias = 0.00m,
                RclDthrAtual = agora,
                RclUsrLogin = _requestContext.ClaimSmart.Usuario,
                RclHsp = osm.OsmHspNum > 0 ? osm.OsmHspNum : null
            };

            await _auditoria.IniciaQuery();
            await _registroClinicoRepository.AdicionarRclAsync(novoRcl);
            await _unitOfWork.CommitAsync();
            await _auditoria.RealizaAuditoria();
        }

        /// <summary>
        /// Cancela o laudo em aberto do item da OS.
        /// 
        /// O que faz: olha o RCL do item. Se estiver aberto ("A") ou em execução ("P"),
        /// marca como "C" (cancelado), guardando quem cancelou, quando e por quê.
        /// Em qualquer outro estado o laudo fica como está.
        /// </summary>
        public async Task CancelarLaudoAbertoDoItemAsync(short osmSerie, int osmNum, int smmNum, string? motivo)
        {
            // The lookup re-reads the SMM, and it requires type "S" and a non-blank code. Unlike
            // creation, it does not check physician or cancellation, so a cancelled item's report
            // can still be found here.
            Rcl? rcl = await ResolverRclDoItemAsync(osmSerie, osmNum, smmNum);
            if (rcl == null)
                return;

            // Só laudo aberto (A) ou em execução (P) é cancelado automaticamente.
            if (rcl.RclStat != "A" && rcl.RclStat != "P")
                return;

            // The same instant is written to both the update time and the deletion time.
            DateTime agora = await _fusoHorario.ObterHoraUnidade();
            rcl.RclStat = "C";
            rcl.RclUsrLogin = _requestContext.ClaimSmart.Usuario;
            rcl.RclDthrAtual = agora;
            // The motivo argument may be null and is stored as given.
            rcl.RclDelMotivo = motivo;
            rcl.RclDelDthr = agora;
            rcl.RclDelUsrLogin = _requestContext.ClaimSmart.Usuario;
            rcl.RclIndAss = null; // limpa caso assinatura tenha sido pré-marcada

            await _auditoria.IniciaQuery();
            await _registroClinicoRepository.AtualizarRclAsync(rcl);
            await _unitOfWork.CommitAsync();
            await _auditoria.RealizaAuditoria();
        }

        /// <summary>
        /// Atualiza o executor (médico) de um laudo que ainda está em aberto ou em
        /// execução, para o caso do médico ter sido trocado na OS depois que o
        /// laudo já foi criado (SMM.SmmMed mudou, mas RCL.RclMed ficou o antigo).
        /// 
        /// O que faz: não mexe no RTF nem no valor — só no RclMed. Laudo em
        /// qualquer outro estado fica intacto.
        /// </summary>
        public async Task SincronizarExecutorDoLaudoAsync(short osmSerie, int osmNum, int smmNum)
        {
            Smm? smm = await _registroClinicoRepository.BuscarSmmAsync(osmSerie, osmNum, smmNum);
            // A physician of 0 or less means there is nothing to sync to. The report keeps its
            // current physician instead of being cleared.
            if (smm == null || smm.SmmTpcod != "S" || smm.SmmMed <= 0)
                return;

            // The SMM already loaded is passed in, so the helper skips a second SMM query.
            Rcl? rcl = await ResolverRclDoItemAsync(osmSerie, osmNum, smmNum, smm);
            if (rcl == null)
                return;

            if (rcl.RclStat != "A" && rcl.RclStat != "P")
                return;

            // When the physician has not changed, the method returns early and skips the write and
            // the audit entry.
            if (rcl.RclMed == smm.SmmMed)
                return;

            rcl.RclMed = smm.SmmMed;
            // Only RclMed and the update time change here. RclUsrLogin is left as it was.
            rcl.RclDthrAtual = await _fusoHorario.ObterHoraUnidade();

            await _auditoria.IniciaQuery();
            await _registroClinicoRepository.AtualizarRclAsync(rcl);
            await _unitOfWork.CommitAsync();
            await _auditoria.RealizaAuditoria();
        }

        /// <summary>
        /// Devolve true se já existe um RCL deste item com status "X", "L", "I" ou "E",
        /// ou seja, um laudo que já passou da fase aberta/em execução.
        /// </summary>
        public async Task<bool> ItemPossuiLaudoRegistradoAsync(Smm smm)
        {
            Rcl? rcl = await ResolverRclDoItemAsync(smm.SmmOsmSerie, smm.SmmOsm, smm.SmmNum, smm);

            // The status is trimmed only here. The cancel and sync checks compare RclStat exactly,
            // so padded values such as "A " would not match there.
            string? status = rcl?.RclStat?.Trim();
            // When there is no report, no service or no SMM, status is null and the method returns
            // false.
            return status == "X" || status == "L" || status == "I" || status == "E";
        }

        /// <summary>
        /// Cria o conteúdo inicial do RTF a partir do modelo (LDF) do serviço,
        /// preenchendo os dados do paciente e os dados genéricos e removendo os campos
        /// não preenchidos. Retorna null se o serviço não tiver modelo associado.
        /// </summary>
        private async Task<string?> MontarRtfInicialAsync(Smk smk, int pacReg)
        {
            // Serviços com SmkLd = "15" não recebem RTF inicial.
            if (smk.SmkLd == "15")
                return null;

            Ldf? ldf = await _registroClinicoRepository.BuscarLdfPorSmkAsync(smk.SmkCod);
            if (ldf == null || string.IsNullOrEmpty(ldf.LdfTxt))
                return null;

            string rtfInicial = ldf.LdfTxt!;
            // The steps run in order: patient data, then generic data, and the removal of unfilled
            // fields comes last, so only placeholders that are still empty are stripped.
            rtfInicial = await _laudoRtf.CarregaDadosPacienteNoRtf(rtfInicial, pacReg);
            rtfInicial = await _laudoRtf.CarregaDadosGenericosNoRtf(rtfInicial, _requestContext.ClaimSmart.Usuario, null);
            rtfInicial = _laudoRtf.RemoverCamposNaoPreenchidos(rtfInicial);

            return rtfInicial;
        }

        /// <summary>
        /// Localiza o registro de Laudo (RCL) referente ao item da OS, a partir do
        /// serviço (SMK) do item. Faz até 3 consultas: SMM (se não informado), SMK e RCL.
        /// </summary>
        private async Task<Rcl?> ResolverRclDoItemAsync(short osmSerie, int osmNum, int smmNum, Smm? smm = null)
        {
            smm ??= await _registroClinicoRepository.BuscarSmmAsync(osmSerie, osmNum, smmNum);
            // A blank service code returns null before the SMK query, which also avoids that
            // lookup.
            if (smm == null || smm.SmmTpcod != "S" || string.IsNullOrWhiteSpace(smm.SmmCod))
                return null;

            Smk? smk = await _registroClinicoRepository.BuscarSmkPorCodigoAsync(smm.SmmCod, smm.SmmTpcod);
            if (smk == null)
                return null;

            return await _registroClinicoRepository.BuscarRclPorItemOsAsync(osmSerie, osmNum, smmNum, smk.SmkTipo, smk.SmkCod);
        }

        /// <summary>
        /// Decide o estado inicial do laudo quando o item acaba de ser criado/reaberto,
        /// com base no estado de execução do SMM: item em execução ("P") gera laudo
        /// em execução ("P"); qualquer outro, laudo aberto ("A").
        /// </summary>
        private static string StatusLaudoParaExecucao(string? smmExec)
        {
            // Any value other than "P", null included, yields "A".
            return smmExec == "P"
                ? "P"
                : "A";
        }

        /// <summary>
        /// Resolve a colisão de data/hora com outro laudo do mesmo paciente + exame,
        /// avançando um segundo por vez até achar um horário livre.
        ///
        /// Limite de 500 tentativas existe só para o loop nunca travar.
        /// </summary>
        private async Task<DateTime> ResolverDthrSemColisaoAsync(int pacReg, string? tpcod, string? cod, DateTime dthr)
        {
            const int maxTentativas = 500;

            // Each attempt is one repository lookup, so a crowded instant costs up to 500 queries.
            // Example: a report for the same patient and exam already exists at 10:00:00 and
            // 10:00:01, so the loop returns 10:00:02 after three lookups.
            for (int i = 0; i < maxTentativas; i++)
            {
                Rcl? conflito = await _registroClinicoRepository.BuscarRclAsync(pacReg, tpcod, cod, dthr);
                if (conflito == null)
                    return dthr;

                dthr = dthr.AddSeconds(1);
            }

            // Reached only after all 500 seconds were taken. The value returned is the start plus
            // 500 seconds, and it is not checked again.
            return dthr;
        }
    }
}
