using Smart.Application.DTO.OdontogramaMod;
using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories;

/// <summary>
/// Repositório que gerencia o acesso aos dados do odontograma
/// </summary>
public interface IOdontogramaRepository
{
    /// <summary>
    /// Busca um odontograma pelo código
    /// </summary>
    /// <param name="odontoCod">Código do odontograma</param>
    /// <returns>Entidade do odontograma</returns>
    Task<Odonto?> BuscarOdontoPorCodAsync(int odontoCod);

    /// <summary>
    /// Busca o cabeçalho do odontograma com informações do paciente e HSP
    /// </summary>
    Task<DTOOdontogramaBusca?> BuscarCabecalhoOdontogramaAsync(int odontoCod);

    /// <summary>
    /// Busca dentes do odontograma com seus dados completos
    /// </summary>
    Task<List<DTOOdontoDenteBusca>> BuscarDentesAsync(int odontoCod, int? denteSu);

    /// <summary>
    /// Busca dentes ativos
    /// </summary>
    Task<List<DTOOdontoDenteBusca>> BuscarDentesPadraoAsync();

    /// <summary>
    /// Busca raízes do odontograma com seus dados completos
    /// </summary>
    Task<List<DTOOdontoRaizBusca>> BuscarRaizesAsync(int odontoCod, int? raizSu);

    /// <summary>
    /// Busca arcadas do odontograma com status de presença
    /// </summary>
    Task<List<DTOOdontoArcada>> BuscarArcadasAsync(int odontoCod);

    /// <summary>
    /// Busca hemiarcos do odontograma com status de presença
    /// </summary>
    Task<List<DTOOdontoHemiarco>> BuscarHemiarcosAsync(int odontoCod);

    /// <summary>
    /// Busca sextantes do odontograma com status de presença
    /// </summary>
    Task<List<DTOOdontoSextante>> BuscarSextantesAsync(int odontoCod);

    /// <summary>
    /// Busca dados para o quadro lateral do odontograma
    /// </summary>
    Task<DTOQuadroLateralOdontograma> BuscarDadosQuadroLateralAsync(int odontoCod, string tipoConsulta, bool? deciduo = false);

    /// <summary>
    /// Busca procedimentos para o quadro lateral do odontograma
    /// </summary>
    Task<List<DTOQuadroLateralItem>> BuscarProcedimentosQuadroLateralAsync(int odontoCod, int ogpCod, int tipo, bool isDente);

    /// <summary>
    /// Busca quantidade de procedimentos executados
    /// </summary>
    Task<int> BuscarQtProcedimentosAsync(int odontoDenteCod, int odontoRaizCod, int odontoArcadaCod, int odontoHemiarcoCod);

    /// <summary>
    /// Busca quantidade de planos para um dente específico
    /// </summary>
    Task<int> BuscarQuantidadePlanosPorDenteCodAsync(int odontoCod, int denteCod);

    /// <summary>
    /// Busca planos de tratamento
    /// </summary>
    Task<List<DTOOdontoPlano>> BuscarPlanoAsync(int? odontogramaCod, int? planoCod, int? DenteCod, int? odontoRaizCod, int? odontoArcadaCod, int? odontoHemiarcoCod, int? odontoSextanteCod, bool? outros, bool? procedimentoExterno);

    /// <summary>
    /// Busca planos de tratamento resumido
    /// </summary>
    Task<List<DTOOdontoPlano>> BuscarPlanoResumidoAsync(int? odontogramaCod, int? planoCod, int? DenteCod, int? odontoCod, int? odontoRaizCod, int? odontoArcadaCod, int? odontoHemiarcoCod, int? odontoSextanteCod, bool? outros, bool? procedimentoExterno);

    /// <summary>
    /// Busca RCL de um odontograma
    /// </summary>
    Task<Rcl?> BuscarRclPorOsmAsync(int? osmSerie, int? osmNum, int? smmNum);

    /// <summary>
    /// Busca OGP por código
    /// </summary>
    Task<Ogp?> BuscarOgpPorCodAsync(int ogpCod);

    /// <summary>
    /// Busca OdontoPlanoRcl por plano
    /// </summary>
    Task<List<OdontoPlanoRcl>> BuscarOdontoPlanoRclsPorPlanoAsync(int planoCod);

    /// <summary>
    /// Busca RCL por chave (PK: RclPac, RclTpcod, RclCod, RclDthr)
    /// </summary>
    Task<Rcl?> BuscarRclPorChaveAsync(int rclPac, string rclTpcod, string rclCod, DateTime rclDthr);


