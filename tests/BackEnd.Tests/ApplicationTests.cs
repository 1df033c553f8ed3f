using Smart.Application.DTO.TabelaDePreco;
using Smart.Application.Mapper.TabelaDePreco;
using Smart.Application.Services.Cadastros;
using Smart.Application.Services.Clinico.Prescricao;
using Smart.Application.UTIL;
using Smart.Domain.Domains.Generico;
using Smart.Domain.Entities;
using Smart.Domain.Enums;

namespace BackEnd.Tests;

/// <summary>
/// Rules of Smart.Application that the clinical-record, report, price-table, schedule and
/// signature jobs rest on.
/// </summary>
public class ApplicationTests
{
    // Record text as the clinical-record jobs store it: @#descritor@atributo, a type marker, the value.
    private const string RclTxt = "@#10@1&Positivo@#10@2%1500@#10@3%990000@#11@1&a<CHR(64)>b";

    [Theory]
    [InlineData(10, 1, "Q", "Positivo")]   // texto
    [InlineData(10, 2, "V", "1,5")]        // valor: milésimos, exibido em pt-BR
    [InlineData(10, 2, "I", "1500")]       // quantitativo: sem divisão, aceita o marcador % gravado
    [InlineData(10, 3, "AUDIO", "AUS")]    // audiometria: 990 é ausência de resposta
    [InlineData(11, 1, "Q", "a@b")]        // @ codificado no texto volta a ser @
    [InlineData(12, 1, "Q", "@")]          // atributo que não está no texto
    [InlineData(10, 1, "", "@")]           // sem tipo de atributo
    public void BuscarResultado_le_o_valor_do_atributo_no_texto_do_registro(long dsc, long atr, string tipo, string esperado)
    {
        Assert.Equal(esperado, Descritor.BuscarResultado(dsc, atr, tipo, RclTxt, null));
    }

    [Theory]
    [InlineData("03", "@10#1Qum@10#2Vdois", true)]
    [InlineData("15", "@#10@1Qum@#10@2Vdois", true)]
    [InlineData("15", "@#10@1Qum@#10@2Vdois", false)]
    public void SplitAtr_separa_os_atributos_nos_dois_formatos(string formato, string texto, bool preencheValor)
    {
        var atributos = Descritor.SplitAtr(formato, texto, preencheValor);

        Assert.Equal(new[] { (10, 1, "Q"), (10, 2, "V") }, atributos.Select(a => (a.dsc_cod, a.atr_num, a.atr_tipo)));
        Assert.Equal(preencheValor ? new[] { "um", "dois" } : new string[] { null, null }, atributos.Select(a => a.valor));
    }

    [Fact]
    public void AchatarJson_monta_o_caminho_dos_titulos_e_descarta_os_metadados()
    {
        const string json = """
            {
              "id": "123", "browser": "x",
              "specialty": "generic",
              "sections": [
                { "title": "Queixas", "content": { "title": "Historia", "content": "Dor ha 2 dias" } },
                { "title": "Conduta", "content": "Repouso" }
              ]
            }
            """;

        var pares = DaaiFormularioHelper.AchatarJson(json);

        // A child of a title+content item descends without the item's own title in its path.
        Assert.Contains(("sections/Historia", "Dor ha 2 dias"), pares);
        Assert.Contains(("sections/Conduta", "Repouso"), pares);
        Assert.Contains(("specialty", "Clínica geral"), pares);
        Assert.DoesNotContain(pares, p => p.valueStr == "123" || p.valueStr == "x");
        Assert.Empty(DaaiFormularioHelper.AchatarJson("{ não é json"));
    }

    [Theory]
    [InlineData(null, false, "UN")]   // não enviado: mantém
    [InlineData("  ", false, "UN")]   // em branco sem permissão de limpar: mantém
    [InlineData("  ", true, "")]      // em branco com permissão de limpar: limpa
    [InlineData(" CX ", false, "CX")] // enviado: grava aparado
    public void ApplyDto_do_item_de_preco_so_troca_o_que_o_dto_envia(string sigla, bool permiteLimpar, string esperado)
    {
        var pre = new Pre { PreUmoSigla = "UN" };

        ItemPreDTOMapper.ApplyDto(pre, new DTOItemTabelaDePreco { PreUmoSigla = sigla }, allowEmptyStringsToClear: permiteLimpar);

        Assert.Equal(esperado, pre.PreUmoSigla);
    }

    [Fact]
    public void ImgDTOPacienteImagem_ToEntity_do_ToDto_devolve_os_bytes_da_imagem()
    {
        var bytes = new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x00, 0xFF };

        var img = Smart.Application.Mapper.Imagem.ImgDTOPacienteImagem.ToEntity(
            Smart.Application.Mapper.Imagem.ImgDTOPacienteImagem.ToDto(new Img { ImgNome = "FOTO", ImgImagem = bytes }));

        Assert.Equal(bytes, img.ImgImagem);
    }

    [Theory]
    [InlineData("S", true)]
    [InlineData("T", true)]
    [InlineData("X", false)]
    [InlineData("", false)]
    [InlineData(null, false)]
    public void TipoSistemas_Validar_recusa_origem_desconhecida_da_restricao_de_horario(string origem, bool valida)
    {
        var erro = Record.Exception(() => TipoSistemas.Validar(origem));

        Assert.Equal(valida, erro is null);
    }

    [Fact]
    public void Certificadoras_tem_os_mesmos_ids_no_dominio_e_no_cadastro()
    {
        // The signing service switches on TipoCertificadora while the register validates against
        // DominioCertificadoras; an id that differs sends a signature to the wrong provider.
        foreach (var tipo in Enum.GetValues<TipoCertificadora>())
        {
            Assert.True(DominioCertificadoras.Certificadoras.TryGetValue((int)tipo, out var nome), tipo.ToString());
            Assert.Equal(tipo.ToString(), nome, ignoreCase: true);
        }
    }

    [Fact]
    public void CalcularDose_por_AUC_com_CKD_EPI_soma_25_a_filtracao()
    {
        // Calvert: dose = AUC x (filtration + 25). A woman of 60 with creatinine 0.7 is at the
        // formula's knee, so her CKD-EPI filtration is 141 x 0.993^60 x 1.018.
        var dose = PrescricaoCalculos.CalcularDose("5", "AUC", 60, 160, 0.7m, 0m, DateTime.Today.AddYears(-60), "F", "CKD-EPI");

        Assert.Equal((5 * (141 * Math.Pow(0.993, 60) * 1.018 + 25)).ToString("0.0##"), dose);
    }

    [Fact]
    public void GerarHorarioAplicacao_com_horas_padrao_sem_minutos_parte_da_primeira_depois_da_prescricao()
    {
        // Three a day with default hours 06, 14 and 22, prescribed at 10:00: the schedule starts at
        // 14 and steps 8 hours.
        var horario = PrescricaoCalculos.GerarHorarioAplicacao("8/8", new DateTime(2026, 1, 15, 10, 0, 0), 3, "06,14,22");

        Assert.Equal("14, 22, 06", horario);
    }
}
