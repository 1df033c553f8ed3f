/*
 * Checks a plan before it is saved. A synchronous method rejects missing required fields, and an
 * async method confirms that the provider, chart and patient exist and that the provider and the
 * patient do not share a CPF. Each failure throws SmartWarningException with a message for the
 * user, and GravarPlanoAsync runs the field check first.
 */
using System.Threading.Tasks;
using Smart.Application.Extensao;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.DTO.OdontogramaMod;

namespace Smart.Application.Services.Clinico.Odontograma;

public sealed class OdontogramaPlanoValidacaoComandoService
{
    private readonly IOdontogramaRepository _repository;

    public OdontogramaPlanoValidacaoComandoService(IOdontogramaRepository repository)
    {
        _repository = repository;
    }

    /// <summary>
    /// Checks run in order and stop at the first failure: chart, location, procedure group,
    /// procedure type, procedure code, provider. A null or zero code counts as missing.
    /// </summary>
    public void ValidarEntradaGravacaoPlano(DTOOdontoPlano plano)
    {
        if (plano.OdontoCod == 0)
        {
            throw new SmartWarningException("Informe um odontograma");
        }

        // At least one location must be given: tooth, root, arch, hemi-arch, sextant or local,
        // as a chart row or as the arch, hemi-arch or sextant code that the links resolve.
        if ((plano.DenteCod ?? 0) == 0 &&
            (plano.OdontoRaizCod ?? 0) == 0 &&
            (plano.OdontoArcadaCod ?? 0) == 0 &&
            (plano.OdontoHemiarcoCod ?? 0) == 0 &&
            (plano.OdontoSextanteCod ?? 0) == 0 &&
            (plano.ArcadaCod ?? 0) == 0 &&
            (plano.HemiarcoCod ?? 0) == 0 &&
            (plano.SextanteCod ?? 0) == 0 &&
            (plano.OdontoLocalCod ?? 0) == 0)
        {
            throw new SmartWarningException("Informe um local para o procedimento.");
        }

        if (plano.OgpCod == 0)
        {
            throw new SmartWarningException("Informe um Grupo de procedimento.");
        }

        if (plano.SmkTipo == null)
        {
            throw new SmartWarningException("Informe um tipo de procedimento.");
        }

        if (plano.SmkCod == null)
        {
            throw new SmartWarningException("Informe um código de procedimento.");
        }

        if (plano.PsvCod == 0)
        {
            throw new SmartWarningException("Informe um Prestador de serviço.");
        }
    }

    /// <summary>
    /// Lookups run in order: provider, then chart, then the chart's patient. Returns true once all
    /// of them pass.
    /// </summary>
    public async Task<bool> ValidarPrestadorParaPlanoAsync(DTOOdontoPlano plano)
    {
        Domain.Entities.Psv psv = await _repository.BuscarPsvPorCodAsync(plano.PsvCod);
        if (psv == null)
        {
            throw new SmartWarningException("Prestador de serviço não encontrado.");
        }

        Domain.Entities.Odonto odonto = await _repository.BuscarOdontoPorCodAsync(plano.OdontoCod);
        if (odonto == null)
        {
            throw new SmartWarningException("Registro do odontograma não encontrado.");
        }

        Domain.Entities.Pac pac = await _repository.BuscarPacPorRegAsync(odonto.OdontoPac);
        if (pac == null)
        {
            throw new SmartWarningException("Paciente não encontrado.");
        }

        // CPFs are compared after trimming, so "123 " and "123" match. The check is skipped when
        // either CPF is null or empty.
        if (!string.IsNullOrEmpty(psv.PsvCpf) &&
            !string.IsNullOrEmpty(pac.PacNumcpf) &&
            psv.PsvCpf.Trim() == pac.PacNumcpf.Trim())
        {
            throw new SmartWarningException("Não é possível adicionar procedimentos para um paciente com o mesmo cadastro do prestador de serviço.\n[CPF igual]");
        }

        return true;
    }
}
