/*
 * Describes one Str record as scalar fields prefixed Str, followed by navigations to related
 * entities and to other Str records, with no behaviour of its own. Six string? fields (StrAtend,
 * StrDuplicStrCod, StrRnStrCod, StrRotaStrCod, StrStrCod, StrTrakStrLocAtd) each have a Str?
 * navigation named after them. There is also a Str collection named with an Inverse prefix, so a
 * Str refers to single Str objects and holds lists of Str. All collections start as empty lists,
 * and required strings start as null!.
 */
using System.ComponentModel.DataAnnotations;

namespace Smart.Domain.Entities
{
    public class Str
    {
        public string StrCod { get; set; } = null!;

        public string StrNome { get; set; } = null!;

        /// <summary>
        /// StrResp is a non-nullable int and matches by name StrRespNavigation, the only
        /// non-nullable navigation in the class. StrPsvDef and StrPsvDefNavigation are both
        /// nullable.
        /// </summary>
        public int StrResp { get; set; }

        public string StrCc { get; set; } = null!;

        public int? StrPsvDef { get; set; }

        public string? StrTipo { get; set; }

        public string? StrStrCod { get; set; }

        public string? StrCateg { get; set; }

        public string? StrCodorg { get; set; }

        /// <summary>
        /// Like the other null!-initialized strings, StrStatus reads null on a new instance until
        /// it is set.
        /// </summary>
        public string StrStatus { get; set; } = null!;

        public int? StrEmpCod { get; set; }

        public decimal? StrPadraoPreco { get; set; }

        public string StrIndCoord { get; set; } = null!;

        public string? StrStrCoord { get; set; }

        public short? StrSeriePront { get; set; }

        public string StrSmaGeraOs { get; set; } = null!;

        public string? StrProdAux { get; set; }

        public string? StrStatusObs { get; set; }

        public string? StrTipoAtende { get; set; }

        public string? StrCcrCodRecep { get; set; }

        public string? StrSolicBaixa { get; set; }

        public string? StrCmlCnvCod { get; set; }

        public string? StrGeapLocalAtend { get; set; }

        public string? StrEnfermId { get; set; }

        public decimal? StrCctCodReceita { get; set; }

        public string? StrCodFilialMicrosiga { get; set; }

        public decimal? StrCmlPercValor { get; set; }

        public decimal? StrImgCod { get; set; }

        public string StrIndTamMult { get; set; } = null!;

        public string? StrDzsetCodigo { get; set; }

        public string? StrDzsetEsp { get; set; }

        public decimal? StrEmsCodEstab { get; set; }

        public string StrPlanoCentroCusto { get; set; } = null!;

        public string? StrDicomStationAetitle { get; set; }

        public string? StrUnimedSolCateg { get; set; }

        public string? StrUnimedSolCategCod { get; set; }

        public string? StrCamposCtlBloq { get; set; }

        /// <summary>
        /// StrHsrCod1 to StrHsrCod6 are six independent int? slots. Nothing here orders or
        /// deduplicates them, so code scanning them must null-check each one.
        /// </summary>
        public int? StrHsrCod1 { get; set; }

        public int? StrHsrCod2 { get; set; }

        public int? StrHsrCod3 { get; set; }

        public int? StrHsrCod4 { get; set; }

        public int? StrHsrCod5 { get; set; }

        public int? StrHsrCod6 { get; set; }

        public string StrSigla { get; set; } = null!;

        public string StrIndAloc { get; set; } = null!;

        public string StrCodEstrut { get; set; } = null!;

        public string StrIndRateio { get; set; } = null!;

        public string? StrCcihMonitor { get; set; }

        public string? StrCcihSigla { get; set; }

        public string? StrSusRpaNome { get; set; }

        public int? StrEpeCod { get; set; }

        public string? StrOutrosUnidProd { get; set; }

        public string? StrIndExportaCih { get; set; }

        public string? StrIndPacoteAberto { get; set; }

        public string? StrEmsUnidNegocio { get; set; }

        public string? StrEmsPortador { get; set; }

        public string? StrPexPedInt { get; set; }

        public string? StrSerieNf { get; set; }

        public string? StrB2bIndAtualizaItem { get; set; }

        public string? StrIndWeblaudos { get; set; }

        public string? StrIndB2bSepara { get; set; }

        public string? StrImportaOrp { get; set; }

        public string? StrLaudoEmail { get; set; }

        public string? StrRnStrCod { get; set; }

        public string StrIndLaudoBloco { get; set; } = null!;

        public int? StrSusRpaFolhaIni { get; set; }

        public string? StrIndB2bUrg { get; set; }

        public string? StrIndPscProcGeraOs { get; set; }

        public string? StrIndBloqLibAuto { get; set; }

        public string? StrIndAplOsBxa { get; set; }

        public string? StrRotaStrCod { get; set; }

        public int? StrOrdemExp { get; set; }

        public string? StrDiaSemanaExp { get; set; }

        public string? StrUnbhLocat { get; set; }

        public int? StrFleColeta { get; set; }

        public string? StrRotCod { get; set; }

        public string? StrCodExterno { get; set; }

        public string? StrUnbhLocUso { get; set; }

        public string? StrTrakId { get; set; }

        public string? StrTrakSbaSolic { get; set; }

        public string? StrTrakStrLocAtd { get; set; }

        public string? StrAtend { get; set; }

        public string? StrTpUnidade { get; set; }

        public int? StrPalmId { get; set; }

        public string StrIndUnidAberta { get; set; } = null!;