    /// <summary>
    /// Busca situação de um dente com suas faces e procedimentos
    /// </summary>
    Task<DTOSituacaoDenteFaces> BuscarSituacaoDenteAsync(int odontogramaCod, int denteCod);

    /// <summary>
    /// Busca um dente pelo código FDI
    /// </summary>
    Task<Dente?> BuscarDentePorFdiAsync(int DenteCod);

    /// <summary>
    /// Busca OdontoDente por odontograma e dente
    /// </summary>
    Task<OdontoDente?> BuscarOdontoDenteAsync(int odontoCod, int denteCod);

    /// <summary>
    /// Busca OdontoDente por odontograma e dente
    /// </summary>
    Task<OdontoDente?> BuscarOdontoDentePorCodAsync(int odontogramaCod, int denteCod);

    /// <summary>
    /// Busca OdontoDente por odontograma e dente (com tracking para permitir atualização)
    /// </summary>
    Task<OdontoDente?> BuscarOdontoDentePorCodComTrackingAsync(int odontogramaCod, int denteCod);

    /// <summary>
    /// Busca OdontoDente por odontograma e dente
    /// </summary>
    Task<OdontoDente?> BuscarOdontoDenteAsync(int odontoCod, int denteCod, bool asNoTracking);

    /// <summary>
    /// Busca o odontograma completo com todos os relacionamentos
    /// </summary>
    Task<Odonto?> BuscarOdontoCompletoAsync(int odontoCod);

    /// <summary>
    /// Busca PAC por registro
    /// </summary>
    Task<Pac?> BuscarPacPorRegAsync(int pacReg);

    /// <summary>
    /// Verifica se o dente já existe no odontograma independente do deciduo
    /// </summary>
    Task<OdontoDente?> VerificarDenteJaExisteAsync(int odontoCod, int DenteCod);

    /// <summary>
    /// Adiciona um novo OdontoDente ao odontograma
    /// </summary>
    Task AdicionarOdontoDenteAsync(OdontoDente odontoDente);

    /// <summary>
    /// Atualiza um OdontoDente existente
    /// </summary>
    void AtualizarOdontoDente(OdontoDente odontoDente);

    /// <summary>
    /// Busca uma face específica de um dente
    /// </summary>
    Task<OdontoDenteFace?> BuscarOdontoDenteFaceAsync(int OdontoCod, int DenteCod, int faceCod);

    /// <summary>
    /// Adiciona nova OdontoDenteFace
    /// </summary>
    Task AdicionarOdontoDenteFaceAsync(OdontoDenteFace odontoDenteFace);

    /// <summary>
    /// Atualiza OdontoDenteFace
    /// </summary>
    void AtualizarOdontoDenteFace(OdontoDenteFace odontoDenteFace);

    /// <summary>
    /// Busca o odontograma ativo de um paciente por registro
    /// </summary>
    Task<Odonto?> BuscarOdontoAtivoPorPacAsync(int pacReg);

    /// <summary>
    /// Busca o último odontograma não cancelado do paciente
    /// </summary>
    Task<Odonto?> BuscarUltimoOdontoNaoCanceladoAsync(int pacReg);

    /// <summary>
    /// Adiciona novo odontograma
    /// </summary>
    Task AdicionarOdontoAsync(Odonto odonto);

    /// <summary>
    /// Busca OdontoRaiz por código do odontograma e código do dente
    /// </summary>
    Task<OdontoRaiz?> BuscarOdontoRaizAsync(int odontoCod, int denteSu);

    /// <summary>
    /// Adiciona nova OdontoRaiz
    /// </summary>
    Task AdicionarOdontoRaizAsync(OdontoRaiz odontoRaiz);

    /// <summary>
    /// Busca DenteArcada por código
    /// </summary>
    Task<DenteArcada?> BuscarDenteArcadaAsync(int arcadaCod);

    /// <summary>
    /// Busca OdontoArcada por odontograma e arcada
    /// </summary>
    Task<OdontoArcada?> BuscarOdontoArcadaAsync(int odontoCod, int arcadaCod);

    /// <summary>
    /// Adiciona nova OdontoArcada
    /// </summary>
    Task AdicionarOdontoArcadaAsync(OdontoArcada odontoArcada);

    /// <summary>
    /// Busca DenteHemiarco por código
    /// </summary>
    Task<DenteHemiarco?> BuscarDenteHemiarcoAsync(int hemiarcoCod);

