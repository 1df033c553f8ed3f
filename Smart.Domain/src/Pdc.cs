/*
 * Holds one flat record of optional text, number and date values in an enabled nullable context,
 * plus a required link to a Pac object. The class has no methods or checks. Every property is a
 * plain auto-property, so values are stored exactly as assigned and nothing keeps related groups
 * of fields consistent. Every property except PdcPacReg starts null on a new instance. That
 * includes the navigation, despite its non-nullable type, so consumers must null-check before use.
 */
#nullable enable
using System;

namespace Smart.Domain.Entities;

public class Pdc
{
    /// <summary>
    /// PdcPacReg is a value type, so an unset instance reads 0 rather than null. The class does not
    /// tie this number to the Pac held in PdcPacRegNavigation, so changing one leaves the other as
    /// it was.
    /// </summary>
    public int PdcPacReg { get; set; }

    /// <summary>
    /// The ? on string members is only a compile-time annotation here. Nothing rejects empty or
    /// whitespace strings at run time.
    /// </summary>
    public string? PdcNomePai { get; set; }

    public string? PdcReligiao { get; set; }

    public string? PdcNacionalidade { get; set; }

    public string? PdcObs { get; set; }

    /// <summary>
    /// The RespFin members and the later RespLegal members are independent sets, and assigning one
    /// group never fills the other.
    /// </summary>
    public string? PdcRespFinCpf { get; set; }

    public string? PdcRespFinNome { get; set; }

    public string? PdcRespFinRg { get; set; }

    public string? PdcRespFinEnd { get; set; }

    public string? PdcRespFinCompl { get; set; }

    public string? PdcRespFinCep { get; set; }

    /// <summary>
    /// PdcRespFinCde is a decimal? rather than a string, so leading zeros are lost: 0012 stored
    /// here reads back as 12.
    /// </summary>
    public decimal? PdcRespFinCde { get; set; }

    public string? PdcRespFinFone1 { get; set; }

    public string? PdcRespFinFone2 { get; set; }

    public string? PdcCor { get; set; }

    public string? PdcGrauInstr { get; set; }

    public string? PdcApelido { get; set; }

    public string? PdcContato { get; set; }

    public string? PdcContatoEnd { get; set; }

    public string? PdcContatoParent { get; set; }

    public string? PdcContatoCep { get; set; }

    public string? PdcContatoFone { get; set; }

    public string? PdcContatoCompl { get; set; }

    public string? PdcProced { get; set; }

    public string? PdcIndicTipo { get; set; }

    public string? PdcIndicDetalhe { get; set; }

    public string? PdcNaturalidade { get; set; }

    /// <summary>
    /// These are five separate slots rather than a collection. The class sets no order, so gaps
    /// such as Dep2 null with Dep3 set are allowed, and a sixth value has nowhere to go.
    /// </summary>
    public string? PdcDep1 { get; set; }

    public string? PdcDep2 { get; set; }

    public string? PdcDep3 { get; set; }

    public string? PdcDep4 { get; set; }

    public string? PdcDep5 { get; set; }

    public string? PdcRespFinParent { get; set; }

    public string? PdcCertNum { get; set; }

    /// <summary>
    /// PdcCertLivro is an int? while PdcCertLivro2 is a separate string. The class never copies
    /// between them, so a value set in one is not seen in the other.
    /// </summary>
    public int? PdcCertLivro { get; set; }

    public int? PdcCertFolha { get; set; }

    public string? PdcCertComarca { get; set; }

    public string? PdcCertSubdist { get; set; }

    public DateTime? PdcCertDtEmis { get; set; }

    public string? PdcEmpresa { get; set; }

    public string? PdcOutroDocTipo { get; set; }

    public string? PdcOutroDocNum { get; set; }

    public string? PdcNaturalidadeUf { get; set; }

    public string? PdcCertLivro2 { get; set; }

    public string? PdcRespFinNaturalidade { get; set; }

    public string? PdcRespFinNacionalidade { get; set; }

    public string? PdcRnStatus { get; set; }

    public string? PdcRnGemelar { get; set; }

    public string? PdcRnPrematuro { get; set; }

    public int? PdcRnPremIdGest { get; set; }

    public string? PdcRnAmamentado { get; set; }

    public string? PdcRnTransfusao { get; set; }

    public DateTime? PdcRnTransfDt { get; set; }

    public string? PdcCoopetativa { get; set; }

    /// <summary>
    /// Being decimal?, fractional values are kept exactly, and this class applies no unit or range
    /// check.
    /// </summary>
    public decimal? PdcRnPesoAoNascer { get; set; }

    public string? PdcRnAntibiotico { get; set; }

    public string? PdcRnAlimentacao { get; set; }

    public decimal? PdcRespFinEndNum { get; set; }

    public string? PdcIndBrasileiro { get; set; }

    public string? PdcPaiSigla { get; set; }

    public DateTime? PdcDataEntradaBrasil { get; set; }

    public string? PdcIndFrequentaEscola { get; set; }

    public string? PdcCojCod { get; set; }

