/*
 * Checks a prescription's dose against per-active-ingredient reference limits and throws
 * SmartWarningException at the first rule that fails. It loads the reference rows, the uses per
 * day for the frequency code, and the patient. It returns silently if pats is empty, no rows
 * exist, or no patient is found. For each row it compares the daily amount with the max/min
 * limits, then checks the accumulated total, age, weight, body surface and the period total, in
 * that order.
 */
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Extensao;
using Smart.Domain.Entities;
using Smart.Util;

namespace Smart.Application.Services.Clinico.Prescricao;

public sealed class PrescricaoDoseService
{
    private readonly IPrescricaoRepository _prescricaoRepository;

    public PrescricaoDoseService(IPrescricaoRepository prescricaoRepository)
    {
        _prescricaoRepository = prescricaoRepository;
    }

    /// <summary>
    /// pats acts only as a gate. Because the first failing rule throws, later rules and rows are
    /// never checked. For example, dose "2", usoDia 3 and BptValor 250 give doseAtual 1500, which
    /// exceeds a PatRefValorMax of 1000.
    /// </summary>
    public async Task ValidarDosePrincipioAtivoAsync(Psc prescricao, IEnumerable<string> pats)
    {
        if (!pats.Any())
            return;

        var dadosDose = await _prescricaoRepository.ObterDadosDosePrincipioAtivoAsync(prescricao.PscCod);
        if (!dadosDose.Any())
            return;

        var usoDia = await _prescricaoRepository.ObterUsoPorDiaAsync(prescricao.PscUso);

        var paciente = await _prescricaoRepository.ObterPacienteAsync(prescricao.PscPac);
        if (paciente == null)
            return;

        foreach (var item in dadosDose)
        {
            // The parse uses the current culture; on failure dose stays 0. A dose of 0 passes
            // every max check but fails any minimum above 0.
            decimal.TryParse(prescricao.PscDose, out var dose);
            var doseTotalDia = dose * usoDia;
            var doseAtual = doseTotalDia * item.BptValor;

            if (item.PatRefValorMax.HasValue && doseAtual > item.PatRefValorMax)
                throw new SmartWarningException($"Dose máxima excedida para {item.PatNome}");

            if (item.PatRefValorMin.HasValue && doseAtual < item.PatRefValorMin)
                throw new SmartWarningException($"Dose mínima não atingida para {item.PatNome}");

            // The repository total for this patient and item is added to today's amount. The sum
            // is checked only against the max.
            var doseAcumulada = await _prescricaoRepository.ObterDoseAcumuladaPacienteAsync(prescricao.PscPac, (int)prescricao.PscHsp, item.PatCod);
            if (item.PatRefValorMax.HasValue && (doseAcumulada + doseAtual) > item.PatRefValorMax)
                throw new SmartWarningException($"Dose acumulada excedida para {item.PatNome}");

            // With no birth date the age is 0, so any PatRefIdadeMin above 0 rejects the patient,
            // while maximum-age limits pass.
            var idade = paciente.PacNasc.HasValue ? Idade.CalcularIdade(paciente.PacNasc.Value) : 0;
            if (item.PatRefIdadeMin.HasValue && idade < item.PatRefIdadeMin)
                throw new SmartWarningException($"Paciente abaixo da idade mínima para {item.PatNome}");

            if (item.PatRefIdadeMax.HasValue && idade > item.PatRefIdadeMax)
                throw new SmartWarningException($"Paciente acima da idade permitida para {item.PatNome}");

            // The weight limits are skipped entirely when no weight is recorded.
            if (paciente.PacPeso.HasValue)
            {
                var peso = paciente.PacPeso.Value;
                if (item.PatRefPesoMin.HasValue && peso < item.PatRefPesoMin)
                    throw new SmartWarningException($"Paciente abaixo do peso mínimo para {item.PatNome}");

                if (item.PatRefPesoMax.HasValue && peso > item.PatRefPesoMax)
                    throw new SmartWarningException($"Paciente acima do peso permitido para {item.PatNome}");
            }

            if (paciente.PacPeso.HasValue && paciente.PacAlt.HasValue)
            {
                var peso = paciente.PacPeso.Value;
                var altura = paciente.PacAlt.Value;
                var sc = CalcularSuperficieCorporal(peso, altura);

                if (item.PatRefScMin.HasValue && sc < item.PatRefScMin)
                    throw new SmartWarningException($"Superfície corporal abaixo do permitido para {item.PatNome}");

                if (item.PatRefScMax.HasValue && sc > item.PatRefScMax)
                    throw new SmartWarningException($"Superfície corporal acima do permitido para {item.PatNome}");
            }

            if (item.PatRefPeriodo.HasValue && item.PatRefValorMax.HasValue)
            {
                // The window starts PatRefPeriodo hours before the local current time; for
                // example, 24 covers the last day.
                var dataInicio = DateTime.Now.AddHours(-(int)item.PatRefPeriodo.Value);
                var doseNoPeriodo = await _prescricaoRepository.ObterDosePeriodoPacienteAsync(prescricao.PscPac, prescricao.PscHsp, item.PatCod, dataInicio);

                decimal.TryParse(prescricao.PscDose, out var doseRecalculo);
                doseTotalDia = doseRecalculo * usoDia;
                var doseAtualRecalculo = doseTotalDia * item.BptValor;

                if ((doseNoPeriodo + doseAtualRecalculo) > item.PatRefValorMax)
                    throw new SmartWarningException($"Dose máxima de {item.PatNome} excedida no período de {item.PatRefPeriodo}h.");
            }
        }
    }

    /// <summary>
    /// Uses sqrt(weight × height / 3600), rounded to two places with Math.Round's default to-even
    /// rule. For example, 70 and 170 give sqrt(3.3056) ≈ 1.82. Non-positive input returns 0, which
    /// fails any PatRefScMin above 0.
    /// </summary>
    private static decimal CalcularSuperficieCorporal(decimal peso, decimal altura)
    {
        if (peso <= 0 || altura <= 0)
            return 0;

        return (decimal)Math.Round(Math.Sqrt((double)(peso * altura / 3600)), 2);
    }
}
