/*
 * Turns prescription records into the DTOs used for patient summaries and search results. It maps
 * single-letter type codes to labels, builds "label: text" descriptions, and looks up display
 * names in dictionaries the caller supplies. The only shared state is a static read-only label
 * table, so one instance can serve concurrent calls.
 */
using System.Collections.Generic;
using System.Linq;
using Smart.Application.DTO.Prescricao;
using Smart.Application.DTO.RegistroClinico;
using Smart.Application.Mapper.Prescricao;
using Smart.Application.Mapper.RegistroClinico;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Clinico.Prescricao;

public sealed class PrescricaoResumoService
{
    /// <summary>
    /// Used only by MontarDescricaoPsc; unlike MapTipo it covers M and X but not E.
    /// </summary>
    private static readonly IReadOnlyDictionary<string, string> TiposDescricaoPrescricao = new Dictionary<string, string>
    {
        { "M", "Medicamento" },
        { "X", "Medicamento Extra" },
        { "A", "Atividade" },
        { "D", "Dieta" },
        { "P", "Procedimento" }
    };

    /// <summary>
    /// The match is exact and case-sensitive, so null, "M", "X" or "a" all give "Outros".
    /// </summary>
    public string MapTipo(string tipo)
    {
        return tipo switch
        {
            "A" => "Atividade",
            "D" => "Dieta",
            "P" => "Procedimento",
            "E" => "Esquema Terapêutico",
            _ => "Outros"
        };
    }

    public DTOItemBusca ClonarItemBuscaParaExibicao(DTOItemBusca origem)
    {
        // TipoItem wins over AdpTipo; if both are null, MapTipo receives the source's Tipo. For
        // example, TipoItem null and AdpTipo "D" give Tipo "Dieta" and TipoItem "D".
        var tipo = origem.TipoItem ?? origem.AdpTipo;

        return new DTOItemBusca
        {
            Tipo = MapTipo(tipo ?? origem.Tipo),
            TipoItem = tipo,
            Codigo = origem.Codigo,
            Nome = origem.Nome,
            BulMed = origem.BulMed,
            BulApr = origem.BulApr,
            BulVia = origem.BulVia,
            BulDose = origem.BulDose,
            BulUnid = origem.BulUnid,
            BulUso = origem.BulUso,
            BulModo = origem.BulModo,
            BulObs = origem.BulObs,
            BulRotulo = origem.BulRotulo,
            BulIndMav = origem.BulIndMav,
            AdpTipo = origem.AdpTipo,
            AdpCod = origem.AdpCod,
            AdpNome = origem.AdpNome,
            AdpCont = origem.AdpCont,
            AdpCidCod = origem.AdpCidCod,
            AdpAbrev = origem.AdpAbrev,
            AdpNomeExtendido = origem.AdpNomeExtendido,
            AdpBusCod = origem.AdpBusCod,
            AdpIdxN1 = origem.AdpIdxN1
        };
    }

    /// <summary>
    /// Example: tpRec "X" and whitespace-only pscTxt give "Medicamento Extra: Sem descrição", while
    /// tpRec "E" gives "Outro: …".
    /// </summary>
    public string MontarDescricaoPsc(string? tpRec, string? pscTxt)
    {
        var label = !string.IsNullOrWhiteSpace(tpRec) && TiposDescricaoPrescricao.TryGetValue(tpRec, out var descricao)
            ? descricao
            : "Outro";

        var txt = string.IsNullOrWhiteSpace(pscTxt) ? "Sem descrição" : pscTxt;
        return $"{label}: {txt}";
    }

