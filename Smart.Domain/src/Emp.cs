/*
 * Holds one Emp record as a flat set of auto-properties with no logic of their own. Every value is
 * read and written directly, and nothing in the class validates, derives or cross-checks values.
 * Nullable types (string?, int?, decimal?, DateTime?) mark members that may be absent, while the
 * few non-nullable value types read as zero until assigned. The class is partial, so another
 * declaration of Emp may add members or behaviour. Two navigation members let an Emp point at one
 * other Emp and hold a collection of Emp instances, and the class does nothing to keep the two
 * consistent.
 */
using System;
using System.Collections.Generic;

namespace Smart.Domain.Entities;

public partial class Emp
{
    /// <summary>
    /// Non-nullable int, so a new instance holds 0 here until it is set. No generation or
    /// uniqueness check happens in this class.
    /// </summary>
    public int EmpCod { get; set; }

    /// <summary>
    /// Codes in this class mix types: some are string, some int? and some decimal?. EvtCnvCod in
    /// Evt is also a string, while ExmCnvCod in Exm is int?, so comparing these values needs an
    /// explicit conversion.
    /// </summary>
    public string? EmpCnvCod { get; set; }

    /// <summary>
    /// Nullable int with no range check, so null, zero and negative values are all accepted.
    /// </summary>
    public int? EmpPacReg { get; set; }

    public int? EmpPsvCod { get; set; }

    public string? EmpFneCod { get; set; }

    public string? EmpInscMun { get; set; }

    public string? EmpInscEst { get; set; }

    public string? EmpCgc { get; set; }

    public string? EmpEnd { get; set; }

    public string? EmpComp { get; set; }

    /// <summary>
    /// Declared decimal? rather than int?, so comparing it with an int code needs a conversion, and
    /// fractional values are not rejected.
    /// </summary>
    public decimal? EmpCdeCod { get; set; }

    public string? EmpUfeSigla { get; set; }

    public string? EmpPaiSigla { get; set; }

    public string? EmpCep { get; set; }

    public string? EmpFone { get; set; }

    public string? EmpFax { get; set; }

    public string? EmpContato { get; set; }

    public string? EmpContrato { get; set; }

    public string? EmpRazSoc { get; set; }

    public string? EmpNomeFantasia { get; set; }

    public string? EmpStatus { get; set; }

    public string? EmpCcrCod { get; set; }

    public string? EmpCfoCod { get; set; }

    public string? EmpEmail { get; set; }

    public string? EmpHomepage { get; set; }

    /// <summary>
    /// This member and the other ...Padrao decimals have no range check. Null stays distinct from
    /// 0, so callers must decide how a missing value is treated before using it in arithmetic.
    /// </summary>
    public decimal? EmpIssPadrao { get; set; }

    public decimal? EmpInssPadrao { get; set; }

    public decimal? EmpIrrfPadrao { get; set; }

    public string? EmpObs { get; set; }

    public decimal? EmpCctCod { get; set; }

    public string? EmpCpf { get; set; }

    public string? EmpFisJur { get; set; }

    public string? EmpPgBanco { get; set; }

    public string? EmpPgAgencia { get; set; }

    public string? EmpPgConta { get; set; }

    /// <summary>
    /// Flag-like members such as this one are free strings. The class accepts any text, an empty
    /// string or null, so any allowed-value rule has to live in the code that writes them.
    /// </summary>
    public string? EmpIndAbc { get; set; }

    public decimal? EmpPisPadrao { get; set; }

    public decimal? EmpCofinsPadrao { get; set; }

    public decimal? EmpCsslPadrao { get; set; }

    public string? EmpIndSmkEtiContador { get; set; }

    public string? EmpCodExterno { get; set; }

    public string? EmpIdDeposito { get; set; }

    public string? EmpIndHospital { get; set; }

    public string? EmpRazSocExtendida { get; set; }

    public decimal? EmpCctCodAtivo { get; set; }

    public string? EmpInstruc { get; set; }

    public string? EmpPgAgenciaNome { get; set; }

    public decimal? EmpCctCodAdiant { get; set; }

    public decimal? EmpCctCodReceita { get; set; }

    public decimal? EmpCctCodReceitaHeExt { get; set; }

    public string? EmpCnes { get; set; }

    public string? EmpCrModeloImport { get; set; }

    public string? EmpDiretor { get; set; }

    public string? EmpUnimedBh { get; set; }

    public string? EmpB2bExpValor { get; set; }

    public string? EmpCcrCodNpad { get; set; }

    public string? EmpCcrConsig { get; set; }

    public decimal? EmpCctCodConsigTrans { get; set; }

    public decimal? EmpCctCodCrComplemento { get; set; }

