using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Smart.Util;

/// <summary>
/// Tratamento dos RTF de laudos, atestados, cabeçalhos e rodapés: localização e preenchimento
/// dos campos, blocos opcionais entre "\{" e "\}", e a limpeza que antecede a impressão.
/// </summary>
public static class RtfUtil
{
    static RtfUtil()
    {
        // "\'xx" escapes are read and written in code page 1252.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
    }

    private static Encoding Cp1252 => Encoding.GetEncoding(1252);

    /// <summary>
    /// Marca oculta gravada nos campos preenchidos; os campos sem ela são os não preenchidos.
    /// </summary>
    private const string MarcaCampoPreenchido = "CAMPO_PREENCHIDO";

    /// <summary>
    /// Names recognised by BuscaCampo, searched in this order as whole names. Some entries repeat
    /// ("CONVENIO_EMPRESA", "MEDICO", "CRM", "CID", "CONSELHO"). A repeat never changes the
    /// result, because the first occurrence returns first.
    /// </summary>
    private static readonly List<string> campos = new List<string>
    {
        "PACIENTE",
        "PESO",
        "ALTURA",
        "IDADE",
        "SEXO",
        "HOJE",
        "HOJE_CARTA",
        "AGORA",
        "IDENTIDADE",
        "RG",
        "CPF",
        "PROFISSAO",
        "OCUPACAO",
        "APELIDO",
        "NOME_DA_MAE",
        "NOME_DO_PAI",
        "INSTRUCAO",
        "END",
        "COMP",
        "CEP",
        "CIDADE",
        "UF",
        "TELEFONE",
        "TELEFONE2",
        "CELULAR",
        "PRONTUARIO",
        "CONVENIO",
        "MATRICULA",
        "DTADM",
        "ESTADO_CIVIL",
        "PROB_DIAG",
        "PROBLEMAS",
        "DIAGNOSTICOS",
        "DIAG_PRINCIPAL",
        "ESTADIAMENTO_KPS",
        "ESTADIAMENTO_TUMOR",
        "ESTADIAMENTO_NODOS",
        "ESTADIAMENTO_METASTASE",
        "ESTADIAMENTO_GRAU",
        "ESTADIAMENTO_ESTADIO",
        "ESTADIAMENTO_CID",
        "ESTADIAMENTO_CID_TOPO",
        "ESTADIAMENTO_CID_HISTO",
        "ESTADIAMENTO_ECOG",
        "SUP_CORP",
        "DT_ATEND",
        "MEDICO",
        "CRM",
        "REGISTRO",
        "NOME_DO_PACIENTE",
        "NOME_SOCIAL",
        "ACOMPANHANTE",
        "DT_NASC",
        "LIVRE_",
        "DATA_DE_NASCIMENTO",
        "DT_REG",
        "SUPERF_CORPO",
        "TITULAR",
        "GRUPO_SANGUINEO",
        "RG_ORGAO",
        "PLANO",
        "TRAT_NUMERO",
        "CID_PAC",
        "GRAU_DE_INSTRUC",
        "NATURALIDADE",
        "OBS_PACIENTE",
        "RELIGIAO",
        "COR",
        "ESTADO",
        "COMPLEMENTO_EXTRA",
        "COMPLEMENTO",
        "ENDERECO",
        "ENDERECO_NUM",
        "IDADE_EXTENSO",
        "RAMAL",
        "FONE_COMERCIAL",
        "CONVENIO_EMPRESA",
        "NASC",
        "CONVENIO_EMPRESA",
        "CID",
        "CID_COD",
        "CID_NOME",
        "DT_FILA_INICIO",
        "DT_FILA_FIM",
        "INTERN_ADMISSAO",
        "INTERN_DIAS",

        // campos prestador
        "ESPECIALIDADE_RQE",
        "ASSINATURA",
        "ASS_ELETRONICA",
        "QRCODE_ASS_DIGITAL_ITI",
        "CO_ASSINATURA",
        "CONSELHO",
        "LIVRE_DATA_ATUAL",
        "DATA_ATUAL",

        //campos do PSC 
        "MEDICO",
        "MEDICO_EMAIL",
        "CRM",
        "DATA",
        "HORA",
        "ESPECIALIDADE_REQ",
        "CID",
        "DIAGNOSTICO",
        "OBS",
        "CONSELHO",

        // campos lidos pelos carregadores de dados do laudo (ServiceUtil.RTF e LaudoGen)
        "CID_OS",
        "CID_PAC_DESCR",
        "CONVENIO_DA_OS",
        "CPF_MEDICO",
        "CRM_COMPLETO",
        "CRM_UF",
        "DATA_ATEND",
        "DATA_ATUAL_CARTA",
        "DATA_DO_LAUDO",
        "DT_COLETA",
        "EXAME",
        "GUIA_DA_OS",
        "HORA_ATEND",
        "HORA_ATUAL",
        "HORA_DO_LAUDO",
        "INTERN_CID_COD",
        "INTERN_CID_DESCR",
        "INTERN_LEITO",
        "INTERN_UNIDADE",
        "LIBTEC_CONSELHO",
        "LIBTEC_NOME_PROF",
        "LIBTEC_NUM_CR",
        "LIBTEC_UF_CR",
        "LOGOTIPO",
        "LOTACAO",
        "MATR_EMPRESA",
        "MEDICO_CPF",
        "MEDICO_REQUISITANTE",
        "MEDICO_REQUISITANTE_CRM",
        "MEDICO_TRAT",
        "NUMERO_DA_OS",
        "OBS_EXAM_PEND",
        "OBS_OS",
        "OS_NUM",
        "OS_SERIE",
        "OUTRO CONTATO",
        "PROCEDENCIA",
        "SERIE_DA_OS",
        "SETOR_REQUISITANTE",
        "SOLICITANTE",
        "TIPO_DE_ATENDIMENTO",
        "TRAT_MEDICO",
        "UF_CRM",
        "UNIDADE",
        "USUARIO",
        "USUARIO_LIBERA",
        "USUARIO_LIBERA_CONSELHO",
        "USUARIO_LIBERA_CRM",
        "USUARIO_NOME",
        "VALID_DA_CARTEIRA",
    };

    private static readonly List<(string Nome, Regex Padrao)> padroesCampos = campos
        .Select(c => (c, new Regex(@"(?<![A-Za-z0-9_])" + Regex.Escape(c) + @"(?![A-Za-z0-9_])", RegexOptions.Compiled)))
        .ToList();

