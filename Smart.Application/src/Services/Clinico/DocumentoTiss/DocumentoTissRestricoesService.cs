/*
 * Decides whether the TISS documents of a service order may still be changed. Edits at the order
 * level are blocked when the repository finds a record for the order's series and number with
 * status "I" or "E". A single document is locked once it carries a submission protocol. The
 * Garantir methods turn these checks into warning exceptions.
 */
using Smart.Application.Extensao;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Clinico.DocumentoTiss;

public sealed class DocumentoTissRestricoesService
{
    private static readonly string[] StatusQueBloqueiamEdicao = { "I", "E" };

    private readonly IDocumentoTissRepository _repository;

    public DocumentoTissRestricoesService(IDocumentoTissRepository repository)
    {
        _repository = repository;
    }

    /// <summary>
    /// The whole status array goes to the repository, so a single query answers whether any
    /// blocking status exists.
    /// </summary>
    public Task<bool> EdicaoBloqueadaAsync(short osmSerie, int osmNum)
        => _repository.ExisteRclComStatusAsync(osmSerie, osmNum, StatusQueBloqueiamEdicao);

    public async Task GarantirEdicaoPermitidaAsync(short osmSerie, int osmNum)
    {
        if (await EdicaoBloqueadaAsync(osmSerie, osmNum))
            throw new SmartWarningException("Não é possível alterar anexos do laudo, exames já entregues ou impressos.");
    }

    /// <summary>
    /// Any non-null protocol value counts as transmitted.
    /// </summary>
    public static bool EstaTransmitido(Img documento) => documento.ImgProtocoloDoc is not null;

    public static void GarantirNaoTransmitido(Img documento)
    {
        if (EstaTransmitido(documento))
            throw new SmartWarningException("Documento já transmitido ao convênio não pode ser alterado ou excluído.");
    }
}