    public string? PdcPisPasep { get; set; }

    public string? PdcTitEleitor { get; set; }

    public string? PdcTitEleitorZona { get; set; }

    public string? PdcTitEleitorSecao { get; set; }

    public string? PdcCerCod { get; set; }

    public decimal? PdcNaturalidadeCdeCod { get; set; }

    public string? PdcRespLegalNome { get; set; }

    public string? PdcRespLegalFone { get; set; }

    public string? PdcDomTipo { get; set; }

    public string? PdcDomTratAgua { get; set; }

    public int? PdcDomNumComodos { get; set; }

    public string? PdcDomAbastAgua { get; set; }

    public string? PdcDomIntEnergiaEletrica { get; set; }

    public string? PdcDomEsgotSanit { get; set; }

    public string? PdcDomDestLixo { get; set; }

    public string? PdcDomCobertoPor { get; set; }

    public string? PdcRespFinEmail { get; set; }

    public string? PdcIdiomas { get; set; }

    public string? PdcSEtniaCod { get; set; }

    public DateTime? PdcRnStatusDthr { get; set; }

    public string? PdcTipoPessoaRespFin { get; set; }

    public int? PdcTipoIcms { get; set; }

    public string? PdcIndicEmail { get; set; }

    public DateTime? PdcRespFinNasc { get; set; }

    public string? PdcRespFinZona { get; set; }

    public string? PdcRespFinUf { get; set; }

    public string? PdcRespFinIndTipo { get; set; }

    public string? PdcSinDown { get; set; }

    public string? PdcContatoEndBairro { get; set; }

    public decimal? PdcContatoEndCde { get; set; }

    public string? PdcContatoEndCepTit { get; set; }

    public decimal? PdcContatoEndNum { get; set; }

    public string? PdcContatoEndPai { get; set; }

    public string? PdcContatoEndUf { get; set; }

    public DateTime? PdcDataEmissaoPassaporte { get; set; }

    public DateTime? PdcDataNaturalizacao { get; set; }

    public DateTime? PdcDataValidadePassaporte { get; set; }

    public string? PdcGenero { get; set; }

    public string? PdcNumPassaporte { get; set; }

    public string? PdcPaisEmissorPassaporte { get; set; }

    public string? PdcRespFinEndBairro { get; set; }

    public string? PdcRespFinEndCepTit { get; set; }

    public string? PdcRespFinEndPai { get; set; }

    public string? PdcRespLegalCep { get; set; }

    public DateTime? PdcRespLegalDataEntPai { get; set; }

    public DateTime? PdcRespLegalDataNatural { get; set; }

    public string? PdcRespLegalEnd { get; set; }

    public string? PdcRespLegalEndBairro { get; set; }

    public decimal? PdcRespLegalEndCde { get; set; }

    public string? PdcRespLegalEndCepTit { get; set; }

    public string? PdcRespLegalEndCompl { get; set; }

    public decimal? PdcRespLegalEndNum { get; set; }

    public string? PdcRespLegalEndPai { get; set; }

    public string? PdcRespLegalEndUf { get; set; }

    public string? PdcRespLegalIndBrasileiro { get; set; }

    public string? PdcRespLegalOutroDocNum { get; set; }

    public string? PdcRespLegalOutroDocTipo { get; set; }

    public string? PdcRespLegalPaiSigla { get; set; }

    public string? PdcRespLegalParentesco { get; set; }

    public string? PdcRespLegalSituacao { get; set; }

    public string? PdcTipoNacionalidade { get; set; }

    /// <summary>
    /// PdcUtc and PdcIndVerao are stored as text. Nothing in this class parses them or applies them
    /// to the DateTime? members, which keep whatever Kind the caller gave.
    /// </summary>
    public string? PdcUtc { get; set; }

    public string? PdcIndVerao { get; set; }

    public string? PdcRespFinOutroDocTipo { get; set; }

    public string? PdcRespFinOutroDocNum { get; set; }

    public DateTime? PdcRespFinDataEntradaBr { get; set; }

    public string? PdcRespFinIndBrasileiro { get; set; }

    public string? PdcRespFinPaiSigla { get; set; }

    public DateTime? PdcRespLegalDtEntradaBr { get; set; }

    public DateTime? PdcRespFinDataNatural { get; set; }

    public string? PdcDomIndRua { get; set; }

    public string? PdcNomeEmpresa { get; set; }

    public string? PdcPReferencia { get; set; }

    public string? PdcTercNumrg { get; set; }

    public string? PdcNitCnsRespLegal { get; set; }

    public string? PdcRespLegalAssTermo { get; set; }

    public string? PdcRegCartao { get; set; }

    public string? PdcRespInscMun { get; set; }

    /// <summary>
    /// The null! initializer only silences the non-nullable warning. A fresh Pdc still holds null
    /// here until a Pac is assigned, so member access on it throws NullReferenceException. Being
    /// virtual, it can be overridden by a derived type.
    /// </summary>
    public virtual Pac PdcPacRegNavigation { get; set; } = null!;
}