    public DTORegistrosPaciente CriarResumoApmBase(Apm apm, string psvTrat, string psvNome)
    {
        var resumo = ApmDTORegistrosPaciente.ToDto(apm);
        // Throws InvalidOperationException if the mapped record has no ApmDthr.
        resumo.RclDthr = resumo.ApmDthr!.Value;
        resumo.RclTipo = "APM";
        resumo.SmkRot = "RECEITA";
        // Trim drops the stray space when either part is empty.
        resumo.PsvNome = $"{psvTrat} {psvNome}".Trim();
        resumo.PacReg = apm.ApmPac;
        resumo.ApmTipo = apm.ApmTipo;

        // Only a positive integration code relabels the summary as an external prescription; zero
        // keeps "RECEITA".
        if (apm.ApmCodIntegraNexodata > 0)
        {
            resumo.ApmCodIntegraNexodata = apm.ApmCodIntegraNexodata;
            resumo.SmkRot = "RECEITA EXTERNA MEVO";
        }

        return resumo;
    }

    /// <summary>
    /// In full mode every field comes from the mapper and three are then overridden. Otherwise only
    /// those three fields are filled. ToList enumerates prescricoes once in either mode.
    /// </summary>
    public List<DTOPscResumo> CriarItensResumoPsc(
        IEnumerable<Psc> prescricoes,
        bool mapearPrescricaoCompleta,
        IReadOnlyDictionary<string, string>? bulNomes = null,
        IReadOnlyDictionary<string, string>? adpNomes = null,
        IReadOnlySet<string>? codigosMedicamentosMav = null)
    {
        if (mapearPrescricaoCompleta)
        {
            return prescricoes.Select(psc =>
            {
                var dto = PscDTOPscResumo.ToDto(psc);
                dto.PscTxt = MontarDescricaoPsc(psc.PscTip, psc.PscTxt);
                dto.PscNome = ResolverPscNome(psc, bulNomes, adpNomes);
                dto.PscBulIndMav = EhMedicamentoMav(psc, codigosMedicamentosMav) ? "S" : null;
                return dto;
            }).ToList();
        }

        return prescricoes.Select(psc => new DTOPscResumo
        {
            PscTxt = MontarDescricaoPsc(psc.PscTip, psc.PscTxt),
            PscNome = ResolverPscNome(psc, bulNomes, adpNomes),
            PscBulIndMav = EhMedicamentoMav(psc, codigosMedicamentosMav) ? "S" : null
        }).ToList();
    }

    /// <summary>
    /// Only type "M" is checked, not "X". A null set or a blank code gives false.
    /// </summary>
    private static bool EhMedicamentoMav(Psc psc, IReadOnlySet<string>? codigosMedicamentosMav)
    {
        return psc.PscTip == "M"
            && !string.IsNullOrWhiteSpace(psc.PscCod)
            && codigosMedicamentosMav?.Contains(psc.PscCod) == true;
    }

    private static string? ResolverPscNome(
        Psc psc,
        IReadOnlyDictionary<string, string>? bulNomes,
        IReadOnlyDictionary<string, string>? adpNomes)
    {
        // Medicamentos (M) e medicamentos extra (X) usam PscCod como chave
        if (psc.PscTip is "M" or "X")
        {
            // A missing code or dictionary yields null rather than an error.
            if (string.IsNullOrEmpty(psc.PscCod) || bulNomes == null)
                return null;

            return bulNomes.TryGetValue(psc.PscCod, out var nome) ? nome : null;
        }

        // Itens ADP (Atividades, Dietas, Procedimentos, Esquemas) usam PscTip + PscAdp como chave composta
        if (psc.PscTip is "A" or "D" or "P" or "E")
        {
            if (string.IsNullOrEmpty(psc.PscAdp) || adpNomes == null)
                return null;

            // The composite key has the form "D|123", so adpNomes must be keyed the same way.
            var chave = $"{psc.PscTip}|{psc.PscAdp}";
            return adpNomes.TryGetValue(chave, out var nome) ? nome : null;
        }

        // Prescrição externa — nome fixo
        if (psc.PscTip == "I")
            return "RECEITA EXTERNA MEVO";

        // Any other type, including null, has no display name.
        return null;
    }
}
