using Smart.Application.DTO.Cids;
using Smart.Application.DTO.Paciente;
using Smart.Application.DTO.Prescricao;
using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories;

/// <summary>
/// Contract for medical prescriptions: the header (Apm), the detailed items (Psc), and the clinical
/// checks on dose, allergy, prohibited substances and duplicate active ingredients.
/// </summary>
public interface IPrescricaoRepository
{
    // ===== Grade =====
    /// <summary>Monta a grade resumida de prescrições (equivale a SYS_BuscaPrescricao).</summary>
    Task<List<DTOPscResumo>> BuscarPrescricaoAsync(int? apmPac, int? apmHsp, int? apmNum);

    // ===== Psc (prescrição detalhada) =====
    Task<int> BuscarPscMaxNumAsync(int pacReg);
    /// <summary>
    /// The optional pscAsc part of the key distinguishes item rows that share patient, admission
    /// and number; passing null changes which row matches.
    /// </summary>
    Task<Psc?> BuscarPscPorChaveAsync(int pscPac, short pscHsp, short pscNum, short? pscAsc);
    /// <summary>
    /// The header number is nullable so that an item can be looked up even when it is not yet tied
    /// to a header.
    /// </summary>
    Task<Psc?> BuscarPscPorApmAsync(int pscPac, short pscHsp, short? pscApm);
    Task<Bul?> BuscarBulPorMedAsync(string pscCod);
    Task<Bun?> BuscarBunPorCodAsync(string bunCod);
    Task<Bvi?> BuscarBviPorCodAsync(string bviCod);
    Task<Bus?> BuscarBusPorCodAsync(string busCod);
    Task<Bmo?> BuscarBmoPorCodAsync(string bmoCod);
    Task<Adp?> BuscarAdpPorChaveAsync(string adpCod, string adpTipo);
    Task<List<DTOItemBusca>> ObterAdpAsync();
    Task<List<DTOItemBusca>> ObterBulAsync();
    Task<List<DTOItemBusca>> BuscarDiretoBancoAsync(string filtro);
    Task<List<DTOGrupoEsquema>> BuscarGruposEsquemaAsync();
    Task<string?> BuscarCnvNomeAsync(string cnvCod);
    /// <summary>
    /// Returns the parent item's use and route, letting a child item inherit them; both can be null
    /// when the parent lacks them.
    /// </summary>
    Task<(string? Nome, string? Abrev)> BuscarPscPaiUsoViaAsync(int pacReg, int hspNum, short numPai);
    Task<(string? Nome, string? Abrev)> BuscarBmoNomeAbrevAsync(string bmoCod);
    Task<(string? Nome, string? Abrev)> BuscarBunNomeAbrevAsync(string bunCod);
    Task<(string? Nome, string? Abrev)> BuscarBviNomeAbrevAsync(string bviCod);
    Task<(string? Nome, string? Abrev)> BuscarBusNomeAbrevAsync(string busCod);

    // ===== Apm (cabeçalho de prescrições) =====
    Task<int> BuscarApmMaxNumAsync(int pacReg, int hspNum);
    /// <summary>
    /// Lists only active admissions, so a prescription can be opened only against a current stay.
    /// </summary>
    Task<List<Hsp>> BuscarHspAtivoAsync(int pacReg);
    Task<Apm?> BuscarApmPorChaveAsync(int apmPac, short apmHsp, short? apmNum);
    /// <summary>
    /// Yields the most recent open header, or null when every header for the admission is closed.
    /// </summary>
    Task<Apm?> BuscarApmAbertaMaisRecenteAsync(int pacReg, int hspNum);
    Task<List<Apm>> BuscarApmsAbertasAsync(int pacReg, int hspNum);
    Task<string?> BuscarNomePsvAsync(int psvCod);
    Task<bool> PacientePossuiDiagnosticoAsync(int pacReg, int hspNum);
    Task<List<DTOAdpResumo>> BuscarAdpListaAsync();

    // ===== Gravação =====
    void AdicionarPsc(Psc psc);
    /// <summary>
    /// Update and remove only mark the entity; they take effect when the context is saved.
    /// </summary>
    void AtualizarPsc(Psc psc);
    void RemoverPsc(Psc psc);
    /// <summary>
    /// Adding a header is asynchronous, unlike the item methods, so callers must await it before
    /// saving.
    /// </summary>
    Task AdicionarApmAsync(Apm apm);
    void RemoverApm(Apm apm);

    // ===== Substâncias Proibidas (SPX) =====
    Task<List<string>> ObterPatCodPorMedicamentoAsync(string bulMed);
    /// <summary>
    /// Batch form of ObterPatCodPorMedicamentoAsync; maps each medicine code to its active
    /// ingredients so that duplicate checks avoid one query per medicine.
    /// </summary>
    Task<Dictionary<string, List<string>>> ObterPatCodPorMedicamentosAsync(IEnumerable<string> codigosMedicamento);
    Task<List<DTORestricaoPat>> ObterRestricoesPorPatAsync(List<string> pats);
    Task<List<DTOCid>> ObterDiagnosticosAtivosAsync(int paciente);

