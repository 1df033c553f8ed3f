/*
 * Decides whether a dental plan item hits a restriction by choosing one area validator from the
 * plan's codes. The codes are checked in a fixed order: tooth, arcada, hemiarco, sextante, then
 * local. The chosen validator returns a message. A non-empty message marks the result as
 * restricted and carries that text, while a null or empty message leaves the fresh DTORestricao
 * untouched.
 */
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Services.Clinico.Odontograma;
using Smart.Application.ServiceUtil;
using System.Threading.Tasks;

namespace Smart.Application.Services.Clinico
{
    public class RegrasOdontogramaService
    {
        /// <summary>
        /// Five area validators, all built in the constructor from the same restriction repository
        /// and FusoHorario instances.
        /// </summary>
        private readonly RegrasOdontogramaDenteRestricoesService _denteRestricoes;
        private readonly RegrasOdontogramaArcadaRestricoesService _arcadaRestricoes;
        private readonly RegrasOdontogramaHemiarcoRestricoesService _hemiarcoRestricoes;
        private readonly RegrasOdontogramaSextanteRestricoesService _sextanteRestricoes;
        private readonly RegrasOdontogramaLocalRestricoesService _localRestricoes;

        public RegrasOdontogramaService(IOdontogramaRestricaoRepository restricaoRepository, FusoHorario fusoHorario)
        {
            _denteRestricoes = new RegrasOdontogramaDenteRestricoesService(restricaoRepository, fusoHorario);
            _arcadaRestricoes = new RegrasOdontogramaArcadaRestricoesService(restricaoRepository, fusoHorario);
            _hemiarcoRestricoes = new RegrasOdontogramaHemiarcoRestricoesService(restricaoRepository, fusoHorario);
            _sextanteRestricoes = new RegrasOdontogramaSextanteRestricoesService(restricaoRepository, fusoHorario);
            _localRestricoes = new RegrasOdontogramaLocalRestricoesService(restricaoRepository, fusoHorario);
        }

        /// <summary>
        /// Because the checks form an else-if chain, a plan with DenteCod 11 and OdontoArcadaCod 2
        /// is checked against tooth rules only, and the arcada rules never run for it. If no code
        /// is above zero, no validator is called and an unrestricted result is returned.
        /// </summary>
        public async Task<DTORestricao> ValidaRestricaoAsync(DTOOdontoPlano plano)
        {
            DTORestricao restricao = new DTORestricao();

            if (plano.DenteCod > 0)
            {
                // Only null or an empty string counts as passing. Any other text, even whitespace
                // alone, becomes the restriction message.
                var mensagem = await _denteRestricoes.ValidarAsync(plano);
                if (!string.IsNullOrEmpty(mensagem))
                {
                    restricao.Restriction = true;
                    restricao.RestrictionMessage = mensagem;
                    return restricao;
                }
            }
            else if (plano.OdontoArcadaCod > 0)
            {
                var mensagem = await _arcadaRestricoes.ValidarAsync(plano);
                if (!string.IsNullOrEmpty(mensagem))
                {
                    restricao.Restriction = true;
                    restricao.RestrictionMessage = mensagem;
                    return restricao;
                }
            }
            else if (plano.OdontoHemiarcoCod > 0)
            {
                var mensagem = await _hemiarcoRestricoes.ValidarAsync(plano);
                if (!string.IsNullOrEmpty(mensagem))
                {
                    restricao.Restriction = true;
                    restricao.RestrictionMessage = mensagem;
                    return restricao;
                }
            }
            else if (plano.OdontoSextanteCod > 0)
            {
                var mensagem = await _sextanteRestricoes.ValidarAsync(plano);
                if (!string.IsNullOrEmpty(mensagem))
                {
                    restricao.Restriction = true;
                    restricao.RestrictionMessage = mensagem;
                    return restricao;
                }
            }
            else if (plano.OdontoLocalCod > 0)
            {
                var mensagem = await _localRestricoes.ValidarAsync(plano);
                if (!string.IsNullOrEmpty(mensagem))
                {
                    restricao.Restriction = true;
                    restricao.RestrictionMessage = mensagem;
                    return restricao;
                }
            }

            // Reached when no code was above zero or the chosen validator returned no message;
            // Restriction and RestrictionMessage then keep the values a new DTORestricao starts
            // with.
            return restricao;
        }
    }
}
