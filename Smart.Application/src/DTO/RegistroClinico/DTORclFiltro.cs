/*
 * Request and payload shapes around Rcl records: a search filter, a four-part record key with an
 * old/new pair of keys, and a nested DTORdaReport document. The report tree is reached through
 * Data.Report.Content, then Icd_Json or Summary_Json_Pt. Every level below Data can be null, so
 * readers need a null check at each step.
 */
using Smart.Application.DTO.Descritor;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Smart.Application.DTO.RegistroClinico;

public class DTORclFiltro
{
    [Required]
    public int rclPac { get; set; }
    public string? rclTpCod { get; set; }
    public string? rclCod { get; set; }
    /// <summary>
    /// Both are nullable, so either bound can be left out.
    /// </summary>
    public DateTime? rclDthrInicio { get; set; }
    public DateTime? rclDthrFim { get; set; }
    /// <summary>
    /// These lists start empty, but a deserialized explicit null replaces the default, so readers
    /// must accept both null and empty.
    /// </summary>
    public List<string>? TipoServReg { get; set; } = new List<string>();
    public List<DTOTipoClassificacao>? TipoClassificacao { get; set; } = new List<DTOTipoClassificacao>();
    public List<DTOTipoServico>? TipoServico { get; set; } = new List<DTOTipoServico>();
    public List<DTOTipoEspecialidade>? TipoEspecialidade { get; set; } = new List<DTOTipoEspecialidade>();
    public List<DTORegistroPrestador>? Prestador { get; set; } = new List<DTORegistroPrestador>();
}

public class DTORclPkRequest
{
    [Required]
    public int rclPac { get; set; }

    [Required]
    public string rclTpCod { get; set; }

    [Required]
    public string rclCod { get; set; }

    [Required]
    public DateTime rclDthr { get; set; }
}

public class AtualizarRclRequest
{
    /// <summary>
    /// Neither key is initialized, so both stay null until bound.
    /// </summary>
    public DTORclPkRequest RclOld { get; set; }
    public DTORclPkRequest RclNew { get; set; }
}

public class DTORdaReport
{
    public string Event { get; set; }
    public ConsultaData Data { get; set; }
    /// <summary>
    /// Typed as object, so its contents arrive untyped and must be inspected before use.
    /// </summary>
    public object Error { get; set; }
}

public class ConsultaData
{
    public string Id { get; set; }
    public string Notes { get; set; }
    public string? Reason { get; set; }
    public string? Transcription { get; set; }
    public Dictionary<string, object>? Metadata { get; set; }
    public Recording? Recording { get; set; }
    public Report? Report { get; set; }
}

public class Recording
{
    public int Duration { get; set; }
}

public class Report
{
    public string? Specialty { get; set; }
    public ReportContent? Content { get; set; }
}

public class ReportContent
{
    /// <summary>
    /// These names contain underscores, so matching JSON keys depends on the serializer's naming
    /// settings.
    /// </summary>
    public ICDJson? Icd_Json { get; set; }
    public SummaryJsonPt? Summary_Json_Pt { get; set; }
}
public class ICDJson
{
    public ICDSection? Assessment { get; set; }
}

public class ICDSection
{
    public ICDContent? Content { get; set; }
}

public class ICDContent
{
    public ICDDescription? Description { get; set; }
}

public class ICDDescription
{
    public string? Title { get; set; }
    /// <summary>
    /// Full path from DTORdaReport is
    /// Data.Report.Content.Icd_Json.Assessment.Content.Description.Content, and each link can be
    /// null.
    /// </summary>
    public List<ICDItem>? Content { get; set; }
}

public class ICDItem
{
    public List<string>? Icd { get; set; }
    public string? Content { get; set; }
}

public class SummaryJsonPt
{
    public SummarySection? Subjective { get; set; }
    public SummarySection? Objective { get; set; }
    public SummarySection? Assessment { get; set; }
    public SummarySection? HistoryOfPatient { get; set; }
    public SummarySection? Plans { get; set; }
    public SummarySection? PatientInformation { get; set; }
}

public class SummarySection
{
    public string? Title { get; set; }
    /// <summary>
    /// Keyed by string, so a section has no fixed set of item keys.
    /// </summary>
    public Dictionary<string, SummaryItem>? Content { get; set; }
}

public class SummaryItem
{
    public string? Title { get; set; }
    public List<string>? Content { get; set; }
}



public class DTORegistroPrestador
{
    [Required]
    public int Codigo { get; set; }
}
