using Smart.Domain.Entities;
using Smart.Application.DTO.RCL;
using Smart.Application.DTO.Impressao;
using Smart.Application.DTO.RegistroClinico;
using Smart.Application.DTO.ResumoClinico;
using Smart.Application.DTO.FilaDeEspera;
using Smart.Application.DTO.ServicoMaterialKit;
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.DTO.PedidoExame;

namespace Smart.Application.Interfaces.Repositories;

public interface IRegistroClinicoRepository
{
    /// <summary>
    /// The four-part key (patient, type code, code, timestamp) identifies one clinical record, and
    /// the same four values key its Rcd rows, attachments and history lookups.
    /// </summary>
    Task<Rcl> BuscarRclPorChaveAsync(int rclPac, string rclTpCod, string rclCod, DateTime rclDthr);
    Task<List<DTORegistroClinico>> BuscarRegistrosClinicosAsync(DTORegistroClinico filtro);
    Task<List<DTOTipoServico>> ObterServicoAsync();
    Task<List<DTOTipoClassificacao>> ObterClassificacaoAsync();
    Task<List<DTORegistrosMaisUsados>> BuscarRegistrosMaisUsadosAsync(int? pacReg, int? psvCod);
    Task<List<DTORegistrosFavoritos>> BuscarRegistrosFavoritosAsync(string usrLogin, string registroTranscricaoAudio);
    Task<List<DTORegistrosNovo>> BuscarRegistrosNovoSmkAsync(int psvCod, string tipoSmk, string smkNome, string registroTranscricaoAudio);
    /// <summary>
    /// Both dates are nullable; a null bound leaves that side of the range open.
    /// </summary>
    Task<List<DTOHistoricoRegistroClinico>> ObterHistoricoAsync(string tipo, int pacReg, DateTime? dataInicio, DateTime? dataFim, string rclCod, string rclTpCod);
    /// <summary>
    /// page and pageSize drive paging; the dates narrow the range and are optional.
    /// </summary>
    Task<DTOHistoricoRegistroClinicoPaginado> ObterHistoricoPacientePaginadoAsync(int pacReg, int page, int pageSize, DateTime? dtIni, DateTime? dtFin);
    Task<bool> VerificaAnexoRclAsync(DTORclPkRequest dtoRcl);
    Task<Rcl> BuscarRclParaValidacaoBloqueioAsync(DTORclPkRequest dtoRclPkRequest);
    Task<Usr> BuscarUsuarioPorLoginAsync(string usrLogin);
    Task<Rcl> BuscarRclParaNexodataAsync(DTOImpressao dtoImpressao);
    Task<NexoDoc> BuscarNexoDocPorIdAsync(int nexoDocId);
    Task<Cdg> BuscarCdgAsync(int cdgSerie, int cdgNum);
    Task<Cax> BuscarCaxPorIdAsync(int caxId);
    Task<Cdg> BuscarCdgEmCaxAsync(Cax cax, short? cdgSerie, int? cdgNum);