        public int? StrFleVacina { get; set; }

        public int? StrUti12PsvDefault { get; set; }

        public string? StrCodUnidade { get; set; }

        public string? StrDuplicStrCod { get; set; }

        public string? StrExpNefroPadrao { get; set; }

        public string StrIndDispVaga { get; set; } = null!;

        public string? StrIndPorteSetor { get; set; }

        /// <summary>
        /// StrLatitude and StrLongitude are kept as text, so numeric use needs parsing. The decimal
        /// separator depends on the culture used: "1,5" parses as 1.5 only under a comma-decimal
        /// culture.
        /// </summary>
        public string? StrLatitude { get; set; }

        public string? StrLongitude { get; set; }

        public string? StrObs { get; set; }

        public string StrStatusTreina { get; set; } = null!;

        public string StrTamIndApraza { get; set; } = null!;

        public string? StrTabCod { get; set; }

        public string? StrIndVacina { get; set; }

        public string StrIndColetaDom { get; set; } = null!;

        public string StrIndMostrarRede { get; set; } = null!;

        public decimal? StrQstCod { get; set; }

        public string? StrBloqueiaComWs { get; set; }

        public string? StrB2bIndResultLib { get; set; }

        public string? StrProntStrCod { get; set; }

        public int? StrEmpMatrizLabet { get; set; }

        public string StrIndAppfilaespera { get; set; } = null!;

        public string? StrB2bIndContador { get; set; }

        public string? StrIndArquivo { get; set; }

        public int? StrAuxDef { get; set; }

        public string? StrSolicSbaDestino { get; set; }

        public string StrB2bStDef { get; set; } = null!;

        public string? StrLocalUtilizacaoIpasgo { get; set; }

        public string StrIndExpNomeSocial { get; set; } = null!;

        public int? StrEstDemMensal { get; set; }

        public string? StrImpMetodo { get; set; }

        public string StrResultSemCodOrg { get; set; } = null!;

        public string? StrUtc { get; set; }

        /// <summary>
        /// Collections start as empty lists, so enumerating or adding works on a new instance. An
        /// empty list alone does not show whether related records exist or were simply never filled
        /// in.
        /// </summary>
        public virtual ICollection<Agd> Agds { get; set; } = new List<Agd>();

        public virtual ICollection<Agm> Agms { get; set; } = new List<Agm>();

        /// <summary>
        /// StrAtendNavigation matches the StrAtend field by name and, like it, may be null.
        /// </summary>
        public virtual Str? StrAtendNavigation { get; set; }

        public virtual ICollection<Cfg> Cfgs { get; set; } = new List<Cfg>();

        public virtual Str? StrDuplicStrCodNavigation { get; set; }

        public virtual ICollection<Fle> Fles { get; set; } = new List<Fle>();

        /// <summary>
        /// Str holds collections of Str and single Str references, so its object graph can contain
        /// cycles. Recursive walking or serializing of these members needs a guard against
        /// revisiting the same instance.
        /// </summary>
        public virtual ICollection<Str> InverseStrAtendNavigation { get; set; } = new List<Str>();

        public virtual ICollection<Str> InverseStrDuplicStrCodNavigation { get; set; } = new List<Str>();

        public virtual ICollection<Str> InverseStrRnStrCodNavigation { get; set; } = new List<Str>();

        public virtual ICollection<Str> InverseStrRotaStrCodNavigation { get; set; } = new List<Str>();

        public virtual ICollection<Str> InverseStrStrCodNavigation { get; set; } = new List<Str>();

        public virtual ICollection<Str> InverseStrTrakStrLocAtdNavigation { get; set; } = new List<Str>();

        public virtual Img? StrImgCodNavigation { get; set; }

        public virtual ICollection<Loc> Locs { get; set; } = new List<Loc>();

        public virtual ICollection<Osm> Osms { get; set; } = new List<Osm>();

        public virtual ICollection<Pac> Pacs { get; set; } = new List<Pac>();

        public virtual Psv? StrPsvDefNavigation { get; set; }

        /// <summary>
        /// StrRespNavigation is non-nullable but starts as null!, so it reads null until it is
        /// assigned or loaded.
        /// </summary>
        public virtual Psv StrRespNavigation { get; set; } = null!;

        public virtual Str? StrRnStrCodNavigation { get; set; }

        public virtual Str? StrRotaStrCodNavigation { get; set; }

        public virtual ICollection<Psv> Psvs { get; set; } = new List<Psv>();

        public virtual ICollection<Rcl> Rcls { get; set; } = new List<Rcl>();

        /// <summary>
        /// The property Rves has element type Rfe, so its name does not match its type; search for
        /// both names when tracing uses.
        /// </summary>
        public virtual ICollection<Rfe> Rves { get; set; } = new List<Rfe>();

        public virtual ICollection<Smk> Smks { get; set; } = new List<Smk>();

        public virtual ICollection<Smm> Smms { get; set; } = new List<Smm>();

        public virtual Str? StrStrCodNavigation { get; set; }

        public virtual Str? StrTrakStrLocAtdNavigation { get; set; }

        public virtual ICollection<Usr> Usrs { get; set; } = new List<Usr>();
        /// <summary>
        /// StrIndMstr, StrCdeCod and StrCmpCod are non-nullable strings with no initializer, so
        /// each holds null on a new instance until it is assigned.
        /// </summary>
        public string StrIndMstr { get; set; }
        public string StrCdeCod { get; set; }
        public string StrCmpCod { get; set; }
    }
}