    /// <summary>
    /// Busca OdontoHemiarco por odontograma e hemiarco
    /// </summary>
    Task<OdontoHemiarco?> BuscarOdontoHemiarcoAsync(int odontoCod, int hemiarcoCod);

    /// <summary>
    /// Adiciona nova OdontoHemiarco
    /// </summary>
    Task AdicionarOdontoHemiarcoAsync(OdontoHemiarco odontoHemiarco);

    /// <summary>
    /// Busca DenteSextante por código
    /// </summary>
    Task<DenteSextante?> BuscarDenteSextanteAsync(int sextanteCod);

    /// <summary>
    /// Busca OdontoSextante por odontograma e sextante
    /// </summary>
    Task<OdontoSextante?> BuscarOdontoSextanteAsync(int odontoCod, int sextanteCod);

    /// <summary>
    /// Adiciona nova OdontoSextante
    /// </summary>
    Task AdicionarOdontoSextanteAsync(OdontoSextante odontoSextante);

    /// <summary>
    /// Busca o odontograma para atualização
    /// </summary>
    Task<Odonto?> BuscarOdontoParaAtualizarAsync(int pacReg, int? hspNum, int odontoCod);

    /// <summary>
    /// Atualiza o odontograma (usado quando a entidade já está sendo rastreada)
    /// </summary>
    void AtualizarOdonto(Odonto odonto);

    /// <summary>
    /// Cancela todos os planos de tratamento de um odontograma (exceto procedimentos já executados)
    /// </summary>
    Task CancelarPlanosDeTratamentoAsync(int odontoCod);

    /// <summary>
    /// Busca todas as faces disponíveis
    /// </summary>
    Task<List<Face>> BuscarFacesAsync();

    /// <summary>
    /// Busca grupos de procedimentos por DenteSu (dente)
    /// </summary>
    Task<List<DTOOdontoGrupoProcedimento>> BuscarGruposPorDenteAsync(int denteSu);

    /// <summary>
    /// Busca grupos de procedimentos por DenteArcadaCod (arcada)
    /// </summary>
    Task<List<DTOOdontoGrupoProcedimento>> BuscarGruposPorArcadaAsync(int arcadaCod);

    /// <summary>
    /// Busca grupos de procedimentos por DenteHemiarcoCod (hemiarco)
    /// </summary>
    Task<List<DTOOdontoGrupoProcedimento>> BuscarGruposPorHemiarcoAsync(int hemiarcoCod);

    /// <summary>
    /// Busca grupos de procedimentos por DenteSextanteCod (sextante)
    /// </summary>
    Task<List<DTOOdontoGrupoProcedimento>> BuscarGruposPorSextanteAsync(int sextanteCod);

    /// <summary>
    /// Busca grupos de procedimentos "outros" (sem dente, arcada, hemiarco ou sextante)
    /// </summary>
    Task<List<DTOOdontoGrupoProcedimento>> BuscarGruposOutrosAsync();

    /// <summary>
    /// Busca grupos de procedimentos relacionados aos planos de um paciente (filtro para consultas)
    /// </summary>
    Task<List<DTOOdontoGrupoProcedimento>> BuscarGruposPorPacRegAsync(int pacReg);

    /// <summary>
    /// Busca procedimentos por DenteSu (dente)
    /// </summary>
    Task<List<DTOOdontoProcedimento>> BuscarProcedimentosPorDenteAsync(int denteSu, int? psvCod);

    /// <summary>
    /// Busca procedimentos por DenteArcadaCod (arcada)
    /// </summary>
    Task<List<DTOOdontoProcedimento>> BuscarProcedimentosPorArcadaAsync(int arcadaCod, int? psvCod);

    /// <summary>
    /// Busca procedimentos por DenteHemiarcoCod (hemiarco)
    /// </summary>
    Task<List<DTOOdontoProcedimento>> BuscarProcedimentosPorHemiarcoAsync(int hemiarcoCod, int? psvCod);

    /// <summary>
    /// Busca procedimentos por DenteSextanteCod (sextante)
    /// </summary>
    Task<List<DTOOdontoProcedimento>> BuscarProcedimentosPorSextanteAsync(int sextanteCod, int? psvCod);

    /// <summary>
    /// Busca procedimentos "outros" (sem dente, arcada, hemiarco ou sextante)
    /// </summary>
    Task<List<DTOOdontoProcedimento>> BuscarProcedimentosOutrosAsync(int? psvCod);