    Task<Ldf> BuscarLdfPorSmkAsync(string smkCod);
    Task<Smk> BuscarSmkPorCodigoAsync(string smkCod, string smkTipo);
    Task<Smk> BuscarSmkComCtfPorCodigoAsync(string smkCod, string smkTipo);
    Task<Rda> BuscarRdaAsync(DTORegistroClinico dtoRcl);
    Task<Rcl> BuscarRclPorDtoAsync(DTORegistroClinico dtoRcl);
    Task AdicionarRdaAsync(Rda rda);
    /// <summary>
    /// Returns the record together with its Smk and patient in one tuple.
    /// </summary>
    Task<(Rcl Rcl, Smk Smk, Pac Pac)> BuscarRegistroExistenteAsync(DTORegistroClinico dto);
    Task<Osm?> BuscarOsmPorPacienteHospitalAsync(int pacReg, short? hspNum);
    Task<Smk?> BuscarSmkPorRegistroClinicoAsync(DTORegistroClinico dto);
    Task<Psv?> BuscarPrestadorAtualAsync(string usrLogin);
    Task<bool> VerificarHabilitacaoPrestadorAsync(int psvCod, string smkTipo, string smkCod);
    Task AdicionarRclAsync(Rcl rcl);
    Task AtualizarRclAsync(Rcl rcl);
    Task<Rcd?> BuscarRcdExistenteAsync(Rcd chave);
    Task AdicionarRcdAsync(Rcd rcd);
    Task AtualizarRcdAsync(Rcd rcd);
    Task<List<Rcd>> BuscarRcdsPorRegistroAsync(int rclPac, string rclTpCod, string rclCod, DateTime rclDthr);
    Task<string?> BuscarResultadoAtributoAsync(int dscCod, int atrNum, int rclPac, string rclTpcod, string rclCod, DateTime rclDthr);
    /// <summary>
    /// Keys are (dscCod, atrNum), so the same attribute number under two descriptors gives two
    /// entries.
    /// </summary>
    Task<Dictionary<(int dscCod, short atrNum), string>> BuscarTiposAtributosAsync(IEnumerable<int> dscCods);
    Task<Osm?> BuscarOsmPorChaveAsync(short osmSerie, int osmNum);
    Task<Pac?> BuscarPacientePorRegistroAsync(int pacReg);
    Task<Smm?> BuscarSmmPorOsmAsync(short osmSerie, int osmNum, int smmNum);
    Task AdicionarPexRclAsync(PexRcl pexRcl);
    /// <summary>
    /// Either half of the tuple can be null, so callers check each one before cancelling.
    /// </summary>
    Task<(Rcl? rcl, Smk? smk)> BuscarRclComSmkAsync(DTORclCancelamento dtoCancelamento);
    Task<Hsp?> BuscarHspPorPacienteAsync(int pacReg, short? hspNum);
    Task<Smm?> BuscarSmmPorRclAsync(Rcl rcl);
    Task AtualizarSmmAsync(Smm smm);
    Task AdicionarAldAsync(Ald ald);
    Task<List<OdontoPlanoRcl>> BuscarOdontoPlanoRclPorChaveAsync(DTORclPkRequest pkRcl);
    /// <summary>
    /// Removes the plan rows for a record by its key, so InserirOdontoPlanoRclAsync can then write
    /// the new set.
    /// </summary>
    Task RemoverOdontoPlanoRclPorChaveAsync(DTORclPkRequest pkRcl);
    Task InserirOdontoPlanoRclAsync(OdontoPlanoRcl entidade);
    Task<List<IniUsr>> BuscarPreferenciasRclUsrAsync(string usrLogin);
    Task AtualizarIniUsrAsync(IniUsr iniUsr);
    /// <summary>Retorna a versão (pac_vers) do paciente na data informada (pac_dtalt)</summary>
    Task<int?> ObterPacVersaoPorDataAsync(int pacReg, DateTime data);
    Task AdicionarIniUsrAsync(IniUsr iniUsr);
    Task<Smk?> BuscarSmkParaWebDwAsync(string smkCod, string smkTipo);
    Task<List<(Ldw Ldw, Lwdw Lwdw)>> BuscarLdwsComLwdwAsync(string smkCod, string smkTipo);
    Task AdicionarLwdwAsync(Lwdw lwdw);
    Task AtualizarLwdwAsync(Lwdw lwdw);
    Task AtualizarLdwAsync(Ldw ldw);
    Task<Atr> BuscarAtrAsync(int dscCod, int atrNum, string atrTipo);
    Task<string?> GetRclTxtLaudoFormularioAsync(int rclPac, string rclTpCod, string rclCod, DateTime rclDthr);
    Task<string?> GetRclTxtLaudoFormularioUltimoAsync(int rclPac, string rclTpCod, string rclCod, DateTime rclDthr);
    Task<SscSmkFree?> BuscarSmkFreeAsync(string smkCod, string smkTipo);
    /// <summary>
    /// Counts free uses of a service for a patient between the two dates, for comparison with the
    /// limit from BuscarSmkFreeAsync.
    /// </summary>
    Task<int> ContarGratuidadeServico(string smkCod, string smkTipo, int pacReg, DateTime dtInicio, DateTime dtFimConsulta);
    /// <summary>
    /// Retorna o VDF (vedfumante) mais recente registrado para o paciente,
    /// ordenado por Vdf_Dthr desc.
    /// </summary>
    Task<Vdf?> BuscarVdfPorPacienteAsync(int pacReg);
    Task<List<Dic>> BuscarDicsPorSmkAsync(string rclTpCod, string rclCod);
    Task<Psv?> BuscarPrestadorPorUsuarioAsync(string usrLogin);

    /// <summary>
    /// Busca os atributos de um formulario que estao configurados em daai (diagnostico
    /// assistido por CIAP). Retorna tupla com (dscCod, atrNum, daaiTab, qlfNom)
    /// </summary>
    Task<List<(int dscCod, short atrNum, string dscDes, string? atrTipo)>> BuscarAtrDaaiFormularioAsync(string smkTipo, string smkCod);

