namespace Smart.Application.DTO.Diagnostico
{
    /// <summary>
    /// Dados da aplicação de uma vacina (VCN_APLIC) que acompanham a dose em DTOVacinaPaciente:
    /// agendamento, sequência, bula, nome comercial, textos livres, local/pesquisa e grupo.
    /// </summary>
    public record DTOAplicativoVacina(
        int Id,
        int? AgendamentoNum,
        int? Seq,
        string SeqDosagem,
        int? BulaSeq,
        string NomeComercial,
        string TextoLivreAplicacao,
        string TextoLivre,
        string PesquisaInicio,
        string PesquisaFim,
        int? RefInicialNum,
        int? RefFinalNum,
        int? RefPesquisaNum,
        int? PesquisaNum,
        string RefUnidadeMedida,
        string InSys,
        string Nxt,
        string Grupo);
}
