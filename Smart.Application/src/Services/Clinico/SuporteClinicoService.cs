/*
 * Answers two clinical-support questions through the prescription repository. It checks whether a
 * knowledge-base company record exists, and for a prescribed item it builds an XML request
 * describing the patient, the new drug, the patient's current drugs and a rating/severity filter.
 * It then reads the Warning elements of an XML response and turns each one, except those of type
 * VALIDATE, into a message DTO. A patient that is not found yields an empty list.
 */
using System.Xml.Linq;
using Microsoft.Extensions.Logging;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Interfaces.Services;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Clinico;

public class SuporteClinicoService : ISuporteClinicoService
{
    private readonly IPrescricaoRepository _prescricaoRepository;

    public SuporteClinicoService(IPrescricaoRepository prescricaoRepository)
    {
        _prescricaoRepository = prescricaoRepository;
    }

    /// <summary>
    /// Access is granted exactly when the repository returns a knowledge-base company record.
    /// </summary>
    public async Task<bool> VerificarAcessoBaseConhecimentoAsync()
    {
        var empresa = await _prescricaoRepository.ObterEmpresaBaseConhecimentoAsync();

        return empresa != null;
    }

    public async Task<IEnumerable<DTOMensagemSuporteClinico>> ConsultarDosagemEInteracaoAsync(
        int pacienteId,
        int hspNum,
        int apmNum,
        Psc psc,
        IEnumerable<Psc> historicoDoPaciente)
    {
        var mensagens = new List<DTOMensagemSuporteClinico>();

        var paciente = await _prescricaoRepository.ObterPacienteAsync(pacienteId);
        if (paciente == null)
            return mensagens;

        // A missing birth date falls back to DateTime.MinValue, so the request carries month "01",
        // day "01" and year "0001".
        DateTime dtNascimento = paciente.PacNasc ?? DateTime.MinValue;
        string sexo = paciente.PacSexo ?? string.Empty;

        var xmlDoc = new XDocument(new XDeclaration("1.0", "ISO-8859-1", null));

        var masRequest = new XElement("MasRequest",
            new XAttribute("CLASS", "PROFESSIONAL"));

        // Any gender other than exactly "F" or "M", including empty or lower-case values, is sent
        // as "U".
        var patient = new XElement("Patient",
            new XAttribute("GENDER", sexo == "F" || sexo == "M" ? sexo : "U"),
            new XAttribute("BD_MONTH", dtNascimento.Month.ToString("00")),
            new XAttribute("BD_DAY", dtNascimento.Day.ToString("00")),
            new XAttribute("BD_YEAR", dtNascimento.Year.ToString("0000"))
        );
        masRequest.Add(patient);

        var newDrugList = new XElement("NewDrugList", new XAttribute("SIZE", "1"));
        // ORDER_ID joins code and text with '|'; a null code gives "|text" because concatenating
        // null adds nothing.
        var newDrug = new XElement("Drug",
            new XAttribute("CODE", psc.PscCod ?? ""),
            new XAttribute("TYPE", "GFC"),
            new XAttribute("ORDER_ID", psc.PscCod + "|" + psc.PscTxt)
        );
        newDrugList.Add(newDrug);
        masRequest.Add(newDrugList);

        // The current-drug list is added only when there is history, and its SIZE is the item
        // count; the sequence is enumerated three times (Any, Count and foreach).
        if (historicoDoPaciente.Any())
        {
            var currentDrugList = new XElement("CurrentDrugList", new XAttribute("SIZE", historicoDoPaciente.Count()));
            foreach (var hist in historicoDoPaciente)
            {
                var currentDrug = new XElement("Drug",
                    new XAttribute("CODE", hist.PscCod ?? ""),
                    new XAttribute("TYPE", "GFC"),
                    new XAttribute("ORDER_ID", hist.PscCod + "|" + hist.PscTxt)
                );
                currentDrugList.Add(currentDrug);
            }
            masRequest.Add(currentDrugList);
        }

        var filter = new XElement("Filter",
            new XAttribute("DOCUMENTATION_RATING", "FAIR"),
            new XAttribute("SEVERITY", "MINOR")
        );
        filter.Add(new XElement("TypeFilter", new XAttribute("NAME", "DRUG")));
        filter.Add(new XElement("TypeFilter", new XAttribute("NAME", "PATIENT_DISEASE")));
        masRequest.Add(filter);

        xmlDoc.Add(masRequest);

        // Stubbed web service call
        xmlDoc.ToString();
        string xmlResponse = "<MasResult><WarningList></WarningList></MasResult>";

        if (!string.IsNullOrWhiteSpace(xmlResponse))
        {
            var xmlDocResponse = XDocument.Parse(xmlResponse);
            var warnings = xmlDocResponse.Descendants("Warning");

            foreach (var warning in warnings)
            {
                // Warnings of type VALIDATE are skipped case-insensitively; the other TYPE
                // comparisons below are case-sensitive.
                string typeWarning = warning.Attribute("TYPE")?.Value ?? "";
                if (typeWarning.Equals("VALIDATE", StringComparison.OrdinalIgnoreCase))
                    continue;

                // A rating or severity of "UNKNOWN" in any letter case is reported as "NOT
                // APPLICABLE".
                string? rat = warning.Attribute("DOCUMENTATION_RATING")?.Value;
                if (string.Equals(rat, "UNKNOWN", StringComparison.OrdinalIgnoreCase))
                    rat = "NOT APPLICABLE";

                string? sev = warning.Attribute("SEVERITY")?.Value;
                if (string.Equals(sev, "UNKNOWN", StringComparison.OrdinalIgnoreCase))
                    sev = "NOT APPLICABLE";

                string? monocodigo = warning.Attribute("MONOGRAPH_ID")?.Value;
                string descricao = "";

                foreach (var item in warning.Elements("ItemList"))
                {
                    string itemType = item.Attribute("TYPE")?.Value ?? "";
                    var itemsList = item.Elements("Item");

                    // For DISEASE warnings with an INTERACTING_DRUG list, an ICD_10 item resets
                    // the description to its ID and a NAME item appends " - " plus its ID, e.g.
                    // ICD_10 "A" then NAME "B" gives "A - B". For other lists the last GCR item's
                    // ID wins, and a later ItemList overwrites an earlier one.
                    if (typeWarning == "DISEASE" && itemType == "INTERACTING_DRUG")
                    {
                        foreach (var subItem in itemsList)
                        {
                            if (subItem.Attribute("TYPE")?.Value == "ICD_10")
                            {
                                descricao = subItem.Attribute("ID")?.Value ?? "";
                            }
                            else if (subItem.Attribute("TYPE")?.Value == "NAME")
                            {
                                descricao = descricao + " - " + subItem.Attribute("ID")?.Value;
                            }
                        }
                    }
                    else
                    {
                        foreach (var subItem in itemsList)
                        {
                            if (subItem.Attribute("TYPE")?.Value == "GCR")
                            {
                                descricao = subItem.Attribute("ID")?.Value ?? "";
                            }
                        }
                    }
                }

                var mensagem = warning.Element("WarningText")?.Value ?? "";

                // Each kept warning becomes one message with return type "IM"; missing attributes
                // and missing warning text become empty strings.
                mensagens.Add(new DTOMensagemSuporteClinico
                {
                    TipoRetorno = "IM",
                    Gravidade = sev ?? "",
                    ClassificacaoDoc = rat ?? "",
                    Categoria = typeWarning,
                    MensagemAviso = mensagem,
                    NomeDroga = descricao ?? ""
                });
            }
        }

        return mensagens;
    }
}
