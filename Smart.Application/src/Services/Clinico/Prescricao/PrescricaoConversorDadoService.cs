/*
 * Turns a stored prescription code into display text, either a full name or an abbreviation,
 * depending on a type tag. The tag picks one of four repository lookups: MDO, UND, VIA or USO. If
 * the lookup's name is empty or contains "[", the UND, VIA and USO cases fall back to fixed code
 * tables, while MDO has no fallback. A trailing "_R" on the tag returns the abbreviation instead
 * of the name, and an unrecognised tag yields an empty string. The injected repository is the only
 * state, so calls do not affect each other.
 */
using Smart.Application.Interfaces.Repositories;

namespace Smart.Application.Services.Clinico.Prescricao;

public sealed class PrescricaoConversorDadoService
{
    private readonly IPrescricaoRepository _prescricaoRepository;

    public PrescricaoConversorDadoService(IPrescricaoRepository prescricaoRepository)
    {
        _prescricaoRepository = prescricaoRepository;
    }

    /// <summary>
    /// pscTpDado must not be null, because the final EndsWith call dereferences it even when the
    /// switch falls to default. For example, ("CMP", "UND_R") with an empty repository name falls
    /// back to ("comprimido(s)", "CMP") and returns "CMP".
    /// </summary>
    public async Task<string> ConverterDadoPrescricaoAsync(string pscDado, string pscTpDado)
    {
        // Both values start empty, so an unknown tag, or an MDO lookup whose name is rejected,
        // returns "".
        string dado = string.Empty;
        string abrev = string.Empty;

        // A null code is turned into "" before it reaches the repository or the fallback tables,
        // where "" falls to the default arm and echoes back as ("", "").
        pscDado ??= string.Empty;

        switch (pscTpDado)
        {
            case "MDO":
            case "MDO_R":
                {
                    var modo = await _prescricaoRepository.BuscarBmoNomeAbrevAsync(pscDado);
                    // A name containing "[" is treated the same as no name. Because MDO has no
                    // fallback table, dado and abrev stay empty in that case.
                    if (!string.IsNullOrEmpty(modo.Nome) && !modo.Nome.Contains("["))
                    {
                        dado = modo.Nome;
                        abrev = modo.Abrev ?? string.Empty;
                    }
                    break;
                }
            case "UND":
            case "UND_R":
                {
                    var und = await _prescricaoRepository.BuscarBunNomeAbrevAsync(pscDado);
                    if (!string.IsNullOrEmpty(und.Nome) && !und.Nome.Contains("["))
                    {
                        dado = und.Nome;
                        abrev = und.Abrev ?? string.Empty;
                    }
                    else
                    {
                        // The fallback table is keyed on the raw code, so this branch can still
                        // produce text when the repository has no usable entry.
                        var v = UnidadeCasosEspecificos(pscDado);
                        dado = v.dado;
                        abrev = v.abrev;
                    }
                    break;
                }
            case "VIA":
            case "VIA_R":
                {
                    var via = await _prescricaoRepository.BuscarBviNomeAbrevAsync(pscDado);
                    if (!string.IsNullOrEmpty(via.Nome) && !via.Nome.Contains("["))
                    {
                        dado = via.Nome;
                        abrev = via.Abrev ?? string.Empty;
                    }
                    else
                    {
                        var v = ViaCasosEspecificos(pscDado);
                        dado = v.dado;
                        abrev = v.abrev;
                    }
                    break;
                }
            case "USO":
            case "USO_R":
                {
                    var uso = await _prescricaoRepository.BuscarBusNomeAbrevAsync(pscDado);
                    if (!string.IsNullOrEmpty(uso.Nome) && !uso.Nome.Contains("["))
                    {
                        // The leading space lets the frequency be appended directly after
                        // preceding text; Abrev is not null-coalesced here, so a null
                        // abbreviation yields just " ".
                        dado = " " + uso.Nome;
                        abrev = " " + uso.Abrev;
                    }
                    else
                    {
                        // Table results for USO carry no leading space, unlike the repository
                        // branch above. For example, "6/6" yields "de 6 em 6 horas".
                        var v = UsoCasosEspecificos(pscDado);
                        dado = v.dado;
                        abrev = v.abrev;
                    }
                    break;
                }
            default:
                break;
        }

        // The plain and "_R" tags share the same case arms and differ only here. For example,
        // "VIA_R" returns abrev and "VIA" returns dado.
        return pscTpDado.EndsWith("_R") ? abrev : dado;
    }