    /// <summary>
    /// RTF document with one empty centred paragraph, kept for callers that need a blank
    /// document.
    /// </summary>
    public const string rtfVazio = "{\\rtf1\\ansi\\ansicpg1252\\uc1\\deff0{\\fonttbl  {\\f0\\fnil\\fcharset0\\fprq2 Arial;}  {\\f1\\fswiss\\fcharset0\\fprq0 Arial;}  {\\f2\\froman\\fcharset0\\fprq2 Times New Roman;}  {\\f3\\froman\\fcharset2\\fprq2 Symbol;}}  {\\colortbl;\\red0\\green0\\blue0;\\red255\\green255\\blue255;\\red0\\green0\\blue0;}  {\\stylesheet{\\s0\\itap0\\nowidctlpar\\f0\\fs24 [Normal];}{\\*\\cs10\\additive Default Paragraph Font;}}  {\\*\\generator TX_RTF32 15.0.530.503;}  \\deftab1134\\paperw11905\\paperh16838\\margl283\\margt567\\margr283\\margb567\\widowctrl\\formshade\\sectd  \\headery720\\footery720\\pgwsxn11906\\pghsxn16838\\marglsxn1134\\margtsxn1134\\margrsxn1134\\margbsxn1134\\pard\\itap0\\nowidctlpar\\qc\\ri4\\tx850\\tx1700\\tx2550\\tx3400\\tx4250\\tx5100\\tx5950\\tx6800\\tx7650\\tx8500\\tx9350\\tx10200\\tx11050\\tx11900\\plain\\f1\\fs22\\cf3\\par\\pard\\itap0\\nowidctlpar\\qc}";

    #region Campos

    /// <summary>
    /// Collects every brace-balanced group that starts with the given tag, counting '{' and '}'
    /// from the tag's opening brace until the depth returns to zero. An unbalanced group at the
    /// end of the text is dropped. The search resumes after the group's end, so a match nested
    /// inside a group already taken is not returned separately.
    /// </summary>
    public static List<string> ObterConteudoTags(string rtf, string tag)
    {
        List<string> tagsEncontradas = new List<string>();

        int inicio = 0;

        while ((inicio = rtf.IndexOf(tag, inicio)) != -1)
        {
            int contadorChave = 0;
            int fim = inicio;

            do
            {
                if (rtf[fim] == '{')
                {
                    contadorChave++;
                }
                else if (rtf[fim] == '}')
                {
                    contadorChave--;
                }

                fim++;
            }
            while (contadorChave > 0 && fim < rtf.Length);

            // The depth stays above zero only when the text ran out before the group closed.
            // Such a partial group is not returned.
            if (contadorChave == 0)
            {
                string chaveEncontrada = rtf.Substring(inicio, fim - inicio);
                tagsEncontradas.Add(chaveEncontrada);
            }

            inicio = fim;
        }

        return tagsEncontradas;
    }

    /// <summary>
    /// Todos os campos do documento: os grupos {\field primeiro, depois os {\txfielddef
    /// (campos FORMDROPDOWN do editor antigo).
    /// </summary>
    public static List<string> BuscarCamposDocumento(string rtf)
    {
        if (string.IsNullOrEmpty(rtf))
        {
            return new List<string>();
        }

        List<string> lista = ObterConteudoTags(rtf, "{\\field");
        lista.AddRange(ObterConteudoTags(rtf, "{\\txfielddef"));
        return lista;
    }

    /// <summary>
    /// Resolves a field group to its name. A descriptor attribute name ("@12#03C") anywhere in
    /// the group wins. Otherwise the first entry of campos found in the group as a whole name
    /// wins, so "PACIENTE" does not match inside "OBS_PACIENTE" nor "END" inside "ENDERECO".
    /// Free fields carry a suffix, so "LIVRE_" is matched as a pattern and the whole word is
    /// returned, e.g. "LIVRE_OBS". Returns "" when nothing matches, never null.
    /// </summary>
    public static string BuscaCampo(string rtf)
    {
        if (rtf.Contains("@"))
        {
            Match atributo = Regex.Match(rtf, @"@\d+#\w+");
            if (atributo.Success)
            {
                return atributo.Value;
            }
        }

        foreach (var (campo, padrao) in padroesCampos)
        {
            if (padrao.IsMatch(rtf))
            {
                return campo;
            }

            if (campo == "LIVRE_")
            {
                var matchResult = Regex.Match(rtf, @"(?<![A-Za-z0-9_])LIVRE_\w+");
                if (matchResult.Success)
                {
                    return matchResult.Value;
                }
            }
        }

        return "";
    }

    /// <summary>
    /// Names of every field of the document, in template order; fields without a recognisable
    /// name appear as "".
    /// </summary>
    public static List<string> ListarCampos(this string rtf)
    {
        return BuscarCamposDocumento(rtf).Select(BuscaCampo).ToList();
    }

    /// <summary>
    /// Distinct "@" names of the text in order of appearance: descriptor attributes such as
    /// "@12#05A" and named markers such as "@AMO" or "@DTCOLETA".
    /// </summary>
    public static List<string> ExtrairCampos(string rtf)
    {
        if (string.IsNullOrEmpty(rtf))
        {
            return new List<string>();
        }

        return Regex.Matches(rtf, @"@(?:\d+#\w+|[A-Za-z]\w*)")
            .Select(m => m.Value)
            .Distinct()
            .ToList();
    }

    /// <summary>
    /// The control words that open a field's result, e.g. "\f1\fs22\cf0" from
    /// "{\fldrslt{\f1\fs22\cf0 JOAO}}", so a rebuilt field keeps the template's formatting.
    /// Returns "" when the field has no result or the result has no formatting.
    /// </summary>
    public static string ExtrairFormatacaoFldrslt(string campo)
    {
        if (string.IsNullOrEmpty(campo))
        {
            return "";
        }

        int inicio = campo.IndexOf("{\\fldrslt", StringComparison.Ordinal);
        if (inicio < 0)
        {
            return "";
        }

        int pos = inicio + "{\\fldrslt".Length;
        while (pos < campo.Length && char.IsWhiteSpace(campo[pos]))
        {
            pos++;
        }

        if (pos < campo.Length && campo[pos] == '{')
        {
            pos++;
        }

        Match formatacao = Regex.Match(campo.Substring(pos), @"^(?:\s*\\(?!u-?\d|par(?![a-z])|line(?![a-z])|tab(?![a-z]))[a-zA-Z]+-?\d*)+");
        return formatacao.Success ? formatacao.Value.Replace(" ", "").Trim() : "";
    }