    public decimal? EmpCctCodEmprest { get; set; }

    public decimal? EmpCctCodGlosa { get; set; }

    public decimal? EmpCctCodNp { get; set; }

    public decimal? EmpCctCodProvCr { get; set; }

    public string? EmpCfoCodCofins { get; set; }

    public string? EmpCfoCodCsll { get; set; }

    public string? EmpCfoCodInss { get; set; }

    public string? EmpCfoCodIrrf { get; set; }

    public string? EmpCfoCodIss { get; set; }

    public string? EmpCfoCodPis { get; set; }

    public string? EmpCgcApac { get; set; }

    public string? EmpChaveSline { get; set; }

    public string? EmpDiretorCns { get; set; }

    public string? EmpDiretorCpf { get; set; }

    /// <summary>
    /// DateTime? carries no time-zone rule here, and whatever Kind the caller assigns is kept
    /// unchanged.
    /// </summary>
    public DateTime? EmpDtVencAlvara { get; set; }

    public string? EmpEmsEspecDoc { get; set; }

    public string? EmpEndNum { get; set; }

    public string? EmpEndTpLog { get; set; }

    public string? EmpIndCrExigeNf { get; set; }

    public string? EmpNumPisPasepNit { get; set; }

    public string? EmpSusCodUps { get; set; }

    public string? EmpSusCodUpsApac { get; set; }

    public string? EmpTipo { get; set; }

    public string? EmpTissCodOper { get; set; }

    public string? EmpTissIndLoteContador { get; set; }

    public string? EmpTissIndNamespace { get; set; }

    /// <summary>
    /// Nullable int with no sign restriction, so a negative value is stored as given.
    /// </summary>
    public int? EmpTissLoteDelta { get; set; }

    public string? EmpCelular { get; set; }

    public string? EmpTissIndLoteExplicito { get; set; }

    public string? EmpB2bUrl { get; set; }

    public string? EmpNire { get; set; }

    public string? EmpSuframa { get; set; }

    public decimal? EmpLimiteContrib { get; set; }

    public string? EmpLinkWeblaudos { get; set; }

    public string? EmpOrizonLogin { get; set; }

    public string? EmpOrizonSenha { get; set; }

    public string? EmpOrizonTerminal { get; set; }

    public string? EmpOrizonCodPrestador { get; set; }

    public string? EmpWeblaudosTpImport { get; set; }

    /// <summary>
    /// This is int?, while the other EmpCctCod... members are decimal?, so code that handles them
    /// together must convert between the two types.
    /// </summary>
    public int? EmpCctCodReceitaCaixaPj { get; set; }

    public string? EmpCertificadoSerialnumber { get; set; }

    public string? EmpIssRetLivroe { get; set; }

    public string? EmpNaturezaOperacao { get; set; }

    public string? EmpOptanteSimples { get; set; }

    public string? EmpIncentivadorCultural { get; set; }

    public string? EmpRpsRangeSerie { get; set; }

    /// <summary>
    /// The range members (series, start, end, alert, expiry date and counter) are independent
    /// nullable values. Nothing here relates them to one another, for example by keeping
    /// EmpRpsRangeContador between EmpRpsRangeIni and EmpRpsRangeFim, so any such rule must be
    /// enforced by whoever updates them.
    /// </summary>
    public int? EmpRpsRangeIni { get; set; }

    public int? EmpRpsRangeFim { get; set; }

    public int? EmpRpsRangeAlerta { get; set; }

    public DateTime? EmpRpsRangeDtValidade { get; set; }

    public int? EmpRpsRangeContador { get; set; }

    public string? EmpCnae { get; set; }

    public string? EmpUnidSusSihd { get; set; }

    public string? EmpIndCpgExpContab { get; set; }

    public string? EmpTesCod { get; set; }

    public string? EmpEndBairro { get; set; }

    public string? EmpCnpjMantenedora { get; set; }

    public string? EmpIssEscopo { get; set; }

    public string? EmpInstFature { get; set; }

    public string? EmpB2bPadrao { get; set; }

    public int? EmpCro { get; set; }

    public string? EmpPgTpConta { get; set; }

    public int? EmpPfNumDep { get; set; }

    public decimal? EmpPfPercPensao { get; set; }

    public string? EmpTissVersao { get; set; }

    /// <summary>
    /// Unlike most codes in this class, this int is non-nullable, so an unassigned value reads as
    /// 0, not null.
    /// </summary>
    public int EmpPensaoEmpCod { get; set; }

    public string? EmpTissIndNrLoteGuias { get; set; }

    public string? EmpB2bElbCod { get; set; }

    public string? EmpNfeIndSorocabaIss { get; set; }

