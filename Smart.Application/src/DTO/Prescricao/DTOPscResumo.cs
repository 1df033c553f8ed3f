using System;
using System.Collections.Generic;
using Smart.Util;

namespace Smart.Application.DTO.Prescricao;

public class DTOPscResumo
{
    public int PscPac { get; set; }

    public short PscHsp { get; set; }

    /// <summary>
    /// Sequencial unico da receita no hospital
    /// </summary>
    public short PscNum { get; set; }

    /// <summary>
    /// Sequencial do item dentro da receita
    /// </summary>
    public short? PscAsc { get; set; }

    /// <summary>
    /// Numero da APM (Prescricao/evolucao)
    /// </summary>
    public short? PscApm { get; set; }

    /// <summary>
    /// Data e Hora inicio item
    /// </summary>
    public DateTime? PscDhini { get; set; }

    /// <summary>
    /// Codigo do prescritor
    /// </summary>
    public int? PscMed { get; set; }

    /// <summary>
    /// Data e Hora da atualizacao (LOG)
    /// </summary>
    public DateTime? PscDhat { get; set; }

    /// <summary>
    /// Codigo do analista de sistemas da receita
    /// </summary>
    public int? PscMed2 { get; set; }

    /// <summary>
    /// Tipo item (M (de Medicamento), D (de dieta))
    /// </summary>
    public string? PscTip { get; set; }

    /// <summary>
    /// Dose do item conforme o campo PSC_UNID
    /// </summary>
    public string? PscDose { get; set; }

    /// <summary>
    /// Indicador da utilizacao do medicamento (O = Ocasional, V = Vigência, U=Ultima dose)
    /// </summary>
    public string? PscUso { get; set; }

    /// <summary>
    /// Via de administracao do medicamento
    /// </summary>
    public string? PscVia { get; set; }

    /// <summary>
    /// Modo Administracao do medicamento (I=Intermitente, C=Continuo)
    /// </summary>
    public string? PscModo { get; set; }

    /// <summary>
    /// Indicador de cancelado
    /// </summary>
    public string? PscStat { get; set; }

    /// <summary>
    /// Codigo do medicamento
    /// </summary>
    public string? PscCod { get; set; }

    /// <summary>
    /// Quantidade item
    /// </summary>
    public string? PscQtd { get; set; }
    
    /// <summary>
    /// Cod da prescrição personalizada (outra receita)
    /// </summary>
    public string? PscAdp { get; set; }

    /// <summary>
    /// Nro da prescrição personalizada (outra receita)
    /// </summary>
    public short? PscApm2 { get; set; }

    /// <summary>
    /// Unidade tempo item (a cada x tempo item é administrado)
    /// </summary>
    public string? PscUnid { get; set; }

    /// <summary>
    /// Ordem da Prescrição 
    /// </summary>
    public short? PscOrdem { get; set; }

    /// <summary>
    /// Descrição opcional do item prescrito
    /// </summary>
    public string? PscDescr { get; set; }

    /// <summary>
    /// Unidade da Quantidade Medicamento (ap, frco, gts, caixas)
    /// </summary>
    public string? PscUnidqt { get; set; }

    /// <summary>
    /// Data e Hora inicio item antiga
    /// </summary>
    public DateTime? PscDhini0 { get; set; }

    /// <summary>
    /// Texto da Receita (Relatório)
    /// </summary>
    public string? PscTxt { get; set; }

    /// <summary>
    /// Horarios que o item deve ser aplicado
    /// </summary>
    public string? PscHorAplic { get; set; }

    /// <summary>
    /// Rresumo/Complemento descricao
    /// </summary>
    public string? PscTxtResumido { get; set; }

    /// <summary>
    /// Indicador que delimita que tipo horarios verificar se o item está cadastrado na tabela de calend_itensmar (Padrão de Horários)
    /// </summary>
    public string? PscCalendario { get; set; }

    /// <summary>
    /// Codigo Bulario Medicamento SOLVENTE/DILUENTE
    /// </summary>
    public string? PscBulDiluente { get; set; }

    /// <summary>
    /// Quantidade a diluir do medicamento principal com o diluente
    /// </summary>
    public decimal? PscDiluenteQt { get; set; }

    /// <summary>
    /// Quimio tipo do codigo do sistema
    /// </summary>
    public string? PscQCidTipSistema { get; set; }

    /// <summary>
    /// Quimio codigo no formato do Codigo do sistema
    /// (cid ou topografico)
    /// </summary>
    public string? PscQCidCodSistema { get; set; }