    /// <summary>
    /// The plain text of an RTF piece: control words, groups of destinations (font table,
    /// pictures, field instructions...) and braces are dropped; "\'xx", "\uN" and the escaped
    /// "\\", "\{" and "\}" become their characters; \par and \line become line breaks.
    /// </summary>
    public static string ObterValorCampo(string rtf)
    {
        return TextoPlano(rtf).Trim();
    }

    /// <summary>
    /// The plain text of the result of the first field found at or after indice; "" when there is
    /// none.
    /// </summary>
    public static string ExtrairValorPlanoFldrslt(string rtf, int indice)
    {
        if (string.IsNullOrEmpty(rtf) || indice < 0 || indice >= rtf.Length)
        {
            return "";
        }

        string conteudo = ConteudoFldrslt(rtf, indice);
        return conteudo == null ? "" : ObterValorCampo(conteudo);
    }

    /// <summary>
    /// What the first result group ("{\fldrslt ...}") at or after desde holds, without its braces;
    /// null when there is none or it never closes.
    /// </summary>
    private static string? ConteudoFldrslt(string rtf, int desde)
    {
        int inicio = rtf.IndexOf("{\\fldrslt", desde, StringComparison.Ordinal);
        int fim = FimDoGrupo(rtf, inicio);
        return fim < 0 ? null : rtf.Substring(inicio + "{\\fldrslt".Length, fim - inicio - "{\\fldrslt".Length - 1);
    }

    /// <summary>
    /// True for the values that mean "no result" for a descriptor attribute: null, blank, the
    /// "X_X_X" marker and the "@" that the result search returns when it finds nothing.
    /// </summary>
    public static bool EhValorAtributoVazio(string? valor)
    {
        if (string.IsNullOrWhiteSpace(valor))
        {
            return true;
        }

        string v = valor.Trim();
        return v == "X_X_X" || v == "@";
    }