    /// <summary>
    /// Dado um conjunto de smks (smkTipo, smkCod), retorna os que possuem ao menos um
    /// atributo integrado ao DAAI
    /// </summary>
    Task<HashSet<(string smkTipo, string smkCod)>> BuscarSmksComAtrDaaiAsync(IEnumerable<(string smkTipo, string smkCod)> smks);
    /// <summary>
    /// Re-keys a record from pkRcl to novaPKRcl inside one transaction, so dependent rows never
    /// point at a key that no longer exists.
    /// </summary>
    Task AtualizarChaveRclComTransacaoAsync(DTORclPkRequest pkRcl,
                                            DTORclPkRequest novaPKRcl,
                                            bool tabelaVinculada,
                                            List<OdontoPlanoRclDto> odontoPlanoRclIds);
    /// <summary>
    /// Nullable series and number allow a lookup when the record has no service order.
    /// </summary>
    Task<Osm?> BuscarOsmAsync(short? osmSerie, int? osmNum);
    Task<Pac?> BuscarPacienteAsync(int pacReg);
    Task<Smm?> BuscarSmmAsync(short? osmSerie, int? osmNum, int? smmNum);
    /// <summary>
    /// Finds the record tied to one service order item (series, number, item) and form.
    /// </summary>
    Task<Rcl?> BuscarRclPorItemOsAsync(short osmSerie, int osmNum, int smmNum, string rclTpcod, string rclCod);
    Task<Atr?> BuscarAtrPorDscNumAsync(int atrDsc, int atrNum);
    Task<Img?> BuscarImgPorCodigoAsync(int imgCod);
    Task<Rcl?> BuscarRclAsync(int rclPac, string rclTpcod, string rclCod, DateTime rclDthr);
    Task<Rda?> BuscarRdaPorChaveAsync(int rclPac, string rclTpcod, string rclCod, DateTime rclDthr);
    Task<Rda?> BuscarRdaPorTranscrIdAsync(string rdaTranscrId);
    Task AtualizarRdaAsync(Rda rda);
    /// <summary>
    /// Each row carries the record with its Smk and provider data, so callers need no further
    /// lookups.
    /// </summary>
    Task<List<(Rcl Rcl, string SmkRot, string? SmkLd, string? PsvCarreira, string? PrestadorNome, string? NomeRotinaSmkRot, string? Sigilo, int PrestadorTipoCod, string? PrestadorEspecialidade, string? PrestadorClassificacao, string? SmkCod, string? Menu)>>
        BuscarRclsComSmkEPsvAsync(int pacReg, string rclCod, DateTime? dthrInicio, DateTime? dthrFim);
    /// <summary>
    /// Null filter lists leave that filter off.
    /// </summary>
    Task<List<(Rcl Rcl, string SmkRot, string? SmkLd, string? PsvCarreira, string? PrestadorNome, string? NomeRotinaSmkRot, string? Sigilo, int PrestadorTipoCod, string? PrestadorEspecialidade, string? PrestadorClassificacao, string? SmkCod, string? Menu)>>
        BuscarUltimosRclsComSmkEPsvAsync(int pacReg, string rclCod,
                                            List<int>? tipoPrestador,
                                            List<string>? tipoEspecialidade,
                                            List<string>? tipoClassificacao,
                                            List<string>? tipoServico);

    Task<List<PexRcl>> BuscarPexRclsPorRclAsync(int rclPac, string rclTpcod, string rclCod, DateTime rclDthr);
    /// <summary>
    /// Sets the released flag on exams tied to the given PexRcl rows; it is usually fed by
    /// BuscarPexRclsPorRclAsync.
    /// </summary>
    Task AtualizarExsIndLiberadoPorPexRclAsync(List<PexRcl> pexRcls);
    Task<Cab?> BuscarCabPorNomeEBandaAsync(string cabNome, string cabBanda);
    Task<List<DTOFilaDeEsperaGrupo>> BuscarFilaDeEsperaGrupoAsync(DTORegistrosPaciente registroClinico);
    Task<bool> VerificarGrupoAgendamentoAsync(short? osmSerie, int? osmNum, string rclCod, string rclTpcod);
    /// <summary>Conta os anexos associados a um RCL (tabela Red).</summary>
    Task<int> ContarAnexosRclAsync(int rclPac, string rclTpcod, string rclCod, DateTime rclDthr);
    /// <summary>Conta os documentos anexados a uma ordem de serviço (tabela Nxd).</summary>
    Task<int> ContarDocumentosOsAsync(short osmSerie, int osmNum, string login);
    /// <summary>Retorna o código do SMK de tipo ANTECEDENTE.</summary>
    Task<string> BuscarSmkCodigoAntecedenteAsync();
    /// <summary>Verifica se já existe RCL duplicado (em aberto no usrLogin, ou fechado no mesmo dia).</summary>
    Task<Rcl?> BuscarRclDuplicadoAtestadoAsync(int paciente, string smkCod, DateTime inicioDia, DateTime fimDia, string usrLogin, string templateNome);

