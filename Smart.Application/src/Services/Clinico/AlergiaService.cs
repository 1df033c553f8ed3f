using Smart.Application.DTO.Clinico;
using Smart.Application.Interfaces.Repositories;

namespace Smart.Application.Services.Clinico;

/// <summary>
/// Wraps the allergy repository; adds only the medication-allergy check on top of plain lookups.
/// </summary>
public sealed class AlergiaService
{
    private readonly IAlergiaRepository _alergiaRepository;

    public AlergiaService(IAlergiaRepository alergiaRepository)
    {
        _alergiaRepository = alergiaRepository;
    }

    /// <summary>Retorna as alergias do paciente com campos detalhados.</summary>
    public async Task<List<DTOAlergiaDetalhe>> ObterAlergiasDetalhadasAsync(int pacReg)
    {
        return await _alergiaRepository.ObterAlergiasDetalhadasAsync(pacReg, 0);
    }
    public async Task<List<DTODiagnosticoDetalhe>> ObterDiagnosticosDetalhadosAsync(int pacReg)
    {
        return await _alergiaRepository.ObterDiagnosticosDetalhadosAsync(pacReg);
    }
    /// <summary>
    /// Verifica se algum dos princípios ativos (PAT_COD) informados é alergia do paciente.
    /// Retorna os nomes das alergias encontradas — para exibição como alerta na prescrição/medicação.
    /// </summary>
    public async Task<List<string>> VerificarAlergiaMedicamentosaAsync(
        int pacReg,
        IEnumerable<string> patCods)
    {
        var alergias = await _alergiaRepository.BuscarAlergiasPacienteDetalhadoAsync(pacReg);

        // With no allergies on record, returns an empty list before patCods is read.
        if (alergias is null || alergias.Count == 0) return [];

        // Codes on both sides are trimmed and upper-cased before comparing, so " ab1 " matches
        // "AB1".
        var patCodsNormalizados = patCods
            .Select(c => c.Trim().ToUpperInvariant())
            .ToHashSet();

        // Distinct keeps one name when several allergy rows share the same PatNome.
        return alergias
            .Where(a => patCodsNormalizados.Contains(a.PatCod.Trim().ToUpperInvariant()))
            .Select(a => a.PatNome)
            .Distinct()
            .ToList();
    }
}