    /// <summary>
    /// Letters and '#' in the mask each take the next input character, and any other character
    /// is copied as-is. For example "123456" with "##/##/##" gives "12/34/56". Empty arguments
    /// or too short an input return null. Extra input characters are ignored.
    /// </summary>
    public static string AplicarMascara(string entrada, string mascara)
    {
        try
        {
            if (String.IsNullOrEmpty(entrada) || String.IsNullOrEmpty(mascara))
                return null;

            int pos = 0;
            StringBuilder resultado = new StringBuilder();

            foreach (char m in mascara)
            {
                if (Char.IsLetter(m) || m == '#')
                {
                    if (pos >= entrada.Length)
                        return null;

                    resultado.Append(entrada[pos]);
                    pos++;
                }
                else
                {
                    resultado.Append(m);
                }
            }
            return resultado.ToString();
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Replaces every field named campo with a filled FORMTEXT field holding the value, keeping
    /// the field's result formatting and the hidden filled mark. Null or empty values leave the
    /// field unchanged.
    /// </summary>
    public static string SubstituirValor(this string rtf, string campo, string valor)
    {
        if (string.IsNullOrEmpty(rtf) || string.IsNullOrEmpty(valor))
        {
            return rtf;
        }

        foreach (string grupo in BuscarCamposDocumento(rtf))
        {
            if (string.Equals(BuscaCampo(grupo), campo, StringComparison.OrdinalIgnoreCase))
            {
                rtf = rtf.Replace(grupo, MontarCampoPreenchido(grupo, campo, valor));
            }
        }

        return rtf;
    }

    /// <summary>
    /// Same as SubstituirValor, but an empty value is written too, so the field is kept empty.
    /// </summary>
    public static string SubstituirValorVazio(this string rtf, string campo, string valor = "")
    {
        if (string.IsNullOrEmpty(rtf))
        {
            return rtf;
        }

        foreach (string grupo in BuscarCamposDocumento(rtf))
        {
            if (string.Equals(BuscaCampo(grupo), campo, StringComparison.OrdinalIgnoreCase))
            {
                rtf = rtf.Replace(grupo, MontarCampoPreenchido(grupo, campo, valor ?? ""));
            }
        }

        return rtf;
    }

    /// <summary>
    /// Replaces a "@" marker of the text ("@EXAME", "@RESULT"...) written as "\{\{@X\}\}",
    /// "\{@X\}" or bare. A bare marker only matches as a whole name, so "@VLREF" leaves
    /// "@VLREFTXT" alone. The value is written as RTF text.
    /// </summary>
    public static string SubstituirPlaceholder(string rtf, string placeholder, string valor)
    {
        if (string.IsNullOrEmpty(rtf) || string.IsNullOrEmpty(placeholder))
        {
            return rtf;
        }

        string texto = EscaparTexto(valor ?? "");
        string nome = Regex.Escape(placeholder);

        rtf = Regex.Replace(rtf, @"\\\{\\\{" + nome + @"\\\}\\\}", _ => texto, RegexOptions.IgnoreCase);
        rtf = Regex.Replace(rtf, @"\\\{" + nome + @"\\\}", _ => texto, RegexOptions.IgnoreCase);
        rtf = Regex.Replace(rtf, nome + @"(?![A-Za-z0-9_])", _ => texto, RegexOptions.IgnoreCase);
        return rtf;
    }

    #endregion

    #region Blocos opcionais e campos vazios

    /// <summary>
    /// Removes the optional block "\{ ... \}" that holds the position, nested blocks and
    /// placeholders inside it included, and puts opcional in its place. Returns the text and the
    /// block's start and end (exclusive) in the text given; without an enclosing block the text
    /// comes back unchanged with -1, -1.
    /// </summary>
    public static (string, int, int) TirarChavesOpcional(string rtf, int posicao, string opcional = "")
    {
        if (string.IsNullOrEmpty(rtf) || posicao < 0 || posicao >= rtf.Length)
        {
            return (rtf, -1, -1);
        }

        // Backwards: the first "\{" not closed before the position opens the block.
        int inicio = -1;
        int profundidade = 0;
        for (int i = posicao - 1; i >= 1; i--)
        {
            if ((rtf[i] != '{' && rtf[i] != '}') || !EhChaveEscapada(rtf, i))
            {
                continue;
            }

            if (rtf[i] == '}')
            {
                profundidade++;
            }
            else if (profundidade == 0)
            {
                inicio = i - 1;
                break;
            }
            else
            {
                profundidade--;
            }
        }

        if (inicio < 0)
        {
            return (rtf, -1, -1);
        }

        // Forwards: the "\}" that closes it, skipping the escaped pairs inside.
        int fim = -1;
        profundidade = 0;
        for (int i = posicao; i < rtf.Length - 1; i++)
        {
            if (rtf[i] != '\\')
            {
                continue;
            }

            char seguinte = rtf[i + 1];
            if (seguinte == '{')
            {
                profundidade++;
            }
            else if (seguinte == '}')
            {
                if (profundidade == 0)
                {
                    fim = i + 2;
                    break;
                }

                profundidade--;
            }

            i++;
        }

        if (fim < 0)
        {
            return (rtf, -1, -1);
        }

        return (rtf.Substring(0, inicio) + (opcional ?? "") + rtf.Substring(fim), inicio, fim);
    }

    /// <summary>
    /// Drops the optional-block marks "\{" and "\}" and keeps what they enclose.
    /// </summary>
    public static string RetirarChaves(string rtf)
    {
        if (string.IsNullOrEmpty(rtf))
        {
            return rtf;
        }

        StringBuilder saida = new StringBuilder(rtf.Length);
        for (int i = 0; i < rtf.Length; i++)
        {
            if (rtf[i] == '\\' && i + 1 < rtf.Length)
            {
                char seguinte = rtf[i + 1];
                if (seguinte != '{' && seguinte != '}')
                {
                    saida.Append(rtf[i]).Append(seguinte);
                }

                i++;
                continue;
            }

            saida.Append(rtf[i]);
        }

        return saida.ToString();
    }

    /// <summary>
    /// Removes every field that a loader filled with nothing: it carries the hidden filled mark
    /// and shows no text. A field inside an optional block takes the block with it. Fields no
    /// loader knew ("X_X_X" leaves them untouched) stay for the later loaders and the editor.
    /// </summary>
    public static string RemoverCamposNaoPreenchidos(string rtf)
    {
        if (string.IsNullOrEmpty(rtf))
        {
            return rtf;
        }

        foreach (string grupo in BuscarCamposDocumento(rtf))
        {
            if (!grupo.Contains(MarcaCampoPreenchido) || ExtrairValorPlanoFldrslt(grupo, 0) != "")
            {
                continue;
            }

            rtf = RemoverCampoOuBloco(rtf, grupo);
        }

        return rtf;
    }

    /// <summary>
    /// For every name whose value is empty (EhValorAtributoVazio), removes the optional blocks
    /// that hold a field of that name. Fields outside a block stay for RemoverInputFields.
    /// </summary>
    public static string RemoverBlocosOpcionaisComCamposVazios(string rtf, Dictionary<string, string> valores)
    {
        if (string.IsNullOrEmpty(rtf) || valores == null)
        {
            return rtf;
        }

        foreach (var valor in valores.Where(v => EhValorAtributoVazio(v.Value)))
        {
            foreach (string grupo in BuscarCamposDocumento(rtf))
            {
                if (!string.Equals(BuscaCampo(grupo), valor.Key, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                int posicao = rtf.IndexOf(grupo, StringComparison.Ordinal);
                if (posicao < 0)
                {
                    continue;
                }

                (string semBloco, int inicio, _) = TirarChavesOpcional(rtf, posicao);
                if (inicio >= 0)
                {
                    rtf = semBloco;
                }
            }
        }

        return rtf;
    }

    /// <summary>
    /// Removes the fields named in campos, from the first up to the one at indiceUltimo. The
    /// removal is the same for every report type (smkLd).
    /// </summary>
    public static string RemoverInputFields(string rtf, List<string> campos, int indiceUltimo, string? smkLd)
    {
        if (string.IsNullOrEmpty(rtf) || campos == null)
        {
            return rtf;
        }

        for (int i = 0; i <= indiceUltimo && i < campos.Count; i++)
        {
            foreach (string grupo in BuscarCamposDocumento(rtf))
            {
                if (string.Equals(BuscaCampo(grupo), campos[i], StringComparison.OrdinalIgnoreCase))
                {
                    rtf = rtf.Replace(grupo, "");
                }
            }
        }

        return rtf;
    }

    /// <summary>
    /// Clears the shown result of every descriptor attribute field ("@12#03C") that no loader
    /// filled, keeping it as an empty FORMTEXT field of the same name and formatting, so only the
    /// values applied next are shown.
    /// </summary>
    public static string LimparCamposRtf(string rtf)
    {
        if (string.IsNullOrEmpty(rtf))
        {
            return rtf;
        }

        foreach (string grupo in BuscarCamposDocumento(rtf))
        {
            string nome = BuscaCampo(grupo);
            if (grupo.Contains(MarcaCampoPreenchido) || !Regex.IsMatch(nome, @"^@\d+#"))
            {
                continue;
            }

            string formatacao = ExtrairFormatacaoFldrslt(grupo);
            string limpo = @"{\field{\*\fldinst{ \rtlch FORMTEXT}{\formfield{\fftype0\fftypetxt0{\ffname " + nome
                + @"}}}}{\fldrslt{" + formatacao + (formatacao.Length > 0 ? " " : "") + "}}}";
            rtf = rtf.Replace(grupo, limpo);
        }

        return rtf;
    }

    #endregion

    #region Formulário

    /// <summary>
    /// Turns every form field (FORMTEXT, FORMDROPDOWN, FORMCHECKBOX) into the text it shows: the
    /// field is replaced by its result group, without the form-field data. Other fields stay.
    /// </summary>
    public static string RemoverCampoFormulario(string rtf)
    {
        if (string.IsNullOrEmpty(rtf))
        {
            return rtf;
        }

        return SubstituirGrupos(rtf, "{\\field", grupo =>
        {
            if (!Regex.IsMatch(grupo, "FORM(TEXT|DROPDOWN|CHECKBOX)"))
            {
                return grupo;
            }

            string resultado = ConteudoFldrslt(grupo, 0);
            return resultado == null ? "" : SubstituirGrupos(resultado, "{\\*\\formfield", _ => "");
        });
    }

    /// <summary>
    /// Removes the form marks that stay visible once the fields are gone: descriptor placeholders
    /// ("\{@12#03C\}" or bare "@12#03C"), the "X_X_X" no-value marker and the five en spaces of an
    /// empty form field.
    /// </summary>
    public static string RemoverMarcadoresFormularioVisiveis(string rtf)
    {
        if (string.IsNullOrEmpty(rtf))
        {
            return rtf;
        }

        rtf = Regex.Replace(rtf, @"(?:\\\{)?@\d+#\d{2,3}[A-Za-z](?:\\\})?", "");
        rtf = rtf.Replace("X_X_X", "");
        rtf = Regex.Replace(rtf, @"(?:\\u8194\s?(?:\?|\\'[0-9a-fA-F]{2})?){5}", "");
        return rtf;
    }

    /// <summary>
    /// Removes the document's form-field shading (\formshade), which prints as grey boxes.
    /// </summary>
    public static string RemoverSombreamentoFormulario(string rtf)
    {
        if (string.IsNullOrEmpty(rtf))
        {
            return rtf;
        }

        return Regex.Replace(rtf, @"\\formshade(?![a-zA-Z])\s?", "");
    }

    /// <summary>
    /// Replaces each TX Text Control field block ({\txfielddef or {\*\txfielddef) by the text it
    /// shows: up to two definition groups are skipped and what follows, up to the final brace, is
    /// kept.
    /// </summary>
    public static string ResolverCamposTxControl(string rtf)
    {
        if (string.IsNullOrEmpty(rtf))
        {
            return rtf;
        }

        rtf = SubstituirGrupos(rtf, "{\\*\\txfielddef", TextoExibicaoTxField);
        return SubstituirGrupos(rtf, "{\\txfielddef", TextoExibicaoTxField);
    }

    private static string TextoExibicaoTxField(string bloco)
    {
        int pos = bloco.IndexOf("txfielddef", StringComparison.Ordinal) + "txfielddef".Length;

        int gruposIgnorados = 0;
        while (pos < bloco.Length && gruposIgnorados < 2)
        {
            while (pos < bloco.Length && char.IsWhiteSpace(bloco[pos]))
            {
                pos++;
            }

            if (pos >= bloco.Length || bloco[pos] != '{')
            {
                break;
            }

            int fim = FimDoGrupo(bloco, pos);
            if (fim < 0)
            {
                break;
            }

            pos = fim;
            gruposIgnorados++;
        }

        int fimBloco = bloco.Length - 1;
        return fimBloco > pos ? bloco.Substring(pos, fimBloco - pos) : "";
    }

    #endregion

    #region Documento

    /// <summary>
    /// True when the text starts (after blanks) with "{\rtf".
    /// </summary>
    public static bool EhRtf(string texto)
    {
        return !string.IsNullOrWhiteSpace(texto) && texto.TrimStart().StartsWith("{\\rtf", StringComparison.Ordinal);
    }

    /// <summary>
    /// True for an RTF document whose braces balance: no group closes before it opens and every
    /// group is closed at the end. Escaped braces are text and do not count.
    /// </summary>
    public static bool EhRtfValido(string rtf)
    {
        if (!EhRtf(rtf))
        {
            return false;
        }

        int profundidade = 0;
        for (int i = 0; i < rtf.Length; i++)
        {
            char c = rtf[i];
            if (c == '\\')
            {
                i++;
            }
            else if (c == '{')
            {
                profundidade++;
            }
            else if (c == '}' && --profundidade < 0)
            {
                return false;
            }
        }

        return profundidade == 0;
    }

    /// <summary>
    /// Wraps plain text in an RTF document: "\", "{" and "}" are escaped, characters beyond ASCII
    /// are written as "\'xx" (code page 1252) or "\uN?", and line breaks become paragraphs.
    /// </summary>
    public static string ConverterTextoParaRtf(string texto)
    {
        if (string.IsNullOrEmpty(texto))
        {
            return rtfVazio;
        }

        string corpo = EscaparTexto(texto.Replace("\r\n", "\n").Replace('\r', '\n'))
            .Replace("\n", "\\par\r\n")
            .Replace("\t", "\\tab ");

        return "{\\rtf1\\ansi\\ansicpg1252\\deff0{\\fonttbl{\\f0\\fswiss\\fcharset0 Arial;}}\r\n"
            + "\\pard\\plain\\f0\\fs22 " + corpo + "\\par\r\n}";
    }

    /// <summary>
    /// Closes what the text leaves open and drops closing braces that match nothing, so every
    /// group is balanced.
    /// </summary>
    public static string NormalizarBracesRtf(string rtf)
    {
        if (string.IsNullOrEmpty(rtf))
        {
            return rtf;
        }

        StringBuilder saida = new StringBuilder(rtf.Length + 8);
        int profundidade = 0;
        for (int i = 0; i < rtf.Length; i++)
        {
            char c = rtf[i];
            if (c == '\\' && i + 1 < rtf.Length)
            {
                saida.Append(c).Append(rtf[i + 1]);
                i++;
                continue;
            }

            if (c == '{')
            {
                profundidade++;
            }
            else if (c == '}')
            {
                if (profundidade == 0)
                {
                    continue;
                }

                profundidade--;
            }

            saida.Append(c);
        }

        saida.Append('}', profundidade);
        return saida.ToString();
    }

    /// <summary>
    /// Drops what is left after the document's closing brace and the extra empty paragraphs at
    /// its end, keeping one paragraph mark.
    /// </summary>
    public static string RemoverSobraNoFimDoRtf(string rtf)
    {
        if (string.IsNullOrEmpty(rtf))
        {
            return rtf;
        }

        int inicio = rtf.IndexOf('{');
        if (inicio >= 0)
        {
            int fim = FimDoGrupo(rtf, inicio);
            if (fim > 0)
            {
                rtf = rtf.Substring(0, fim);
            }
        }

        return Regex.Replace(rtf, @"(?:\\par(?![a-zA-Z])\s*){2,}\}$", "\\par\r\n}");
    }

    /// <summary>
    /// Appends the body of origem to the end of destino, in a paragraph of its own. The fonts and
    /// colours of origem are added to destino's tables and its references renumbered, so the
    /// pasted text keeps its look. An empty destino gives origem; an empty origem gives destino.
    /// The paste is the same for every report type (smkLd).
    /// </summary>
    public static string PasteRTF(string destino, string origem, string? smkLd)
    {
        if (!EhRtf(origem))
        {
            return destino;
        }

        if (!EhRtf(destino))
        {
            return origem;
        }

        destino = destino.TrimEnd();
        origem = origem.Trim();

        List<string> fontesOrigem = EntradasTabela(origem, "{\\fonttbl");
        List<string> coresOrigem = EntradasCores(origem);
        string corpo = CorpoDocumento(origem);

        // Fonts: each font of origem gets the next free number of destino.
        List<string> fontesDestino = EntradasTabela(destino, "{\\fonttbl");
        int proximaFonte = fontesDestino
            .Select(f => Regex.Match(f, @"\\f(\d+)"))
            .Where(m => m.Success)
            .Select(m => int.Parse(m.Groups[1].Value))
            .DefaultIfEmpty(-1)
            .Max() + 1;

        var mapaFontes = new Dictionary<int, int>();
        var novasFontes = new StringBuilder();
        foreach (string fonte in fontesOrigem)
        {
            Match numero = Regex.Match(fonte, @"\\f(\d+)");
            if (!numero.Success)
            {
                continue;
            }

            int antigo = int.Parse(numero.Groups[1].Value);
            if (mapaFontes.ContainsKey(antigo))
            {
                continue;
            }

            mapaFontes[antigo] = proximaFonte;
            novasFontes.Append(NumeroDaFonte.Replace(fonte, "\\f" + proximaFonte.ToString(CultureInfo.InvariantCulture), 1));
            proximaFonte++;
        }

        corpo = Regex.Replace(corpo, @"\\(a?f)(\d+)(?![0-9])", m =>
        {
            int antigo = int.Parse(m.Groups[2].Value);
            return mapaFontes.TryGetValue(antigo, out int novo) ? "\\" + m.Groups[1].Value + novo : m.Value;
        });

        // Colours: index 0 is the automatic colour and stays; the others are appended.
        List<string> coresDestino = EntradasCores(destino);
        var mapaCores = new Dictionary<int, int>();
        var novasCores = new StringBuilder();
        int proximaCor = Math.Max(coresDestino.Count, 1);
        for (int i = 1; i < coresOrigem.Count; i++)
        {
            mapaCores[i] = proximaCor++;
            novasCores.Append(coresOrigem[i]).Append(';');
        }

        corpo = Regex.Replace(corpo, @"\\(cf|cb|highlight|chcbpat|chcfpat|cbpat|cfpat|clcbpat|clcfpat|brdrcf)(\d+)(?![0-9])", m =>
        {
            int antigo = int.Parse(m.Groups[2].Value);
            return mapaCores.TryGetValue(antigo, out int novo) ? "\\" + m.Groups[1].Value + novo : m.Value;
        });

        destino = AcrescentarNaTabela(destino, "{\\fonttbl", novasFontes.ToString());
        if (novasCores.Length > 0)
        {
            if (destino.Contains("{\\colortbl"))
            {
                if (coresDestino.Count == 0)
                {
                    novasCores.Insert(0, ';');
                }

                destino = AcrescentarNaTabela(destino, "{\\colortbl", novasCores.ToString());
            }
            else
            {
                int fimFontes = FimDoGrupo(destino, destino.IndexOf("{\\fonttbl", StringComparison.Ordinal));
                string tabela = "{\\colortbl;" + novasCores + "}";
                destino = fimFontes > 0 ? destino.Insert(fimFontes, tabela) : destino;
            }
        }

        int fechamento = destino.LastIndexOf('}');
        return destino.Substring(0, fechamento) + "\\par\r\n{" + corpo + "}\r\n}";
    }

    private static readonly Regex NumeroDaFonte = new Regex(@"\\f\d+");

    /// <summary>
    /// Replaces each OLE object by the picture it shows (its \result group); an object without a
    /// result is dropped, as nothing can draw it.
    /// </summary>
    public static string AchatarObjetosOleRtf(string rtf)
    {
        if (string.IsNullOrEmpty(rtf) || !rtf.Contains("{\\object"))
        {
            return rtf;
        }

        return SubstituirGrupos(rtf, "{\\object", objeto =>
        {
            int inicio = objeto.IndexOf("{\\result", StringComparison.Ordinal);
            if (inicio < 0)
            {
                return "";
            }

            int fim = FimDoGrupo(objeto, inicio);
            return fim < 0 ? "" : objeto.Substring(inicio + "{\\result".Length, fim - inicio - "{\\result".Length - 1);
        });
    }

    /// <summary>
    /// Font names of the old raster and vector fonts, which cannot be printed to PDF, and the
    /// TrueType fonts used in their place.
    /// </summary>
    private static readonly Dictionary<string, string> FontesLegado = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
    {
        ["MS Sans Serif"] = "Arial",
        ["System"] = "Arial",
        ["Small Fonts"] = "Arial",
        ["MS Serif"] = "Times New Roman",
        ["Roman"] = "Times New Roman",
        ["Courier"] = "Courier New",
        ["Fixedsys"] = "Courier New",
        ["Terminal"] = "Courier New",
        ["Modern"] = "Courier New",
    };

    /// <summary>
    /// Swaps the old raster and vector fonts of the font table (MS Sans Serif, Courier, System...)
    /// for the TrueType fonts that replace them.
    /// </summary>
    public static string NormalizarFontesLegadoParaImpressao(string rtf)
    {
        if (string.IsNullOrEmpty(rtf) || !rtf.Contains("{\\fonttbl"))
        {
            return rtf;
        }

        return SubstituirGrupos(rtf, "{\\fonttbl", tabela =>
        {
            string entradas = tabela.Substring("{\\fonttbl".Length, tabela.Length - "{\\fonttbl".Length - 1);
            entradas = SubstituirGrupos(entradas, "{", entrada =>
                Regex.Replace(entrada, @"(?<antes>\\[a-zA-Z]+-?\d*\s|\})(?<nome>[^\\;{}]*);(?<fim>\s*\})$", m =>
                    FontesLegado.TryGetValue(m.Groups["nome"].Value.Trim(), out string novo)
                        ? m.Groups["antes"].Value + novo + ";" + m.Groups["fim"].Value
                        : m.Value));
            return "{\\fonttbl" + entradas + "}";
        });
    }

    /// <summary>
    /// Replaces each metafile picture (\wmetafile, \emfblip) by the PNG the converter makes of
    /// it, keeping its shown size and scale. A picture the converter cannot convert (null) stays.
    /// </summary>
    public static string TrocarMetafilesPorPng(string rtf, Func<byte[], byte[]?> conversor)
    {
        if (string.IsNullOrEmpty(rtf) || conversor == null || !rtf.Contains("{\\pict"))
        {
            return rtf;
        }

        return SubstituirGrupos(rtf, "{\\pict", pict =>
        {
            if (!Regex.IsMatch(pict, @"\\(wmetafile\d*|emfblip)(?![a-zA-Z])"))
            {
                return pict;
            }

            // The picture data is the hex text of the group, without its inner groups.
            string conteudo = pict.Substring("{\\pict".Length, pict.Length - "{\\pict".Length - 1);
            conteudo = SubstituirGrupos(conteudo, "{", _ => "");
            string hex = Regex.Replace(Regex.Replace(conteudo, @"\\[a-zA-Z]+-?\d*\s?", ""), @"[^0-9a-fA-F]", "");
            if (hex.Length < 2)
            {
                return pict;
            }

            byte[]? png = conversor(Convert.FromHexString(hex.Length % 2 == 0 ? hex : hex.Substring(0, hex.Length - 1)));
            if (png == null || png.Length == 0)
            {
                return pict;
            }

            int? Valor(string palavra)
            {
                Match m = Regex.Match(conteudo, @"\\" + palavra + @"(-?\d+)");
                return m.Success ? int.Parse(m.Groups[1].Value) : null;
            }

            // Without goal sizes, the metafile size (hundredths of a millimetre) gives them in
            // twips.
            int? largura = Valor("picwgoal") ?? (Valor("picw") is int picw ? (int?)(picw * 1440 / 2540) : null);
            int? altura = Valor("pichgoal") ?? (Valor("pich") is int pich ? (int?)(pich * 1440 / 2540) : null);

            var novo = new StringBuilder("{\\pict\\pngblip");
            if (largura != null) novo.Append("\\picwgoal").Append(largura);
            if (altura != null) novo.Append("\\pichgoal").Append(altura);
            if (Valor("picscalex") is int escalaX) novo.Append("\\picscalex").Append(escalaX);
            if (Valor("picscaley") is int escalaY) novo.Append("\\picscaley").Append(escalaY);
            novo.Append("\r\n").Append(Convert.ToHexString(png)).Append('}');
            return novo.ToString();
        });
    }

    /// <summary>
    /// Names of the Word destinations that only carry metadata of the editor (theme, styles
    /// catalogue, data store...), which the TX Text Control reader does not use.
    /// </summary>
    private static readonly string[] DestinosSoDoWord =
    {
        "themedata", "colorschememapping", "latentstyles", "datastore", "xmlnstbl", "mmathPr", "rsidtbl",
    };

    /// <summary>
    /// Prepares the RTF written by the editor to be stored for the TX Text Control: the Word-only
    /// metadata destinations are removed and the braces balanced.
    /// </summary>
    public static string SanitizarRtfParaTxControl(string rtf)
    {
        if (string.IsNullOrEmpty(rtf))
        {
            return rtf;
        }

        foreach (string destino in DestinosSoDoWord)
        {
            rtf = SubstituirGrupos(rtf, "{\\*\\" + destino, _ => "");
        }

        return NormalizarBracesRtf(rtf);
    }

    #endregion

    #region Auxiliares

    /// <summary>
    /// The filled FORMTEXT field that replaces a field group: same name, the group's result
    /// formatting, the hidden filled mark and the value.
    /// </summary>
    private static string MontarCampoPreenchido(string grupo, string campo, string valor)
    {
        string formatacao = ExtrairFormatacaoFldrslt(grupo);
        return @"{\field{\*\fldinst{ \rtlch FORMTEXT}{\*\v " + MarcaCampoPreenchido + @"}{\formfield{\fftype0\fftypetxt0{\ffname "
            + campo + @"}}}}{\fldrslt{" + formatacao + " " + valor.Trim() + @"}}}";
    }

    /// <summary>
    /// Removes the optional block around the field, or the field alone when it is in none.
    /// </summary>
    private static string RemoverCampoOuBloco(string rtf, string grupo)
    {
        int posicao = rtf.IndexOf(grupo, StringComparison.Ordinal);
        if (posicao < 0)
        {
            return rtf;
        }

        (string semBloco, int inicio, _) = TirarChavesOpcional(rtf, posicao);
        return inicio >= 0 ? semBloco : rtf.Remove(posicao, grupo.Length);
    }

    /// <summary>
    /// True when the brace at the index is text: preceded by an odd number of backslashes.
    /// </summary>
    private static bool EhChaveEscapada(string rtf, int indice)
    {
        int barras = 0;
        for (int i = indice - 1; i >= 0 && rtf[i] == '\\'; i--)
        {
            barras++;
        }

        return barras % 2 == 1;
    }

    /// <summary>
    /// Index just after the brace that closes the group opened at inicio; escaped characters do
    /// not count. -1 when the group never closes.
    /// </summary>
    private static int FimDoGrupo(string rtf, int inicio)
    {
        if (inicio < 0)
        {
            return -1;
        }

        int profundidade = 0;
        for (int i = inicio; i < rtf.Length; i++)
        {
            char c = rtf[i];
            if (c == '\\')
            {
                i++;
            }
            else if (c == '{')
            {
                profundidade++;
            }
            else if (c == '}' && --profundidade == 0)
            {
                return i + 1;
            }
        }

        return -1;
    }

    /// <summary>
    /// Replaces every group that starts with the tag (outermost first; escaped braces are text) by
    /// what the function returns for it. A group that never closes is kept as it is.
    /// </summary>
    private static string SubstituirGrupos(string rtf, string tag, Func<string, string> substituto)
    {
        StringBuilder saida = new StringBuilder(rtf.Length);
        int pos = 0;
        while (pos < rtf.Length)
        {
            int inicio = IndiceTagNaoEscapada(rtf, tag, pos);
            int fim = inicio < 0 ? -1 : FimDoGrupo(rtf, inicio);
            if (fim < 0)
            {
                saida.Append(rtf, pos, rtf.Length - pos);
                break;
            }

            saida.Append(rtf, pos, inicio - pos);
            saida.Append(substituto(rtf.Substring(inicio, fim - inicio)));
            pos = fim;
        }

        return saida.ToString();
    }

    private static int IndiceTagNaoEscapada(string rtf, string tag, int desde)
    {
        int indice = rtf.IndexOf(tag, desde, StringComparison.Ordinal);
        while (indice >= 0 && EhChaveEscapada(rtf, indice))
        {
            indice = rtf.IndexOf(tag, indice + 1, StringComparison.Ordinal);
        }

        return indice;
    }

    /// <summary>
    /// The entries ("{\f0 ... Arial;}") of a table group such as the font table.
    /// </summary>
    private static List<string> EntradasTabela(string rtf, string tag)
    {
        int inicio = rtf.IndexOf(tag, StringComparison.Ordinal);
        int fim = FimDoGrupo(rtf, inicio);
        if (fim < 0)
        {
            return new List<string>();
        }

        string tabela = rtf.Substring(inicio + tag.Length, fim - inicio - tag.Length - 1);
        var entradas = new List<string>();
        SubstituirGrupos(tabela, "{", entrada =>
        {
            entradas.Add(entrada);
            return entrada;
        });
        return entradas;
    }

    /// <summary>
    /// The colour entries of the colour table, the automatic colour (index 0) first; empty when
    /// there is no table.
    /// </summary>
    private static List<string> EntradasCores(string rtf)
    {
        int inicio = rtf.IndexOf("{\\colortbl", StringComparison.Ordinal);
        int fim = FimDoGrupo(rtf, inicio);
        if (fim < 0)
        {
            return new List<string>();
        }

        string tabela = rtf.Substring(inicio + "{\\colortbl".Length, fim - inicio - "{\\colortbl".Length - 1);
        List<string> cores = tabela.Split(';').Select(c => c.Trim()).ToList();
        cores.RemoveAt(cores.Count - 1);
        return cores;
    }

    private static string AcrescentarNaTabela(string rtf, string tag, string entradas)
    {
        int inicio = rtf.IndexOf(tag, StringComparison.Ordinal);
        int fim = FimDoGrupo(rtf, inicio);
        if (fim < 0 || entradas.Length == 0)
        {
            return rtf;
        }

        return rtf.Insert(fim - 1, entradas);
    }

    /// <summary>
    /// Header groups of a document, which are not part of the text.
    /// </summary>
    private static readonly string[] GruposDeCabecalho =
    {
        "{\\fonttbl", "{\\colortbl", "{\\stylesheet", "{\\info", "{\\listtable", "{\\listoverridetable",
        "{\\filetbl", "{\\revtbl", "{\\*\\generator", "{\\*\\rsidtbl", "{\\*\\themedata",
        "{\\*\\colorschememapping", "{\\*\\latentstyles", "{\\*\\datastore", "{\\*\\xmlnstbl",
        "{\\*\\mmathPr", "{\\*\\defchp", "{\\*\\defpap", "{\\*\\pgdsctbl", "{\\*\\listtable",
    };

    /// <summary>
    /// The text of a document: what its outer group holds, without "\rtf1" and the header
    /// groups.
    /// </summary>
    private static string CorpoDocumento(string rtf)
    {
        int inicio = rtf.IndexOf('{');
        int fim = FimDoGrupo(rtf, inicio);
        string corpo = fim < 0 ? rtf.Substring(inicio + 1) : rtf.Substring(inicio + 1, fim - inicio - 2);
        corpo = Regex.Replace(corpo, @"^\\rtf\d*", "");

        foreach (string tag in GruposDeCabecalho)
        {
            int indice;
            while ((indice = corpo.IndexOf(tag, StringComparison.Ordinal)) >= 0)
            {
                int fimGrupo = FimDoGrupo(corpo, indice);
                if (fimGrupo < 0)
                {
                    break;
                }

                corpo = corpo.Remove(indice, fimGrupo - indice);
            }
        }

        return corpo.Trim();
    }

    /// <summary>
    /// Plain text written as RTF text: "\", "{" and "}" escaped, characters beyond ASCII as
    /// "\'xx" in code page 1252 or "\uN?" when the code page lacks them.
    /// </summary>
    private static string EscaparTexto(string texto)
    {
        StringBuilder saida = new StringBuilder(texto.Length);
        foreach (char c in texto)
        {
            if (c == '\\' || c == '{' || c == '}')
            {
                saida.Append('\\').Append(c);
            }
            else if (c < 128)
            {
                saida.Append(c);
            }
            else
            {
                byte[] bytes = Cp1252.GetBytes(new[] { c });
                if (bytes.Length == 1 && bytes[0] != (byte)'?')
                {
                    saida.Append("\\'").Append(bytes[0].ToString("x2"));
                }
                else
                {
                    saida.Append("\\u").Append(((short)c).ToString(CultureInfo.InvariantCulture)).Append('?');
                }
            }
        }

        return saida.ToString();
    }

    /// <summary>
    /// Destinations whose content is not text.
    /// </summary>
    private static readonly HashSet<string> DestinosSemTexto = new HashSet<string>
    {
        "fonttbl", "colortbl", "stylesheet", "info", "pict", "fldinst", "object", "objdata", "header",
        "footer", "headerl", "headerr", "footerl", "footerr", "listtable", "listoverridetable",
        "themedata", "datastore", "xmlnstbl", "formfield", "txfielddef",
    };

    private static readonly Regex PalavraDeControle = new Regex(@"\G\\([a-zA-Z]+)(-?\d+)? ?");

    private static string TextoPlano(string rtf)
    {
        if (string.IsNullOrEmpty(rtf))
        {
            return "";
        }

        StringBuilder saida = new StringBuilder(rtf.Length);
        int profundidade = 0;
        int pularAte = -1;
        int caracteresAlternativos = 1;
        int i = 0;
        while (i < rtf.Length)
        {
            char c = rtf[i];
            if (c == '{')
            {
                profundidade++;
                i++;
                continue;
            }

            if (c == '}')
            {
                if (pularAte >= 0 && profundidade <= pularAte)
                {
                    pularAte = -1;
                }

                profundidade--;
                i++;
                continue;
            }

            bool pulando = pularAte >= 0;

            if (c == '\\' && i + 1 < rtf.Length)
            {
                char s = rtf[i + 1];
                if (s == '\\' || s == '{' || s == '}')
                {
                    if (!pulando) saida.Append(s);
                    i += 2;
                    continue;
                }

                if (s == '\'' && i + 3 < rtf.Length)
                {
                    if (!pulando && byte.TryParse(rtf.Substring(i + 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out byte b))
                    {
                        saida.Append(Cp1252.GetString(new[] { b }));
                    }

                    i += 4;
                    continue;
                }

                if (s == '*')
                {
                    pularAte = pulando ? pularAte : profundidade;
                    i += 2;
                    continue;
                }

                if (s == '~')
                {
                    if (!pulando) saida.Append(' ');
                    i += 2;
                    continue;
                }

                if (!char.IsLetter(s))
                {
                    i += 2;
                    continue;
                }

                Match palavra = PalavraDeControle.Match(rtf, i);
                string nome = palavra.Groups[1].Value;
                i += palavra.Length;

                if (pulando)
                {
                    continue;
                }

                if (DestinosSemTexto.Contains(nome))
                {
                    pularAte = profundidade;
                }
                else if (nome == "par" || nome == "line")
                {
                    saida.Append('\n');
                }
                else if (nome == "tab")
                {
                    saida.Append('\t');
                }
                else if (nome == "uc" && palavra.Groups[2].Success)
                {
                    caracteresAlternativos = int.Parse(palavra.Groups[2].Value);
                }
                else if (nome == "u" && palavra.Groups[2].Success)
                {
                    int codigo = int.Parse(palavra.Groups[2].Value);
                    saida.Append((char)(codigo < 0 ? codigo + 65536 : codigo));

                    // The characters that follow \uN stand in for it in readers without Unicode.
                    for (int k = 0; k < caracteresAlternativos && i < rtf.Length; k++)
                    {
                        i += rtf[i] == '\\' && i + 1 < rtf.Length && rtf[i + 1] == '\'' ? 4 : 1;
                    }
                }

                continue;
            }

            if (!pulando && c != '\r' && c != '\n')
            {
                saida.Append(c);
            }

            i++;
        }

        return saida.ToString();
    }

    #endregion
}