    Task<List<string>> ListarFavoritosAtestadoAsync(int psvCod);
    Task<bool> ExisteFavoritoAtestadoAsync(int psvCod, string cabNome);
    Task AdicionarFavoritoAtestadoAsync(int psvCod, string cabNome);
    Task<bool> RemoverFavoritoAtestadoAsync(int psvCod, string cabNome);

    /// <summary>Busca textos anteriores usados em RCLs de ATESTADO pelo paciente e smkCod.</summary>
    Task<List<(DateTime RclDthr, string TemplateNome, string RclStat)>> BuscarTextosAnterioresAtestadoAsync(int pacReg, string smkCod);

    /// <summary>Busca o LaudoRtfTexto (conteúdo RTF) de um RCL anterior específico pelo paciente, smkCod e timestamp.</summary>
    Task<(string LaudoRtfTexto, string TemplateNome)?> BuscarLaudoRtfTextoAnteriorAtestadoAsync(int pacReg, string smkCod, DateTime rclDthr);

    /// <summary>Busca internação ativa com dados de leito (Andar, Cid, Psv).</summary>
    Task<Hsp?> BuscarHspAtivoComDadosAsync(int pacReg);
    /// <summary>Conta APQs com Pendencia ("A") para o paciente/internação/sigla informados.</summary>
    Task<int> ContarApqAsync(decimal pacReg, short hspNum, decimal qstCod);
    /// <summary>Busca o laudo RTF mais recente para paciente + SMK (com fallback para hspNum=-1).</summary>
    Task<string?> BuscarUltimoLaudoRtfAsync(int pacReg, string smkCod, short? hspNum);

    /// <summary>Busca formulários em aberto anteriores à janela atual e marca como "Liberado".</summary>
    Task<int> LiberarFichasVencidasAsync(int pacReg, string tipoFicha, DateTime dtLimite);

    /// <summary>Busca OS para envio TISS. Retorna null se não houver OS.</summary>
    Task<Osm?> BuscarOsmParaTissAsync(int pacReg, short? hspNum, DateTime? dtRcl);
    /// <summary>Busca RCL aberto (sem hora) com OS associada, hoje, do prestador.</summary>
    Task<Rcl?> BuscarRclAbertoComOsAsync(int pacReg, string tipoFicha, int psvCod, DateTime dtIniHoje, DateTime dtFimHoje);
    /// <summary>Busca RCL previamente fechado dentro da janela de retorno (1h) para verificar histórico.</summary>
    Task<Rcl?> BuscarRclFechadoNaJanelaAsync(int pacReg, string tipoFicha, int psvCod, string usrLogin, DateTime dtIni, DateTime dtFim);

    // Conclusao (ICPC/CID a partir dos atributos do formulario)
    Task<List<(int dscCod, short atrNum, string atrTipo, int? rtpNumOpcBody, string atrTipoFormExibTit)>> BuscarAtributosParaConclusaoAsync(string smkTipo, string smkCod);
    /// <summary>
    /// Maps a form result to its qualifier for the conclusion; null means no qualifier matches.
    /// </summary>
    Task<string?> BuscarQlfConclusaoAsync(int dscCod, short atrNum, string resultado);
    Task<int?> BuscarMinMetCodAsync(int dscCod, short atrNum);
    /// <summary>
    /// Reference range depends on method, sex, age in years and weight; either bound may be null.
    /// </summary>
    Task<(double? minimo, double? maximo)> BuscarRefParaConclusaoAsync(int dscCod, int atrNum, int metCod, string sexo, int idadeAnos, double peso);
    /// <summary>
    /// Practitioner linked to the login, or null.
    /// </summary>
    Task<Psv?> GetPsvByUsuarioAsync(string usrLogin);
    Task<List<DTORegistroClinico>> GetRegistroClinicoAsync(DTOItemExame itemPedido);
    /// <summary>
    /// Patient of the request, or null.
    /// </summary>
    Task<Pac?> GetPacByPedidoAsync(Pex pedido);
}