    // ===== Duplicidade de Princípios Ativos =====
    Task<bool> ExisteMaterialAtendidoAsync(int? SmaSerie, int? SmaNum);
    /// <summary>
    /// The header number is optional; the type narrows the check to one prescription type so an
    /// item does not count as a duplicate of itself.
    /// </summary>
    Task<bool> ExisteDuplicidadePrincipioAtivoAsync(int? paciente, short hospital, short? apm, string tipo, IEnumerable<string> pats);
    Task<string?> ObterTipoProfissionalAsync(int psvCod);

    // ===== Validações clínicas (Frmprescricaomedica_bt1_Click) =====
    Task<Adp?> ObterAdpAsync(string tipoPrescricao, string codigoItem);

    /// <summary>Busca os limites de dose por dia (BulDvd) configurados para os medicamentos da prescrição.</summary>
    Task<IEnumerable<(string Via, string Unidade, decimal DoseMin, decimal DoseMax, decimal Fator)>> BuscarLimitesDvdAsync(string pscCod);

    /// <summary>Busca restrições de PAT/CID cruzadas com os diagnósticos ativos do paciente.</summary>
    Task<IEnumerable<(string PatCidPatNome, string PatCidCod, string PatCidTip, string RestEspecie, string PatCidAcao, string PatCidDescricao)>> BuscarPatCidRestricaoAsync(string bulMed);

    /// <summary>Verifica se o paciente possui alergia ao medicamento informado.</summary>
    Task<(bool Alergico, int Pat, string PatDes, string PatCid, string RestPct)> VerificarAlergiasPacienteAsync(int pacReg, string bulMed);

    /// <summary>Busca a base de conhecimento (UF + IBGE) da empresa matriz.</summary>
    Task<Emp?> ObterEmpresaBaseConhecimentoAsync();

    // ===== Esquemas de Medicação =====
    /// <summary>Lista os itens de um esquema (Esq) por código e tipo.</summary>
    Task<IEnumerable<Esq>> BuscarEsquemaItensAsync(string tipo, string codigo);

    /// <summary>Lista os itens de um esquema com nomes abreviados já resolvidos
    /// (substitui o N+1 de N chamadas a BuscarBusNomeAbrevAsync/BuscarBvi/BuscarBmo/BuscarBun/BuscarBul).</summary>
    Task<List<DTOEsqItemDetalhe>> BuscarEsqItensDetalhadoAsync(string tipo, string codigo);

    /// <summary>Lista os itens da lista de medicamentos de alta (LMed) por código e tipo.</summary>
    Task<IEnumerable<Lmed>> BuscarLmedItensAsync(string tipo, string codigo);

    // ===== Quimioterapia =====
    /// <summary>Busca prescrições de quimioterapia do paciente para copiar protocolos.</summary>
    Task<IEnumerable<Psc>> BuscarHistoricoQuimioterapiaPmcAsync(int pacReg, short hspNum);

    /// <summary>Encaminha para a fila de oncologia (equivale a SYS_EncaminharFilaOncologia).</summary>
    Task EncaminharFilaOncologiaAsync(int pacReg, int psvCodFila, DateTime dataPrescricao, string usuarioAtivo);

    // ===== Duplicidade de Princípios Ativos (Read-Only) =====
    /// <summary>Busca medicamentos existentes do paciente que duplicam com os PATs informados.
    /// Substitui a chamada SYS_BuscaDuplicidadePrincipioAtivo.</summary>
    Task<List<DTORestricaoPat>> BuscarDuplicidadePrincipioAtivoAsync(int? pacCod, short hspNum, short? apmNum, string tipoPrescricao, IEnumerable<string> pats);

    // ===== Duplicidade de Medicamento =====
    /// <summary>Verifica se o medicamento já foi prescrito no hospital para o paciente.
    /// Equivale a Evento SYS_VerificaPrescricao.</summary>
    Task<bool> ExisteDuplicidadeMedicamentoAsync(int? pacCod, short hspNum, short? apmNum, string medicamento);

    // ===== Limites de Dose (DVD / LDVD) =====
    /// <summary>Busca dados de dose do princípio ativo: BulDvd (limite/dia), BulLdvd (limite/tratamento), BusUso (usos/dia).</summary>
    Task<IEnumerable<DTORestricaoPat>> ObterDadosDosePrincipioAtivoAsync(string bulCod);

    /// <summary>Busca a forma de uso do BusUsos (usos/dia).</summary>
    Task<decimal> ObterUsoPorDiaAsync(string busCod);

    /// <summary>Soma dose acumulada do paciente em um hospital para um PAT específico.</summary>
    Task<decimal> ObterDoseAcumuladaPacienteAsync(int? pacCod, int? hspCod, string patCod);

    // ======= VALIDAÇÃO DVD/LDVD por PESO E PERÍODO =======
    Task<DTOPaciente?> ObterPacienteAsync(int pacCod);
    /// <summary>
    /// Sums the patient's dose of one active ingredient from the start date onward, for checks
    /// against the per-period limit.
    /// </summary>
    Task<decimal> ObterDosePeriodoPacienteAsync(int pacCod, int hspCod, string patCod, DateTime dataInicio);

