/*
 * Checks a prescription item (Psc) against configuration flags read through _ini, catalogue and
 * patient data from the prescription repository, and drug-interaction lookups from the clinical
 * support service. The public Validar and Tratar methods stop at the first broken rule by throwing
 * SmartWarningException, so the caller's save is cut short with a readable message.
 * ColetarPendenciasAsync works differently: it builds a Psc for each candidate in a request and
 * runs the private Coletar methods, which gather DTOPendenciaValidacao findings typed Aviso,
 * Justificativa or Bloqueio instead of throwing. Some methods also change their input:
 * TratarCalculoHorarioInicialAsync fills PscHorAplic, ProcessarDiluenteAsync rewrites fields, and
 * RegistrarProcedimentoCcihAsync hands a new Pit to the repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Smart.Application.DTO.Cids;
using Smart.Application.DTO.Paciente;
using Smart.Application.DTO.Prescricao;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Interfaces.Services;
using Smart.Domain.Entities;
using Smart.Util;

namespace Smart.Application.Services.Clinico.Prescricao;

public sealed class PrescricaoValidacaoClinicaService
{
    private readonly IPrescricaoRepository _prescricaoRepository;
    /// <summary>
    /// Settings are read through this on each call, and no setting value is kept in a field of this
    /// class.
    /// </summary>
    private readonly IIni _ini;
    private readonly ISuporteClinicoService _suporteClinico;

    public PrescricaoValidacaoClinicaService(
        IPrescricaoRepository prescricaoRepository,
        IIni ini,
        ISuporteClinicoService suporteClinico)
    {
        _prescricaoRepository = prescricaoRepository;
        _ini = ini;
        _suporteClinico = suporteClinico;
    }

    /// <summary>
    /// Checks that the fields an item type needs are filled, in the order written, and throws on
    /// the first gap. "X" items are checked only when PSC_X_OBR is "S". "M" items are checked while
    /// PSC_TEXLIV is "N", which is also its default. "P", "D" and "A" items are checked only during
    /// a stay (PscHsp &gt; 0) and only when their letter is in PSC_USO_OB. "Q" items always need a
    /// cycle count.
    /// </summary>
    public async Task ValidarRestricoesGeraisDaReceitaAsync(Psc psc)
    {
        // Sets the point at which an interval is required: an item with one cycle may have no
        // interval, but an item with more than one cycle must have one.
        int quantidadeMinimaPrescricoes = 1;

        string confTextLivre = await _ini.GetIni("CONSULT", "PSC_TEXLIV", "N");
        string confObrigatorioX = await _ini.GetIni("CONSULT", "PSC_X_OBR", "N");
        // The default "ADP" means that, with no setting, types A, D and P all need PscUso.
        // Contains is a substring test, so a setting of "DP" exempts type A.
        string usoObrigatorioParam = await _ini.GetIni("CONSULT", "PSC_USO_OB", "ADP");

        if (psc.PscTip == "X" && confObrigatorioX == "S")
        {
            if (string.IsNullOrWhiteSpace(psc.PscDose))
                throw new SmartWarningException("Você precisa definir a dose do medicamento extra.");
            if (string.IsNullOrWhiteSpace(psc.PscVia))
                throw new SmartWarningException("Você precisa definir a via de utilização do medicamento extra.");
            if (string.IsNullOrWhiteSpace(psc.PscUso))
                throw new SmartWarningException("Você precisa definir o uso do medicamento extra.");
        }

        // With PSC_TEXLIV set to "S", medicines may be written as free text, and none of the
        // structured fields below are demanded.
        if (psc.PscTip == "M" && confTextLivre == "N")
        {
            if (string.IsNullOrWhiteSpace(psc.PscDose))
                throw new SmartWarningException("Você precisa definir a dose do medicamento.");
            if (string.IsNullOrWhiteSpace(psc.PscUnid))
                throw new SmartWarningException("Você precisa definir a unidade da dose do medicamento.");
            if (string.IsNullOrWhiteSpace(psc.PscVia))
                throw new SmartWarningException("Você precisa definir a via de utilização do medicamento.");
            if (string.IsNullOrWhiteSpace(psc.PscUso))
                throw new SmartWarningException("Você precisa definir o uso do medicamento.");
        }

        // The tests on PscTip run first, so Contains never receives a null type. For example, with
        // PSC_USO_OB "AD", an empty-uso "P" item passes, while the same "D" item on a stay throws.
        if ((psc.PscTip == "P" || psc.PscTip == "D" || psc.PscTip == "A") &&
            string.IsNullOrWhiteSpace(psc.PscUso) &&
            psc.PscHsp > 0 &&
            usoObrigatorioParam.Contains(psc.PscTip))
        {
            throw new SmartWarningException("Você precisa definir o uso.");
        }

        if (psc.PscTip == "Q")
        {
            // A null count fails the first test. A count of 0 or less fails the second, so both
            // cases give the same message.
            if (psc.PscQCiclos == null || psc.PscQCiclos <= 0)
                throw new SmartWarningException("Você precisa definir a quantidade de ciclos.");
            if (psc.PscQIntervalo == null || psc.PscQIntervalo <= 0)
            {
                // Example: 3 cycles with no interval throws; 1 cycle with no interval passes.
                if (psc.PscQCiclos > quantidadeMinimaPrescricoes)
                    throw new SmartWarningException("Você precisa definir o intervalo entre os ciclos.");
            }
        }
    }

    /// <summary>
    /// Blocks prescribing an item whose catalogue record is inactive. Medicines ("M") are looked up
    /// by PscCod. Types A, D, P, E and Q are looked up by type and PscAdp, and only when PscAdp is
    /// filled. Any other type, or a missing record, passes without a check.
    /// </summary>
    public async Task ValidarItemAtivoNoCadastroAsync(Psc psc)
    {
        if (psc.PscTip == "M")
        {
            var bul = await _prescricaoRepository.BuscarBulPorMedAsync(psc.PscCod);
            // The null-conditional chain makes a missing record or a null status pass. Only a
            // trimmed status of exactly "I" blocks a medicine.
            if (bul?.BulStatus?.Trim() == "I")
            {
                throw new SmartWarningException(
                    $"O medicamento '{(bul.BulNome ?? psc.PscCod)?.Trim()}' está inativado no cadastro e não pode ser prescrito.");
            }
        }
        else if ((psc.PscTip == "A" || psc.PscTip == "D" || psc.PscTip == "P" || psc.PscTip == "E" || psc.PscTip == "Q") &&
                 !string.IsNullOrWhiteSpace(psc.PscAdp))
        {
            var adp = await _prescricaoRepository.ObterAdpAsync(psc.PscTip, psc.PscAdp);
            var status = adp?.AdpStatus?.Trim();
            // For these items the rule is reversed: any non-empty status other than "A" blocks, so
            // "I" or "C" throw, while a blank or null status passes.
            if (!string.IsNullOrEmpty(status) && status != "A")
            {
                throw new SmartWarningException(
                    $"O item '{(adp.AdpNome ?? psc.PscAdp).Trim()}' está inativado no cadastro e não pode ser prescrito.");
            }
        }
    }

    /// <summary>
    /// Compares the scope stored on the medicine record (BulApmTipo) with the type of the
    /// prescription it is being added to (ApmTipo). It returns quietly when the medicine is not
    /// found.
    /// </summary>
    public async Task TratarValidarEscopoApmAsync(Apm apm, Psc psc)
    {
        var bul = await _prescricaoRepository.BuscarBulPorMedAsync(psc.PscCod);
        if (bul == null)
            return;

        string bulApmTipo = bul.BulApmTipo ?? string.Empty;
        string apmTipo = apm.ApmTipo ?? string.Empty;

        bool escopoOk = false;
        string descricaoEscopoMed = "Todos";
        string descricaoTipoApm = "Outros";

        if (apmTipo == "X")
            descricaoTipoApm = "Pós-Intercorrência";
        if (apmTipo == "S")
            descricaoTipoApm = "Suplementar";
        if (apmTipo == "P")
            descricaoTipoApm = "Prescrição";
        if (apmTipo == "A")
            descricaoTipoApm = "Alta/Receita";

        if (bulApmTipo == "P")
            descricaoEscopoMed = "Prescrição";
        if (bulApmTipo == "A")
            descricaoEscopoMed = "Receita";

        // Compatible pairs: scope "P" accepts ApmTipo X, S or P; scope "A" accepts only A; a blank
        // scope accepts anything. Any other non-blank scope matches nothing. Example: scope "A" on
        // a type "P" prescription throws "(Receita) difere ... (Prescrição)".
        if (bulApmTipo == "P")
        {
            if (apmTipo == "X" || apmTipo == "S" || apmTipo == "P")
                escopoOk = true;
        }
        if (bulApmTipo == "A" && apmTipo == "A")
        {
            escopoOk = true;
        }
        if (string.IsNullOrWhiteSpace(bulApmTipo))
        {
            escopoOk = true;
        }

        if (!escopoOk)
        {
            throw new SmartWarningException(
                $"O escopo no cadastro do medicamento ({descricaoEscopoMed}) difere do tipo da prescrição ({descricaoTipoApm}).");
        }
    }

    /// <summary>
    /// Works in one of two modes, set by ASSIST/PSC_HRINI. When the setting is not "S" (the default
    /// is ""), an administration schedule is generated and written into PscHorAplic. When it is
    /// "S", the time the user typed is checked instead, and only for medicines.
    /// </summary>
    public async Task TratarCalculoHorarioInicialAsync(Psc psc, DateTime dtApm)
    {
        bool indHoraInicialPsc = (await _ini.GetIni("ASSIST", "PSC_HRINI", "")) == "S";

        if (!indHoraInicialPsc)
        {
            if (!string.IsNullOrWhiteSpace(psc.PscCod) && !string.IsNullOrWhiteSpace(psc.PscUso))
            {
                // The frequency record is looked up by the uso code. When none is found, 0 doses
                // per day and a null default schedule are passed to the generator.
                var bus = await _prescricaoRepository.BuscarBusPorCodAsync(psc.PscUso);
                string? horAplic = PrescricaoCalculos.GerarHorarioAplicacao(
                    psc.PscUso,
                    dtApm,
                    bus != null ? (int)bus.BusQtDia : 0,
                    bus?.BusHorAplicPadrao);

                // An empty result leaves any existing PscHorAplic in place rather than clearing
                // it.
                if (!string.IsNullOrWhiteSpace(horAplic))
                    psc.PscHorAplic = horAplic;
            }
            return;
        }

        if (psc.PscTip != "M")
            return;

        if (string.IsNullOrWhiteSpace(psc.PscHorAplic))
        {
            // These uso codes may go without a time; any other uso, including a null one, requires
            // PscHorAplic.
            if (psc.PscUso != "NM" && psc.PscUso != "ACM" && psc.PscUso != "SN" && psc.PscUso != "CNT")
                throw new SmartWarningException("Você precisa definir o horário do medicamento.");
        }

        if (!string.IsNullOrWhiteSpace(psc.PscHorAplic))
        {
            // Only the first entry is checked. Both "08:00;14:00" and "08:00,14:00" give "08:00".
            // If the text cannot be parsed as a time, the lead-time check is skipped.
            string primeiroHorChar = psc.PscHorAplic
                .Split(',')[0]
                .Split(';')[0];

            if (TimeSpan.TryParse(primeiroHorChar, out var horaCfg))
            {
                DateTime agora = DateTime.Now;

                // The first time is taken as today at that hour, or as tomorrow when it has
                // already passed. For example, 08:00 entered at 22:00 means 08:00 the next day.
                DateTime primeiraDtAplic = DateTime.Today.Add(horaCfg);
                if (primeiraDtAplic <= agora)
                    primeiraDtAplic = primeiraDtAplic.AddDays(1);
                // The lead time is measured against the local clock, not against dtApm.
                double prevMinutos = (primeiraDtAplic - agora).TotalMinutes;

                // Example: at 07:00 a first time of 08:00 gives 60 minutes and throws, while 09:30
                // gives 150 minutes and passes.
                if (prevMinutos < 120)
                    throw new SmartWarningException("A primeira aplicação deve ter uma previsão mínima de duas horas.");
            }
        }
    }

    /// <summary>
    /// Creates the procedure record (Pit) that a CCIH-flagged procedure or diagnostic item needs
    /// during a stay. At most one active Pit is kept per patient, stay, type and item. The Pit is
    /// only passed to AdicionarPit; this method does not save it.
    /// </summary>
    public async Task RegistrarProcedimentoCcihAsync(Psc psc, string usuarioTokenLogin)
    {
        // Outpatient items (PscHsp of 0 or less) and any type other than "P" or "D" never create a
        // Pit.
        if (psc.PscHsp <= 0 || (psc.PscTip != "P" && psc.PscTip != "D"))
            return;

        if (string.IsNullOrWhiteSpace(psc.PscAdp))
            return;

        var adp = await _prescricaoRepository.BuscarAdpPorChaveAsync(psc.PscAdp, psc.PscTip);
        if (adp == null || adp.AdpCcih != "S")
            return;

        // Without this check, prescribing the same item again during the stay would add a second
        // active record.
        if (await _prescricaoRepository.ExistePitAtivoAsync(psc.PscPac, psc.PscHsp, psc.PscTip, psc.PscAdp))
            return;

        var pit = await _prescricaoRepository.ConstruirPitAsync(psc, usuarioTokenLogin);
        if (pit != null)
            _prescricaoRepository.AdicionarPit(pit);
    }

    /// <summary>
    /// Throws when the repository reports an allergy to an active ingredient of the medicine. A
    /// reaction code of 4 is ignored. Every other code blocks here, while ColetarAlergiaAsync
    /// grades codes 2 and 3 differently.
    /// </summary>
    public async Task ValidarAlergiasPacienteAsync(int pacienteId, Psc psc)
    {
        if (psc.PscTip != "M" || string.IsNullOrWhiteSpace(psc.PscCod))
            return;

        (bool temAlergia, int reacaoPaciente, string severidadePaciente, string reacaoDescricaoPaciente, string princípioAtivoNome) = 
            await _prescricaoRepository.VerificarAlergiasPacienteAsync(pacienteId, psc.PscCod);

        if (!temAlergia || reacaoPaciente == 4)
            return;

        var bul = await _prescricaoRepository.BuscarBulPorMedAsync(psc.PscCod);
        // The medicine name is only shown in the message; it is left blank when no record is
        // found.
        string nomeBul = bul?.BulNome ?? string.Empty;

        throw new SmartWarningException(
            $"O paciente é alérgico a {princípioAtivoNome} presente nesse medicamento. ({nomeBul}).\n" +
            $"Severidade ({severidadePaciente})\n" +
            $"Reação ({reacaoDescricaoPaciente})");
    }

    /// <summary>
    /// Checks the medicine's ingredient-to-diagnosis restrictions against the patient's active
    /// diagnoses. A restriction applies only when its action is non-blank and an active diagnosis
    /// matches both its CID code and CID type.
    /// </summary>
    public async Task ValidarRestricaoPatSbisAsync(int pacienteId, Psc psc)
    {
        if (psc.PscTip != "M" || string.IsNullOrWhiteSpace(psc.PscCod))
            return;

        var restricoesPat = await _prescricaoRepository.BuscarPatCidRestricaoAsync(psc.PscCod);
        if (!restricoesPat.Any())
            return;

        var diagnosticosAtivos = await _prescricaoRepository.ObterDiagnosticosAtivosAsync(pacienteId);

        foreach (var rest in restricoesPat)
        {
            bool acaoValida = !string.IsNullOrWhiteSpace(rest.PatCidAcao);
            bool temDiagnostico = diagnosticosAtivos.Any(d => d.CidCod == rest.PatCidCod && d.CidTip == rest.PatCidTip);

            if (acaoValida && temDiagnostico)
            {
                string baseMsg = $"Paciente com diagnóstico {rest.PatCidCod}-{rest.PatCidDescricao} com alerta em uso do princípio ativo {rest.PatCidPatNome} contido no medicamento prescrito.";

                // Restrictions are checked in the order the repository returns them, so the first
                // "BLQ" or unjustified "JUS" match throws. Any other action value passes without a
                // message.
                if (rest.PatCidAcao == "BLQ")
                {
                    throw new SmartWarningException(baseMsg + " Não será possível continuar com a prescrição.");
                }

                // A "JUS" restriction is met as soon as PscJustifLanc has any non-blank text.
                if (rest.PatCidAcao == "JUS" && string.IsNullOrWhiteSpace(psc.PscJustifLanc))
                {
                    throw new SmartWarningException(baseMsg + " Favor preencher a justificativa informando o motivo.");
                }
            }
        }
    }

    /// <summary>
    /// Blocks a medicine whose active ingredient is already prescribed to the patient, but only
    /// when ASSIST/T_DUP_PSC is "S".
    /// </summary>
    public async Task ValidarDuplicidadeLancamentoAsync(int pacienteId, int hspNum, short? apmNum, Psc psc)
    {
        if (psc.PscTip != "M" || string.IsNullOrWhiteSpace(psc.PscCod))
            return;

        bool testeDuplo = (await _ini.GetIni("ASSIST", "T_DUP_PSC", "N")) == "S";
        if (testeDuplo)
        {
            // With the setting on, apmNum must have a value, because .Value on a null nullable
            // throws InvalidOperationException. hspNum is narrowed to short here.
            var restricoesDup = await _prescricaoRepository.BuscarDuplicidadePrincipioAtivoAsync(
                pacienteId, 
                (short)hspNum, 
                apmNum.Value, 
                psc.PscTip, 
                new List<string> { psc.PscCod });

            // Only rows with action "B" block here. "J" and other rows pass, while
            // ColetarDuplicidadeAsync reports them all.
            if (restricoesDup != null && restricoesDup.Any(x => x.PatAcao == "B"))
            {
                throw new SmartWarningException(
                    "O paciente já possui princípio ativo prescrito contido neste medicamento. Lançamento bloqueado por diretriz clínica.");
            }
        }
    }

    /// <summary>
    /// Turns psc into a diluent line of pscBase; with no base item, psc is left as it is. The work
    /// is synchronous and returns an already completed task.
    /// </summary>
    public Task ProcessarDiluenteAsync(Psc psc, Psc? pscBase)
    {
        if (pscBase == null) 
            return Task.CompletedTask;

        // A uso or via equal to the base item's is cleared, so the diluent keeps only the values
        // that differ.
        if (pscBase.PscUso == psc.PscUso) psc.PscUso = null;
        if (pscBase.PscVia == psc.PscVia) psc.PscVia = null;

        // The dose and unit are copied into the quantity fields before they are nulled below;
        // reversing these steps would lose them.
        psc.PscQtd = psc.PscDose;
        psc.PscUnidqt = psc.PscUnid;
        psc.PscDose = null;
        psc.PscUnid = null;
        psc.PscModo = null;
        psc.PscAdp = null;
        
        // Marks the text as an addition. Example: "SF 0,9%" becomes "+ SF 0,9%", while text
        // already starting with "+" is left unchanged.
        if (!string.IsNullOrWhiteSpace(psc.PscTxt) && !psc.PscTxt.StartsWith("+"))
        {
            psc.PscTxt = "+ " + psc.PscTxt;
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Runs the clinical-support dose and interaction lookup for one medicine. It is skipped when
    /// the service reports no knowledge-base access. The item is compared with the active items of
    /// its prescription, with PscApm 0 used when it is null.
    /// </summary>
    public async Task ValidarInteracaoMedicamentosaAsync(int pacienteId, Psc psc)
    {
        if (psc.PscTip != "M" || string.IsNullOrWhiteSpace(psc.PscCod))
            return;

        bool temAcessoKb = await _suporteClinico.VerificarAcessoBaseConhecimentoAsync();
        if (!temAcessoKb)
            return;

        var prescricoesAtivas = await _prescricaoRepository.BuscarPscsPorApmAsync(
            psc.PscApm ?? 0, 
            pacienteId, 
            (short?)psc.PscHsp);

        var consultaMedicamento = await _suporteClinico.ConsultarDosagemEInteracaoAsync(
            pacienteId,
            psc.PscHsp,
            psc.PscApm ?? 0,
            psc,
            prescricoesAtivas);

        // Only CONTRAINDICATED, MAJOR and SEVERE findings, in any letter case, count; other
        // severities and null severities are dropped.
        var avisos = consultaMedicamento
            .Where(x => x.Gravidade?.ToUpper() == "CONTRAINDICATED" || x.Gravidade?.ToUpper() == "MAJOR" || x.Gravidade?.ToUpper() == "SEVERE")
            .ToList();

        if (avisos.Any())
        {
            // All qualifying findings go into one exception, one line each, so the user sees every
            // interaction at once.
            string mensagens = string.Join("\n", avisos.Select(x => $"[{x.Gravidade}] {x.MensagemAviso} ({x.NomeDroga})"));
            throw new SmartWarningException("Interação medicamentosa detectada:\n" + mensagens);
        }
    }

    /// <summary>
    /// Runs the non-throwing checks for every candidate in a request. Findings are returned in
    /// candidate order, and in call order within each candidate. An empty list means nothing was
    /// found.
    /// </summary>
    public async Task<List<DTOPendenciaValidacao>> ColetarPendenciasAsync(DTOValidarCandidatosRequest request)
    {
        var pendencias = new List<DTOPendenciaValidacao>();

        // The duplicate setting and the knowledge-base access are read once per request and shared
        // by all candidates, instead of once per item.
        string configTesteDuplo = await _ini.GetIni("ASSIST", "T_DUP_PSC", "N");
        bool temAcessoKb = await _suporteClinico.VerificarAcessoBaseConhecimentoAsync();

        // Active prescriptions are only loaded when interaction checks will run; otherwise an
        // empty list is passed on.
        var prescricoesAtivas = temAcessoKb ? await _prescricaoRepository.BuscarPscsPorApmAsync(
            request.ApmNum ?? 0,
            request.PacReg,
            (short?)request.HspNum) : new List<Psc>();

        foreach (var candidato in request.Itens)
        {
            // Items marked as context only get no findings of their own, but
            // ColetarImdInteracaoAsync still compares other candidates with their codes.
            if (candidato.SomenteContexto) continue;

            // Only these fields are copied and PscJustifLanc stays unset, so the collectors report
            // Justificativa findings rather than checking for a justification. A missing type
            // counts as a medicine.
            var psc = new Psc
            {
                PscTip = candidato.PscTip ?? "M",
                PscCod = candidato.PscCod,
                PscDose = candidato.PscDose,
                PscUnid = candidato.PscUnid,
                PscVia = candidato.PscVia,
                PscUso = candidato.PscUso,
                PscPac = request.PacReg,
                PscHsp = (short)request.HspNum,
                PscApm = candidato.PscApm ?? request.ApmNum
            };

            pendencias.AddRange(await ColetarAlergiaAsync(psc, candidato));
            pendencias.AddRange(await ColetarPatCidAsync(psc, candidato));
            pendencias.AddRange(await ColetarDuplicidadeAsync(psc, request, candidato, configTesteDuplo));
            pendencias.AddRange(await ColetarInteracaoAsync(psc, request, candidato, temAcessoKb, prescricoesAtivas));
            pendencias.AddRange(await ColetarImdInteracaoAsync(psc, request, candidato));
            pendencias.AddRange(await ColetarAltaVigilanciaAsync(psc, candidato));
            pendencias.AddRange(await ColetarDvdAsync(psc, request, candidato));
            pendencias.AddRange(await ColetarPatRefAsync(psc, candidato));
            pendencias.AddRange(await ColetarDietaAsync(psc, candidato));
        }

        return pendencias;
    }

    /// <summary>
    /// Maps the allergy reaction code to a finding type: 2 gives Justificativa, 3 gives Bloqueio, 4
    /// gives nothing, and any other code gives Aviso. For example, code 1 gives Aviso.
    /// </summary>
    private async Task<IEnumerable<DTOPendenciaValidacao>> ColetarAlergiaAsync(Psc psc, DTOCandidatoPsc candidato)
    {
        if (psc.PscTip != "M" || string.IsNullOrWhiteSpace(psc.PscCod))
            return [];

        var (temAlergia, reacaoKb, severidade, reacaoDescricao, nomePrincipioAtivo) =
            await _prescricaoRepository.VerificarAlergiasPacienteAsync(psc.PscPac, psc.PscCod);

        if (!temAlergia || reacaoKb == 4)
            return [];

        var bul = await _prescricaoRepository.BuscarBulPorMedAsync(psc.PscCod);
        string nomeMedicamento = bul?.BulNome ?? string.Empty;

        string mensagem = $"Paciente alérgico a {nomePrincipioAtivo} ({nomeMedicamento}). Severidade: {severidade}. Reação: {reacaoDescricao}.";
        var tipo = reacaoKb == 2
            ? TipoValidacaoPrescricao.Justificativa
            : reacaoKb == 3
                ? TipoValidacaoPrescricao.Bloqueio
                : TipoValidacaoPrescricao.Aviso;

        return
        [
            new DTOPendenciaValidacao
            {
                Chave = candidato.Chave,
                Medicamento = candidato.Medicamento,
                Mensagem = mensagem,
                Tipo = tipo
            }
        ];
    }

    /// <summary>
    /// Gives one finding for each restriction that matches an active diagnosis, where the throwing
    /// version stops at the first match. "BLQ" gives Bloqueio, "JUS" gives Justificativa, and any
    /// other non-blank action gives Aviso.
    /// </summary>
    private async Task<IEnumerable<DTOPendenciaValidacao>> ColetarPatCidAsync(Psc psc, DTOCandidatoPsc candidato)
    {
        if (psc.PscTip != "M" || string.IsNullOrWhiteSpace(psc.PscCod))
            return [];

        var restricoes = await _prescricaoRepository.BuscarPatCidRestricaoAsync(psc.PscCod);
        if (!restricoes.Any())
            return [];

        var diagnosticosAtivos = await _prescricaoRepository.ObterDiagnosticosAtivosAsync(psc.PscPac);
        var achados = new List<DTOPendenciaValidacao>();

        foreach (var rest in restricoes)
        {
            if (string.IsNullOrWhiteSpace(rest.PatCidAcao) || !diagnosticosAtivos.Any(d => d.CidCod == rest.PatCidCod && d.CidTip == rest.PatCidTip))
                continue;

            string mensagem = $"Diagnóstico {rest.PatCidCod}-{rest.PatCidDescricao} com alerta no princípio ativo {rest.PatCidPatNome}.";
            var tipo = rest.PatCidAcao switch
            {
                "BLQ" => TipoValidacaoPrescricao.Bloqueio,
                "JUS" => TipoValidacaoPrescricao.Justificativa,
                _ => TipoValidacaoPrescricao.Aviso
            };

            achados.Add(new DTOPendenciaValidacao
            {
                Chave = candidato.Chave,
                Medicamento = candidato.Medicamento,
                Mensagem = mensagem,
                Tipo = tipo
            });
        }

        return achados;
    }

    /// <summary>
    /// Reports already-prescribed active ingredients when configTesteDuplo is "S". Unlike
    /// ValidarDuplicidadeLancamentoAsync, it passes request.ApmNum through as it is, and it turns
    /// every returned row into a finding: "B" gives Bloqueio, "J" gives Justificativa, anything
    /// else gives Aviso.
    /// </summary>
    private async Task<IEnumerable<DTOPendenciaValidacao>> ColetarDuplicidadeAsync(Psc psc, DTOValidarCandidatosRequest request, DTOCandidatoPsc candidato, string configTesteDuplo)
    {
        if (psc.PscTip != "M" || string.IsNullOrWhiteSpace(psc.PscCod))
            return [];

        if (configTesteDuplo != "S")
            return [];

        var restricoesDup = await _prescricaoRepository.BuscarDuplicidadePrincipioAtivoAsync(
            request.PacReg, 
            (short)request.HspNum, 
            request.ApmNum, 
            psc.PscTip, 
            [psc.PscCod]);

        if (restricoesDup == null || !restricoesDup.Any())
            return [];

        var lista = new List<DTOPendenciaValidacao>();
        foreach (var x in restricoesDup)
        {
            string msg = "Paciente já possui o princípio ativo deste medicamento prescrito.";
            var tipo = x.PatAcao switch
            {
                "B" => TipoValidacaoPrescricao.Bloqueio,
                "J" => TipoValidacaoPrescricao.Justificativa,
                _ => TipoValidacaoPrescricao.Aviso
            };

            lista.Add(new DTOPendenciaValidacao
            {
                Chave = candidato.Chave,
                Medicamento = candidato.Medicamento,
                Mensagem = msg,
                Tipo = tipo
            });
        }

        return lista;
    }

    /// <summary>
    /// Uses the same severity filter as ValidarInteracaoMedicamentosaAsync, but every finding is
    /// typed Aviso, whatever its severity. The result is a deferred query that runs when the
    /// caller's AddRange enumerates it.
    /// </summary>
    private async Task<IEnumerable<DTOPendenciaValidacao>> ColetarInteracaoAsync(Psc psc, DTOValidarCandidatosRequest request, DTOCandidatoPsc candidato, bool temAcessoKb, List<Psc> prescricoesAtivas)
    {
        if (psc.PscTip != "M" || string.IsNullOrWhiteSpace(psc.PscCod))
            return [];

        if (!temAcessoKb)
            return [];

        var consultaMedicamento = await _suporteClinico.ConsultarDosagemEInteracaoAsync(
            request.PacReg,
            request.HspNum,
            psc.PscApm ?? 0,
            psc,
            prescricoesAtivas);

        return consultaMedicamento
            .Where(x => x.Gravidade?.ToUpper() == "CONTRAINDICATED" || x.Gravidade?.ToUpper() == "MAJOR" || x.Gravidade?.ToUpper() == "SEVERE")
            .Select(x => new DTOPendenciaValidacao
            {
                Chave = candidato.Chave,
                Medicamento = candidato.Medicamento,
                Mensagem = $"Interação medicamentosa [{x.Gravidade}]: {x.MensagemAviso} ({x.NomeDroga})",
                Tipo = TipoValidacaoPrescricao.Aviso
            });
    }

    /// <summary>
    /// Combines the repository's stored interactions for this medicine on the patient's stay with
    /// interactions against the other medicines in the same request. Each interaction becomes one
    /// finding whose type comes from AcaoRisco.
    /// </summary>
    private async Task<IEnumerable<DTOPendenciaValidacao>> ColetarImdInteracaoAsync(Psc psc, DTOValidarCandidatosRequest request, DTOCandidatoPsc candidato)
    {
        if (psc.PscTip != "M" || string.IsNullOrWhiteSpace(psc.PscCod))
            return [];

        var interacoes = await _prescricaoRepository.BuscarInteracoesImdAsync(psc.PscCod, request.PacReg, (short)request.HspNum);

        // The other medicine codes in the request, excluding the candidate itself. Items without a
        // type count as medicines, and context-only items are included.
        var codsNoPack = request.Itens
            .Where(i => i != candidato && (i.PscTip ?? "M") == "M" && !string.IsNullOrWhiteSpace(i.PscCod))
            .Select(i => i.PscCod);

        // AddRange and Count show that the repository returns a list here, and the request's
        // interactions are appended to it.
        interacoes.AddRange(await _prescricaoRepository.BuscarInteracoesImdEntreMedicamentosAsync(psc.PscCod, codsNoPack));

        if (interacoes.Count == 0)
            return [];

        var lista = new List<DTOPendenciaValidacao>();
        foreach (var inter in interacoes)
        {
            string msg = $"O medicamento provoca reação quando prescrito com \"{inter.BulNomeInteracao}\" " +
                         $"(interação entre \"{inter.PatNomeOrig}\" e \"{inter.PatNomeInteracao}\"). Obs.: {inter.Obs}";

            var tipo = inter.AcaoRisco switch
            {
                "B" => TipoValidacaoPrescricao.Bloqueio,
                "J" => TipoValidacaoPrescricao.Justificativa,
                _ => TipoValidacaoPrescricao.Aviso
            };

            lista.Add(new DTOPendenciaValidacao
            {
                Chave = candidato.Chave,
                Medicamento = candidato.Medicamento,
                Mensagem = msg,
                Tipo = tipo
            });
        }

        return lista;
    }

    /// <summary>
    /// Flags high-alert medicines: BulIndMav must be "S" after trimming, in any letter case. A
    /// missing record gives no finding.
    /// </summary>
    private async Task<IEnumerable<DTOPendenciaValidacao>> ColetarAltaVigilanciaAsync(Psc psc, DTOCandidatoPsc candidato)
    {
        if (psc.PscTip != "M" || string.IsNullOrWhiteSpace(psc.PscCod))
            return [];

        var bul = await _prescricaoRepository.BuscarBulPorMedAsync(psc.PscCod);
        if (!string.Equals(bul?.BulIndMav?.Trim(), "S", StringComparison.OrdinalIgnoreCase))
            return [];

        return
        [
            new DTOPendenciaValidacao
            {
                Chave = candidato.Chave,
                Medicamento = candidato.Medicamento,
                Mensagem = "Medicamento de Alta Vigilância.",
                Tipo = TipoValidacaoPrescricao.Aviso
            }
        ];
    }

    /// <summary>
    /// Checks the daily dose limit for the item's via and reports each line of the limit report as
    /// a separate Justificativa finding. Unlike ValidarLimitesDvdAsync, it needs a via, does no
    /// weight check and ignores PSC_DVD and any justification.
    /// </summary>
    private async Task<IEnumerable<DTOPendenciaValidacao>> ColetarDvdAsync(Psc psc, DTOValidarCandidatosRequest request, DTOCandidatoPsc candidato)
    {
        if (psc.PscTip != "M" || string.IsNullOrWhiteSpace(psc.PscCod))
            return [];

        if (string.IsNullOrWhiteSpace(psc.PscDose))
            return [];

        if (string.IsNullOrWhiteSpace(psc.PscVia))
            return [];

        // The dose is read in the invariant culture after commas are turned into points, so "2,5"
        // is read as 2.5. Text that cannot be parsed gives no finding.
        if (!decimal.TryParse(psc.PscDose.Replace(',', '.'), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out decimal pCal))
            return [];

        var limitesDvd = await _prescricaoRepository.BuscarLimitesDvdAsync(psc.PscCod);
        if (!limitesDvd.Any())
            return [];

        string viaPsc = psc.PscVia.Trim();
        // When no limit row matches the via, FirstOrDefault returns the default value, with a null
        // Via and zero numbers; the next check treats that as "no limit for this via".
        var reg = limitesDvd.FirstOrDefault(x => x.Via.Trim() == viaPsc);
        if (reg.Via == null && reg.Unidade == null && reg.DoseMin == 0 && reg.DoseMax == 0 && reg.Fator == 0)
            return [];

        decimal qtdeDia = 1;
        if (!string.IsNullOrWhiteSpace(psc.PscUso))
        {
            var bus = await _prescricaoRepository.BuscarBusPorCodAsync(psc.PscUso);
            if (bus != null && bus.BusQtDia > 0)
                qtdeDia = bus.BusQtDia;
        }

        // A factor of 0 or less counts as 1. Example: a dose of 2, a factor of 500 and a uso with
        // 3 doses per day gives 2 × 500 × 3 = 3000 per day.
        decimal fator = reg.Fator > 0 ? reg.Fator : 1;
        decimal pCalVlr = pCal * fator;
        decimal dose = pCalVlr * qtdeDia;

        string unidReg = reg.Unidade.Trim();
        string unidPsc = psc.PscUnid?.Trim() ?? string.Empty;

        // A DoseMin or DoseMax of 0 turns that bound off. Reaching DoseMax exactly already counts
        // as over, so 3000 against a maximum of 3000 is flagged.
        if ((reg.DoseMin > 0 && dose < reg.DoseMin) || (reg.DoseMax > 0 && dose >= reg.DoseMax))
        {
            // The converted amount is shown only when a factor applies, for example "2 cp (= 1000
            // mg)".
            string doseStr = fator != 1 ? $"{pCal:0.##} {unidPsc} (= {pCalVlr:0.##} {unidReg})" : $"{pCal:0.##} {unidPsc}";
            
            return new[]
            {
                new DTOPendenciaValidacao 
                { 
                    Chave = candidato.Chave, 
                    Medicamento = candidato.Medicamento, 
                    Mensagem = "Dose máxima por dia atingida.",
                    Tipo = TipoValidacaoPrescricao.Justificativa
                },
                new DTOPendenciaValidacao 
                { 
                    Chave = candidato.Chave, 
                    Medicamento = candidato.Medicamento, 
                    Mensagem = $"Dose máxima: {reg.DoseMax:0.##} {unidReg}",
                    Tipo = TipoValidacaoPrescricao.Justificativa
                },
                new DTOPendenciaValidacao 
                { 
                    Chave = candidato.Chave, 
                    Medicamento = candidato.Medicamento, 
                    Mensagem = $"Dose prescrita: {doseStr}",
                    Tipo = TipoValidacaoPrescricao.Justificativa
                },
                new DTOPendenciaValidacao 
                { 
                    Chave = candidato.Chave, 
                    Medicamento = candidato.Medicamento, 
                    Mensagem = $"Uso: {qtdeDia:0.##}x/dia",
                    Tipo = TipoValidacaoPrescricao.Justificativa
                },
                new DTOPendenciaValidacao 
                { 
                    Chave = candidato.Chave, 
                    Medicamento = candidato.Medicamento, 
                    Mensagem = $"Dose total diária: {dose:0.##} {unidReg}",
                    Tipo = TipoValidacaoPrescricao.Justificativa
                }
            };
        }
        
        return [];
    }

    /// <summary>
    /// Checks the per-ingredient reference ranges for this medicine. It stops at the first active
    /// ingredient whose dose is out of range and adds report lines typed by PatAcao: "B" gives
    /// Bloqueio, "J" gives Justificativa, anything else gives Aviso. Doses of 0 or less, unparsable
    /// doses and missing patients give no findings.
    /// </summary>
    private async Task<IEnumerable<DTOPendenciaValidacao>> ColetarPatRefAsync(Psc psc, DTOCandidatoPsc candidato)
    {
        if (psc.PscTip != "M" || string.IsNullOrWhiteSpace(psc.PscCod))
            return [];

        var dadosDose = await _prescricaoRepository.ObterDadosDosePrincipioAtivoAsync(psc.PscCod);
        if (!dadosDose.Any())
            return [];

        if (!decimal.TryParse(psc.PscDose?.Replace(',', '.') ?? "", System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out decimal dose) || dose <= 0)
            return [];

        decimal usoDia = await _prescricaoRepository.ObterUsoPorDiaAsync(psc.PscUso ?? "");
        // A frequency of 0 or less counts as once per day.
        if (usoDia <= 0) usoDia = 1;

        var dadosPaciente = await _prescricaoRepository.ObterPacienteAsync(psc.PscPac);
        if (dadosPaciente == null)
            return [];

        var resultado = new List<DTOPendenciaValidacao>();

        foreach (var item in dadosDose)
        {
            decimal bptValor = item.BptValor ?? 0;
            // Ingredients with no amount per unit (BptValor null or 0) cannot be converted and are
            // skipped.
            if (bptValor == 0) continue;

            // Example: a dose of 2 taken 3 times a day with 250 per unit gives 1500.
            decimal doseAtual = dose * usoDia * bptValor;

            bool excedida = (item.PatRefValorMax > 0 && doseAtual > item.PatRefValorMax) ||
                            (item.PatRefValorMin > 0 && doseAtual < item.PatRefValorMin);

            decimal doseAcumulada = await _prescricaoRepository.ObterDoseAcumuladaPacienteAsync(psc.PscPac, psc.PscHsp, item.PatCod);

            // Even a dose within range is flagged when it pushes the patient's total over the
            // maximum. Example: a maximum of 4000, 3000 already prescribed and 1500 now gives
            // 4500, which is flagged.
            if (!excedida && item.PatRefValorMax > 0 && (doseAcumulada + doseAtual) > item.PatRefValorMax)
            {
                excedida = true;
            }

            if (excedida)
            {
                var tipo = item.PatAcao?.Trim().ToUpper() switch
                {
                    "B" => TipoValidacaoPrescricao.Bloqueio,
                    "J" => TipoValidacaoPrescricao.Justificativa,
                    _ => TipoValidacaoPrescricao.Aviso
                };

                string unidReg = item.PatRefBunCod?.Trim() ?? "";
                decimal min = item.PatRefValorMin ?? 0;
                decimal max = item.PatRefValorMax ?? 0;
                // The period is divided by 24 to give days, so 72 is shown as "3 dia(s)". A null
                // period is shown as one day.
                string periodoStr = item.PatRefPeriodo != null ? $"{item.PatRefPeriodo / 24:0.#} dia(s)" : "1 dia(s)";

                int idade = dadosPaciente.PacNasc != null ? Idade.CalcularIdade(dadosPaciente.PacNasc.Value) : 0;
                decimal pesoPac = dadosPaciente.PacPeso ?? 0;
                // Body surface area by the Mosteller formula, the square root of weight in kg
                // times height in cm over 3600. Example: 70 kg and 170 cm gives 1.82 m². It is 0
                // when weight or height is missing.
                decimal signPac = (dadosPaciente.PacPeso > 0 && dadosPaciente.PacAlt > 0)
                    ? (decimal)Math.Round(Math.Sqrt((double)(dadosPaciente.PacPeso.Value * dadosPaciente.PacAlt.Value / 3600)), 2)
                    : 0;

                resultado.AddRange(new[]
                {
                    new DTOPendenciaValidacao 
                    { 
                        Chave = candidato.Chave, 
                        Medicamento = candidato.Medicamento,
                        Mensagem = $"O medicamento \"{candidato.Medicamento}\" possui restrições de quantidade total do princípio ativo \"{item.PatNome}\" na prescrição.",
                        Tipo = tipo 
                    },
                    new DTOPendenciaValidacao 
                    { 
                        Chave = candidato.Chave,
                        Medicamento = candidato.Medicamento,
                        Mensagem = $"Dados do Paciente: Idade: {idade} anos | Peso: {pesoPac:0.#} Kg | Superfície Corpórea: {signPac:0.##} m²",
                        Tipo = tipo
                    },
                    new DTOPendenciaValidacao 
                    { 
                        Chave = candidato.Chave,
                        Medicamento = candidato.Medicamento,
                        Mensagem = $"Regra Infringida: Valores de Referência entre {min:0.##} e {max:0.##} {unidReg} | Período: {periodoStr}",
                        Tipo = tipo
                    },
                    new DTOPendenciaValidacao 
                    { 
                        Chave = candidato.Chave,
                        Medicamento = candidato.Medicamento,
                        Mensagem = $"Total Calculado nesta Prescrição: {doseAtual:0.##} {unidReg}",
                        Tipo = tipo
                    }
                });

                // The previous and accumulated totals are only added when earlier prescriptions
                // exist.
                if (doseAcumulada > 0)
                {
                    resultado.Add(new DTOPendenciaValidacao
                    {
                        Chave = candidato.Chave,
                        Medicamento = candidato.Medicamento,
                        Mensagem = $"Total de Prescrições anteriores: {doseAcumulada:0.##} {unidReg}",
                        Tipo = tipo
                    });

                    resultado.Add(new DTOPendenciaValidacao
                    {
                        Chave = candidato.Chave,
                        Medicamento = candidato.Medicamento,
                        Mensagem = $"Total Acumulado: {(doseAcumulada + doseAtual):0.##} {unidReg}",
                        Tipo = tipo
                    });
                }

                // Only the first out-of-range ingredient is reported; the ingredients after it are
                // not checked.
                break;
            }
        }

        return resultado;
    }

    /// <summary>
    /// Adds the diet recommendation stored for the medicine, trimmed, as an Aviso; blank text gives
    /// nothing.
    /// </summary>
    private async Task<IEnumerable<DTOPendenciaValidacao>> ColetarDietaAsync(Psc psc, DTOCandidatoPsc candidato)
    {
        if (psc.PscTip != "M" || string.IsNullOrWhiteSpace(psc.PscCod))
            return [];

        var obs = await _prescricaoRepository.BuscarDietaObsAsync(psc.PscCod);
        if (string.IsNullOrWhiteSpace(obs))
            return [];

        return
        [
            new DTOPendenciaValidacao
            {
                Chave = candidato.Chave,
                Medicamento = candidato.Medicamento,
                Mensagem = $"Recomendação em relação à dieta: " + obs.Trim(),
                Tipo = TipoValidacaoPrescricao.Aviso
            }
        ];
    }

    /// <summary>
    /// The throwing counterpart of ColetarDvdAsync. A blank via is matched as an empty string. A
    /// unit whose BunCalc is "KG" needs a registered patient weight, and this is checked before the
    /// limit and blocks even a dose within range. The weight itself is not used in the calculation
    /// here.
    /// </summary>
    public async Task ValidarLimitesDvdAsync(int pacienteId, Psc psc)
    {
        if (psc.PscTip != "M" || string.IsNullOrWhiteSpace(psc.PscCod))
            return;

        if (string.IsNullOrWhiteSpace(psc.PscDose))
            return;

        // PSC_DVD "S" turns the out-of-range check into a silent pass; the default "N" blocks.
        string psConBloq = await _ini.GetIni("CONSULT", "PSC_DVD", "N");

        if (!decimal.TryParse(psc.PscDose.Replace(',', '.'), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out decimal pCal))
            return;

        var limitesDvd = await _prescricaoRepository.BuscarLimitesDvdAsync(psc.PscCod);
        if (!limitesDvd.Any())
            return;

        string viaPsc = psc.PscVia?.Trim() ?? string.Empty;
        var reg = limitesDvd.FirstOrDefault(x => x.Via.Trim() == viaPsc);
        if (reg.Via == null && reg.Unidade == null && reg.DoseMin == 0 && reg.DoseMax == 0 && reg.Fator == 0)
            return;

        var bun = await _prescricaoRepository.BuscarBunPorCodAsync(psc.PscUnid);
        if (bun?.BunCalc == "KG")
        {
            var paciente = await _prescricaoRepository.ObterPacienteAsync(pacienteId);
            if ((paciente?.PacPeso ?? 0) <= 0)
                throw new SmartWarningException("Necessário cadastro do peso do paciente para cálculo da dose de validação diária.");
        }

        decimal qtdeDia = 1;
        if (!string.IsNullOrWhiteSpace(psc.PscUso))
        {
            var bus = await _prescricaoRepository.BuscarBusPorCodAsync(psc.PscUso);
            if (bus != null && bus.BusQtDia > 0)
                qtdeDia = bus.BusQtDia;
        }

        decimal fator = reg.Fator > 0 ? reg.Fator : 1;
        decimal pCalVlr = pCal * fator;
        decimal dose = pCalVlr * qtdeDia;

        string unidReg = reg.Unidade.Trim();
        string unidPsc = psc.PscUnid?.Trim() ?? string.Empty;

        if ((reg.DoseMin > 0 && dose < reg.DoseMin) || (reg.DoseMax > 0 && dose >= reg.DoseMax))
        {
            // Any non-blank justification accepts an out-of-range dose.
            if (!string.IsNullOrWhiteSpace(psc.PscJustifLanc))
                return;

            string doseStr = fator != 1 ? $"{pCal:0.##} {unidPsc} (= {pCalVlr:0.##} {unidReg})" : $"{pCal:0.##} {unidPsc}";
            // The same five report lines that ColetarDvdAsync returns as separate findings are
            // joined here into one message.
            string mensagem = $"Dose máxima por dia atingida.\n" +
                              $"Dose máxima: {reg.DoseMax:0.##} {unidReg}\n" +
                              $"Dose prescrita: {doseStr}\n" +
                              $"Uso: {qtdeDia:0.##}x/dia\n" +
                              $"Dose total diária: {dose:0.##} {unidReg}";

            if (psConBloq != "S")
            {
                throw new SmartWarningException(mensagem);
            }
        }
    }
}