    public decimal? EmpCctCodRomaneioEmprest { get; set; }

    public int? EmpSpedCodIncTrib { get; set; }

    public int? EmpSpedIndAproCred { get; set; }

    public int? EmpSpedCodTipoCont { get; set; }

    public string? EmpCpiCod { get; set; }

    public string? EmpCcrCodEncContas { get; set; }

    public string? EmpCodRemessa { get; set; }

    public string? EmpInst1Boleto { get; set; }

    public string? EmpInst2Boleto { get; set; }

    public decimal? EmpCctCodNr { get; set; }

    public string? EmpIndPccRet { get; set; }

    public string? EmpIndIrrfRet { get; set; }

    public decimal? EmpCctCodReceitaRno { get; set; }

    public string? EmpSpedIndNatRetencao { get; set; }

    public string? EmpSpedCodReceita { get; set; }

    public decimal? EmpCctCodAtivoPj { get; set; }

    public string? EmpLinkWeblaudosBackup { get; set; }

    public string? EmpMicrosigaNatureza { get; set; }

    public string? EmpMicrosigaContaPassivo { get; set; }

    public int? EmpPrazoRecursoGlosa { get; set; }

    public int? EmpRegimeTributacao { get; set; }

    public string? EmpIndTissXmlComent { get; set; }

    /// <summary>
    /// Non-nullable decimal that defaults to 0 on a new instance, so a 0 here cannot be told apart
    /// from a value that was never set.
    /// </summary>
    public decimal EmpCrFluxoPerc { get; set; }

    public string? EmpNfeCodTributacao { get; set; }

    public string? EmpNfeItemServico { get; set; }

    public string? EmpIndCooperativa { get; set; }

    public string? EmpB2bImportaEtiqueta { get; set; }

    public string? EmpEnviarB2bOnLine { get; set; }

    public string? EmpCfopCod { get; set; }

    public string? EmpB2bImportaDtColeta { get; set; }

    public decimal? EmpNfePercDesc { get; set; }

    public string? EmpOrgaoPublic { get; set; }

    public string? EmpCodUfSus { get; set; }

    public int? EmpTipoIcms { get; set; }

    public string? EmpB2bGccCod { get; set; }

    /// <summary>
    /// Nothing in the class updates this member or EmpUsrLoginEdit when other members change.
    /// Whoever saves a change must set them.
    /// </summary>
    public DateTime? EmpDthrEdit { get; set; }

    public string? EmpUsrLoginEdit { get; set; }

    public string? EmpIndCadastroCompleto { get; set; }

    public string? EmpHoraFuncionamentoIni { get; set; }

    public string? EmpHoraFuncionamentoFim { get; set; }

    /// <summary>
    /// No lower bound is enforced, so negative counts and null are both accepted.
    /// </summary>
    public int? EmpNumFuncionarios { get; set; }

    public string? EmpTipoPagLabet { get; set; }

    public int? EmpDuracaoContrato { get; set; }

    /// <summary>
    /// Stored independently of EmpDuracaoContrato; nothing here derives one from the other or
    /// checks that they agree.
    /// </summary>
    public DateTime? EmpVencimentoContrato { get; set; }

    public string? EmpNomeResposavelFinanceiro { get; set; }

    public string? EmpEmailFinanceiro { get; set; }

    public string? EmpNomeRevisor { get; set; }

    public string? EmpEmailRevisor { get; set; }

    public string? EmpPorte { get; set; }

    public string? EmpCgcCliParceira { get; set; }

    public string? EmpDelLogica { get; set; }

    /// <summary>
    /// This int? and EmpEmpregadorNavigation are separate members. Setting one here does not change
    /// the other.
    /// </summary>
    public int? EmpEmpregador { get; set; }

    public string? EmpMatriz { get; set; }

    public int? EmpPsvCodRevisor { get; set; }

    public string? EmpCstCofins { get; set; }

    public string? EmpCstPis { get; set; }

    public string? EmpEndComp { get; set; }

    public string? EmpImpRet { get; set; }

    public string? EmpRepasseColeta { get; set; }

    public string? EmpGemCod { get; set; }

    public string? EmpRpsAuten { get; set; }

    public string? EmpRpsPswrd { get; set; }

    public string? EmpB2bUrlIndWs { get; set; }

    public decimal? EmpCctCodAtivoProv { get; set; }

    public string? EmpMotNaoRetIss { get; set; }

    public string? EmpTissCodAutorize { get; set; }

    public string? EmpCodExportacao { get; set; }

    public string? EmpCodfilExportacao { get; set; }

    public string? EmpGrupoTecnospeed { get; set; }

