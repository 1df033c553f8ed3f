/*
 * Pins RtfUtil's behaviour on hand-built RTF. Campo makes a FORMTEXT form field with a given name
 * and result group, and Documento wraps a body in a header with fonts f0 and f1 and a one-entry
 * colour table. Each test passes such strings through one RtfUtil call or a chain of them, then
 * compares whole strings or positions. Optional blocks are written as escaped braces \{ ... \}, so
 * many expectations turn on where a field sits relative to them.
 */
using System.Text;
using Smart.Util;

namespace BackEnd.Tests;

/// <summary>
/// RtfUtil: the field and optional-block rules that the laudo, atestado and printing jobs rest on.
/// </summary>
public class RtfUtilTests
{
    private static string Campo(string nome, string resultado = "{\\f1\\fs22 xxx}") =>
        "{\\field{\\*\\fldinst{ FORMTEXT}{\\formfield{\\fftype0\\fftypetxt0{\\ffname " + nome + "}}}}{\\fldrslt" + resultado + "}}";

    /// <summary>
    /// Fonts stop at f1 and colour entry 1 is red, which is what the f2 and cf2 renumbering
    /// expected in the PasteRTF test rests on.
    /// </summary>
    private static string Documento(string corpo) =>
        "{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0\\fswiss Arial;}{\\f1\\froman Times New Roman;}}{\\colortbl;\\red255\\green0\\blue0;}\\pard " + corpo + "\\par}";

    [Theory]
    [InlineData("OBS_PACIENTE", "OBS_PACIENTE")]
    [InlineData("ENDERECO", "ENDERECO")]
    [InlineData("ESPECIALIDADE_RQE", "ESPECIALIDADE_RQE")]
    [InlineData("CONVENIO_EMPRESA", "CONVENIO_EMPRESA")]
    [InlineData("TRAT_MEDICO", "TRAT_MEDICO")]
    [InlineData("LIVRE_OBSERVACAO", "LIVRE_OBSERVACAO")]
    [InlineData("@12#03C", "@12#03C")]
    [InlineData("Texto1", "")]
    public void BuscaCampo_resolve_o_nome_inteiro_do_campo(string nome, string esperado)
    {
        // Underscores, @ and # all stay in the name; Texto1 resolves to an empty string instead.
        Assert.Equal(esperado, RtfUtil.BuscaCampo(Campo(nome)));
    }

    [Fact]
    public void BuscaCampo_com_arroba_que_nao_e_atributo_usa_a_lista()
    {
        // An @ inside the result text is not taken for an attribute marker, so the field's own
        // name still comes back.
        Assert.Equal("MEDICO_EMAIL", RtfUtil.BuscaCampo(Campo("MEDICO_EMAIL", "{ medico@clinica.com}")));
    }

    [Fact]
    public void ObterConteudoTags_devolve_grupos_inteiros_e_descarta_o_incompleto()
    {
        string rtf = "a" + Campo("PACIENTE") + " b " + Campo("CRM") + " {\\field{\\fldinst x}";

        // Only balanced groups that begin with the tag are returned; the last {\field never
        // closes, so it is dropped rather than returned cut short.
        var grupos = RtfUtil.ObterConteudoTags(rtf, "{\\field");

        Assert.Equal(new[] { Campo("PACIENTE"), Campo("CRM") }, grupos);
    }

    [Fact]
    public void TirarChavesOpcional_remove_o_bloco_que_contem_o_campo_com_os_blocos_internos()
    {
        string campo = Campo("CRM", "{ \\{@1#01C\\}}");
        string rtf = "Nome \\{CRM: " + campo + " \\{obs\\}\\} fim";

        // Trace: "Nome " is five characters, so the block opens at 5. The escaped pairs inside the
        // field result and around obs are nested and skipped. The end is the index just past the
        // outer \}, with " fim" (four characters) left after it.
        var (resultado, inicio, fim) = RtfUtil.TirarChavesOpcional(rtf, rtf.IndexOf(campo));

        Assert.Equal("Nome  fim", resultado);
        Assert.Equal(5, inicio);
        Assert.Equal(rtf.Length - 4, fim);
    }

    [Fact]
    public void TirarChavesOpcional_sem_bloco_em_volta_devolve_o_texto_igual()
    {
        string rtf = "\\{antes\\} " + Campo("CRM") + " depois";

        // The only escaped block closes before the field, so nothing encloses it: both bounds are
        // -1 and the text is unchanged.
        Assert.Equal((rtf, -1, -1), RtfUtil.TirarChavesOpcional(rtf, rtf.IndexOf("{\\field")));
    }

