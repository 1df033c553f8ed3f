/*
 * Translates records between the Ctl entity and DTOControleSinaisVitais, moving each field across
 * under a longer name. In both directions the NivelConsciencia code passes through
 * NormalizarCodigo, so stored and returned codes share one trimmed, upper-case form. Only the
 * DTO-to-entity direction adds rules: a missing DataHora is replaced by DateTime.MinValue, and Imc
 * is rounded and capped before it reaches the entity. The list methods apply the single-item
 * converters in order and turn a null input into an empty list.
 */
using Smart.Domain.Entities;
using Smart.Application.DTO.ControleSinaisVitais;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Smart.Application.Mapper.ControleSinaisVitais
{
    public class CtlDTOControleSinaisVitais
    {
        /// <summary>
        /// Blank or whitespace-only input maps to null instead of an empty string; any other value
        /// is trimmed and upper-cased with the invariant culture. For example, " a " becomes "A"
        /// and "   " becomes null.
        /// </summary>
        private static string NormalizarCodigo(string? valor)
        {
            return string.IsNullOrWhiteSpace(valor)
                ? null
                : valor.Trim().ToUpperInvariant();
        }
        // Converte Entity para DTO
        public static DTOControleSinaisVitais ToDto(Ctl entity)
        {
            // Null in, null out. On this path NivelConsciencia is the only field that gets
            // normalised; every other value reaches the DTO as stored.
            if (entity == null) return null;

            return new DTOControleSinaisVitais
            {
                Paciente = entity.CtlPac,
                Internacao = entity.CtlHsp,
                Temperatura = entity.CtlTemp,
                PulsoRadial = entity.CtlPr,
                TensaoArterialSistolica = entity.CtlTas,
                TensaoArterialDiastolica = entity.CtlTad,
                PressaoArterialMedia = entity.CtlPam,
                FrequenciaRespiratoria = entity.CtlResp,
                PressaoVenosaCentral = entity.CtlPvc,
                PressaoCapilarPulmonar = entity.CtlPcp,
                DebitoCardiaco = entity.CtlDc,
                Glicosuria = entity.CtlGlic,
                GlicemiaDigital = entity.CtlGlm,
                DataHora = entity.CtlDthr,
                PressaoIntraCraniana = entity.CtlPic,
                SatO2 = entity.CtlSato2,
                FrequenciaCardiaca = entity.CtlFc,
                RitmoCardiaco = entity.CtlRc,
                Dor = entity.CtlDor,
                Peso = entity.CtlPeso,
                Decubito = entity.CtlDecubito,
                NivelConsciencia = NormalizarCodigo(entity.CtlNivelConsciencia),
                PressaoNaoInvasiva = entity.CtlPni,
                DensidadeUrinaria = entity.CtlDensUri,
                PHUrinario = entity.CtlPhUri,
                UsuarioResponsavelRegistro = entity.CtlUsrLogin,
                DataRegistro = entity.CtlDthrReg,
                DelecaoLogica = entity.CtlDelLogica,
                UsuarioResponsavelDelecao = entity.CtlDelUsrLogin,
                DataDelecao = entity.CtlDelDthr,
                PAE = entity.CtlPae,
                Altura = entity.CtlAltura,
                GliSinal = entity.CtlGliSinal,
                ObsSh = entity.CtlObsSh,
                CdgSerie = entity.CtlCdgSerie,
                CdgNum = entity.CtlCdgNum,
                IndAss = entity.CtlIndAss,
                Dis = entity.CtlDis,
                Sis = entity.CtlSis,
                ConverPressao = entity.CtlConverPressao,
                ConverPeso = entity.CtlConverPeso,
                Utc = entity.CtlUtc,
                IndVerao = entity.CtlIndVerao,
                MotivoDelecao = entity.CtlMotivoDel,
                CircunferenciaAbdominal = entity.CtlCirAbdominal,
                Imc = entity.CtlImc,
                PerimetroCefalico = entity.CtlPc,
                PosAltResCod = entity.CtlPosAltResCod
            };
        }

        // Converte DTO para Entity
        public static Ctl ToEntity(DTOControleSinaisVitais dto)
        {
            if (dto == null) return null;

            // Stays null when the DTO has no Imc, so an absent value is stored as null rather than
            // zero.
            decimal? imcNormalizado = null;
            if (dto.Imc.HasValue)
            {
                // Rounds to two decimals, sending midpoints away from zero: 24.345 becomes 24.35,
                // where banker's rounding would give 24.34.
                var imcArredondado = decimal.Round(dto.Imc.Value, 2, MidpointRounding.AwayFromZero);

                // The limit is checked after rounding, so 999.994 is accepted as 999.99, while
                // 999.995 rounds to 1000.00 and throws. Only the upper bound is tested, so
                // negative values pass.
                if (imcArredondado > 999.99m)
                    throw new Exception("IMC excede o limite permitido.");

                imcNormalizado = imcArredondado;
            }

            // DataHora is optional on the DTO, but the entity always gets a value:
            // DateTime.MinValue when none was sent. NivelConsciencia is normalised again here, so
            // codes sent in lower case or with padding are stored upper-case and trimmed.
            return new Ctl
            {
                CtlPac = dto.Paciente,
                CtlHsp = dto.Internacao,
                CtlTemp = dto.Temperatura,
                CtlPr = dto.PulsoRadial,
                CtlTas = dto.TensaoArterialSistolica,
                CtlTad = dto.TensaoArterialDiastolica,
                CtlPam = dto.PressaoArterialMedia,
                CtlResp = dto.FrequenciaRespiratoria,
                CtlPvc = dto.PressaoVenosaCentral,
                CtlPcp = dto.PressaoCapilarPulmonar,
                CtlDc = dto.DebitoCardiaco,
                CtlGlic = dto.Glicosuria,
                CtlGlm = dto.GlicemiaDigital,
                CtlDthr = dto.DataHora.HasValue ? dto.DataHora.Value : DateTime.MinValue,
                CtlPic = dto.PressaoIntraCraniana,
                CtlSato2 = dto.SatO2,
                CtlFc = dto.FrequenciaCardiaca,
                CtlRc = dto.RitmoCardiaco,
                CtlDor = dto.Dor,
                CtlPeso = dto.Peso,
                CtlDecubito = dto.Decubito,
                CtlNivelConsciencia = NormalizarCodigo(dto.NivelConsciencia),
                CtlPni = dto.PressaoNaoInvasiva,
                CtlDensUri = dto.DensidadeUrinaria,
                CtlPhUri = dto.PHUrinario,
                CtlUsrLogin = dto.UsuarioResponsavelRegistro,
                CtlDthrReg = dto.DataRegistro,
                CtlDelLogica = dto.DelecaoLogica,
                CtlDelUsrLogin = dto.UsuarioResponsavelDelecao,
                CtlDelDthr = dto.DataDelecao,
                CtlPae = dto.PAE,
                CtlAltura = dto.Altura,
                CtlGliSinal = dto.GliSinal,
                CtlObsSh = dto.ObsSh,
                CtlCdgSerie = dto.CdgSerie,
                CtlCdgNum = dto.CdgNum,
                CtlIndAss = dto.IndAss,
                CtlDis = dto.Dis,
                CtlSis = dto.Sis,
                CtlConverPressao = dto.ConverPressao,
                CtlConverPeso = dto.ConverPeso,
                CtlUtc = dto.Utc,
                CtlIndVerao = dto.IndVerao,
                CtlMotivoDel = dto.MotivoDelecao,
                CtlCirAbdominal = dto.CircunferenciaAbdominal,
                CtlImc = imcNormalizado,
                CtlPc = dto.PerimetroCefalico,
                CtlPosAltResCod = dto.PosAltResCod
            };
        }

        // Converte lista de Entity para lista de DTO
        public static List<DTOControleSinaisVitais> ToDtoList(IEnumerable<Ctl> entities)
        {
            // A null sequence yields an empty list, and null items become null DTOs.
            if (entities == null) return new List<DTOControleSinaisVitais>();
            return entities.Select(ToDto).ToList();
        }

        // Converte lista de DTO para lista de Entity
        public static List<Ctl> ToEntityList(IEnumerable<DTOControleSinaisVitais> dtos)
        {
            // ToList converts eagerly, so a single item whose Imc is over the limit makes the
            // whole call throw, and no partial list is returned.
            if (dtos == null) return new List<Ctl>();
            return dtos.Select(ToEntity).ToList();
        }
    }
}