    public string? EmpUsuTecnospeed { get; set; }

    public string? EmpSenhaTecnospeed { get; set; }

    public string? EmpArrIss { get; set; }

    public int? EmpTpCertTecnospeed { get; set; }

    public string? EmpLabApoio { get; set; }

    public string? EmpCprb { get; set; }

    public string? EmpCodIpasgo { get; set; }

    public string? EmpTerceirizada { get; set; }

    public string? EmpB2bRecoletaWs { get; set; }

    public string? EmpB2bConsultWs { get; set; }

    public string? EmpB2bSenha { get; set; }

    public string? EmpB2bLogin { get; set; }

    public string? EmpIndSusExpBpai { get; set; }

    public string? EmpMtcLogin { get; set; }

    public string? EmpMtcSenha { get; set; }

    public string? EmpMtcCodLab { get; set; }

    public string? EmpMtcWs { get; set; }

    public string? EmpMtcUrl { get; set; }

    public string? EmpB2bImportaValidarDuplic { get; set; }

    public string? EmpFneFormPag { get; set; }

    public DateTime? EmpDtReg { get; set; }

    public string? EmpContratoEct { get; set; }

    public string? EmpAlvId { get; set; }

    public string? EmpAlvKey { get; set; }

    public decimal? EmpImgCod { get; set; }

    /// <summary>
    /// Latitude and longitude are nullable decimals with no range check, so values outside the
    /// usual coordinate bounds are accepted.
    /// </summary>
    public decimal? EmpLatitude { get; set; }

    public decimal? EmpLongitude { get; set; }

    public string? EmpB2bImportaResTexto { get; set; }

    public string? EmpExportarSmmIndTerc { get; set; }

    public string? EmpEndComplemento { get; set; }

    public string? EmpB2bSendConcluir { get; set; }

    public string? EmpMtcUrlToken { get; set; }

    public string? EmpMtcUrlGrant { get; set; }

    public string? EmpMtcEnviarFtr { get; set; }

    public string? EmpResultPdf { get; set; }

    public string? EmpB2bVersao { get; set; }

    public string? EmpSupDecClinica { get; set; }

    public string? EmpBaseConhecimento { get; set; }

    public string? EmpUrlInfobutton { get; set; }

    public string? EmpUrlDetalhesInteracao { get; set; }

    public string? EmpAutenticTokenInteracao { get; set; }

    public int? EmpLayoutArqXmlBaseCon { get; set; }

    public string? EmpMtcDominio { get; set; }

    public string? EmpMtcUrlCons { get; set; }

    public string? EmpMtcUrlProces { get; set; }

    public string? EmpMtcUrlApi { get; set; }

    /// <summary>
    /// Non-nullable decimal, so it reads 0 until assigned. Using decimal lets it hold fractional
    /// values such as -3.5, which an int could not.
    /// </summary>
    public decimal EmpUtc { get; set; }

    public string? EmpClassifcEbm { get; set; }

    public string? EmpPgTipoChavePix { get; set; }

    public string? EmpPgChavePix { get; set; }

    public string? EmpB2bSmmStatusExec { get; set; }

    /// <summary>
    /// Held as a string rather than a Guid, so its format is not checked here.
    /// </summary>
    public string? EmpUuidPrestadorMaida { get; set; }

    public int? EmpReinfIsenImun { get; set; }

    public string? EmpDiretorTelefone { get; set; }

    public string? EmpDiretorEmail { get; set; }

    public string? EmpB2bPathIntegracao { get; set; }

    public string? EmpCcrTsFilial { get; set; }

    public int? EmpRespTecnico { get; set; }

    public string? EmpB2bCidPadrao { get; set; }

    public string? EmpB2bGuiasAutomatico { get; set; }

    public string? EmpB2bSenhaDtlibAut { get; set; }

    public string? EmpB2bDtcolOspreAut { get; set; }

    /// <summary>
    /// Starts as an empty List&lt;Emp&gt; rather than null, so callers can enumerate it or add to
    /// it without a null check. It is virtual, so a derived type may override it.
    /// </summary>
    public virtual ICollection<Emp> InverseEmpEmpregadorNavigation { get; set; } = new List<Emp>();

    /// <summary>
    /// Nullable reference to a single Emp that starts as null. It is not synchronised with the
    /// collection above: adding an Emp to another Emp's collection does not set this member, and
    /// setting this member does not add to any collection.
    /// </summary>
    public virtual Emp? EmpEmpregadorNavigation { get; set; }
    /// <summary>
    /// Nullable int that stays null until it is set. Nothing in this class uses it to order the
    /// collection above.
    /// </summary>
    public int? EmpOrdem { get; set; }
}