    [Fact]
    public void SubstituirValor_preenche_o_campo_com_a_formatacao_e_a_marca_de_preenchido()
    {
        string rtf = Documento(Campo("PACIENTE", "{\\f1\\fs22\\cf1 NOME}"));

        // The spaces around the value are trimmed, and the value is written inside the field's
        // existing formatting group.
        string resultado = RtfUtil.SubstituirValor(rtf, "PACIENTE", " Maria ");

        Assert.Contains("{\\fldrslt{\\f1\\fs22\\cf1 Maria}}", resultado);
        // The filled field is still found by name and survives RemoverCamposNaoPreenchidos; an
        // empty value changes nothing at all.
        Assert.Equal("PACIENTE", RtfUtil.BuscaCampo(RtfUtil.BuscarCamposDocumento(resultado)[0]));
        Assert.Equal(resultado, RtfUtil.RemoverCamposNaoPreenchidos(resultado));
        Assert.Equal(rtf, RtfUtil.SubstituirValor(rtf, "PACIENTE", ""));
    }

    [Fact]
    public void RemoverCamposNaoPreenchidos_tira_os_preenchidos_com_nada_e_seu_bloco_opcional()
    {
        string pagina = "{\\field{\\*\\fldinst PAGE}{\\fldrslt 1}}";
        string paciente = RtfUtil.SubstituirValor(Campo("PACIENTE"), "PACIENTE", "Maria");
        // SubstituirValorVazio fills CRM and RG with nothing; PACIENTE gets a real value, and
        // Texto1 and the PAGE field are never filled.
        string rtf = Documento("A \\{CRM: " + Campo("CRM") + "\\}B " + Campo("RG") + "C " + paciente + Campo("Texto1") + pagina)
            .SubstituirValorVazio("CRM")
            .SubstituirValorVazio("RG");

        string resultado = RtfUtil.RemoverCamposNaoPreenchidos(rtf);

        // CRM vanished together with its \{CRM: ...\} block and RG on its own; the filled field,
        // Texto1 and PAGE all stay.
        Assert.Equal(Documento("A B C " + paciente + Campo("Texto1") + pagina), resultado);
    }

    [Fact]
    public void RemoverMarcadoresFormularioVisiveis_tira_atributos_sem_valor_e_sentinelas()
    {
        string rtf = "Glicose \\{@12#03V\\} e @12#004A X_X_X \\u8194?\\u8194?\\u8194?\\u8194?\\u8194?fim";

        // Each removal leaves the spaces that surrounded it in place, hence the doubled and
        // tripled spaces in the expected text.
        Assert.Equal("Glicose  e   fim", RtfUtil.RemoverMarcadoresFormularioVisiveis(rtf));
    }

    [Fact]
    public void ProcessarValoresVazios_remove_blocos_e_depois_os_campos_restantes()
    {
        string rtf = "\\{Glicose: " + Campo("@1#01V") + " mg/dL\\} x " + Campo("@1#02V") + " y " + Campo("@1#03V");
        var valores = new Dictionary<string, string> { ["@1#01V"] = "X_X_X", ["@1#02V"] = "@", ["@1#03V"] = "98" };

        // The whole \{Glicose: ... mg/dL\} block goes first because X_X_X counts as empty.
        string semBlocos = RtfUtil.RemoverBlocosOpcionaisComCamposVazios(rtf, valores);
        // This pass then drops the listed fields still present; @1#03V holds 98 and is not listed,
        // so it survives.
        string resultado = RtfUtil.RemoverInputFields(semBlocos, new List<string> { "@1#01V", "@1#02V" }, 1, "01");

        Assert.Equal(" x  y " + Campo("@1#03V"), resultado);
    }

    [Theory]
    [InlineData(null, true)]
    [InlineData("  ", true)]
    [InlineData("X_X_X", true)]
    [InlineData("@", true)]
    [InlineData("0", false)]
    public void EhValorAtributoVazio(string? valor, bool esperado)
    {
        Assert.Equal(esperado, RtfUtil.EhValorAtributoVazio(valor));
    }

    [Fact]
    public void SubstituirPlaceholder_troca_o_nome_inteiro_e_as_formas_entre_chaves()
    {
        string rtf = "@VLREF e @VLREFTXT e \\{@VLREF\\} e \\{\\{@VLREF\\}\\}";

        string resultado = RtfUtil.SubstituirPlaceholder(rtf, "@VLREF", "{1}");

        // Only whole names match, so @VLREFTXT is untouched; braces in the value come out escaped,
        // and single or double escaped wrappers collapse into one \{1\}.
        Assert.Equal("\\{1\\} e @VLREFTXT e \\{1\\} e \\{1\\}", resultado);
    }

    [Fact]
    public void RetirarChaves_tira_as_marcas_de_bloco_e_mantem_as_barras_escapadas()
    {
        // Escaped braces lose their backslash and vanish, while the escaped backslash and the real
        // group braces stay.
        Assert.Equal("{\\b abc\\\\}", RtfUtil.RetirarChaves("{\\b a\\{b\\}c\\\\}"));
    }