    /// <summary>
    /// Busca todos os locais disponíveis
    /// </summary>
    Task<List<DTOOdontoLocal>> BuscarLocalAsync();

    /// <summary>
    /// Busca Odonto por código (com tracking para permitir atualização)
    /// </summary>
    Task<Odonto?> BuscarOdontoPorCodComTrackingAsync(int odontoCod);

    /// <summary>
    /// Busca OdontoPlano por código
    /// </summary>
    Task<OdontoPlano?> BuscarOdontoPlanoPorCodAsync(int planoCod);

    /// <summary>
    /// Adiciona nova OdontoPlano
    /// </summary>
    Task AdicionarOdontoPlanoAsync(OdontoPlano plano);

    /// <summary>
    /// Atualiza OdontoPlano
    /// </summary>
    void AtualizarOdontoPlano(OdontoPlano plano);

    /// <summary>
    /// Busca OdontoPlanoDenteFaces por plano
    /// </summary>
    Task<List<OdontoPlanoDenteFace>> BuscarOdontoPlanoDenteFacesPorPlanoAsync(int planoCod);

    /// <summary>
    /// Remove OdontoPlanoDenteFaces
    /// </summary>
    void RemoverOdontoPlanoDenteFaces(List<OdontoPlanoDenteFace> faces);

    /// <summary>
    /// Adiciona nova OdontoPlanoDenteFace
    /// </summary>
    Task AdicionarOdontoPlanoDenteFaceAsync(OdontoPlanoDenteFace face);

    /// <summary>
    /// Busca dente por fdi
    /// </summary>
    Task<Dente?> BuscarDentePorFdiComTrackingAsync(int DenteCod);

    /// <summary>
    /// Busca face por nome
    /// </summary>
    Task<Face?> BuscarFacePorNomeAsync(string nomeFace);

    /// <summary>
    /// Busca OdontoDenteFace por ID
    /// </summary>
    Task<OdontoDenteFace?> BuscarOdontoDenteFacePorCodAsync(int OdontoCod, int DenteCod, int faceCod);

    /// <summary>
    /// Busca um procedimento por psv_cod
    /// </summary>
    Task<Psv?> BuscarPsvPorCodAsync(int psvCod);

    /// <summary>
    /// Busca um SMK por código e tipo
    /// </summary>
    Task<Smk?> BuscarSmkPorCodETipoAsync(string smkCod, string smkTipo);

    /// <summary>
    /// Busca RCL com SMK por chave
    /// </summary>
    Task<(Rcl Rcl, Smk Smk)?> BuscarRclComSmkPorChaveAsync(int rclPac, string rclTpcod, string rclCod, DateTime rclDthr);

    /// <summary>
    /// Busca OdontoPlano por código (com tracking)
    /// </summary>
    Task<OdontoPlano?> BuscarOdontoPlanoPorCodComTrackingAsync(int planoCod);

    /// <summary>
    /// Remove OdontoPlano
    /// </summary>
    void RemoverOdontoPlano(OdontoPlano plano);

    /// <summary>
    /// Busca HSP ativo de um paciente
    /// </summary>
    Task<Hsp?> BuscarHspAtivoPorPacAsync(int paciente);

    /// <summary>
    /// Busca odontograma ativo não cancelado de um paciente
    /// </summary>
    Task<Odonto?> BuscarOdontoAtivoNaoCanceladoPorPacAsync(int paciente);

    /// <summary>
    /// Busca histórico de atendimentos do odontograma entre duas datas
    /// </summary>
    Task<List<DTOHistoricoOdontograma>> BuscarHistoricoAtendimentoAsync(int pacReg, DateTime? dataInicio, DateTime? dataFim);

    /// <summary>
    /// Busca situações por tipo
    /// </summary>
    Task<List<OdontoSituacao>> BuscarOdontoSituacoesPorTipoAsync(string tipo);

    /// <summary>
    /// Busca Smm por chave
    /// </summary>
    Task<Smm?> BuscarSmmPorChaveAsync(short? osmSerie, int? osmNum, string smkCod, string smkTipo);

    /// <summary>
    /// Busca OdontoPlanoRcl aberto para plano, serie e num da Osm
    /// </summary>
    Task<OdontoPlanoRcl?> BuscarOdontoPlanoRclAbertoAsync(int planoCod, short? osmSerie, int? osmNum, int? smmNum);

