using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Business.DTO.OdontogramaMod
{
    /// <summary>
    /// Dados do dente
    /// </summary>
    public class DTODente
    {
        /// <summary>
        /// Codigo SU do dente
        /// </summary>
        public int DenteSu { get; set; }

        /// <summary>
        /// Codigo FDI do dente
        /// </summary>
        public int DenteFdi { get; set; }

        /// <summary>
        /// Dente Palmer
        /// </summary>
        public string DentePalmer { get; set; }

        /// <summary>
        /// Nome do dente
        /// </summary>
        public string DenteNome { get; set; }
    }

    /// <summary>
    /// Faces do dente
    /// </summary>
    public class DTODenteFaces
    {
        /// <summary>
        /// Codigo SU do dente
        /// </summary>
        public int DenteSu { get; set; }

        /// <summary>
        /// Face direita
        /// </summary>
        public string Direito { get; set; }

        /// <summary>
        /// Face esquerda
        /// </summary>
        public string Esquerdo { get; set; }

        /// <summary>
        /// Face superior
        /// </summary>
        public string Topo { get; set; }

        /// <summary>
        /// Face inferior
        /// </summary>
        public string Baixo { get; set; }

        /// <summary>
        /// Face central
        /// </summary>
        public string Centro { get; set; }

        /// <summary>
        /// Face fundo
        /// </summary>
        public string Fundo { get; set; }
    }

    /// <summary>
    /// Histórico do odontograma
    /// </summary>
    public class DTOHistoricoOdontograma
    {
        /// <summary>
        /// Codigo do odontograma
        /// </summary>
        public int odontogramaCod { get; set; }

        /// <summary>
        /// Nome do profissional
        /// </summary>
        public string PsvNome { get; set; }

        /// <summary>
        /// Data do odontograma
        /// </summary>
        public DateTime Data { get; set; }

        /// <summary>
        /// Data de encerramento
        /// </summary>
        public DateTime? DataEncerramento { get; set; }

        /// <summary>
        /// Planos do odontograma
        /// </summary>
        public List<DTOOdontoPlano> Planos { get; set; }
    }

    /// <summary>
    /// Arcada do odontograma
    /// </summary>
    public class DTOOdontoArcada
    {
        /// <summary>
        /// Codigo 
        /// </summary>
        public int OdontoArcadaCod { get; set; }

        /// <summary>
        /// Codigo da arcada
        /// </summary>
        public int arcadaCod { get; set; }

        /// <summary>
        /// Nome da arcada
        /// </summary>
        public string arcadaNome { get; set; }

        /// <summary>
        /// Situação da arcada
        /// </summary>
        public string odontoArcadaSituacao { get; set; }

        /// <summary>
        /// Quantidade de procedimentos associados
        /// </summary>
        public int qtProcedimentos { get; set; }

        /// <summary>
        /// Procedimentos da arcada
        /// </summary>
        public List<DTOOdontoPlano> procedimentos { get; set; }
    }

    /// <summary>
    /// Tabela que define as características do dente, especialmente a respectiva situação global do dente.
    /// </summary>
    public class DTOOdontoDente
    {
        /// <summary>
        /// /Codigo
        /// </summary>
        public int OdontoCod { get; set; }

        /// <summary>
        /// /Codigo do do Dente SU
        /// </summary>
        public int OdontoDenteSu { get; set; }

        /// <summary>
        /// Codigo do procedimento / pacote / kit
        /// </summary>
        public int? SmkCod { get; set; }

        /// <summary>
        /// Indicador de ausente
        /// </summary>
        public bool Ausente { get; set; }

        /// <summary>
        /// Situação do dente
        /// </summary>
        public int? SituacaoDente { get; set; }

        /// <summary>
        /// Situação da face L
        /// </summary>
        public string SituacaoL { get; set; }

        /// <summary>
        /// Situação da face R
        /// </summary>
        public string SituacaoR { get; set; }

        /// <summary>
        /// Situação da face T
        /// </summary>
        public string SituacaoT { get; set; }

        /// <summary>
        /// Situação da face B
        /// </summary>
        public string SituacaoB { get; set; }

        /// <summary>
        /// Situação da face C
        /// </summary>
        public string SituacaoC { get; set; }

        /// <summary>
        /// Situação da face F
        /// </summary>
        public string SituacaoF { get; set; }

    }

    /// <summary>
    /// Tabela de características do dente, especialmente a respectiva situação global do dente.
    /// </summary>
    public class DTOOdontoDenteBusca
    {
        /// <summary>
        /// Codigo   
        /// </summary>
        public int OdontoDenteCod { get; set; }

        /// <summary>
        /// Codigo do SU do dente SU
        /// </summary>
        public int DenteSu { get; set; }

        /// <summary>
        /// Codigo do FDI do dente
        /// </summary>
        public int DenteFdi { get; set; }

        /// <summary>
        /// Dente Palmer
        /// </summary>
        public string DentePalmer { get; set; }

        /// <summary>
        /// Indicador se é deciduo
        /// </summary>
        public bool DenteDeciduo { get; set; }

        /// <summary>
        /// Codigo da Situação do dente
        /// </summary>
        public int? OdontoDenteSituacaoDenteCod { get; set; }

        /// <summary>
        /// Indicador de ausente
        /// </summary>
        public bool? Ausente { get; set; }

        /// <summary>
        /// Observacao do dente
        /// </summary>
        public string OdontoDenteObs { get; set; }

        /// <summary>
        /// Situação da face L
        /// </summary>
        public string situacaoL { get; set; }
        /// <summary>
        /// Situação da face R
        /// </summary>
        public string situacaoR { get; set; }
        /// <summary>
        /// Situação da face T
        /// </summary>
        public string situacaoT { get; set; }
        /// <summary>
        /// Situação da face B
        /// </summary>
        public string situacaoB { get; set; }
        /// <summary>
        /// Situação da face C
        /// </summary>
        public string situacaoC { get; set; }
        /// <summary>
        /// Situação da face F
        /// </summary>
        public string situacaoF { get; set; }
        /// <summary>
        /// Nome da face L
        /// </summary>
        public string nomeFaceL { get; set; }

        /// <summary>
        /// Nome da face R
        /// </summary>
        public string nomeFaceR { get; set; }
        /// <summary>
        /// Nome da face T
        /// </summary>
        public string nomeFaceT { get; set; }
        /// <summary>
        /// Nome da face B
        /// </summary>
        public string nomeFaceB { get; set; }
        /// <summary>
        /// Nome da face C
        /// </summary>
        public string nomeFaceC { get; set; }
        /// <summary>
        /// Nome da face F
        /// </summary>
        public string nomeFaceF { get; set; }

        /// <summary>
        /// Relação do dente deciduo/definitivo
        /// </summary>
        public int? denteRelativo { get; set; }

        /// <summary>
        /// Quantidade de procedimentos associados
        /// </summary>
        public int qtProcedimentos { get; set; }

        /// <summary>
        /// Procedimentos do dente
        /// </summary>
        public List<DTOOdontoPlano> procedimentos { get; set; }

        /// <summary>
        /// Dente permanente
        /// </summary>
        public DTOOdontoDenteBusca dentePermanente { get; set; }
    }

    /// <summary>
    /// Vinculacao dos dente deciduo/permanente
    /// </summary>
    public class DTOOdontoDenteDeciduoPermanente
    {
        /// <summary>
        /// Codigo do odontograma
        /// </summary>
        public int odontoCod { get; set; }

        /// <summary>
        /// Codigo do dente deciduo
        /// </summary>
        public int denteDeciduoSu { get; set; }

        /// <summary>
        /// Indicador de deciduo ativo
        /// </summary>
        public bool deciduoAtivo { get; set; }

        /// <summary>
        /// Codigo do dente permanente
        /// </summary>
        public int dentePermanenteSu { get; set; }

        /// <summary>
        /// Indicador de permanente ativo
        /// </summary>
        public bool permanenteAtivo { get; set; }
    }

    /// <summary>
    /// Tabela que define características de face associados ao dente
    /// </summary>
    public class DTOOdontoDenteFaceBusca
    {
        /// <summary>
        /// Codigo da Face do dente
        /// </summary>
        public int OdontoDenteFaceCod { get; set; }

        /// <summary>
        /// Codigo do Dente
        /// </summary>
        public int OdontoDenteFaceOdontoDenteCod { get; set; }

        /// <summary>
        /// Codigo da Face
        /// </summary>
        public int OdontoDenteFaceFaceCod { get; set; }

        /// <summary>
        /// Situação da face do dente
        /// </summary>
        public string OdontoDenteFaceSituacao { get; set; }
    }

    /// <summary>
    /// Dados do odontograma
    /// </summary>
    public class DTOOdontogramaBusca
    {
        /// <summary>
        /// Odontograma codigo
        /// </summary>
        public int OdontoCod { get; set; }

        /// <summary>
        /// Odontograma Datahora
        /// </summary>
        public DateTime OdontoDthr { get; set; }

        /// <summary>
        /// Odontograma Datahora Encerramento
        /// </summary>
        public DateTime? DthrEncerramento { get; set; }

        /// <summary>
        /// Profissional do odontograma
        /// </summary>
        public int OdontoPsvCod { get; set; }

        /// <summary>
        /// Nome do Profissional do odontograma
        /// </summary>
        public string PsvNome { get; set; }

        /// <summary>
        /// Odontograma status
        /// </summary>
        public string OdontoStatus { get; set; }

        /// <summary>
        /// Odontograma atendimento
        /// </summary>
        public int OdontoPac { get; set; }

        /// <summary>
        /// Odontograma internacao
        /// </summary>
        public short? OdontoHspNum { get; set; }

        /// <summary>
        /// Situação de possui aparelho
        /// </summary>
        public bool? OdontoPossuiAparelho { get; set; }

        /// <summary>
        /// Situação de possui contenção
        /// </summary>
        public bool? OdontoPossuiContencao { get; set; }

        /// <summary>
        /// Indicador se é deciduo
        /// </summary>
        public bool? Deciduo { get; set; }

        /// <summary>
        /// Indicador de possui prótese total superior
        /// </summary>
        public bool? ProteseTotalSuperior { get; set; }

        /// <summary>
        /// Indicador de possui prótese total inferior
        /// </summary>
        public bool? ProteseTotalInferior { get; set; }

        /// <summary>
        /// Lista de dentes
        /// </summary>
        public List<DTOOdontoDenteBusca> OdontoDentes { get; set; }

        /// <summary>
        /// Lista de raízes
        /// </summary>
        public List<DTOOdontoRaizBusca> OdontoRaizes { get; set; }

        /// <summary>
        /// Lista de arcadas
        /// </summary>
        public List<DTOOdontoArcada> OdontoArcadas { get; set; }

        /// <summary>
        /// Lista de hemiarcos
        /// </summary>
        public List<DTOOdontoHemiarco> OdontoHemiarco { get; set; }

        /// <summary>
        /// Lista de sextantes
        /// </summary>
        public List<DTOOdontoSextante> OdontoSextante { get; set; }

        /// <summary>
        /// Estrutura para quadro lateral do odontograma
        /// </summary>
        public DTOQuadroLateralOdontograma QuadroLateralDente { get; set; }

        /// <summary>
        /// Estrutura para quadro lateral
        /// </summary>
        public DTOQuadroLateralOdontograma QuadroLateralArcada { get; set; }

    }

    /// <summary>
    /// Dados do odontograma para gravar
    /// </summary>
    public class DTOOdontogramaGravar
    {
        /// <summary>
        /// Odontograma codigo
        /// </summary>
        public int? OdontoCod { get; set; }

        /// <summary>
        /// Odontograma Datahora
        /// </summary>
        public DateTime? OdontoDthr { get; set; }

        /// <summary>
        /// Profissional do odontograma
        /// </summary>
        public int OdontoPsvCod { get; set; }

        /// <summary>
        /// Odontograma status
        /// </summary>
        public string OdontoStatus { get; set; }

        /// <summary>
        /// Odontograma atendimento
        /// </summary>
        public int OdontoPac { get; set; }

        /// <summary>
        /// Odontograma internacao
        /// </summary>
        public short? OdontoHspNum { get; set; }

        /// <summary>
        /// Situação de possui aparelho
        /// </summary>
        public bool? OdontoPossuiAparelho { get; set; }

        /// <summary>
        /// Situação de possui contenção
        /// </summary>
        public bool? OdontoPossuiContencao { get; set; }

        /// <summary>
        /// Indicador se é deciduo
        /// </summary>
        public bool? Deciduo { get; set; }

        /// <summary>
        /// Indicador de possui prótese total superior
        /// </summary>
        public bool? ProteseTotalSuperior { get; set; }

        /// <summary>
        /// Indicador de possui prótese total inferior
        /// </summary>
        public bool? ProteseTotalInferior { get; set; }
    }

    /// <summary>
    /// Tabela que define os grupos de procedimentos
    /// </summary>
    public class DTOOdontoGrupoProcedimento
    {
        /// <summary>
        /// Codigo 
        /// </summary>
        public int OgpId { get; set; }

        /// <summary>
        /// Descrição do grupo
        /// </summary>
        public string OgpDescr { get; set; }

        /// <summary>
        /// Status
        /// </summary>
        public string OgpStatus { get; set; }
    }

    /// <summary>
    /// Hemiarco do odontograma
    /// </summary>
    public class DTOOdontoHemiarco
    {
        /// <summary>
        /// Codigo 
        /// </summary>
        public int OdontoHemiarcoCod { get; set; }

        /// <summary>
        /// Codigo do hemiarco
        /// </summary>
        public int hemiarcoCod { get; set; }

        /// <summary>
        /// Nome do hemiarco
        /// </summary>
        public string hemiarcoNome { get; set; }

        /// <summary>
        /// Situação do hemiarco
        /// </summary>
        public string odontoHemiarcoSituacao { get; set; }

        /// <summary>
        /// Quantidade de procedimentos associados
        /// </summary>
        public int qtProcedimentos { get; set; }

        /// <summary>
        /// Procedimentos do dente
        /// </summary>
        public List<DTOOdontoPlano> procedimentos { get; set; }
    }

    /// <summary>
    /// Tabela de Parametrização de Locais
    /// </summary>
    public class DTOOdontoLocal
    {
        /// <summary>
        /// Código
        /// </summary>
        public int OdontoLocalId { get; set; }

        /// <summary>
        /// Descricao
        /// </summary>
        public string OdontoLocalDescr { get; set; }

        /// <summary>
        /// Status
        /// </summary>
        public string OdontoLocalStatus { get; set; }
    }

    /// <summary>
    /// Tabela que define os planos por Procedimento
    /// </summary>
    public class DTOOdontoPlano
    {
        /// <summary>
        /// Codigo 
        /// </summary>
        public int PlanoCod { get; set; }

        /// <summary>
        /// Date e hora de inclusão do Plano
        /// </summary>
        public DateTime PlanoDthr { get; set; }

        /// <summary>
        /// Data e hora de Inicio de execução do procedimento
        /// </summary>
        public DateTime? PlanoDthrInicioExecucao { get; set; }

        /// <summary>
        /// Data e hora de finalização do procedimento
        /// </summary>
        public DateTime? PlanoDthrExecucao { get; set; }

        /// <summary>
        /// Status do plano
        /// </summary>
        public string PlanoStatus { get; set; }

        /// <summary>
        /// Odontograma origem
        /// </summary>
        public int OdontoCod { get; set; }

        /// <summary>
        /// Profissional
        /// </summary>
        public int PsvCod { get; set; }

        /// <summary>
        /// Nome do profissional
        /// </summary>
        public string PsvNome { get; set; }

        /// <summary>
        /// Codigo do dente
        /// </summary>
        public int? OdontoDenteCod { get; set; }

        /// <summary>
        /// FDI do dente
        /// </summary>
        public int? DenteFdi { get; set; }

        /// <summary>
        /// Raiz do dente
        /// </summary>
        public int? RaizSu { get; set; }

        /// <summary>
        /// Arcada
        /// </summary>
        public int? ArcadaCod { get; set; }

        /// <summary>
        /// Hemiarco 
        /// </summary>
        public int? HemiarcoCod { get; set; }

        /// <summary>
        /// Sextante
        /// </summary>
        public int? SextanteCod { get; set; }

        /// <summary>
        /// Codigo da raiz no odontograma
        /// </summary>
        public int? OdontoRaizCod { get; set; }

        /// <summary>
        /// Codigo da arcada no odontograma
        /// </summary>
        public int? OdontoArcadaCod { get; set; }

        /// <summary>
        /// Codigo do hemiarco no odontograma
        /// </summary>
        public int? OdontoHemiarcoCod { get; set; }

        /// <summary>
        /// Codigo do sextante no odontograma
        /// </summary>
        public int? OdontoSextanteCod { get; set; }

        /// <summary>
        /// Texto do local
        /// </summary>
        public string OdontoLocalTexto { get; set; }

        /// <summary>
        /// Setor relacionado ao local
        /// </summary>
        public string OdontoSetor { get; set; }

        /// <summary>
        /// Local do procedimento
        /// </summary>
        public string Local { get; set; }
        /// <summary>
        /// Grupo do procedimento
        /// </summary>
        public string Grupo { get; set; }

        /// <summary>
        /// Codigo do grupo
        /// </summary>
        public int OgpCod { get; set; }

        /// <summary>
        /// Tipo do procedimento para cobranca
        /// </summary>
        public string SmkTipo { get; set; }

        /// <summary>
        /// Codigo do procedimento
        /// </summary>
        public string SmkCod { get; set; }

        /// <summary>
        /// Valor do procedimento
        /// </summary>
        public decimal SmkValor { get; set; }

        /// <summary>
        /// Rotina do procedimento
        /// </summary>
        public string SmkRot { get; set; }

        /// <summary>
        /// Nome do procedimento
        /// </summary>
        public string SmkNome { get; set; }

        /// <summary>
        /// Orçamento
        /// </summary>
        public int? OrpNum { get; set; }

        /// <summary>
        /// Status da cobranca
        /// </summary>
        public string OrpStatus { get; set; }

        /// <summary>
        /// Item do orçamento
        /// </summary>
        public int? IopNum { get; set; }

        /// <summary>
        /// Ordem de serviço
        /// </summary>
        public int? OsmSerie { get; set; }

        /// <summary>
        /// Ordem de serviço
        /// </summary>
        public int? OsmNum { get; set; }

        /// <summary>
        /// Indicador se tem prescicao medica
        /// </summary>
        public int? SmmNum { get; set; }

        /// <summary>
        /// Data e hora do registro Clinico
        /// </summary>
        public DateTime? RclDthr { get; set; }

        /// <summary>
        /// Observação
        /// </summary>
        public string  Observacao { get; set; }

        /// <summary>
        /// Procedimento realizado por externo
        /// </summary>
        public bool? ProcedimentoExterno { get; set; }

        /// <summary>
        /// Icone do procedimento
        /// </summary>
        public string iconeProcedimento { get; set; }

        /// <summary>
        /// Indicador Pago
        /// </summary>
        public string OrpPgtCodStatus { get; set; }

        /// <summary>
        /// Indicador sigiloso
        /// </summary>
        public string RclSigiloso { get; set; }

        /// <summary>
        /// Indicador bloqueio
        /// </summary>
        public string RclBloqueio { get; set; }

        /// <summary>
        /// Medico do registro clinico
        /// </summary>
        public int RclMed { get; set; }

        /// <summary>
        /// Internacao do registro clinico
        /// </summary>
        public int? HspNum { get; set; }

        /// <summary>
        /// Faces do dente
        /// </summary>
        public DTOOdontoPlanoDenteFace DenteFaces { get; set; }

        /// <summary>
        /// Codigo do Local
        /// </summary>
        public int? OdontoLocalCod { get; set; }
        
        /// <summary>
        /// Indicador Sincronizado SIGOP
        /// </summary>
        public string? SincronizadoSigop { get; set; }

        /// <summary>
        /// Status de pagamento
        /// </summary>
        public string StatusPagamento { get; set; }

        /// <summary>
        /// Executavel
        /// </summary>
        public string Executavel { get; set; }

        /// <summary>
        /// Busca pagamentos que ja foram sincronizados
        /// </summary>
        public string? SincronizadoOrpPagamento { get; set; }

        /// <summary>
        /// Registros clinicos do plano
        /// </summary>
        public List<Smart.Business.DTO.RCL.DTORegistroClinico> registrosClinicos { get; set; }
    }

    /// <summary>
    /// Faces do dente
    /// </summary>
    public class DTOOdontoPlanoDenteFace
    {
        /// <summary>
        /// Codigo
        /// </summary>
        public int? PlanoDenteFaceCod { get; set; }

        /// <summary>
        /// Indicador de face esquerda
        /// </summary>
        public bool FaceLeft { get; set; }

        /// <summary>
        /// Indicador de face direita
        /// </summary>
        public bool FaceRight { get; set; }

        /// <summary>
        /// Indicador de face superior
        /// </summary>
        public bool FaceTop { get; set; }

        /// <summary>
        /// Indicador de face inferior
        /// </summary>
        public bool FaceLow { get; set; }

        /// <summary>
        /// Indicador de face central
        /// </summary>
        public bool FaceCenter { get; set; }

        /// <summary>
        /// Indicador de face fundo
        /// </summary>
        public bool FaceFundo { get; set; }
    }

    /// <summary>
    /// Vinculo entre plano e registro clinico
    /// </summary>
    public class OdontoPlanoRclDto
    {
        /// <summary>
        /// Codigo
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Codigo do plano
        /// </summary>
        public int PlanoCod { get; set; }
    }

    /// <summary>
    /// Procedimento do odonto
    /// </summary>
    public class DTOOdontoProcedimento
    {
        /// <summary>
        /// Codigo 
        /// </summary>
        public int OgpId { get; set; }

        /// <summary>
        /// Descrição do procedimento
        /// </summary>
        public string OgpDescr { get; set; }

        /// <summary>
        /// Tipo do procedimento
        /// </summary>
        public string OgpSmkTipo { get; set; }

        /// <summary>
        /// Codigo do procedimento
        /// </summary>
        public string OgpSmkCod { get; set; }

        /// <summary>
        /// Rotina do procedimento
        /// </summary>
        public string SmkRot { get; set; }

        /// <summary>
        /// Nome do procedimento
        /// </summary>
        public string SmkNome { get; set; }
    }

    /// <summary>
    /// Tabela que registra as raizes dos dentes
    /// </summary>
    public class DTOOdontoRaizBusca
    {
        /// <summary>
        /// Raiz do odontograma
        /// </summary>
        public int OdontoRaizCod { get; set; }

        /// <summary>
        /// Codigo da raiz do dente
        /// </summary>
        public int DenteRaizCod { get; set; }

        /// <summary>
        /// Codigo do dente
        /// </summary>
        public int DenteFdi { get; set; }

        /// <summary>
        /// Codigo do status da raiz
        /// </summary>
        public int SituacaoCod { get; set; }

        /// <summary>
        /// Observação da raiz
        /// </summary>
        public string Obs { get; set; }

        /// <summary>
        /// Quantidade de procedimentos associados
        /// </summary>
        public int qtProcedimentos { get; set; }

        /// <summary>
        /// Procedimentos do dente
        /// </summary>
        public List<DTOOdontoPlano> procedimentos { get; set; }

    }

    /// <summary>
    /// Sextante do odontograma
    /// </summary>
    public class DTOOdontoSextante
    {
        /// <summary>
        /// Codigo 
        /// </summary>
        public int OdontoSextanteCod { get; set; }

        /// <summary>
        /// Codigo do sextante
        /// </summary>
        public int sextanteCod { get; set; }

        /// <summary>
        /// Nome do sextante
        /// </summary>
        public string sextanteNome { get; set; }

        /// <summary>
        /// Situação do sextante
        /// </summary>
        public string odontoSextanteSituacao { get; set; }
    }

    /// <summary>
    /// Dados do plano de execução
    /// </summary>
    public class DTOPlanoExecucao
    {
        /// <summary>
        /// DTO de paciente
        /// </summary>
        public Smart.Business.DTO.Paciente.DTOPaciente Paciente { get; set; }

        /// <summary>
        /// DTO do plano do odonto
        /// </summary>
        public DTOOdontoPlano OdontoPlano { get; set; }

        /// <summary>
        /// DTO da Ordem de Serviço
        /// </summary>
        public Smart.Business.DTO.OrdemDeServico.DTONovaOs OrdemServico { get; set; }

        /// <summary>
        /// DTO do Registro Clínico
        /// </summary>
        public Smart.Business.DTO.RCL.DTORegistroClinico RegistroClinico { get; set; }

        /// <summary>
        /// DTO do Prestador do Serviço
        /// </summary>
        public Smart.Business.DTO.Prestador.DTOPrestador PrestadorServico { get; set; }
    }

    /// <summary>
    /// Tabela que registra os itens do quadro lateral
    /// </summary>
    public class DTOQuadroLateralIcone
    {
        /// <summary>
        /// Icone
        /// </summary>
        public string Icone { get; set; }

        /// <summary>
        /// Procedimentos do icone
        /// </summary>
        public List<DTOQuadroLateralItem> procedimentos { get; set; }
    }

    /// <summary>
    /// Tabela que contem os dados de um item do quadro lateral
    /// </summary>
    public class DTOQuadroLateralItem
    {
        /// <summary>
        /// Nome do dente / arcada
        /// </summary>
        public string NomeDente { get; set; }

        /// <summary>
        /// Nome do procedimento
        /// </summary>
        public string NomeProcedimento { get; set; }

        /// <summary>
        /// Nome do grupo
        /// </summary>
        public string NomeGrupo { get; set; }

        /// <summary>
        /// Observação do plano
        /// </summary>
        public string ObservacaoPlano { get; set; }

        /// <summary>
        /// Status do procedimento
        /// </summary>
        public string StatusProcedimento { get; set; }

    }

    /// <summary>
    /// Tabela do quadro lateral customizado p/ odontograma
    /// </summary>
    public class DTOQuadroLateralOdontograma
    {
        /// <summary>
        /// Coluna 1
        /// </summary>
        public List<DTOQuadroLateralIcone> C1 { get; set; }

        /// <summary>
        /// Coluna 2
        /// </summary>
        public List<DTOQuadroLateralIcone> C2 { get; set; }

        /// <summary>
        /// Coluna 3
        /// </summary>
        public List<DTOQuadroLateralIcone> C3 { get; set; }
    }

    /// <summary>
    /// Restrição
    /// </summary>
    public class DTORestricao
    {
        /// <summary>
        /// Indicador Restrição
        /// </summary>
        public bool Restriction { get; set; }

        /// <summary>
        /// Mensagem da Restrição
        /// </summary>
        public string RestrictionMessage { get; set; }

    }

    /// <summary>
    /// Tabela que define os possiveis status do odontograma
    /// </summary>
    public class DTOSituacaoOdontograma
    {
        /// <summary>
        /// Codigo 
        /// </summary>
        public int SituacaoCod { get; set; }

        /// <summary>
        /// Nome da situação
        /// </summary>
        public string SituacaoNome { get; set; }

        /// <summary>
        /// Tipo da situação sobre o dente
        /// </summary>
        public string SituacaoTipo { get; set; }

        /// <summary>
        /// Indicador se é ausente
        /// </summary>
        public bool Ausente { get; set; }
    }
}