    /// <summary>
    /// Número de Ciclos
    /// </summary>
    public decimal? PscQCiclos { get; set; }

    /// <summary>
    /// Duração do Tratamento
    /// </summary>
    public decimal? PscQDuracao { get; set; }

    /// <summary>
    /// Numero da receita principal
    /// </summary>
    public short? PscNumPai { get; set; }

    /// <summary>
    /// Dose Calculada
    /// </summary>
    public string? PscDoseCalc { get; set; }

    ///<summary>
    /// Numero do ciclo que o item pertence
    /// </summary>
    public int? PscQCiclo { get; set; }

    /// <summary>
    /// Indicador se o item consta no distribuicao de medicamento
    /// N = Não, P = Pendente, D = Dispensado, S = Dispendado a mais, C = Cancelado
    /// </summary>
    public string? PscIndSma { get; set; }

    /// <summary>
    /// Serie da distribuicao de medicamento
    /// </summary>
    public int? PscSmaSerie { get; set; }

    /// <summary>
    /// Numero da distribuicao de medicamento
    /// </summary>
    public int? PscSmaNum { get; set; }

    /// <summary>
    /// Convênio quimio
    /// </summary>
    public string? PscQCnvCod { get; set; }

    /// <summary>
    /// Número da manutenção atual
    /// </summary>
    public short? PscNumManut { get; set; }

    /// <summary>
    /// Observações relevantes
    /// </summary>
    public string? PscObs { get; set; }

    /// <summary>
    /// Justificativa para item inválido
    /// </summary>
    public string? PscJustifLanc { get; set; }

    public decimal? PscResCreat { get; set; }

    /// <summary>
    /// Quimio duração do intervalo
    /// </summary>
    public decimal? PscQIntervalo { get; set; }

    /// <summary>
    /// Dias de tratamento antes da 1ª aplicacao do ciclo
    /// </summary>
    public int? PscQDia { get; set; }

    /// <summary>
    /// Descrição da unidade do diluente
    /// </summary>
    public string? PscDiluenteUnid { get; set; }

    /// <summary>
    /// Quimio protocolo
    /// </summary>
    public string? PscQCidCod { get; set; }

    /// <summary>
    /// Quimio ecog
    /// </summary>
    public string? PscQEcog { get; set; }

    /// <summary>
    /// Quimio estadio
    /// </summary>
    public string? PscQEstadio { get; set; }

    /// <summary>
    /// Quimio Indicador se estadio sofreu alteracao antes da data provável
    /// </summary>
    public string? PscQIndEstadioProv { get; set; }

    /// <summary>
    /// Codigo do profissional responsavel da medicacao recebida
    /// </summary>
    public int? PscQPsvAssist { get; set; }

    /// <summary>
    /// Quimio modulo
    /// </summary>
    public string? PscQQmodCod { get; set; }

    /// <summary>
    /// Quimio codigo da carga da pre-mixagem
    /// </summary>
    public int? PscQScoId { get; set; }

    /// <summary>
    /// Quimio superficie corporal
    /// </summary>
    public decimal? PscSupCorp { get; set; }

    /// <summary>
    /// Indicador se medicamento eh de trazido de fora 
    /// </summary>
    public string? PscIndProprio { get; set; }

    /// <summary>
    /// Justificativa para medicamento urgente
    /// </summary>
    public string? PscJustifLancUrg { get; set; }

    /// <summary>
    /// Referência para quando o justificativa para medicamento urgente for uma interacao medicamentosa (IMT)
    /// </summary>
    public int? PscInterMtrId { get; set; }

    /// <summary>
    /// Referência para quando o justificativa para medicamento urgente for um aviso de alergia (IAH)  
    /// </summary>
    public int? PscAlergMtrId { get; set; }

    /// <summary>
    /// Referência para quando o justificativa para medicamento urgente for um aviso de duplicidade (TDT)  
    /// </summary>
    public int? PscDuplicMtrId { get; set; }

    /// <summary>
    /// Data Inicio Ocasional Dia
    /// </summary>
    public int? PscDataInicioDd { get; set; }

    /// <summary>
    /// Data Inicio Ocasional Mes
    /// </summary>
    public int? PscDataInicioMm { get; set; }

    /// <summary>
    /// Data Inicio Ocasional Ano
    /// </summary>
    public int? PscDataInicioYyyy { get; set; }

