using System.Text.Json;
using Smart.Domain.Domains.Clinico;

namespace Smart.Application.UTIL;

public static class DaaiFormularioHelper
{
    // Metadados de controle do relatório gerencial — ruído no texto do aDev (mesma OBS para a IA).
    private static readonly HashSet<string> ChavesIgnoradas = new(StringComparer.OrdinalIgnoreCase)
    {
        "id", "os", "origin", "browser", "version", "isMobile", "telemedicine",
        "possible_medications_anvisa"
    };

    /// <summary>
    /// Achata o JSON do formulário do relatório gerencial (Smart Rotinas) em pares Descrição/Valor,
    /// para montar o texto de apoio do aDev. Percorre todos os nós que trazem "title" + "content",
    /// concatenando os títulos pelo caminho até a raiz (ex.: "Queixas Clínicas/Histórico da Doença/Descrição").
    /// </summary>
    /// <param name="json">JSON nativo do editor de formulários.</param>
    public static List<(string path, string valueStr)> AchatarJson(string json)
    {
        var pares = new List<(string, string)>();

        if (string.IsNullOrWhiteSpace(json))
            return pares;

        try
        {
            using var doc = JsonDocument.Parse(json);
            Percorrer(doc.RootElement, "", pares);
        }
        catch (JsonException)
        {
            // JSON malformado — retorna a lista vazia.
        }

        return pares;
    }

    private static void Percorrer(JsonElement el, string nodeName, List<(string, string)> pares)
    {
        if (el.ValueKind == JsonValueKind.Object)
        {
            if (el.TryGetProperty("title", out var title) && title.ValueKind == JsonValueKind.String &&
                el.TryGetProperty("content", out var content))
            {
                var titulo = title.GetString() ?? "";
                // The path joins titles with "/"; at the root the title stands alone.
                var novoNode = string.IsNullOrEmpty(nodeName) ? titulo : $"{nodeName}/{titulo}";
                var valor = ExtrairValor(content);

                if (!string.IsNullOrWhiteSpace(valor))
                    pares.Add((novoNode, valor));
            }

            // An "icd" array becomes its own pair, with "icd" prefixed to the parent path.
            if (el.TryGetProperty("icd", out var icd) && icd.ValueKind == JsonValueKind.Array)
            {
                var valor = ExtrairValor(icd);

                if (!string.IsNullOrWhiteSpace(valor))
                    pares.Add(($"icd{nodeName}/CIDs:", valor));
            }

            // "content" is not skipped here; it is handled in the switch below so nested titles
            // can still be found.
            foreach (var prop in el.EnumerateObject())
            {
                // Já coletados acima como par título+conteúdo — não repetir como "content:" avulso
                if (prop.Name == "title" || prop.Name == "icd")
                    continue;

                if (ChavesIgnoradas.Contains(prop.Name))
                    continue;

                switch (prop.Name)
                {
                    // These keys are emitted with fixed labels instead of path names, and the
                    // "\r\n" in the label is intended.
                    case "summary_markdown" when prop.Value.ValueKind == JsonValueKind.String:
                        pares.Add(("Sumário:\r\n", prop.Value.GetString() ?? ""));
                        continue;
                    case "transcription" when prop.Value.ValueKind == JsonValueKind.String:
                        pares.Add(("Transcrição da consulta:\r\n", prop.Value.GetString() ?? ""));
                        continue;
                    case "professionalId" when prop.Value.ValueKind == JsonValueKind.String:
                        pares.Add(("Profissional:\r\n", prop.Value.GetString() ?? ""));
                        continue;
                    case "specialty" when prop.Value.ValueKind == JsonValueKind.String:
                        pares.Add(("specialty", EspecialidadeDaai.ObterDescricao(prop.Value.GetString() ?? "")));
                        continue;
                    case "duration" when prop.Value.ValueKind == JsonValueKind.Number:
                        pares.Add(("duration", prop.Value.GetRawText()));
                        continue;
                    case "content" when prop.Value.ValueKind == JsonValueKind.Object:
                        // Nó filho de um item já contabilizado acima como par título+conteúdo —
                        // desce sem arrastar o nome do item para o caminho deste descendente,
                        // senão títulos intermediários (ex.: "Intervalo de Medicações/Interrompe...")
                        // aparecem duplicados no texto extraído.
                        Percorrer(prop.Value, nodeName, pares);
                        continue;
                    case "content" when prop.Value.ValueKind == JsonValueKind.Array:
                        foreach (var item in prop.Value.EnumerateArray())
                            Percorrer(item, nodeName, pares);
                        continue;
                    // The same keys with a different value kind are dropped rather than recursed
                    // into.
                    case "summary_markdown":
                    case "transcription":
                    case "professionalId":
                    case "specialty":
                    case "duration":
                    case "content":
                        continue;
                    default:
                        // For generic containers the property name becomes the path prefix, and
                        // the parent path is dropped.
                        if (prop.Value.ValueKind == JsonValueKind.Object ||
                            prop.Value.ValueKind == JsonValueKind.Array)
                            Percorrer(prop.Value, prop.Name, pares);
                        break;
                }
            }
        }
        else if (el.ValueKind == JsonValueKind.Array)
        {
            foreach (var item in el.EnumerateArray())
                Percorrer(item, nodeName, pares);
        }
    }

    private static string ExtrairValor(JsonElement el)
    {
        if (el.ValueKind == JsonValueKind.String)
            return el.GetString() ?? "";

        if (el.ValueKind == JsonValueKind.Number)
            return el.GetRawText();

        if (el.ValueKind == JsonValueKind.Array)
        {
            var linhas = new List<string>();
            foreach (var item in el.EnumerateArray())
            {
                // Only non-blank strings are kept from arrays; objects and numbers inside them are
                // ignored.
                if (item.ValueKind == JsonValueKind.String)
                {
                    var s = item.GetString();
                    if (!string.IsNullOrWhiteSpace(s))
                        linhas.Add(s);
                }
            }
            return string.Join("\r\n", linhas);
        }

        return "";
    }
}