    /// <summary>
    /// Adiciona nova OdontoPlanoRcl
    /// </summary>
    Task<OdontoPlanoRcl?> AdicionarOdontoPlanoRclAsync(OdontoPlanoRcl rcl);

    /// <summary>
    /// Busca Osm por paciente e hospital
    /// </summary>
    Task<Osm?> BuscarOsmPorPacHspAsync(int pacReg, short? hspNum);

    /// <summary>
    /// Busca OdontoPlano por código com tracking (para atualização)
    /// </summary>
    Task<OdontoPlano?> BuscarOdontoPlanoPorCodComTrackingParaAtualizarAsync(int planoCod);

    /// <summary>
    /// Busca Smm por Osm
    /// </summary>
    Task<Smm?> BuscarSmmPorOsmAsync(short? osmSerie, int? osmNum, int? smmNum);

    /// <summary>
    /// Busca dente por odontograma e dente (com tracking opcional)
    /// </summary>
    Task<OdontoDente?> BuscarOdontoDentePorOdontogramaEDenteCodAsync(int odontoCod, int denteCod, bool withTracking = false);

    /// <summary>
    /// Busca dentes decíduos ausentes
    /// </summary>
    Task<List<OdontoDente>> BuscarDentesDeciduosAusentesAsync(int odontoCod);

    /// <summary>
    /// Busca RCL por chave com tracking
    /// </summary>
    Task<Rcl?> BuscarRclPorChaveComTrackingAsync(int rclPac, string rclTpcod, string rclCod, DateTime rclDthr);

    /// <summary>
    /// Busca OdontoPlanoRcl por RCL
    /// </summary>
    Task<OdontoPlanoRcl?> BuscarOdontoPlanoRclPorRclAsync(int rclPac, string rclTpcod, string rclCod, DateTime rclDthr);

    /// <summary>
    /// Busca OdontoPlano por chave (planoCod, osmSerie, osmNum, smmNum)
    /// </summary>
    Task<OdontoPlano?> BuscarOdontoPlanoPorChaveAsync(int planoCod, short? osmSerie, int? osmNum, int? smmNum);

    /// <summary>
    /// Busca OdontoRaiz por código
    /// </summary>
    Task<OdontoRaiz?> BuscarOdontoRaizPorCodAsync(int odontoRaizCod);

    /// <summary>
    /// Busca OdontoArcada por código
    /// </summary>
    Task<OdontoArcada?> BuscarOdontoArcadaPorCodAsync(int odontoArcadaCod);

    /// <summary>
    /// Busca OdontoHemiarco por código
    /// </summary>
    Task<OdontoHemiarco?> BuscarOdontoHemiarcoPorCodAsync(int odontoHemiarcoCod);

    /// <summary>
    /// Busca OdontoSextante por código
    /// </summary>
    Task<OdontoSextante?> BuscarOdontoSextantePorCodAsync(int odontoSextanteCod);

    /// <summary>
    /// Busca OdontoLocal por ID
    /// </summary>
    Task<OdontoLocal?> BuscarOdontoLocalPorIdAsync(int odontoLocalId);

    /// <summary>
    /// Busca OSM por chave
    /// </summary>
    Task<Osm?> BuscarOsmPorChaveAsync(short? osmSerie, int? osmNum);

    /// <summary>
    /// Busca CDG por chave
    /// </summary>
    Task<Cdg?> BuscarCdgPorChaveAsync(short? cdgSerie, int? cdgNum);

    /// <summary>
    /// Busca Ctf por código e tipo
    /// </summary>
    Task<Ctf?> BuscarCtfPorCodETipoAsync(string ctfCod, string ctfTipo);

    /// <summary>
    /// Busca Csmk por código
    /// </summary>
    Task<Csmk?> BuscarCsmkPorCodAsync(int csmkCod);

    /// <summary>
    /// Busca Agm por OSM
    /// </summary>
    Task<Agm?> BuscarAgmPorOsmAsync(short? osmSerie, int? osmNum);

    /// <summary>
    /// Busca Rcd por RCL
    /// </summary>
    Task<List<Rcd>> BuscarRcdsPorRclAsync(int rclPac, string rclTpcod, string rclCod, DateTime rclDthr);

    /// <summary>
    /// Busca NomePsv por psvCod
    /// </summary>
    Task<string?> BuscarNomePsvPorCodAsync(int psvCod);

    /// <summary>
    /// Busca NomePac por pacReg
    /// </summary>
    Task<string?> BuscarNomePacPorRegAsync(int pacReg);