    /// <summary>
    /// Forma farmaceutica (Solucao, comprimido....)
    /// </summary>
    public string? PscFormaFarmaceutica { get; set; }

    /// <summary>
    /// Justificativa para evento retroativo
    /// </summary>
    public string? PscJustifRetroativa { get; set; }

    /// <summary>
    /// Data e Hora da suspensão do item
    /// </summary>
    public DateTime? PscDhSuspenso { get; set; }

    /// <summary>
    /// Duração do tratamentoapos 1ª realizacao, em dias
    /// </summary>
    public int? PscDurTrat { get; set; }

    /// <summary>
    /// Medicamentos: indicação de uso contínuo??
    /// </summary>
    public string? PscIndUsoCont { get; set; }

    /// <summary>
    /// Prazo de uso do medicamento - Texto informado pelo médico ao informar outro prazo de uso
    /// </summary>
    public string? PscPrazoUso { get; set; }

    /// <summary>
    /// Nome do item realizado
    /// </summary>
    public string? PscNome { get; set; }

    /// <summary>
    /// descricao do codigo do item
    /// </summary>
    public string? PscCodDescr { get; set; }

    /// <summary>
    /// descricao da unidade do item
    /// </summary>
    public string? PscUnidDescr { get; set; }

    /// <summary>
    /// descricao da via do item
    /// </summary>
    public string? PscViaDescr { get; set; }

    /// <summary>
    /// descricao do uso do item
    /// </summary>
    public string? PscUsoDescr { get; set; }

    /// <summary>
    /// descricao do modo do item
    /// </summary>
    public string? PscModoDescr { get; set; }

    /// <summary>
    /// descricao da unidade da qt do item
    /// </summary>
    public string? PscUniQtDescr { get; set; }
    
    /// <summary>
    /// indicador se eh MAV (eh alto risco)
    /// </summary>
    public string? PscBulIndMav { get; set; }
    
    /// <summary>
    /// Codigo da Prescrição Nexodata
    /// </summary>
    public int? PscCodIntegraNexodata { get; set; }

    /*
     * Esquema item personalizado:
     * pode acabar sendo um Json armazenado no PSC_TXT
     */
    public List<DTOEsqItemPersonalizado>? EsqItensPersonalizados { get; set; }
    
    /// <summary>
    /// Indicador da Receita veio do MEVO
    /// </summary>
    public bool? PscReceitaExterna { get; set; } = false;
    
    /// <summary>
    /// Salva o texto da receita externa
    /// </summary>
    public string? PscTxtReceitaExterna { get; set; }
    
    /// <summary>
    /// Armazena o texto "Live Preview" da posologia MEVO
    /// </summary>
    public string? PscMevoPosologia { get; set; }
    
    /// <summary>
    /// Armazena a quantidade para inserir no MEVO
    /// </summary>
    public int? PscMevoQuantidade { get; set; }
    
    /// <summary>
    /// Armazena a unidade para inserir no MEVO
    /// </summary>
    public string? PscMevoUnidade { get; set; }
    public string Codigo { get; set; }
    public string Nome { get; set; }
    public string Conc { get; set; }
    public string Unconc { get; set; }
    public string Dose { get; set; }
    public string PoolDiluente { get; set; }
    public string Via { get; set; }
    public string Intervalo { get; set; }
    public string IntervaloGts { get; set; }
    public string TempoInfusao { get; set; }
    public string Unidade { get; set; }
    public string Via2 { get; set; }
    public string Modo { get; set; }
    public string DoseInfusao { get; set; }
    public string VolumeDiluente { get; set; }
    public string Psn { get; set; }
    public string FlagAditivo { get; set; }
    public string FlagBomba { get; set; }
    public int Pac { get; set; }
    public int Hsp { get; set; }
    public short NumPsc { get; set; }
    public short NumPscAsc { get; set; }
    public string AgrCod { get; set; }
    public string AgrNome { get; set; }
    public int? AgrMed { get; set; }
    public string AgrCrtl { get; set; }
    public string AgrDose { get; set; }
    public string AgrVia { get; set; }
    public string AgrFreq { get; set; }
    public string AgrDur { get; set; }
    public string AgrTesq { get; set; }
    public string AgrRat { get; set; }
    public string AgrForma { get; set; }
    public string AgrVelin { get; set; }
    public string AgrDiluente { get; set; }
    public string AgrVolume { get; set; }
    public bool? AgrFreqSN { get; set; }
    public short? Apm { get; set; }
}