    // ===== Remoção de Apm =====
    /// <summary>Busca Psc vinculadas a uma Apm (para cascade delete).</summary>
    Task<List<Psc>> BuscarPscsPorApmAsync(short apmNum, int apmPac, short? apmHsp);

    // ===== NexoReceita (auditoria MEVO) =====
    /// <summary>Busca registros NexoReceita por Id da prescrição.</summary>
    Task<List<NexoReceita>> BuscarNexoReceitasAsync(int idPrescricao);

    // ===== Listagem de Prescrições com nome do prestador =====

    /// <summary>
    /// Busca APMs (cabeçalhos de prescrição) de um paciente com o prestador (ApmMed).
    /// Retorna tupla: (Apm, nome, tratamento, código e tipo do prestador).
    /// </summary>
    Task<List<(Apm Apm, string? PsvNom, string? UsuNom, int PsvTipCod, string? PsvEspTrb)>> BuscarApmsComPsvAsync(
        int pacReg, DateTime? dthrInicio, DateTime? dthrFim);

    /// <summary>
    /// Busca o resumo do histórico de prescrições de um paciente com nomes do prestador e setor.
    /// </summary>
    Task<List<DTOHistoricoPrescricao>> BuscarHistoricoResumoAsync(
        int pacReg, DateTime? dtIni = null, DateTime? dtFin = null);

    /// <summary>
    /// Busca o resumo do histórico de prescrições de um paciente com paginação.
    /// </summary>
    Task<DTOHistoricoPrescricaoPaginado> BuscarHistoricoResumoPaginadoAsync(
        int pacReg, int page, int pageSize, DateTime? dtIni = null, DateTime? dtFin = null);

    /// <summary>
    /// Busca uma APM específica com nome e PSN do prestador pelo Id combinado.
    /// </summary>
    Task<(Apm? Apm, string UsuNom, string PsvNom, string ApmAssinante, DateTime? ApmCdgDthr)> BuscarApmComPsvPorIdAsync(
        short? apmNum, int? apmPac, short? apmHsp);

    // ===== Batch helpers para enriquecimento em memória (zero N+1) =====

    /// <summary>Resolve BulNome por BulMed em batch. Retorna Dictionary(CodigoMedicamento → BulNome).</summary>
    Task<Dictionary<string, string>> BuscarBulNomesAsync(IEnumerable<string> cods);

    /// <summary>Identifica quais códigos de medicamento constam na MAV. Retorna set dos códigos.</summary>
    Task<HashSet<string>> BuscarCodigosMedicamentosMavAsync(IEnumerable<string> cods);

    /// <summary>Resolve AdpNome por AdpTipo+AdpCod em batch. Retorna Dictionary("AdpTipo|AdpCod" → AdpNome).</summary>
    Task<Dictionary<string, string>> BuscarAdpNomesAsync(IEnumerable<(string Tipo, string Cod)> chaves);

    // ===== Pit (itens pendentes para prescrição continuada) =====
    Task<bool> ExistePitAtivoAsync(int pacReg, short hspNum, string adpTipo, string adpCod);
    /// <summary>
    /// Builds the pending item from an existing prescription item but does not persist it; call
    /// AdicionarPit to queue it for saving.
    /// </summary>
    Task<Pit> ConstruirPitAsync(Psc psc, string? userLogin);
    void AdicionarPit(Pit pit);

    // ===== MEVO: Interações Medicamentosas (IMD) =====
    Task<List<DTOInteracaoImd>> BuscarInteracoesImdAsync(string bulMed, int pacReg, short hspNum);
    /// <summary>
    /// Checks interactions only among the medicines given, unlike the previous method, which reads
    /// the patient's current admission.
    /// </summary>
    Task<List<DTOInteracaoImd>> BuscarInteracoesImdEntreMedicamentosAsync(string bulMed, IEnumerable<string> outrosBulMed);
    Task<string?> BuscarDietaObsAsync(string bulMed);

    // ===== MEVO: Mais Usados do Prestador (Mmu) =====
    Task<int?> BuscarPsvCodPorLoginAsync(string usrLogin);
    /// <summary>
    /// The check reports whether any entries exist, letting callers skip the list query when there
    /// are none.
    /// </summary>
    Task<bool> ExistemMaisUsadosDoPrestadorAsync(int psvCod);
    Task<List<Mmu>> ListarMaisUsadosDoPrestadorAsync(int psvCod);
    Task<List<Mmu>> ListarMaisUsadosInativosAsync(int psvCod);
    /// <summary>
    /// A favourite is keyed by provider, item type and item code, so adding an existing key creates
    /// a duplicate.
    /// </summary>
    Task<Mmu?> BuscarMaisUsadoAsync(int psvCod, string mmuTip, string mmuCod);
    Task AdicionarMaisUsadoAsync(Mmu mmu);
    void RemoverMaisUsado(Mmu mmu);
}