    /// <summary>
    /// Busca OdontoPlanoDenteFace por planoCod
    /// </summary>
    Task<OdontoPlanoDenteFace?> BuscarOdontoPlanoDenteFacePorPlanoAsync(int planoCod);

    /// <summary>
    /// Busca Face Nome por faceCod
    /// </summary>
    Task<string?> BuscarNomeFacePorCodAsync(int faceCod);

    /// <summary>
    /// Busca procedimentos favoritos por DenteSu (dente) para um procedimento específico
    /// </summary>
    Task<List<DTOOdontoProcedimento>> BuscarProcedimentosFavoritosPorDenteAsync(int denteSu, int psvCod);

    /// <summary>
    /// Busca procedimentos favoritos por DenteArcadaCod (arcada) para um procedimento específico
    /// </summary>
    Task<List<DTOOdontoProcedimento>> BuscarProcedimentosFavoritosPorArcadaAsync(int arcadaCod, int psvCod);

    /// <summary>
    /// Busca procedimentos favoritos por DenteHemiarcoCod (hemiarco) para um procedimento específico
    /// </summary>
    Task<List<DTOOdontoProcedimento>> BuscarProcedimentosFavoritosPorHemiarcoAsync(int hemiarcoCod, int psvCod);

    /// <summary>
    /// Busca procedimentos favoritos por DenteSextanteCod (sextante) para um procedimento específico
    /// </summary>
    Task<List<DTOOdontoProcedimento>> BuscarProcedimentosFavoritosPorSextanteAsync(int sextanteCod, int psvCod);

    /// <summary>
    /// Busca procedimentos favoritos "outros" (sem dente, arcada, hemiarco ou sextante) para um procedimento específico
    /// </summary>
    Task<List<DTOOdontoProcedimento>> BuscarProcedimentosFavoritosOutrosAsync(int psvCod);

    /// <summary>
    /// Busca um SmkPsvFav por psvCod, smkCod e smkTipo
    /// </summary>
    Task<SmkPsvFav?> BuscarSmkPsvFavAsync(int psvCod, string smkCod, string smkTipo);

    /// <summary>
    /// Busca um SmkPsvFav por psvCod, smkCod e smkTipo com tracking
    /// </summary>
    Task<SmkPsvFav?> BuscarSmkPsvFavComTrackingAsync(int psvCod, string smkCod, string smkTipo);

    /// <summary>
    /// Adiciona um SmkPsvFav
    /// </summary>
    Task<SmkPsvFav?> AdicionarSmkPsvFavAsync(SmkPsvFav smkPsvFav);

    /// <summary>
    /// Remove um SmkPsvFav
    /// </summary>
    Task RemoverSmkPsvFavAsync(SmkPsvFav smkPsvFav);

    /// <summary>
    /// Busca o último odontograma do paciente excluindo o que está sendo criado
    /// </summary>
    Task<Odonto?> BuscarUltimoOdontogramaDoPacienteAsync(int pacReg, int odontoCodExcluir);

    /// <summary>
    /// Busca os dentes do odontograma com fetch dos itens relacionados, filtrados pelo OdontoCod
    /// </summary>
    Task<List<OdontoDente>> BuscarOdontoDentesFiltradosPorOdontogramaAsync(int odontoCod);

    /// <summary>
    /// Busca um dicionário de faces (código e nome)
    /// </summary>
    Task<Dictionary<int, string>> BuscarFacesComoDicionarioAsync();

    /// <summary>
    /// Busca um OdontoDente relativo baseado em um denteCod série específica
    /// </summary>
    Task<(OdontoDente odontoDente, Dente dente)?> BuscarOdontoDentePermanenteRelativoAsync(int odontoCod, int denteCod);

    /// <summary>
    /// Busca os OdontoDentes com faces
    /// </summary>
    Task<List<(OdontoDente OdontoDente, Dente Dente, OdontoDenteFace? FaceLeft, OdontoDenteFace? FaceRight, OdontoDenteFace? FaceTop, OdontoDenteFace? FaceLow, OdontoDenteFace? FaceCenter, OdontoDenteFace? FaceFundo)>> BuscarOdontoDentesComFacesParaHistoricoAsync(List<OdontoDente> odontoDentesFiltrados);

    /// <summary>
    /// Busca odontoDentes com dentes para obter deciduos e fdi
    /// </summary>
    Task<List<(int DentePalmer, int OdontogramaCod, string Deciduo)>> BuscarOdontoDentesComDentesPorOdontogramaAsync(int odontoCod);
}
