/*
 * Picks print margins for a report. An atestado keeps the margins of its own PDF; otherwise the
 * report's paper (Ppl) record supplies the margins and, when usable, the paper size. When no paper
 * record is found, an empty DTOMargens is returned; the INI fallback runs only through
 * BuscarMargensGenericasAsync.
 */
using Smart.Application.DTO.Impressao;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using System;
using System.Threading.Tasks;

namespace Smart.Application.Services;

public sealed class MargensService
{
    private readonly IMargensRepository _margensRepository;
    private readonly IIniRepository     _iniRepository;

    public MargensService(IMargensRepository margensRepository, IIniRepository iniRepository)
    {
        _margensRepository = margensRepository;
        _iniRepository     = iniRepository;
    }

    public async Task<DTOMargens> BuscarMargensAsync(DTOConsultaMargens consulta)
    {
        // Atestados são PDF já pronto — preserva margens do documento original
        if (await EhAtestado(consulta.RclCod))
            return new DTOMargens { PreservarDoDocumento = true, Origem = "DOCUMENTO" };

        Ppl? ppl = null;

        // PplId direto
        int? pplId = await _margensRepository.BuscarPplIdDoLaudoAsync(consulta);
        // Without a paper id, or when the id finds no record, the result is a default DTOMargens.
        if (pplId.HasValue)
            ppl = await _margensRepository.BuscarPplAsync(pplId.Value);

        return ppl is not null ? DePapel(ppl) : new DTOMargens();
    }

    // Dimensão mínima aceita de um tamanho de papel válido.
    // Abaixo disso usa o fallback pelo ID do papel.
    private const int DimensaoMinimaPapel = 3528;

    // Papel A5
    private const int PplIdA5 = 2;
    private const int LarguraA5 = 14800;
    private const int AlturaA5  = 21000;

    /// <summary>
    /// Margins are always copied. The paper size is set only when both sides reach
    /// DimensaoMinimaPapel, or fixed to A5 for paper id 2. Example: width 0 with id 2 gives 14800
    /// by 21000; width 3000 with id 7 leaves the size unset.
    /// </summary>
    private static DTOMargens DePapel(Ppl ppl)
    {
        var dto = new DTOMargens
        {
            PplId          = ppl.PplId,
            MargemEsquerda = ppl.PplMEsq,
            MargemDireita  = ppl.PplMDir,
            MargemSuperior = ppl.PplMSup,
            MargemInferior = ppl.PplMInf,
            Origem         = "PPL"
        };

        if (ppl.PplLargura >= DimensaoMinimaPapel && ppl.PplAltura >= DimensaoMinimaPapel)
        {
            dto.LarguraPapel = ppl.PplLargura;
            dto.AlturaPapel  = ppl.PplAltura;
        }
        else if (ppl.PplId == PplIdA5)
        {
            dto.LarguraPapel = LarguraA5;
            dto.AlturaPapel  = AlturaA5;
        }

        return dto;
    }

    /// <summary>
    /// A report counts as an atestado when its trimmed code matches the CONSULT/SMK_ATEST setting,
    /// ignoring case. A blank code, a blank setting or any exception in the lookup yields false.
    /// </summary>
    private async Task<bool> EhAtestado(string rclCod)
    {
        if (string.IsNullOrWhiteSpace(rclCod)) return false;
        try
        {
            string valor = await _iniRepository.GetIni("CONSULT", "SMK_ATEST", "");
            return !string.IsNullOrWhiteSpace(valor)
                   && string.Equals(rclCod.Trim(), valor.Trim(), StringComparison.OrdinalIgnoreCase);
        }
        catch { return false; }
    }

    // Fallback de margens via INIs genéricos (sem consulta).
    public Task<DTOMargens> BuscarMargensGenericasAsync()
        => MargensIni.ObterAsync(_iniRepository, null);
}
