/*
 * Facade over plan writing for the dental chart: the constructor builds the command services it
 * needs from the injected dependencies, and each public method forwards to one of them. The
 * validation, link, insertion, change and tooth-face services are created first and handed to the
 * saving service, while the tooth-history and deletion services get only what they use. All of
 * them receive the same repository and unit of work instances passed in, and each facade instance
 * builds its own set.
 */
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.ServiceUtil;

namespace Smart.Application.Services.Clinico.Odontograma;

public sealed class OdontogramaPlanoComandoService
{
    private readonly OdontogramaPlanoGravacaoComandoService _gravacao;
    private readonly OdontogramaHistoricoDentesComandoService _historicoDentes;
    private readonly OdontogramaPlanoExclusaoComandoService _exclusao;

    public OdontogramaPlanoComandoService(
        IOdontogramaRepository repository,
        IUnitOfWork unitOfWork,
        ContadorTabela contadorTabela,
        FusoHorario fusoHorario,
        Auditoria auditoria,
        RegistroClinicoService registroClinicoService,
        OdontogramaEstruturaComandoService estrutura,
        OdontogramaConsultaService consulta
    )
    {
        // These locals exist only to be passed into the saving service built below, so they must
        // be created before it.
        var validacao = new OdontogramaPlanoValidacaoComandoService(repository);
        var vinculos = new OdontogramaPlanoVinculosComandoService(repository, unitOfWork, estrutura);
        var inclusao = new OdontogramaPlanoInclusaoComandoService(repository, unitOfWork, contadorTabela, estrutura);
        var alteracao = new OdontogramaPlanoAlteracaoComandoService(repository, fusoHorario);
        var denteFace = new OdontogramaPlanoDenteFaceComandoService(repository, unitOfWork, contadorTabela, estrutura, consulta);

        _gravacao = new OdontogramaPlanoGravacaoComandoService(repository, unitOfWork, auditoria, registroClinicoService, validacao, vinculos, inclusao, alteracao, denteFace);
        _historicoDentes = new OdontogramaHistoricoDentesComandoService(repository, unitOfWork, fusoHorario);
        _exclusao = new OdontogramaPlanoExclusaoComandoService(repository, unitOfWork, auditoria);
    }

    public Task<DTOOdontoPlano> GravarPlanoAsync(DTOOdontoPlano plano) =>
        _gravacao.GravarPlanoAsync(plano);

    public Task<object> GravarHistoricoDentesAsync(int odontogramaCod, List<DTOOdontoDenteBusca> historicos) =>
        _historicoDentes.GravarHistoricoDentesAsync(odontogramaCod, historicos);

    public Task<bool> DeletarPlanoAsync(int planoCod) =>
        _exclusao.DeletarPlanoAsync(planoCod);
}
