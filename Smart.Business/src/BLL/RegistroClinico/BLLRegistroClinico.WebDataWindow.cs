/*
 * Builds the form descriptions for one exam. For each non-deleted layout of the exam, it either
 * reuses cached HTML or regenerates it through a remote conversion service, then parses that HTML
 * into field and CSS DTOs. BuscarWebDataWindow drives the flow. It reads the Ldw layouts
 * left-joined to their Lwdw cache rows and calls GerarWebDataWindow when the cache is missing or
 * stale. After regenerating, it saves both rows with one shared timestamp and hands the
 * HtmlDocument to ExtrairCampos and ExtrairCssWebDw. Fields whose names encode a descriptor code
 * and attribute number are then enriched with the matching Atr row. ExtrairCampos keeps a set of
 * spans it has already handled, so its final pass does not emit them again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using HtmlAgilityPack;
using System.Text.RegularExpressions;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;
using Smart.Business.BLL.Descritores;
using Smart.Business.DTO.Descritor;
using Smart.Business.DTO.WebDatawindow;
using Smart.Business.Extensao;
using Smart.Database.Context;
using Smart.Database.Models;

namespace Smart.Business.BLL.RegistroClinico;
public partial class BLLRegistroClinico : BLL
{
    /// <summary>
    /// Returns one DTOWebDw per row of the layout query, in query order. Any layout with empty
    /// syntax, or any failed regeneration, aborts the whole call with SmartErrorException. Layouts
    /// saved earlier in the same call stay saved.
    /// </summary>
    public List<DTOWebDw> BuscarWebDataWindow(string smkCod, string smkTipo)
    {
        using SmartDbRclContext _context = _smartDbRclContext.CreateDbContext();

        // Read here only for its confidentiality flag, which is copied into each DTO further down.
        Smk smk = _context.Smks.Where(s => s.SmkCod == smkCod && s.SmkTipo == smkTipo).FirstOrDefault();

        // Consulta
        var registroQuery = (from d in _context.Ldws
        join l in _context.Lwdws
            on new { d.LdwSmkTipo, d.LdwSmkCod, d.LdwNum }
            equals new { l.LwdwSmkTipo, l.LwdwSmkCod, l.LwdwNum }
            into lwdwJoin
        from l in lwdwJoin.DefaultIfEmpty() // LEFT JOIN
        select new { Ldw = d, Lwdw = l })
        .Where(x => x.Ldw.LdwSmkCod == smkCod && x.Ldw.LdwSmkTipo == smkTipo && x.Ldw.LdwDelLogica != "S")
        .ToList();

        // An exam with no non-deleted layout rows is reported as an invalid form rather than
        // returning an empty list.
        if(registroQuery.Count == 0)
        {
            throw new SmartErrorException("Formulário inválido para o exame selecionado.");
        }

        List<DTOWebDw> dtoWebDws = new List<DTOWebDw>();
        
        // Descritor
        var bllDescritor = _serviceProvider.GetRequiredService<BLLDescritor>();

        foreach (var registro in registroQuery)
        {
            // Records whether dwSyntax holds fresh HTML, so the parse step knows whether to read
            // the local string or the cached Lwdw text.
            bool geradoNovamente = false;
            string dwSyntax = "";
            // Every layout needs source syntax, even if its cache row is current, because
            // regeneration may be needed on a later call.
            if(registro.Ldw.LdwSyntax.IsNullOrEmpty())
            {
                throw new SmartErrorException("Formulário inválido para o exame selecionado.");
            }

            // The cache counts as current only if a cache row exists, it holds HTML, and its
            // timestamp equals the layout's registration timestamp exactly. Any other case
            // regenerates.
            if (registro.Lwdw != null && !registro.Lwdw.LwdwSyntax.IsNullOrEmpty() && registro.Lwdw.LwdwDthrRegistro == registro.Ldw.LdwDthrReg)
            {
                // Do nothing
            }
            else
            {
                // Calls the remote converter synchronously. An empty result means the reply had no
                // webDw property.
                dwSyntax = GerarWebDataWindow(registro.Ldw.LdwSyntax);
                if(dwSyntax.IsNullOrEmpty())
                {
                    throw new SmartErrorException("Erro ao buscar formulário do exame selecionado.");
                }
                geradoNovamente = true;

                // Both rows get this same instant, so the equality test above holds on the next
                // call and the cache is reused.
                DateTime agora = _fusoHorario.ObterHoraUnidade();

                // A missing left-join partner means no cache row exists yet, so one is inserted
                // using the layout's three-part key.
                if(registro.Lwdw == null)
                {
                    Lwdw newLwdw = new Lwdw();
                    newLwdw.LwdwSmkCod = registro.Ldw.LdwSmkCod;
                    newLwdw.LwdwSmkTipo = registro.Ldw.LdwSmkTipo;
                    newLwdw.LwdwSyntax = dwSyntax;
                    newLwdw.LwdwDthrRegistro = agora;
                    newLwdw.LwdwNum = registro.Ldw.LdwNum;
                    _context.Lwdws.Add(newLwdw);
                } else {
                    registro.Lwdw.LwdwSyntax = dwSyntax;
                    registro.Lwdw.LwdwDthrRegistro = agora;

                    _context.Lwdws.Update(registro.Lwdw);
                }

                // The layout timestamp is moved forward too. Otherwise the cache row, now stamped
                // agora, would never equal it.
                registro.Ldw.LdwDthrReg = agora;
                _context.Ldws.Update(registro.Ldw);
                // Saves per layout inside the loop, so each regenerated layout is stored before
                // the next one is processed.
                _context.SaveChanges();
            }

            // Preenchimento de campos
            DTOWebDw dtoWebDw = new DTOWebDw();
            HtmlDocument doc = new HtmlDocument();
            // Fresh HTML is parsed from the local string. Otherwise the cache row is non-null
            // here, because the else branch above is the only path that leaves it unset.
            if(geradoNovamente)
            {
                doc.LoadHtml(dwSyntax); // Parta do HTML original
            } else {
                doc.LoadHtml(registro.Lwdw.LwdwSyntax); // Parta do HTML original
            }
            
            // The title comes from the layout row. Fields and CSS are both derived from the same
            // parsed document.
            dtoWebDw.formularioTitulo = registro.Ldw.LdwTitulo;
            dtoWebDw.fields = ExtrairCampos(doc);
            dtoWebDw.css = ExtrairCssWebDw(doc);
            dtoWebDw.smkTipo = smkTipo;
            dtoWebDw.smkCod = smkCod;
            dtoWebDw.smkIndSigiloso = smk.SmkIndSigiloso;

            // Enrichment runs after extraction, so only fields whose Name contains the code
            // pattern get atrSmk.
            foreach (DatawindowField field in dtoWebDw.fields)
            {
                // Regex para extrair dscCod e atrNum do name
                string pattern = @"c(\d+)(?<sep>[#_])?((?(sep)\d{1,3}|\d{2}))([a-zA-Z])";
                // Example: name "c100_01s" gives dscCod "100", atrNum "01" and atrTipo "s". A '#'
                // or '_' separator is optional; after one atrNum has one to three digits, without
                // one exactly two. Only the first match in the name is used.
                // Names that don't match leave atrSmk unset.
                Match match = Regex.Match(field.Name, pattern, RegexOptions.IgnoreCase);

                // Verifica se encontrou um match e extrai os dados
                if (match.Success)
                {
                    string dscCod = match.Groups[1].Value;  // 100
                    string atrNum = match.Groups[2].Value;  // 01
                    string atrTipo = match.Groups[3].Value; // S

                    // Runs one database query per matching field. Codes are compared as integers,
                    // so "01" and "1" both match AtrNum 1. The type letter is compared
                    // case-insensitively through ToUpper on both sides.
                    var atr = _context.Atrs.Where(x => x.AtrDsc == int.Parse(dscCod) && x.AtrNum == int.Parse(atrNum) && x.AtrTipo.ToUpper() == atrTipo.ToUpper())
                    .FirstOrDefault();

                    if(atr != null)
                    {
                        // `atr` is tracked by `_context`. The converted mask is kept in a local,
                        // so a SaveChanges for a later layout in this loop leaves AtrForm as is.
                        string atrFormConvertido = CompatibilidadeMascaraAngular(atr.AtrForm, atr.AtrTipo);
                        field.atrSmk = new DTOAtributosDescritor(){
                            atr_form = atrFormConvertido,
                            atr_formtab = atr.AtrFormtab,
                            atr_num = atr.AtrNum,
                            atr_rot = atr.AtrRot,
                            atr_tipo = atr.AtrTipo,
                            dsc_cod = atr.AtrDsc,
                            atr_obr = atr.AtrObrig,
                        };
                    }
                }
            }

            // Adicionar DTO a lista
            dtoWebDws.Add(dtoWebDw);

            // geradoNovamente is also reset at the top of each iteration.
            geradoNovamente = false;
        }
        
        // An exam with layouts always gets a non-empty list here, because every query row either
        // adds a DTO or throws.
        return dtoWebDws;
    }
    /// <summary>
    /// Sends the layout syntax to the conversion endpoint and returns the decoded HTML, or an empty
    /// string when the JSON reply has no webDw property.
    /// </summary>
    private static string GerarWebDataWindow(string dwSyntax)
    {
        string url = "https://forms.vendor.example/SmartGenWebDw/index.php";
        
        // Base64 is used because its output has no quotes or backslashes, so splicing it into the
        // JSON literal below yields valid JSON without escaping.
        var base64Encode = Convert.ToBase64String(Encoding.UTF8.GetBytes(dwSyntax));

        // Dados a serem enviados no corpo da requisição
        string jsonData = "{\"syntax\": \"" + base64Encode + "\"}";

        // Preparar os dados para a requisição
        byte[] data = Encoding.UTF8.GetBytes(jsonData);

        // Configurar a requisição
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
        request.Method = "POST";
        request.ContentType = "application/json";
        // ContentLength must be set before GetRequestStream, and it must match the byte count
        // written below.
        request.ContentLength = data.Length;

        // Escrever os dados no corpo da requisição
        using (Stream stream = request.GetRequestStream())
        {
            // Opening and writing the request stream happens outside the try block, so a
            // WebException raised while connecting here propagates unchanged.
            stream.Write(data, 0, data.Length);
        }

        // Executar a requisição e ler a resposta
        try
        {
            // GetResponse also throws WebException for non-success HTTP statuses. The catch below
            // converts those into a plain Exception with the user-facing message.
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    string result = reader.ReadToEnd();
                    
                    // Analisar o JSON
                    using JsonDocument doc = JsonDocument.Parse(result);
                    // If the reply is not JSON, JsonDocument.Parse throws JsonException, which the
                    // WebException catch does not handle.
                    JsonElement root = doc.RootElement;

                    // Obter o valor de "webDw"
                    if (root.TryGetProperty("webDw", out JsonElement webDwElement))
                    {
                        
                        // webDw is expected to be a JSON string holding Base64 text.
                        string webDwBase64 = webDwElement.GetString();

                        // The reply carries Base64 HTML. After decoding, "&quot;" entities are
                        // turned back into plain quotes.
                        return Encoding.UTF8.GetString(Convert.FromBase64String(webDwBase64)).Replace("&quot;", "\"");
                    }
                }
            }
        }
        catch (WebException)
        {
            // The message matches the SmartErrorException text used by the caller, but the type
            // here is the base Exception.
            throw new Exception("Erro ao buscar formulário do exame selecionado.");
        }

        // Reached only when the reply lacks webDw. The caller treats this empty string as a
        // failure.
        return "";
    }

    /// <summary>
    /// Only the style element with id dwp_ldw1_stylesheet is read. Without it the DTO gets an empty
    /// css string.
    /// </summary>
    private string ExtrairCssWebDw(HtmlDocument doc)
    {
        // Seleciona a tag <style>
        var styleNode = doc.DocumentNode.SelectSingleNode("//style[@id='dwp_ldw1_stylesheet']");

        if (styleNode != null)
        {
            // InnerText gives the raw stylesheet text, which is then rewritten rule by rule.
            return TratarCssWebDw(styleNode.InnerText);
        }

        return "";
    }

    /// <summary>
    /// Keeps only rules whose selector text starts with a dot, and rebuilds each one as "selector
    /// {\n  prop: value;\n}". Rules are joined by single spaces. Property names are lower-cased;
    /// values keep their case.
    /// </summary>
    private string TratarCssWebDw(string css)
    {
        // Expressão para capturar todas as definições de estilo, incluindo espaços e novas linhas
        var regex = @"(\.[^{}]+){([^}]*)}";
        // Group 1 runs from a dot up to the opening brace, and group 2 is everything up to the
        // first closing brace. Text outside such rules is dropped.
        MatchCollection matches = Regex.Matches(css, regex, RegexOptions.IgnoreCase);

        // Lista para armazenar as classes formatadas
        List<string> formattedClasses = [];

        // Each match becomes one output rule, so the rule order is preserved.
        foreach (Match match in matches)
        {
            // Captura o seletor completo (ex: .field_label1 Label.c100_01c)
            string selector = match.Groups[1].Value.Trim();

            // Captura os atributos de estilo, mantendo espaços e novas linhas
            string attributes = match.Groups[2].Value;

            // Divide os atributos em linhas individuais (caso existam múltiplos estilos)
            string[] styleLines = attributes.Split([';'], StringSplitOptions.RemoveEmptyEntries);

            // Lista para armazenar os estilos formatados
            List<string> formattedStyles = [];

            // Splitting on ';' and skipping blank pieces tolerates trailing semicolons and
            // whitespace-only lines.
            foreach (string line in styleLines)
            {
                string trimmedLine = line.Trim();
                if (!string.IsNullOrEmpty(trimmedLine))
                {
                    // Divide em propriedade e valor (ex: background-color, border-style solid)
                    string[] keyValue = trimmedLine.Split([':'], 2);
                    // A declaration with no colon is dropped silently.
                    if (keyValue.Length == 2)
                    {
                        string property = keyValue[0].Trim().ToLower();
                        string value = keyValue[1].Trim();

                        // ❌ Remove propriedades indesejadas
                        if (property.StartsWith("border-style") || property.StartsWith("border-width"))
                        {
                            // Skips only this declaration; the rest of the rule is still emitted.
                            continue; // Ignora esses atributos
                        }

                        // 🔹 Corrige valores do `font`
                        if (property == "font")
                        {
                            // Example: "10pt Arial" gives group 1 "10" and group 2 " Arial", which
                            // becomes "9pt Arial". Font values without a "<digits>pt" part are
                            // kept unchanged.
                            var fontMatch = Regex.Match(value, @"(\d+)pt(.*)", RegexOptions.IgnoreCase);
                            if (fontMatch.Success)
                            {
                                int fontSize = int.Parse(fontMatch.Groups[1].Value) - 1;
                                value = $"{fontSize}pt{fontMatch.Groups[2].Value}";
                            }
                        }

                        // Adiciona o estilo formatado corretamente
                        formattedStyles.Add($"{property}: {value}");
                    }
                }
            }

            // Junta os atributos no formato final
            string formattedClass = $"{selector} {{\n" + $"  {string.Join(";\n  ", formattedStyles)};\n" + "}";

            // Adiciona à lista de classes
            formattedClasses.Add(formattedClass);
        }

        // Retorna a string final com todas as classes formatadas
        return string.Join(" ", formattedClasses);
    }

    /// <summary>
    /// Runs three passes. The first handles spans that wrap form controls. The second handles every
    /// textarea, select, img and text input in the document. The third handles leaf spans with
    /// text. The combined list is then de-duplicated.
    /// </summary>
    private List<DatawindowField> ExtrairCampos(HtmlDocument doc)
    {
        // Lista para armazenar os campos e os nós a serem ignorados posteriormente
        List<DatawindowField> campos = [];
        // Spans consumed by the first pass (wrappers, hidden inputs, radio labels) are stored here
        // so the third pass skips them.
        HashSet<HtmlNode> nosPais = [];

        // Seleciona todos os <span> que contêm <input> ou <select>
        var spans = doc.DocumentNode.SelectNodes("//span[count(.//input | .//select) > 0]");

        if (spans != null)
        {
            foreach (var span in spans)
            {                
                string spanStyle = span.GetAttributeValue("style", "");
                var selectNode = span.SelectNodes("./select");
                var inputNode = span.SelectNodes("./input");

                // Processar <select>
                if (selectNode != null)
                {
                    foreach (var select in selectNode)
                    {
                        // Style falls back to the wrapping span's style when the select has none.
                        var field = new DatawindowField
                        {
                            Type = "select",
                            Name = select.GetAttributeValue("name", ""),
                            Style = select.GetAttributeValue("style", spanStyle),
                            Options = [],
                            Class = select.GetAttributeValue("class", spanStyle)
                        };

                        // Blank option texts are skipped, so Options can be shorter than the
                        // number of option elements.
                        foreach (var option in select.SelectNodes(".//option") ?? Enumerable.Empty<HtmlNode>())
                        {
                            var optionText = option.InnerText.Trim();
                            if (!string.IsNullOrEmpty(optionText))
                            {
                                field.Options.Add(optionText);
                            }
                        }

                        campos.Add(field);
                    }
                }

                // Processar <input>
                if (inputNode != null && inputNode.Count > 0)
                {
                    // Apenas o primeiro input é considerado
                    var inputFirst = inputNode[0];
                    // Name and type come from the first direct input only. Radio and checkbox
                    // groups still scan every input below to collect options.
                    var field = new DatawindowField
                    {
                        Type = inputFirst.Name == "input" ? inputFirst.GetAttributeValue("type", "text")
                            : inputFirst.Name,
                        Name = inputFirst.GetAttributeValue("name", ""),
                        Style = spanStyle,
                        Class = span.GetAttributeValue("class", ""),
                        Options = []
                    };

                    // Ignorar se o tipo for "hidden"
                    if (field.Type == "hidden")
                    {
                        // The wrapper is recorded before continue, because continue skips the
                        // usual add at the end of the loop body.
                        nosPais.Add(span);
                        continue;
                    }

                    // Normaliza estilos para "text", "radio" e "checkbox"
                    if (field.Type == "text")
                    {
                        // For text inputs, style and class come from the input itself, and the
                        // span values serve as fallbacks.
                        field.Style = inputFirst.GetAttributeValue("style", spanStyle);
                        field.Class = inputFirst.GetAttributeValue("class", spanStyle);
                    }
                    else if (field.Type.Equals("radio", StringComparison.OrdinalIgnoreCase) ||
                             field.Type.Equals("checkbox", StringComparison.OrdinalIgnoreCase))
                    {
                        foreach (var input in inputNode)
                        {
                            if (field.Type.Equals("checkbox", StringComparison.OrdinalIgnoreCase))
                            {
                                // Extrai valor marcado e desmarcado do atributo onClick
                                var onClick = input.GetAttributeValue("onClick", "");
                                // Example: onClick "setCheckboxValue(this,'A','B')" adds "A" then
                                // "B", the checked and unchecked values, in that order.
                                var matchCheckbox = Regex.Match(onClick,
                                    @"setCheckboxValue\s*\(\s*this\s*,\s*'([^']*)'\s*,\s*'([^']*)'\s*\)");

                                if (matchCheckbox.Success && matchCheckbox.Groups.Count >= 3)
                                {
                                    field.Options.Add(matchCheckbox.Groups[1].Value ?? "");
                                    field.Options.Add(matchCheckbox.Groups[2].Value ?? "");
                                }
                            }
                            else
                            {
                                // Each radio input adds its value attribute, so Options lists the
                                // choices in document order.
                                var value = input.GetAttributeValue("value", "");
                                if (!string.IsNullOrEmpty(value))
                                {
                                    field.Options.Add(value);
                                }

                                // Adiciona os spans filhos para ignorar posteriormente
                                foreach (var child in span.ChildNodes)
                                {
                                    if (child.Name == "span")
                                    {
                                        nosPais.Add(child);
                                    }
                                }
                            }
                        }
                    }

                    // One field per wrapper span for text, radio and checkbox, no matter how many
                    // inputs the span holds.
                    campos.Add(field);
                }

                // Adiciona o <span> pai à lista de nós a serem ignorados
                nosPais.Add(span);
            }
        }

        // Extração dos campos de preenchimento
        var tagsDePreenchimento = doc.DocumentNode.Descendants()
        .Where(n => n.Name == "textarea" || n.Name == "select" || n.Name == "img"
                || n.Name == "input" && string.Equals(n.GetAttributeValue("type", ""), "text", StringComparison.OrdinalIgnoreCase));

        if (tagsDePreenchimento != null)
        {
            foreach (var item in tagsDePreenchimento)
            {
                // Unlike the first pass, style and class come only from the element itself, with
                // no span fallback.
                string itemStyle = item.GetAttributeValue("style", "");
                var field = new DatawindowField
                {
                    Type = item.Name.ToLower() == "input" ? item.GetAttributeValue("type", "text") : item.Name,
                    Name = item.GetAttributeValue("name", ""),
                    Style = itemStyle,
                    Class = item.GetAttributeValue("class", ""),
                    Options = []
                };

                if (!field.Type.Equals("hidden", StringComparison.OrdinalIgnoreCase))
                {
                    switch (field.Type.ToLower())
                    {
                        case "img":
                            // Se for uma imagem, busca a imagem em base64 para carregar na currentDw

                            var regexImg = new Regex(@"c(\d+)(?<sep>[#_])?((?(sep)\d{1,3}|\d{2}))([a-zA-Z])");

                            // Matched against the whole tag text, so the code may come from any
                            // attribute. Example: an img whose src contains "c12_3b" gives dscCod
                            // 12, atrNum 3 and Name "c12_3b". Without a match the field keeps its
                            // name attribute and gets no image.
                            Match matchImg = regexImg.Match(item.OuterHtml);
                            if (matchImg.Success)
                            {
                                int dscCod = int.Parse(matchImg.Groups[1].Value);
                                int atrNum = int.Parse(matchImg.Groups[2].Value);
                                string atrTipo = matchImg.Groups[3].Value;
                                field.Name = matchImg.Groups[0].Value;

                                // Image content is looked up by descriptor code and attribute
                                // number.
                                field.ImgBase64 = BuscarImagemWebDw(dscCod, atrNum);
                            }
                            break;
                        case "textarea":
                            // Se for uma TextArea, o rows seta a quantidade de linhas disponíveis para o usuario
                            field.Rows = item.GetAttributeValue("rows", "");
                            break;
                        case "checkbox":
                            // Extrai valor marcado e desmarcado do atributo onClick
                            var onClickCheckbox = item.GetAttributeValue("onClick", "");
                            var matchCheckbox = Regex.Match(onClickCheckbox,
                                @"setCheckboxValue\s*\(\s*this\s*,\s*'([^']*)'\s*,\s*'([^']*)'\s*\)");

                            if (matchCheckbox.Success && matchCheckbox.Groups.Count >= 3)
                            {
                                field.Options.Add(matchCheckbox.Groups[1].Value);
                                field.Options.Add(matchCheckbox.Groups[2].Value);
                            }
                            break;
                        case "select":
                            // Same option rule as the first pass: only non-blank trimmed option
                            // texts are kept.
                            var options = item.SelectNodes(".//option");
                            if (options != null)
                            {
                                foreach (var option in options)
                                {
                                    var optionText = option.InnerText.Trim();
                                    if (!string.IsNullOrEmpty(optionText))
                                    {
                                        field.Options.Add(optionText);
                                    }
                                }
                            }
                            break;
                        default:
                            break;
                    }
                    // Every non-hidden element from this pass is added, including img elements
                    // whose code was not found.
                    campos.Add(field);
                }
            }
        }

        // Extração de <span> isolados
        var spansExternosCandidatos = doc.DocumentNode.SelectNodes(
            "//span[not(descendant::input) and not(descendant::select) and not(descendant::textarea) and not(descendant::span)]");

        if (spansExternosCandidatos != null)
        {
            foreach (var span in spansExternosCandidatos)
            {
                // Reference equality on HtmlNode works here because both passes query the same
                // parsed document.
                if (!nosPais.Contains(span)) // Verifica se já foi processado
                {
                    string style = span.GetAttributeValue("style", "");
                    string texto = span.InnerText.Trim();

                    // Empty or whitespace-only spans produce no field.
                    if (!string.IsNullOrEmpty(texto))
                    {
                        // For text spans, Name holds the visible text, and Options is null rather
                        // than empty, unlike every other field type.
                        var field = new DatawindowField
                        {
                            Type = "span",
                            Name = texto,
                            Style = style,
                            Class = span.GetAttributeValue("class", ""),
                            Options = null
                        };

                        campos.Add(field);
                    }
                }
            }
        }
        
        //Remove duplicados
        campos = [.. campos.Distinct(new DatawindowFieldComparer())];

        return campos;
    }
}