    /// <summary>
    /// Maps known unit codes to (name, abbreviation) pairs. "FRC" and "FSC" give the same pair, and
    /// several entries reuse the name as the abbreviation. "NE" gives an empty pair, and any other
    /// code is echoed unchanged in both parts.
    /// </summary>
    private static (string dado, string abrev) UnidadeCasosEspecificos(string valor)
    {
        return valor switch
        {
            "AMP" => ("ampola(s)", "AMP"),
            "FRC" or "FSC" => ("Frasco(s)", "FRC"),
            "FAP" => ("frasco(s) ampola", "frasco(s) ampola"),
            "CPS" => ("cápsula(s)", "CAP"),
            "CMP" => ("comprimido(s)", "CMP"),
            "DRG" => ("drágea(s)", "DRG"),
            "ML" => ("ml", "ml"),
            "MLH" => ("ml/h", "ml/h"),
            "GTS" => ("gota(s)", "gotas"),
            "GTM" => ("gota(s)/min", "gotas/min"),
            "MGM" => ("microgota(s)/min", "microgotas/min"),
            "SOP" => ("colher(es) de sopa", "colher(es) de sopa"),
            "CHA" => ("colher(es) de chá", "colher(es) de chá"),
            "SUP" => ("supositório(s)", "SUP"),
            "GR" => ("grama(s)", "g"),
            "MG" => ("mg", "mg"),
            "SER" => ("seringa(s)", "SER"),
            "CXA" => ("caixa(s)", "CXA"),
            "VDR" => ("vidro(s)", "VIDRO"),
            "APL" => ("aplicação(ões)", "APLIC"),
            "OVL" => ("óvulo(s)", "óvulo(s)"),
            "ENV" => ("envelope(s)", "ENV"),
            "BLS" => ("Bolsa(s)", "Bolsa(s)"),
            "CPL" => ("Cáp. Sublingual(is)", "Cáp. Sublingual(is)"),
            "CJT" => ("Conjunto(s)", "Conjunto(s)"),
            "CRM" => ("Creme(s)", "Creme(s)"),
            "DSC" => ("Disco(s)", "Disco(s)"),
            "GEL" => ("Gel(s)", "Gel(s)"),
            "PTE" => ("Pote(s)", "POTE"),
            "SOL" => ("Solução(ões)", "SOL"),
            "TUB" => ("Tubete(s)", "Tubete(s)"),
            "POM" => ("Pomada(s)", "POM"),
            "UND" => ("Unidade(s)", "UND"),
            "PCT" => ("Pacote(s)", "Pacote(s)"),
            "ALM" => ("Almotolia(s)", "Almotolia(s)"),
            "NE" => (string.Empty, string.Empty),
            _ => (valor ?? string.Empty, valor ?? string.Empty)
        };
    }

    /// <summary>
    /// Most entries start both parts with a space so the route can follow preceding text. "VN" and
    /// the echoed default have no leading space. "NE" yields an empty pair.
    /// </summary>
    private static (string dado, string abrev) ViaCasosEspecificos(string valor)
    {
        return valor switch
        {
            "VN" => ("via endovenosa", "EV"),
            "OR" => (" via oral", " VO"),
            "IM" => (" via intramuscular", " IM"),
            "ID" => (" via intradérmica", " ID"),
            "SC" => (" via subcutânea", " SC"),
            "SL" => (" via sublingual", " SL"),
            "OF" => (" via oftálmica", " OFT"),
            "RT" => (" via retal", " VR"),
            "OT" => (" via otológica", " via otológica"),
            "VG" => (" via vaginal", " via vaginal"),
            "TP" => (" via tópica", " VT"),
            "ART" => (" via intra-arterial", " IA"),
            "INL" => (" via inalatória", " INA"),
            "NAS" => (" via nasal", " NASAL"),
            "TRD" => (" via transdermica", " TD"),
            "SNE" => (" sonda nasoentérica", " sonda nasoentérica"),
            "SNG" => (" sonda nasogástrica", " sonda nasogástrica"),
            "GST" => (" via gastrotomia", " via gastrotomia"),
            "JJS" => (" via jejunostomia", " via jejunostomia"),
            "NE" => (string.Empty, string.Empty),
            _ => (valor ?? string.Empty, valor ?? string.Empty)
        };
    }

    /// <summary>
    /// Maps frequency codes to text. The three-character key "12/" yields "12/12 H", "NMT"/"NM" and
    /// "OBS"/"OB" are aliases, and "NE" yields an empty pair. Unknown codes are echoed unchanged.
    /// </summary>
    private static (string dado, string abrev) UsoCasosEspecificos(string valor)
    {
        return valor switch
        {
            "1/1" => ("de 1 em 1 hora", "1/1 H"),
            "2/2" => ("de 2 em 2 horas", "2/2 H"),
            "3/3" => ("de 3 em 3 horas", "3/3 H"),
            "4/4" => ("de 4 em 4 horas", "4/4 H"),
            "6/6" => ("de 6 em 6 horas", "6/6 H"),
            "8/8" => ("de 8 em 8 horas", "8/8 H"),
            "12/" => ("de 12 em 12 horas", "12/12 H"),
            "1VD" => ("uma vez por dia", "1 vez/dia"),
            "2VD" => ("duas vezes por dia", "2 vezes/dia"),
            "3VD" => ("três vezes por dia", "3 vezes/dia"),
            "4VD" => ("quatro vezes por dia", "4 vezes/dia"),
            "2DS" => ("de dois em dois dias", "2/2 dias"),
            "3DS" => ("de três em três dias", "3/3 dias"),
            "4DS" => ("de 4 em 4 dias", "4/4 dias"),
            "7DS" => ("de 7 em 7 dias", "7/7 dias"),
            "15D" => ("de 15 em 15 dias", "15/15 dias"),
            "SN" => ("se necessário", "se necessário"),
            "NMT" or "NM" => ("no momento", "no momento"),
            "ACM" => ("a critério médico", "a critério"),
            "CNT" => ("contínuo", "contínuo"),
            "DTR" => ("ao deitar", "ao deitar"),
            "REF" => ("às refeições", "às refeições"),
            "DUC" => ("dose única", "dose única"),
            "OBS" or "OB" => ("OBS", "OBS"),
            "NE" => (string.Empty, string.Empty),
            _ => (valor ?? string.Empty, valor ?? string.Empty)
        };
    }
}
