/*
 * LaudoContexto holds the input of a report run: record keys, loaded entities, user, signature
 * data and optional page settings. LaudoProcessadoResult holds the outcome, and its static
 * factories set Sucesso along with the fields each outcome fills.
 */
using Smart.Domain.Entities;

namespace Smart.LaudoGen.Contracts.Models;

public class LaudoContexto
{
    // Dados principais do registro
    public int RclPac { get; set; }
    public DateTime RclDthr { get; set; }
    public string RclTpcod { get; set; } = "";
    public string RclCod { get; set; } = "";
    public string TipoRegistro { get; set; } = "RCL";

    // Entidades carregadas
    public Pac? Paciente { get; set; }
    public Rcl? RegistroClinico { get; set; }
    public Smk? Servico { get; set; }
    public Psv? Prestador { get; set; }

    // Dados do usuário/operação
    public string StrCod { get; set; }
    public string UsuarioCod { get; set; }

    // Dados para assinatura
    public bool Sign { get; set; }
    public string? Hash { get; set; }
    public string? ChaveQrCode { get; set; }

    // Configurações de impressão (opcionais)
    public int? PplId { get; set; }
    public int? PplAltura { get; set; }
    public int? PplLargura { get; set; }
    public int? PplMDir { get; set; }
    public int? PplMEsq { get; set; }
    public int? PplMSup { get; set; }
    public int? PplMInf { get; set; }
    public float? MargemEsquerdaPt { get; set; }
    public float? MargemDireitaPt { get; set; }
    public float? MargemSuperiorPt { get; set; }
    public float? MargemInferiorPt { get; set; }
    public bool PreservarMargensCorpo { get; set; }
}

public class LaudoProcessadoResult
{
    public bool Sucesso { get; set; }
    public string RtfFinal { get; set; } = string.Empty;
    public string Base64 { get; set; } = string.Empty;
    public string UrlPdf { get; set; } = string.Empty;
    public string TipoRegistro { get; set; } = "RCL";
    public List<string> Erros { get; set; } = new();

    /// <summary>
    /// A single error message; it is kept in Erros, so readers of Erros see it too.
    /// </summary>
    public string? Erro
    {
        // Returns the first message in Erros, or null when the list is empty.
        get => Erros.FirstOrDefault();
        // Setting replaces the whole list, so Erros [a, b] becomes [c] after Erro = c, and
        // assigning null leaves an empty list.
        set => Erros = value == null ? new() : new List<string> { value };
    }

    /// <summary>
    /// The record has no doctor linked, so the report cannot be generated as delivered by the doctor.
    /// </summary>
    public bool NaoPodeGerarEntreguePeloMedico { get; set; }

    public string? RtfCabecalho { get; set; }
    public string? RtfRodape { get; set; }
    public string? RtfCorpo { get; set; }

    public static LaudoProcessadoResult CriarSucesso(string rtfFinal, string base64 = "")
    {
        // RtfFinal and RtfCorpo receive the same text, while RtfCabecalho and RtfRodape stay null.
        var result = new LaudoProcessadoResult
        {
            Sucesso = true,
            RtfFinal = rtfFinal,
            RtfCorpo = rtfFinal,
            Base64 = base64
        };
        return result;
    }

    public static LaudoProcessadoResult CriarSucessoComRtf(
        string rtfCorpo,
        string? rtfCabecalho = null,
        string? rtfRodape = null)
    {
        // RtfFinal and Base64 keep their empty defaults here; only the three RTF parts are set.
        return new LaudoProcessadoResult
        {
            Sucesso = true,
            RtfCorpo = rtfCorpo,
            RtfCabecalho = rtfCabecalho,
            RtfRodape = rtfRodape
        };
    }

    public static LaudoProcessadoResult CriarErro(string erro) => new()
    {
        Sucesso = false,
        Erros = new List<string> { erro }
    };

    /// <summary>
    /// ToList copies the sequence once, and an empty sequence yields a failure whose Erro is null.
    /// </summary>
    public static LaudoProcessadoResult CriarErro(IEnumerable<string> erros) => new()
    {
        Sucesso = false,
        Erros = erros.ToList()
    };
}