    [Theory]
    [InlineData("{\\rtf1 a\\{b}", true)]
    [InlineData("  {\\rtf1 {a}}", true)]
    [InlineData("{\\rtf1 {a}", false)]
    [InlineData("{\\rtf1 a}}{", false)]
    [InlineData("texto", false)]
    public void EhRtfValido_conta_so_as_chaves_nao_escapadas(string rtf, bool esperado)
    {
        // Escaped braces are not counted. "{\rtf1 a}}{" has two of each and is still rejected, so
        // equal counts alone are not enough. Leading blanks before {\rtf are allowed.
        Assert.Equal(esperado, RtfUtil.EhRtfValido(rtf));
    }

    [Fact]
    public void ConverterTextoParaRtf_escapa_e_quebra_linhas()
    {
        string rtf = RtfUtil.ConverterTextoParaRtf("Ação {x}\r\nfim");

        // ç and ã become cp1252 hex escapes, literal braces are escaped, and CRLF becomes \par,
        // which reads back as a bare \n.
        Assert.True(RtfUtil.EhRtfValido(rtf));
        Assert.Contains("A\\'e7\\'e3o \\{x\\}\\par", rtf);
        Assert.Equal("Ação {x}\nfim", RtfUtil.ObterValorCampo(rtf));
    }

    [Fact]
    public void RemoverCampoFormulario_deixa_o_texto_do_resultado_e_mantem_outros_campos()
    {
        string pagina = "{\\field{\\*\\fldinst PAGE}{\\fldrslt 1}}";
        string rtf = "a " + Campo("PACIENTE", "{\\f1 Maria}") + " " + pagina;

        // Only the form field is unwrapped, down to its result group; the PAGE field stays.
        Assert.Equal("a {\\f1 Maria} " + pagina, RtfUtil.RemoverCampoFormulario(rtf));
    }

    [Theory]
    [InlineData("123456", "##/##/##", "12/34/56")]
    [InlineData("12345", "##/##/##", null)]
    [InlineData("123456", "", null)]
    public void AplicarMascara(string entrada, string mascara, string? esperado)
    {
        // Each # takes the next input character and the other mask characters are copied; a length
        // mismatch or an empty mask gives null.
        Assert.Equal(esperado, RtfUtil.AplicarMascara(entrada, mascara));
    }

    [Fact]
    public void ExtrairCampos_lista_os_nomes_com_arroba_sem_repetir()
    {
        string rtf = "\\{@12#05A\\} @AMO x \\{@12#05A\\} @DTCOLETA";

        // Each name appears once, in first-seen order, whether or not it is wrapped in escaped
        // braces.
        Assert.Equal(new[] { "@12#05A", "@AMO", "@DTCOLETA" }, RtfUtil.ExtrairCampos(rtf));
    }

    [Fact]
    public void PasteRTF_acrescenta_fontes_e_cores_e_renumera_o_texto_colado()
    {
        string destino = Documento("corpo");
        string origem = "{\\rtf1\\ansi{\\fonttbl{\\f0\\fmodern Courier New;}}{\\colortbl;\\red0\\green0\\blue255;}\\pard\\f0\\cf1 detalhe\\par}";

        string resultado = RtfUtil.PasteRTF(destino, origem, "");

        Assert.True(RtfUtil.EhRtfValido(resultado));
        // The destination already has f0 and f1, so the pasted f0 becomes f2; the pasted blue
        // follows red as entry 2, and \f0\cf1 in the pasted text is rewritten to \f2\cf2.
        Assert.Contains("{\\f2\\fmodern Courier New;}", resultado);
        Assert.Contains("\\red0\\green0\\blue255;}", resultado);
        Assert.Contains("\\pard\\f2\\cf2 detalhe", resultado);
        Assert.True(resultado.IndexOf("corpo") < resultado.IndexOf("detalhe"));
    }

    [Fact]
    public void TrocarMetafilesPorPng_troca_so_o_que_o_conversor_converte()
    {
        string wmf = "{\\pict\\wmetafile8\\picw2540\\pich1270\\picwgoal1440\\pichgoal720 0102ff}";
        string rtf = "a " + wmf + " b";
        byte[]? recebido = null;

        string resultado = RtfUtil.TrocarMetafilesPorPng(rtf, bytes => { recebido = bytes; return new byte[] { 0xAB }; });

        Assert.Equal(new byte[] { 1, 2, 255 }, recebido);
        // Only the goal sizes survive into the pngblip group, followed by the converted bytes as
        // hex after a CRLF; a null from the converter leaves the text unchanged.
        Assert.Equal("a {\\pict\\pngblip\\picwgoal1440\\pichgoal720\r\nAB} b", resultado);
        Assert.Equal(rtf, RtfUtil.TrocarMetafilesPorPng(rtf, _ => null));
    }

    [Fact]
    public void ObterValorCampo_le_escapes_e_ignora_destinos()
    {
        string rtf = "{\\*\\fldinst FORMTEXT}{\\f1 Jo\\'e3o \\u8364? \\{x\\}}";

        Assert.Equal("João € {x}", RtfUtil.ObterValorCampo(rtf));
    }
}
