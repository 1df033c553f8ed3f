using System;

namespace Smart.Business.DTO.Impressao
{
    /// <summary>
    /// DTOImpressao
    /// </summary>
    public class DTOImpressao
    {
        /// <summary>
        /// String que indica o tipo de registro
        /// </summary>
        public string TipoRegistro { get; set; }

        /// <summary>
        /// Codigo cadastral
        /// </summary>
        public string? StrCod { get; set; }

        /// <summary>
        /// Paciente
        /// </summary>
        public int? ApmPac { get; set; }

        /// <summary>
        /// Numero de Atendimento
        /// </summary>
        public short? ApmHsp { get; set; }

        /// <summary>
        /// Sequencia do aplicado
        /// </summary>
        public short? ApmNum { get; set; }

        /// <summary>
        /// Data de Aplicação
        /// </summary>
        public DateTime? ApmDthr { get; set; }

        /// <summary>
        /// Código para integração com o NexoData
        /// </summary>
        public int? ApmCodIntegraNexodata { get; set; }

        /// <summary>
        /// Paciente
        /// </summary>
        public int? PexPac { get; set; }

        /// <summary>
        /// Data de aplicação
        /// </summary>
        public DateTime? PexDthr { get; set; }

        /// <summary>
        /// Paciente Registro
        /// </summary>
        public int? RclPac { get; set; }

        /// <summary>
        /// Tipo do Registro
        /// </summary>
        public string? RclTpcod { get; set; }

        /// <summary>
        /// Código do Registro
        /// </summary>
        public string? RclCod { get; set; }

        /// <summary>
        /// Data e hora do Registro
        /// </summary>
        public DateTime? RclDthr { get; set; }

        /// <summary>
        /// Codigo da tabela de Orçamento
        /// </summary>
        public int? orpNum { get; set; }

        /// <summary>
        /// PDF em Base64
        /// </summary>
        public string PdfBase64 { get; set; }

        /// <summary>
        /// Cabeçalho do registro
        /// </summary>
        public string? regCab { get; set; }

        /// <summary>
        /// Rodapé do registro
        /// </summary>
        public string? regRod { get; set; }

        /// <summary>
        /// Fim do texto do registro
        /// </summary>
        public string? regFimDoTexto { get; set; }

        /// <summary>
        /// Detalhe do registro
        /// </summary>
        public string? regDetail { get; set; }

        /// <summary>
        /// Codigo da tabela de Impressao Postal
        /// </summary>
        public int? PplId { get; set; }

        /// <summary>
        /// Medida da altura
        /// </summary>
        public int? PplAltura { get; set; }

        /// <summary>
        /// Medida da largura
        /// </summary>
        public int? PplLargura { get; set; }
        
        /// <summary>
        /// Margem direita
        /// </summary>
        public int? PplMDir { get; set; }

        /// <summary>
        /// Margem esquerda
        /// </summary>
        public int? PplMEsq { get; set; }

        /// <summary>
        /// Margem superior
        /// </summary>
        public int? PplMSup { get; set; }

        /// <summary>
        /// Margem inferior
        /// </summary>
        public int? PplMInf { get; set; }


        /// <summary>
        /// Objeto de opções de impressão
        /// </summary>
        public DTOImpressaoOpcao Opcoes { get; set; }
    }


    /// <summary>
    /// DTO de impressão de opções
    /// </summary>
    public class DTOImpressaoOpcao
    {
        /// <summary>
        /// Indicador de documento certificado
        /// </summary>
        public bool? ImprimirDocumentoCertificado { get; set; }

        /// <summary>
        /// Informação que imprime documento de receita controlada especial
        /// </summary>
        public bool? ReceitaControleEspecial { get; set; }

        /// <summary>
        /// Informação que separa itens interno e externo
        /// </summary>
        public bool? SepararItemInternoExterno { get; set; }

        /// <summary>
        /// Tipo da impressão do pedido
        /// </summary>
        public string TipoImpressaoPedido { get; set; }

        /// <summary>
        /// Indicador que separa o item pelo tipo de exame
        /// </summary>
        public bool? SepararItemTipoExame { get; set; }

        /// <summary>
        /// indicador que separa os itens internos
        /// </summary>
        public bool? SepararItemInterno { get; set; }

        /// <summary>
        /// Indicador que separa os itens externos
        /// </summary>
        public bool? SepararItemExterno { get; set; }
    }

    /// <summary>
    /// Retorno das impressoes
    /// </summary>
    public class DTOImpressaoResponse
    {
        /// <summary>
        /// Tipo do registro da impressao
        /// </summary>
        public string tipoRegistro { get; set; }

        /// <summary>
        /// Texto base64
        /// </summary>
        public string base64 { get; set; }

        /// <summary>
        /// Indicador de Documento assinado
        /// </summary>
        public bool DocumentoCertificado { get; set; }
    }
}
