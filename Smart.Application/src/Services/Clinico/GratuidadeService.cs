/*
 * Reports how much of a service or material item's free allowance a patient has used. The item's
 * free-use rule is read from the repository, and the code turns its period in months into a
 * lookback window ending at dtFimConsulta. It then has the repository count this patient's uses of
 * the item inside that window, and returns the allowed and used quantities together.
 */
using Smart.Application.DTO.ServicoMaterialKit;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.ServiceUtil;
using Ini = Smart.Application.ServiceUtil.Ini;
using Smart.Application.Services.Cadastros;
using Smart.Domain.Entities;
using System;
using System.Threading.Tasks;

namespace Smart.Application.Services.Clinico
{
    public class GratuidadeService
    {
        private readonly Ini _ini;
        private readonly FusoHorario _fusoHorario;
        private readonly Auditoria _auditoria;
        private readonly IUnitOfWork _unitOfWork;
        private readonly IGratuidadeRepository _gratuidadeRepository;
        private readonly IRequestContext _requestContext;
        private readonly ControleDeAcessoService _controleDeAcessoService;

        public GratuidadeService(IGratuidadeRepository gratuidadeRepository, IRequestContext requestContext, Ini ini
            , FusoHorario fusoHorario, ControleDeAcessoService controleDeAcessoService, Auditoria auditoria, IUnitOfWork unitOfWork
        )
        {
            _gratuidadeRepository = gratuidadeRepository;
            _requestContext = requestContext;
            _ini = ini;
            _fusoHorario = fusoHorario;
            _auditoria = auditoria;
            _unitOfWork = unitOfWork;
            _controleDeAcessoService = controleDeAcessoService;
        }

        public async Task<DTOSmkGratuidade> ObterContadorGratuidadeServico(string smkCod, string smkTipo, int pacReg, DateTime dtFimConsulta)
        {
            DTOSmkGratuidade dtoRetorno = new DTOSmkGratuidade { smkCod = smkCod, smkTipo = smkTipo };

            SscSmkFree smkFree = await _gratuidadeRepository.BuscarSmkFreeAsync(smkCod, smkTipo);

            if (smkFree == null)
            {
                // With no free-use rule for the item, only the code and type are filled in and no
                // count is made.
                return dtoRetorno;
            }

            short smkPrdFree = smkFree.SmkPrdFree;
            // A zero period is treated as 999 months, so the window looks back roughly 83 years: a
            // period of 6 starts six months before dtFimConsulta, but 0 starts 999 months before
            // it.
            if (smkPrdFree == 0) smkPrdFree = 999;

            // AddMonths clamps to the target month's length, so going back from the 31st into a
            // 30-day month lands on the 30th.
            DateTime dtInicioConsulta = dtFimConsulta.AddMonths(-smkPrdFree);

            int qtdCobrado = await _gratuidadeRepository.ContarGratuidadeServico(smkCod, smkTipo, pacReg, dtInicioConsulta, dtFimConsulta);

            dtoRetorno.smkCod = smkCod;
            dtoRetorno.smkTipo = smkTipo;
            dtoRetorno.smkQtdFree = smkFree.SmkQtdFree;
            // The count from the window becomes the used figure shown beside the allowed free
            // quantity.
            dtoRetorno.smkQtdFreeUtilizada = qtdCobrado;

            return dtoRetorno;

        }

    }
}
