/*
 * Object graph that mirrors a nested JSON payload. An Event name wraps Data, which holds notes,
 * transcription, metadata, recording duration and a Report. The Report's Content holds ICD-coded
 * assessment items and a summary split into six named sections. Names such as Icd_Json and
 * Summary_Json_Pt keep their underscores, so they bind only to keys that match under the
 * serializer's naming rules.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Smart.Business.DTO.RegistroClinico
{
    public class DTORdaReport
    {
        public string Event { get; set; }
        public ConsultaData Data { get; set; }
        /// <summary>
        /// Typed as object, so any JSON shape is accepted, and its runtime type depends on the
        /// serializer in use.
        /// </summary>
        public object Error { get; set; }
    }

    public class ConsultaData
    {
        public string Id { get; set; }
        public string? Notes { get; set; }
        public string? Reason { get; set; }
        public string? Transcription { get; set; }
        /// <summary>
        /// Values are object for the same reason, so readers must inspect each value's runtime
        /// type.
        /// </summary>
        public Dictionary<string, object>? Metadata { get; set; }
        /// <summary>
        /// Recording and Report are nullable, so check them before reading Duration or Content.
        /// </summary>
        public Recording? Recording { get; set; }
        public Report? Report { get; set; }
    }

    public class Recording
    {
        /// <summary>
        /// Non-nullable int, so a missing duration reads as 0.
        /// </summary>
        public int Duration { get; set; }
    }

    public class Report
    {
        public string Specialty { get; set; }
        public ReportContent Content { get; set; }
    }

    public class ReportContent
    {
        public ICDJson Icd_Json { get; set; }
        public SummaryJsonPt Summary_Json_Pt { get; set; }
    }

    public class ICDJson
    {
        public ICDSection Assessment { get; set; }
    }

    public class ICDSection
    {
        public ICDContent Content { get; set; }
    }

    public class ICDContent
    {
        public ICDDescription Description { get; set; }
    }

    public class ICDDescription
    {
        public string Title { get; set; }
        /// <summary>
        /// Each ICDItem pairs a list of codes with one text, so one item can carry several codes.
        /// </summary>
        public List<ICDItem> Content { get; set; }
    }

    public class ICDItem
    {
        public List<string> Icd { get; set; }
        public string Content { get; set; }
    }

    public class SummaryJsonPt
    {
        /// <summary>
        /// Six fixed sections, and any section absent from the JSON stays null.
        /// </summary>
        public SummarySection Subjective { get; set; }
        public SummarySection Objective { get; set; }
        public SummarySection Assessment { get; set; }
        public SummarySection HistoryOfPatient { get; set; }
        public SummarySection Plans { get; set; }
        public SummarySection PatientInformation { get; set; }
    }

    public class SummarySection
    {
        public string Title { get; set; }
        /// <summary>
        /// Entries are keyed by name, and each SummaryItem holds its own Title and a list of text
        /// lines.
        /// </summary>
        public Dictionary<string, SummaryItem> Content { get; set; }
    }

    public class SummaryItem
    {
        public string Title { get; set; }
        public List<string> Content { get; set; }
    }
}
