/*
 * Builds form descriptions for an exam. For each form definition tied to the exam code and type,
 * it keeps a cached HTML version, regenerating it through an external HTTP service when the cache
 * is missing, blank, or stamped with a different time than the definition. It then parses that
 * HTML into fields, CSS and image data. BuscarWebDataWindowAsync drives the flow: the cache check,
 * regeneration via GerarWebDataWindowHttpAsync, persistence through the repositories and unit of
 * work, then ExtrairCamposAsync and ExtrairCssWebDw on the parsed HTML. Field names that encode a
 * descriptor code, attribute number and variation letter are matched to attribute records, whose
 * masks pass through CompatibilidadeMascaraAngular; image fields get their picture and marker
 * palette from PreencherCampoImagemAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using HtmlAgilityPack;
using ImageMagick;
using ImageMagick.Formats;
using Smart.Application.DTO.WebDatawindow;
using Smart.Application.Extensao;
using Smart.Domain.Entities;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.ServiceUtil;

namespace Smart.Application.Services.Clinico.RegistroClinico
{
    /// <summary>
    /// Holds no per-call state beyond the injected collaborators; each call to
    /// BuscarWebDataWindowAsync may write cache rows and commits through the shared unit of work.
    /// </summary>
    public sealed class RegistroClinicoWebDataWindowComandoService
    {
        private readonly IRegistroClinicoRepository _registroClinicoRepository;
        private readonly ILgaRepository _lgaRepository;
        private readonly IUnitOfWork _unitOfWork;
        /// <summary>
        /// Supplies the unit's current local time, written as one stamp on both the cached HTML and
        /// its source definition so the two compare equal on the next call.
        /// </summary>
        private readonly Smart.Application.ServiceUtil.FusoHorario _fusoHorario;

        public RegistroClinicoWebDataWindowComandoService(
            IRegistroClinicoRepository registroClinicoRepository,
            ILgaRepository lgaRepository,
            IUnitOfWork unitOfWork,
            FusoHorario fusoHorario)
        {
            _registroClinicoRepository = registroClinicoRepository;
            _lgaRepository = lgaRepository;
            _unitOfWork = unitOfWork;
            _fusoHorario = fusoHorario;
        }

        /// <summary>
        /// Returns one DTO per form definition of the exam, in the order the repository returns
        /// them. Throws SmartErrorException when there are no definitions, when a definition has
        /// empty syntax, or when the generator returns nothing.
        /// </summary>
        public async Task<List<DTOWebDw>> BuscarWebDataWindowAsync(string smkCod, string smkTipo)
        {
            // The exam record is read here only for its confidentiality flag, which is copied into
            // every DTO.
            Smk smk = await _registroClinicoRepository.BuscarSmkPorCodigoAsync(smkCod, smkTipo);

            // Each pair is a source definition and its cached HTML row; the cache half may be null
            // when HTML has never been generated for that definition.
            List<(Ldw, Lwdw)> listaLdws = await _registroClinicoRepository.BuscarLdwsComLwdwAsync(smkCod, smkTipo);
            
            // An exam with no form definitions is rejected before any generation or parsing
            // happens.
            if (listaLdws.Count == 0)
            {
                throw new SmartErrorException("Formulário inválido para o exame selecionado.");
            }

            List<DTOWebDw> dtoRetorno = new List<DTOWebDw>();

            foreach (var itemLdw in listaLdws)
            {
                bool bGerouWebDw = false;
                string webDw = "";

                // An empty definition aborts the whole call, so DTOs built for earlier items are
                // not returned, while their cache writes stay committed.
                if (string.IsNullOrEmpty(itemLdw.Item1.LdwSyntax))
                {
                    throw new SmartErrorException("Formulário inválido para o exame selecionado.");
                }

                // Regenerates when there is no cache row, its HTML is empty, or its timestamp
                // differs from the definition's. Both rows get the same timestamp below, so an
                // unchanged definition reuses the cache next time, while any change to LdwDthrReg
                // forces a new generation.
                if ((itemLdw.Item2 == null) || (string.IsNullOrEmpty(itemLdw.Item2.LwdwSyntax)) || (itemLdw.Item2.LwdwDthrRegistro != itemLdw.Item1.LdwDthrReg))
                {
                    webDw = await GerarWebDataWindowHttpAsync(itemLdw.Item1.LdwSyntax);

                    if (String.IsNullOrEmpty(webDw))
                    {
                        throw new SmartErrorException("Erro ao buscar formulário do exame selecionado.");
                    }

                    bGerouWebDw = true;

                    // A single time value is written to both rows; two separate reads could differ
                    // and make the timestamps never match.
                    DateTime dtAgora = await _fusoHorario.ObterHoraUnidade();

                    if (itemLdw.Item2 == null)
                    {
                        Lwdw lwdw = new Lwdw
                        {
                            LwdwSmkCod = itemLdw.Item1.LdwSmkCod,
                            LwdwSmkTipo = itemLdw.Item1.LdwSmkTipo,
                            LwdwSyntax = webDw,
                            LwdwDthrRegistro = dtAgora,
                            LwdwNum = itemLdw.Item1.LdwNum
                        };

                        // A new cache row copies the definition's exam code, type and number so
                        // later reads pair it with the same definition.
                        await _registroClinicoRepository.AdicionarLwdwAsync(lwdw);
                    }
                    else 
                    {
                        itemLdw.Item2.LwdwSyntax = webDw;
                        itemLdw.Item2.LwdwDthrRegistro = dtAgora;
                        await _registroClinicoRepository.AtualizarLwdwAsync(itemLdw.Item2);
                    }
                    
                    itemLdw.Item1.LdwDthrReg = dtAgora;
                    await _registroClinicoRepository.AtualizarLdwAsync(itemLdw.Item1);
                    // Commits once per regenerated form, so forms processed earlier stay saved if
                    // a later one fails.
                    await _unitOfWork.CommitAsync();
                }

                DTOWebDw dtoSmkWebDw = new DTOWebDw();
                HtmlDocument docHtml = new HtmlDocument();
                
                if (bGerouWebDw)
                {
                    docHtml.LoadHtml(webDw);
                }
                else
                {
                    // Reached only when the check above found a cache row with non-empty HTML, so
                    // Item2 is not null here.
                    docHtml.LoadHtml(itemLdw.Item2.LwdwSyntax);
                }

                // The HTML is parsed once and the same document feeds both field and CSS
                // extraction.
                dtoSmkWebDw.formularioTitulo = itemLdw.Item1.LdwTitulo;
                dtoSmkWebDw.fields = await ExtrairCamposAsync(docHtml);
                dtoSmkWebDw.css = ExtrairCssWebDw(docHtml);
                dtoSmkWebDw.smkTipo = smkTipo;
                dtoSmkWebDw.smkCod = smkCod;
                dtoSmkWebDw.smkIndSigiloso = smk.SmkIndSigiloso;

                // Groups capture descriptor code, attribute number of one to three digits, and a
                // variation letter; "c12_005b" gives 12, 005 and "b", so the lookup is (12, 5,
                // "B"). Unlike the image pattern further down, a # or _ separator is required
                // here.
                string padraoNomeCampo = @"c(\d+)[#_](\d{1,3})([a-zA-Z])";

                foreach (var field in dtoSmkWebDw.fields)
                {
                    Match match = Regex.Match( field.Name, padraoNomeCampo, RegexOptions.IgnoreCase);

                    if (match.Success)
                    {
                        string dscCod = match.Groups[1].Value;
                        string atrNum = match.Groups[2].Value;
                        string variacao = match.Groups[3].Value;

                        // Tries the exact variation first, upper-cased, then falls back to
                        // descriptor and number alone; fields whose names don't match or that have
                        // no attribute keep atrSmk unset.
                        Atr atr = await _registroClinicoRepository.BuscarAtrAsync(int.Parse(dscCod), int.Parse(atrNum), variacao.ToUpper());

                        if (atr == null)
                        {
                            atr = await _registroClinicoRepository.BuscarAtrPorDscNumAsync(int.Parse(dscCod), int.Parse(atrNum));
                        }

                        if (atr != null)
                        {
                            // The converted mask overwrites AtrForm on the loaded entity before it
                            // is copied into the DTO.
                            atr.AtrForm = CompatibilidadeMascaraAngular(atr.AtrForm, atr.AtrTipo);
                           
                            field.atrSmk = new DTO.Descritor.DTOAtributosDescritor
                            {
                                atr_form = atr.AtrForm,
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

                dtoRetorno.Add(dtoSmkWebDw);
                
                bGerouWebDw = false;
            }

            return dtoRetorno;
        }
        /// <summary>
        /// Sends the definition syntax to the generator and returns decoded HTML, or an empty
        /// string when the JSON reply has no "webDw" property, which the caller treats as a
        /// failure.
        /// </summary>
        private async Task<string> GerarWebDataWindowHttpAsync(string dwSyntax)
        {
            string url = "https://extranet.velvibex.com/SmartGenWebDw/index.php";

            // Codifica em Base64
            string base64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(dwSyntax));

            // Cria o corpo do request no formato correto
            var body = new { cd64 = base64 };
            string jsonBody = JsonSerializer.Serialize(body);

            using HttpClient client = new HttpClient();
            using StringContent content = new StringContent(jsonBody, Encoding.UTF8, "application/json");

            HttpResponseMessage response;

            try
            {
                // Any transport error, timeouts included, is replaced by a plain Exception with a
                // fixed message, not a SmartErrorException.
                response = await client.PostAsync(url, content);
            }
            catch (Exception)
            {
                throw new Exception("Erro ao enviar request ao servidor.");
            }

            // Non-success status codes also surface as a plain Exception, unlike the empty-result
            // case, which the caller wraps in SmartErrorException.
            if (!response.IsSuccessStatusCode)
            {
                throw new Exception("Erro ao buscar formulário do exame selecionado.");
            }

            // A reply body that is not valid JSON makes JsonDocument.Parse throw, and that
            // exception is not caught here.
            string resultJson = await response.Content.ReadAsStringAsync();
            using JsonDocument doc = JsonDocument.Parse(resultJson);
            var root = doc.RootElement;

            if (root.TryGetProperty("webDw", out JsonElement webDwElement))
            {
                string webDwBase64 = webDwElement.GetString()!;
                // The response carries the HTML Base64-encoded under "webDw"; after decoding,
                // every "&quot;" entity is turned back into a double quote.
                return Encoding.UTF8.GetString(Convert.FromBase64String(webDwBase64)).Replace("&quot;", "\"");
            }

            return "";
        }

        /// <summary>
        /// Only the style element with id dwp_ldw1_stylesheet is read; without it the DTO gets an
        /// empty CSS string.
        /// </summary>
        private string ExtrairCssWebDw(HtmlDocument doc)
        {
            HtmlNode styleNode = doc.DocumentNode.SelectSingleNode("//style[@id='dwp_ldw1_stylesheet']");

            if (styleNode != null)
            {
                return TratarCssWebDw(styleNode.InnerText);
            }

            return "";
        }

        /// <summary>
        /// Rewrites each rule from the dot that starts its captured selector; ".c1
        /// {BORDER-STYLE:solid; COLOR:red}" becomes ".c1 {\n  color: red;\n}". Rules are joined
        /// with single spaces, and text outside matched blocks, including any rule with no dot
        /// before its brace, is dropped.
        /// </summary>
        private string TratarCssWebDw(string css)
        {
            string pattern = @"(\.[^{}]+){([^}]*)}";
            MatchCollection matches = Regex.Matches(css, pattern, RegexOptions.IgnoreCase);

            List<string> blocos = new List<string>();

            foreach (Match match in matches)
            {
                string seletor = match.Groups[1].Value.Trim();
                string propriedades = match.Groups[2].Value;

                var props = propriedades.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                List<string> novasPropriedades = new List<string>();

                foreach (var prop in props)
                {
                    var trimmedProp = prop.Trim();
                    if (string.IsNullOrEmpty(trimmedProp))
                        continue;

                    // Splits on the first colon only, so values that contain colons stay whole;
                    // declarations with no colon are discarded.
                    var split = trimmedProp.Split(new[] { ':' }, 2);
                    if (split.Length != 2)
                        continue;

                    var nomeProp = split[0].Trim().ToLower();
                    var valorProp = split[1].Trim();

                    // Every declaration whose lower-cased name begins with border-style or
                    // border-width is dropped; other border properties, such as border-color,
                    // border-left-width or the border shorthand, are kept.
                    if (nomeProp.StartsWith("border-style") || nomeProp.StartsWith("border-width"))
                        continue;

                    novasPropriedades.Add($"{nomeProp}: {valorProp}");
                }

                string bloco = $"{seletor} {'{'}\n  " + string.Join(";\n  ", novasPropriedades) + ";\n}";
                blocos.Add(bloco);
            }

            return string.Join(" ", blocos);
        }

        /// <summary>
        /// Converts a stored mask to the client mask format by attribute type. Returns "" for a
        /// null or blank mask, for any type other than V, F, D, C or O (compared case-sensitively),
        /// and for V and F. For C and O it returns the trimmed, upper-cased mask with each # turned
        /// into @, so "###-##" becomes "@@@-@@".
        /// </summary>
        private string CompatibilidadeMascaraAngular(string mascara, string tipo)
        {
            if(mascara == null)
            {
               return "";
            }

            string mascaraAngular = mascara.Trim();
            if (tipo == "V" || tipo == "F" || tipo == "D" || tipo == "C" || tipo == "O")
            {
                if (string.IsNullOrEmpty(mascara.Trim()))
                {
                    return "";
                }

                mascaraAngular = mascaraAngular.ToUpper().Replace ("#", "@");

                switch ( tipo.ToUpper() ) 
                {
                    case "D":
                        // Date masks also map D, M, A, Y and H to 0: "dd/mm/yyyy" becomes
                        // "DD/MM/YYYY" and then "00/00/0000". Other letters, such as S, remain.
                        mascaraAngular = mascaraAngular.ToUpper().Replace("D", "0").Replace("M", "0").Replace("A", "0").Replace("Y", "0").Replace("H", "0");
                        break;
                    case "V":
                        mascaraAngular = "";
                        break;
                    case "F":
                        mascaraAngular = "";
                        break;
                    default:
                        break;
                }
            }
            else 
            {
                return "";
            }            

            return mascaraAngular;
        }
        /// <summary>
        /// Collects fields in five passes: spans holding controls, free controls and images,
        /// positioned text blocks with nested spans, leaf text spans, and fieldsets with a legend.
        /// processedSpans links the passes, so spans already used as labels, hidden-input holders
        /// or parts of a block are not emitted again as text. The list keeps pass order and then
        /// goes through Distinct with DatawindowFieldComparer.
        /// </summary>
        private async Task<List<DatawindowField>> ExtrairCamposAsync(HtmlDocument doc)
        {
            var fields = new List<DatawindowField>();

            // Read only by the two text-span passes; the control, image and fieldset passes don't
            // consult it.
            HashSet<HtmlNode> processedSpans = new HashSet<HtmlNode>();

            // Matches any span with an input or select anywhere below it, but only direct-child
            // selects and inputs are read, so a span whose controls sit deeper yields no field
            // here and is only marked as processed.
            var span = doc.DocumentNode.SelectNodes("//span[count(.//input | .//select) > 0]");

            if (span != null)
            {
                foreach (var item in span)
                {
                    string style = item.GetAttributeValue("style", "");

                    HtmlNodeCollection selects = item.SelectNodes("./select");
                    HtmlNodeCollection inputs = item.SelectNodes("./input");

                    if (selects != null)
                    {
                        foreach (var select in selects)
                        {
                            DatawindowField field = new DatawindowField
                            {
                                Type = "select",
                                Name = select.GetAttributeValue("name", ""),
                                Style = select.GetAttributeValue("style", style),
                                Options = new List<string>(),
                                Class = select.GetAttributeValue("class", style)
                            };

                            var options = select.SelectNodes(".//option");
                            if (options != null)
                            {
                                foreach (var option in options)
                                {
                                    string value = option.InnerText.Trim();
                                    if (!string.IsNullOrEmpty(value))
                                    {
                                        field.Options.Add(value);
                                    }
                                }
                            }

                            fields.Add(field);
                        }
                    }

                    // The first direct input decides the field's type and name; in radio and
                    // checkbox groups, the other inputs only add options.
                    if (inputs != null && inputs.Count > 0)
                    {
                        HtmlNode firstInput = inputs[0];
                        DatawindowField field = new DatawindowField
                        {
                            Type = firstInput.Name == "input" ? firstInput.GetAttributeValue("type", "text") : firstInput.Name,
                            Name = firstInput.GetAttributeValue("name", ""),
                            Style = style,
                            Class = item.GetAttributeValue("class", ""),
                            Options = new List<string>()
                        };

                        // Hidden inputs produce no field, but their span is still marked so its
                        // text stays out of the text passes.
                        if (field.Type == "hidden")
                        {
                            processedSpans.Add(item);
                            continue;
                        }

                        if (field.Type == "text")
                        {
                            // Text inputs take style and class from the input itself, falling back
                            // to the span's style.
                            field.Style = firstInput.GetAttributeValue("style", style);
                            field.Class = firstInput.GetAttributeValue("class", style);
                        }
                        else if (field.Type.Equals("radio", StringComparison.OrdinalIgnoreCase) || field.Type.Equals("checkbox", StringComparison.OrdinalIgnoreCase))
                        {
                            // Coleta options e mantém relação value → label usando a estrutura do WebDataWindow.
                            foreach (var input in inputs)
                            {
                                if (field.Type.Equals("checkbox", StringComparison.OrdinalIgnoreCase))
                                {
                                    // The two quoted arguments of setCheckboxValue are added in
                                    // order; onClick "setCheckboxValue(this,'S','N')" gives
                                    // Options ["S", "N"]. Inputs without that call add nothing.
                                    Match match = System.Text.RegularExpressions.Regex.Match(input.GetAttributeValue("onClick", ""), @"setCheckboxValue\s*\(\s*this\s*,\s*'([^']*)'\s*,\s*'([^']*)'\s*\)");
                                    if (match.Success && match.Groups.Count >= 3)
                                    {
                                        field.Options.Add(match.Groups[1].Value ?? "");
                                        field.Options.Add(match.Groups[2].Value ?? "");
                                    }
                                }
                                else
                                {
                                    // Radio inputs with an empty value add neither an option nor a
                                    // layout entry.
                                    string optionValue = input.GetAttributeValue("value", "");
                                    if (!string.IsNullOrEmpty(optionValue))
                                    {
                                        field.Options.Add(optionValue);

                                        // Armazena estilo/classe do input
                                        field.OptionsLayout ??= new List<DatawindowOpcaoLayout>();
                                        var labelNode = LocalizarRotuloRadio(item, input);
                                        field.OptionsLayout.Add(new DatawindowOpcaoLayout
                                        {
                                            Value = optionValue,
                                            Style = input.GetAttributeValue("style", ""),
                                            Class = input.GetAttributeValue("class", ""),
                                            LabelText = labelNode?.InnerText.Trim() ?? "",
                                            LabelStyle = labelNode?.GetAttributeValue("style", "") ?? "",
                                            LabelClass = labelNode?.GetAttributeValue("class", "") ?? ""
                                        });
                                    }

                                    // Every child span of the radio container is marked, keeping
                                    // label texts out of the leaf pass; repeating this for each
                                    // input is harmless because the set ignores duplicates.
                                    foreach (var subSpan in item.ChildNodes)
                                    {
                                        if (subSpan.Name == "span")
                                        {
                                            processedSpans.Add(subSpan);
                                        }
                                    }
                                }
                            }
                        }

                        fields.Add(field);
                    }

                    processedSpans.Add(item);
                }
            }

            // Searches the whole document, so selects and text inputs already read in the first
            // pass are found again here; only textarea, select, img and inputs whose type
            // attribute is text qualify.
            var otherNodes = doc.DocumentNode.Descendants()
            .Where(n => 
                n.Name == "textarea" ||
                n.Name == "select" ||
                n.Name == "img" ||
                (n.Name == "input" && string.Equals(n.GetAttributeValue("type", ""), "text", StringComparison.OrdinalIgnoreCase))
            );

            if (otherNodes != null)
            {
                foreach (var item in otherNodes)
                {
                    string style = item.GetAttributeValue("style", "");
                    DatawindowField field = new DatawindowField
                    {
                        Type = item.Name.ToLower() == "input" ? item.GetAttributeValue("type", "text") : item.Name,
                        Name = item.GetAttributeValue("name", ""),
                        Style = style,
                        Class = item.GetAttributeValue("class", ""),
                        Options = new List<string>()
                    };

                    if (!field.Type.Equals("hidden", StringComparison.OrdinalIgnoreCase))
                    {
                        switch (field.Type.ToLower())
                        {
                            case "img":
                                // Define o padrão de regex para extrair as informações: "c12#5a" ou
                                // "c12_123a" (número de 1 a 3 dígitos) e, sem separador, "c1205a" (2 dígitos)
                                Regex tagRegex = new Regex(@"c(\d+)(?<sep>[#_])?((?(sep)\d{1,3}|\d{2}))([a-zA-Z])");

                                // Busca a tag no HTML do elemento
                                Match tagMatch = tagRegex.Match(item.OuterHtml);

                                if (tagMatch.Success)
                                {
                                    // Extração dos valores usando os grupos do regex
                                    int atrDsc = int.Parse(tagMatch.Groups[1].Value);
                                    // .NET numbers named groups after unnamed ones, so group 2 is
                                    // the attribute number, group 3 the letter, and sep comes
                                    // last. For "c1205a", \d+ backtracks to 12 and the two-digit
                                    // branch takes 05, giving atrDsc 12 and atrNum 5.
                                    int atrNum = int.Parse(tagMatch.Groups[2].Value);
                                    string variacao = tagMatch.Groups[3].Value;

                                    // DSC + Num = ATR_DSC + ATR_NUM
                                    // ATR_FORMTAB = IMG_COD
                                    // Reconstroi a tag completa
                                    field.Name = tagMatch.Groups[0].Value;

                                    // The field keeps the matched tag as its name even when no
                                    // attribute is found and no image is set.
                                    await PreencherCampoImagemAsync(field, atrDsc, atrNum);
                                }

                                break;
                            case "textarea":
                                // Rows holds the raw attribute text, empty when the attribute is
                                // absent.
                                field.Rows = item.GetAttributeValue("rows", "");
                                break;
                            case "checkbox":

                                Match match = System.Text.RegularExpressions.Regex.Match(item.GetAttributeValue("onClick", ""), @"setCheckboxValue\s*\(\s*this\s*,\s*'([^']*)'\s*,\s*'([^']*)'\s*\)");
                                if (match.Success && match.Groups.Count >= 3)
                                {
                                    field.Options.Add(match.Groups[1].Value);
                                    field.Options.Add(match.Groups[2].Value);
                                }
                                break;
                            case "select":

                                // Option texts are trimmed and blank ones dropped, the same as in
                                // the first pass.
                                HtmlNodeCollection selects = item.SelectNodes(".//option");
                                if (selects != null)
                                {
                                    foreach (var select in selects)
                                    {
                                        string value = select.InnerText.Trim();
                                        if (!string.IsNullOrEmpty(value))
                                        {
                                            field.Options.Add(value);
                                        }
                                    }
                                }
                                break;
                        }

                        fields.Add(field);
                    }
                }
            }


            // Text blocks are spans with no controls but with nested spans. The whole inner text
            // becomes one field, and every nested span is marked so the leaf pass doesn't emit its
            // parts again; a span styled "left:10px" holding spans "Peso" and "kg" gives one field
            // named by their combined text.
            HtmlNodeCollection spans = doc.DocumentNode.SelectNodes("//span[not(descendant::input) and not(descendant::select) and not(descendant::textarea) and descendant::span]");
            if (spans != null)
            {
                foreach (var item in spans)
                {
                    if (!processedSpans.Contains(item))
                    {
                        string style = item.GetAttributeValue("style", "");

                        // Requires left in the style, in any case and with optional spaces before
                        // the colon. A span without it is not emitted, but its own leaf spans can
                        // still be picked up below.
                        if (System.Text.RegularExpressions.Regex.IsMatch(style, @"left\s*:", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                        {
                            string value = item.InnerText.Trim();

                            if (!string.IsNullOrEmpty(value))
                            {
                                processedSpans.Add(item);
                                foreach (var innerSpan in item.Descendants("span"))
                                {
                                    processedSpans.Add(innerSpan);
                                }

                                fields.Add(new DatawindowField
                                {
                                    Type = "span",
                                    Name = value,
                                    Style = style,
                                    Class = item.GetAttributeValue("class", ""),
                                    Options = null
                                });
                            }
                        }
                    }
                }
            }

            // 3. Spans simples (sem input/select/textarea)
            HtmlNodeCollection simpleSpans = doc.DocumentNode.SelectNodes("//span[not(descendant::input) and not(descendant::select) and not(descendant::textarea) and not(descendant::span)]");
            if (simpleSpans != null)
            {
                foreach (var item in simpleSpans)
                {
                    // Leaf spans already used as radio labels or as parts of a text block are
                    // skipped; the rest with non-empty trimmed text become span fields named by
                    // that text.
                    if (!processedSpans.Contains(item))
                    {
                        string style = item.GetAttributeValue("style", "");
                        string value = item.InnerText.Trim();

                        if (!string.IsNullOrEmpty(value))
                        {
                            DatawindowField field = new DatawindowField
                            {
                                Type = "span",
                                Name = value,
                                Style = style,
                                Class = item.GetAttributeValue("class", ""),
                                Options = null
                            };

                            fields.Add(field);
                        }
                    }
                }
            }

            // Extrai fieldsets
            HtmlNodeCollection fieldsets = doc.DocumentNode.SelectNodes("//fieldset");

            if (fieldsets != null)
            {
                foreach (var fs in fieldsets)
                {
                    string style = fs.GetAttributeValue("style", "");
                    string classe = fs.GetAttributeValue("class", "");
                    // Only a legend that is a direct child of the fieldset counts, and fieldsets
                    // without legend text are left out.
                    HtmlNode legend = fs.SelectSingleNode("legend");
                    string legendValue = legend != null ? legend.InnerText.Trim() : "";

                    // Só adiciona se houver texto na legend
                    if (!string.IsNullOrEmpty(legendValue))
                    {
                        var fieldObj = new DatawindowField
                        {
                            Type = "fieldset",
                            Name = legendValue,
                            Style = style,
                            Class = classe,
                            Options = null
                        };

                        // Adiciona o fieldset em si
                        fields.Add(fieldObj);
                    }
                }
            }


            // Collapses entries that DatawindowFieldComparer treats as equal; which overlaps
            // between the first two passes disappear depends on that comparer.
            return fields.Distinct(new DatawindowFieldComparer()).ToList();
        }

        /// <summary>
        /// Finds the label span for a radio input. It first looks for a direct child of the
        /// container whose id is the input's id plus "_t" (input "rb1" → span "rb1_t"), then for
        /// the first element sibling after the input, returned only if it is a span. Text nodes are
        /// skipped, and any other element ends the search with null.
        /// </summary>
        private static HtmlNode LocalizarRotuloRadio(HtmlNode container, HtmlNode input)
        {
            var inputId = input.GetAttributeValue("id", "");
            if (!string.IsNullOrEmpty(inputId))
            {
                var labelPorId = container.ChildNodes.FirstOrDefault(n => n.Name == "span" && n.GetAttributeValue("id", "") == inputId + "_t");
                if (labelPorId != null)
                {
                    return labelPorId;
                }
            }

            var current = input.NextSibling;
            while (current != null)
            {
                if (current.NodeType == HtmlNodeType.Element)
                {
                    return current.Name == "span" ? current : null;
                }

                current = current.NextSibling;
            }

            return null;
        }
        /// <summary>
        /// Fills image data for a field: the attribute by descriptor and number, its picture, and,
        /// for attributes of type "U", a marker palette. A missing attribute leaves the field
        /// without image or palette.
        /// </summary>
        private async Task PreencherCampoImagemAsync(DatawindowField field, int atrDsc, int atrNum)
        {
            Atr atr = await _registroClinicoRepository.BuscarAtrPorDscNumAsync(atrDsc, atrNum);

            if (atr == null)
            {
                return;
            }

            // The attribute's formtab value is parsed as the image code, so it must hold an
            // integer. The image is dereferenced without a null check.
            Img img = await _registroClinicoRepository.BuscarImgPorCodigoAsync(int.Parse(atr.AtrFormtab));
            field.ImgBase64 = Convert.ToBase64String(img.ImgImagem);

            if (atr.AtrTipo != "U")
            {
                return;
            }

            // The attribute number is narrowed to short for the palette query; the tag pattern
            // allows at most three digits, so values up to 999 fit.
            var listaLga = await _lgaRepository.BuscarPaletaPorAtributoAsync(atrDsc, (short)atrNum);
            field.Paleta = new List<DTOMarcadorLga>();

            foreach (var lga in listaLga)
            {
                var marcador = new DTOMarcadorLga
                {
                    LgaNum = lga.LgaNum,
                    LgaTipo = lga.LgaTipo?.Trim(),
                    LgaCor = lga.LgaCor,
                    LgaTitulo = lga.LgaTitulo?.Trim(),
                    LgaTamanho = lga.LgaTamanho,
                    LgaImgCod = lga.LgaImgCod
                };

                // LgaTipo is trimmed before this test, so a stored "BM " still matches. Only BM
                // markers with a positive image code get an image; a missing record or null bytes
                // leave LgaImgBase64 unset, and the marker is still added.
                if (marcador.LgaTipo == "BM")
                {
                    if (lga.LgaImgCod.HasValue)
                    {
                        if (lga.LgaImgCod.Value > 0)
                        {
                            var imagemLga = await _registroClinicoRepository.BuscarImgPorCodigoAsync((int)lga.LgaImgCod.Value); 

                            if (imagemLga?.ImgImagem != null)
                            {
                                marcador.LgaImgBase64 = Convert.ToBase64String(imagemLga.ImgImagem);
                            }
                        }
                    }
                }

                field.Paleta.Add(marcador);
            }
        }
    }
}
