/*
 * Builds the Entity Framework Core model for one relational store, whose kind is read from the
 * _tipoBanco string of the injected InfoBancoService, and exposes each mapped entity as a DbSet.
 * OnModelCreating first runs the per-entity Configure extension methods and passes a
 * store-specific binary column type to some of them. It then rewrites names in one pass over every
 * entity: upper case for ORACLE, or ASCII lower case with blob columns and no CTH_LOG_SEQ for
 * SQLITE. Three keyless query result types are added after both passes, so neither pass touches
 * them. ConfigureConventions runs before OnModelCreating and adds a convention only for SQLSERVER.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.ModelBuilderExtensions;

namespace Smart.Infrastructure.Persistence.Context
{
    /// <summary>
    /// One context class serves every store kind. The choice lives only in the injected service, so
    /// each store-specific difference goes through the _tipoBanco checks below or through the
    /// Configure overloads that take tipoBitImg.
    /// </summary>
    public class SmartDbContext : DbContext
    {
        /// <summary>
        /// Holds the service whose _tipoBanco string picks the store-specific branches in
        /// OnModelCreating and ConfigureConventions. Only the constructor assigns it. It is
        /// protected, so a derived context can read the same value.
        /// </summary>
        protected readonly InfoBancoService _infoBancoService;

        /// <summary>
        /// The options are typed to this context. The service is stored without a null check, so a
        /// null argument is only noticed when EF Core builds the model and reads _tipoBanco through
        /// it. That happens on first use of the context, not here.
        /// </summary>
        public SmartDbContext(DbContextOptions<SmartDbContext> options, InfoBancoService infoBancoService) : base(options)
        {
            _infoBancoService = infoBancoService;
        }

        /// <summary>
        /// EF Core finds and assigns each DbSet property when the context is created. Its element
        /// type joins the model by convention before OnModelCreating runs, and the Configure calls
        /// then set tables, keys and columns. Unless a Configure method names the table, EF Core's
        /// convention names it after the DbSet property, so renaming a property can change the
        /// table it maps to. The properties are virtual so a subclass or test double can override
        /// them.
        /// </summary>
        public virtual DbSet<Aad> Aads { get; set; }
        public virtual DbSet<Acp> Acps { get; set; }
        public virtual DbSet<Acs> Acss { get; set; }
        public virtual DbSet<Adp> Adps { get; set; }
        public virtual DbSet<AdpCid> AdpCids { get; set; }
        public virtual DbSet<Agd> Agds { get; set; }
        public virtual DbSet<Agg> Aggs { get; set; }
        public virtual DbSet<Agm> Agms { get; set; }
        public virtual DbSet<Ald> Alds { get; set; }
        public virtual DbSet<Amg> Amgs { get; set; }
        public virtual DbSet<Amo> Amos { get; set; }
        public virtual DbSet<Ams> Amss { get; set; }
        public virtual DbSet<Apl> Apls { get; set; }
        public virtual DbSet<Apm> Apms { get; set; }
        public virtual DbSet<Apq> Apqs { get; set; }
        public virtual DbSet<App> Apps { get; set; }
        public virtual DbSet<Asv> Asvs { get; set; }
        public virtual DbSet<AtlGrpSmk> AtlGrpSmks { get; set; }
        public virtual DbSet<Atr> Atrs { get; set; }
        public virtual DbSet<Aud> Auds { get; set; }
        public virtual DbSet<Bhd> Bhds { get; set; }
        public virtual DbSet<BhdFech> BhdFeches { get; set; }
        public virtual DbSet<Bmo> Bmos { get; set; }
        public virtual DbSet<Bro> Bros { get; set; }
        public virtual DbSet<Bul> Buls { get; set; }
        public virtual DbSet<Bun> Buns { get; set; }
        public virtual DbSet<Bus> Buss { get; set; }
        public virtual DbSet<Bvi> Bvis { get; set; }
        public virtual DbSet<Cab> Cabs { get; set; }
        public virtual DbSet<CabFav> CabFavs { get; set; }
        public virtual DbSet<CadPosAltRes> CadPosAltRes { get; set; }
        public virtual DbSet<Cax> Caxs { get; set; }
        public virtual DbSet<Cde> Cdes { get; set; }
        public virtual DbSet<Cdf> Cdfs { get; set; }
        public virtual DbSet<Cdg> Cdgs { get; set; }
        public virtual DbSet<CepTit> CepTits { get; set; }
        public virtual DbSet<Cert> Certs { get; set; }
        public virtual DbSet<CertA1> CertA1s { get; set; }
        public virtual DbSet<Crc> Crcs { get; set; }
        public virtual DbSet<CertCfg> CertCfgs { get; set; }
        public virtual DbSet<CertParm> CertParms { get; set; }
        public virtual DbSet<CertPsv> CertPsvs { get; set; }
        public virtual DbSet<Cfg> Cfgs { get; set; }
        public virtual DbSet<Cid> Cids { get; set; }
        public virtual DbSet<ClsPac> ClsPacs { get; set; }
        public virtual DbSet<Cmp> Cmps { get; set; }
        public virtual DbSet<Coass> Coass { get; set; }
        public virtual DbSet<CrCls> CrClss { get; set; }
        public virtual DbSet<CrCor> CrCors { get; set; }
        public virtual DbSet<Cnt> Cnts { get; set; }
        public virtual DbSet<Cnv> Cnvs { get; set; }
        public virtual DbSet<CnvLib> CnvLibs { get; set; }
        public virtual DbSet<Cot> Cots { get; set; }
        public virtual DbSet<Csmk> Csmks { get; set; }
        public virtual DbSet<Ctf> Ctfs { get; set; }
        public virtual DbSet<Ctl> Ctls { get; set; }
        public virtual DbSet<CtrSs> CtrSss { get; set; }
        public virtual DbSet<CtrSsApt> CtrSsApts { get; set; }
        public virtual DbSet<CtrSsStr> CtrSsStrs { get; set; }
        public virtual DbSet<Dce> Dces { get; set; }
        public virtual DbSet<Dente> Dentes { get; set; }
        public virtual DbSet<DenteArcada> DenteArcada { get; set; }
        public virtual DbSet<DenteGrupo> DenteGrupos { get; set; }
        public virtual DbSet<DenteHemiarco> DenteHemiarcos { get; set; }
        public virtual DbSet<DenteSextante> DenteSextantes { get; set; }
        public virtual DbSet<DaaiCfg> DaaiCfgs { get; set; }
        public virtual DbSet<DaaiPnd> DaaiPnds { get; set; }
        public virtual DbSet<DenteTipo> DenteTipos { get; set; }
        public virtual DbSet<Dic> Dics { get; set; }
        public virtual DbSet<Dpd> Dpds { get; set; }
        public virtual DbSet<Dpr> Dprs { get; set; }
        public virtual DbSet<Dpv> Dpvs { get; set; }
        public virtual DbSet<Dsc> Dscs { get; set; }

        public virtual DbSet<Emp> Emps { get; set; }
        public virtual DbSet<EncLabExt> EncLabExts { get; set; }
        public virtual DbSet<EncLabExtSmk> EncLabExtSmks { get; set; }
        public virtual DbSet<EnvEmail> EnvEmails { get; set; }
        public virtual DbSet<Eps> Epss { get; set; }
        public virtual DbSet<Err> Errs { get; set; }
        public virtual DbSet<Esm> Esms { get; set; }
        public virtual DbSet<Esp> Esps { get; set; }
        public virtual DbSet<Esq> Esqs { get; set; }
        public virtual DbSet<Eti> Etis { get; set; }
        public virtual DbSet<Etd> Etds { get; set; }
        public virtual DbSet<Exf> Exfs { get; set; }
        public virtual DbSet<Exm> Exms { get; set; }
        public virtual DbSet<ExmInc> ExmIncs { get; set; }
        public virtual DbSet<ExmStr> ExmStrs { get; set; }
        public virtual DbSet<ExmVar> ExmVars { get; set; }
        public virtual DbSet<Exs> Exss { get; set; }
        public virtual DbSet<Face> Faces { get; set; }
        public virtual DbSet<FdiExm> FdiExms { get; set; }
        public virtual DbSet<FdiImg> FdiImgs { get; set; }
        public virtual DbSet<Fdl> Fdls { get; set; }
        public virtual DbSet<Fle> Fles { get; set; }
        public virtual DbSet<Fnc> Fncs { get; set; }
        public virtual DbSet<Fpc> Fpcs { get; set; }
        public virtual DbSet<Gcc> Gccs { get; set; }
        public virtual DbSet<Gih> Gihs { get; set; }
        public virtual DbSet<GrApl> GrApls { get; set; }
        public virtual DbSet<GrEqp> GrEqps { get; set; }
        public virtual DbSet<GrLim> GrLims { get; set; }

        public virtual DbSet<Grp> Grps { get; set; }
        public virtual DbSet<GrSes> GrSess { get; set; }

        public virtual DbSet<GrWeb> GrWebs { get; set; }
        public virtual DbSet<Hab> Habs { get; set; }
        public virtual DbSet<Hhs> Hhss { get; set; }
        public virtual DbSet<HPe> HPes { get; set; }
        public virtual DbSet<Hie> Hies { get; set; }
        public virtual DbSet<Hsp> Hsps { get; set; }
        public virtual DbSet<Img> Imgs { get; set; }
        public virtual DbSet<ImgCap> ImgCaps { get; set; }
        public virtual DbSet<ImgPac> ImgPacs { get; set; }
        public virtual DbSet<ImgOsm> ImgOsms { get; set; }
        public virtual DbSet<ImgPsv> ImgPsvs { get; set; }
        public virtual DbSet<ImgRcl> ImgRcls { get; set; }
        public virtual DbSet<Ini> Inis { get; set; }
        public virtual DbSet<IniUsr> IniUsrs { get; set; }
        /// <summary>
        /// The nullable annotation only affects compiler warnings. EF Core discovers and assigns
        /// this set like every other DbSet here.
        /// </summary>
        public virtual DbSet<IniHost>? IniHosts { get; set; }
        public virtual DbSet<PcRede> PcRedes { get; set; }
        public virtual DbSet<PcRedeUsr> PcRedeUsrs { get; set; }
        public virtual DbSet<PcRedeGrp> PcRedeGrps { get; set; }
        public virtual DbSet<Idx> Idxs { get; set; }
        public virtual DbSet<Ioc> Iocs { get; set; }
        public virtual DbSet<Iop> Iops { get; set; }
        public virtual DbSet<Ipc> Ipcs { get; set; }
        public virtual DbSet<IntBko> IntBkos { get; set; }
        public virtual DbSet<Lcs> Lcs { get; set; }
        public virtual DbSet<Ldf> Ldfs { get; set; }
        public virtual DbSet<Ldw> Ldws { get; set; }
        public virtual DbSet<Leg> Legs { get; set; }
        public virtual DbSet<Lga> Lgas { get; set; }
        public virtual DbSet<Liq> Liqs { get; set; }
        public virtual DbSet<LabUsi> LabUsis { get; set; }
        public virtual DbSet<Loc> Locs { get; set; }
        public virtual DbSet<Lta> Lta { get; set; }
        public virtual DbSet<Lwdw> Lwdws { get; set; }
        public virtual DbSet<Lwl> Lwls { get; set; }
        public virtual DbSet<Mat> Mats { get; set; }
        public virtual DbSet<Mfl> Mfls { get; set; }
        public virtual DbSet<Mmu> Mmus { get; set; }
        public virtual DbSet<Mot> Mots { get; set; }
        public virtual DbSet<Msg> Msg { get; set; }
        public virtual DbSet<NexoDoc> NexoDocs { get; set; }
        public virtual DbSet<NexoPsc> NexoPscs { get; set; }
        public virtual DbSet<NexoReceita> NexoReceitas { get; set; }
        public virtual DbSet<Npp> Npp { get; set; }
        public virtual DbSet<Nwa> Nwas { get; set; }
        public virtual DbSet<Odonto> Odontos { get; set; }
        public virtual DbSet<OdontoArcada> OdontoArcadas { get; set; }
        public virtual DbSet<OdontoDente> OdontoDentes { get; set; }
        public virtual DbSet<OdontoDenteFace> OdontoDenteFaces { get; set; }
        public virtual DbSet<OdontoHemiarco> OdontoHemiarcos { get; set; }
        public virtual DbSet<OdontoLocal> OdontoLocals { get; set; }
        public virtual DbSet<OdontoPex> OdontoPexes { get; set; }
        public virtual DbSet<OdontoPlano> OdontoPlanos { get; set; }
        public virtual DbSet<OdontoPlanoDenteFace> OdontoPlanoDenteFaces { get; set; }
        public virtual DbSet<OdontoPlanoRcl> OdontoPlanoRcls { get; set; }
        public virtual DbSet<OdontoRaiz> OdontoRaizs { get; set; }
        public virtual DbSet<OdontoSextante> OdontoSextantes { get; set; }
        public virtual DbSet<OdontoSituacao> OdontoSituacaos { get; set; }
        public virtual DbSet<Ogp> Ogps { get; set; }
        public virtual DbSet<OgpArcada> OgpArcada { get; set; }
        public virtual DbSet<OgpDente> OgpDentes { get; set; }
        public virtual DbSet<OgpDenteHemiarco> OgpDenteHemiarcos { get; set; }
        public virtual DbSet<OgpDenteSextante> OgpDenteSextantes { get; set; }
        public virtual DbSet<OgpSmk> OgpSmks { get; set; }
        public virtual DbSet<Orp> Orps { get; set; }
        public virtual DbSet<Orpag> Orpags { get; set; }
        public virtual DbSet<Osm> Osms { get; set; }
        public virtual DbSet<Pac> Pacs { get; set; }
        public virtual DbSet<PacEmp> PacEmps { get; set; }
        public virtual DbSet<Pat> Pats { get; set; }
        public virtual DbSet<PconnectEndpoint> PconnectEndpoint { get; set; }
        public virtual DbSet<Pdc> Pdcs { get; set; }
        public virtual DbSet<PdcR> PdcRs { get; set; }
        public virtual DbSet<Pdg> Pdgs { get; set; }
        public virtual DbSet<Peo> Peos { get; set; }
        public virtual DbSet<Pex> Pexs { get; set; }
        public virtual DbSet<PexRcl> PexRcls { get; set; }
        public virtual DbSet<Pit> Pits { get; set; }
        public virtual DbSet<Pln> Plns { get; set; }
        public virtual DbSet<Ppl> Ppls { get; set; }
        public virtual DbSet<Pre> Pres { get; set; }
        public virtual DbSet<Pro> Pros { get; set; }
        public virtual DbSet<Psc> Pscs { get; set; }
        public virtual DbSet<Psv> Psvs { get; set; }
        public virtual DbSet<PsvToken> PsvTokens { get; set; }
        public virtual DbSet<PsvTotem> PsvTotems { get; set; }
        public virtual DbSet<Rcd> Rcds { get; set; }
        public virtual DbSet<Rcl> Rcls { get; set; }
        public virtual DbSet<Rci> Rcis { get; set; }
        public virtual DbSet<Rfe> Rfes { get; set; }
        public virtual DbSet<RclRet> RclRets { get; set; }
        public virtual DbSet<Rda> Rdas { get; set; }
        public virtual DbSet<Res> Res { get; set; }
        public virtual DbSet<RestricaoSmk1> RestricaoSmk1s { get; set; }
        public virtual DbSet<RestricaoSmk2> RestricaoSmk2s { get; set; }
        public virtual DbSet<RetCab> RetCabs { get; set; }
        public virtual DbSet<RtcConju> RtcConjus { get; set; }
        public virtual DbSet<RtcConjuPrt> RtcConjuPrts { get; set; }
        public virtual DbSet<RtcConjuSmk> RtcConjuSmks { get; set; }
        public virtual DbSet<RtcLan> RtcLans { get; set; }
        public virtual DbSet<Sex> Sexs { get; set; }
        public virtual DbSet<Smk> Smks { get; set; }
        public virtual DbSet<SmkEmpTerc> SmkEmpTercs { get; set; }
        public virtual DbSet<SmkFav> SmkFavs { get; set; }
        public virtual DbSet<SmkPsvFav> SmkPsvFavs { get; set; }
        public virtual DbSet<Smm> Smms { get; set; }
        public virtual DbSet<Ssc> Ssc { get; set; }
        public virtual DbSet<SscSmkFree> SscSmkFrees { get; set; }
        public virtual DbSet<StatusPgtOrc> StatusPgtOrcs { get; set; }

        public virtual DbSet<Str> Strs { get; set; }
        public virtual DbSet<StrParm> StrParms { get; set; }
        public virtual DbSet<StrVal> StrVals { get; set; }
        public virtual DbSet<Stu> Stus { get; set; }
        public virtual DbSet<Tab> Tabs { get; set; }
        public virtual DbSet<Tap> Taps { get; set; }
        public virtual DbSet<Tdc> Tdcs { get; set; }
        public virtual DbSet<TdcMtv> TdcMtvs { get; set; }
        public virtual DbSet<Tdp> Tdps { get; set; }
        public virtual DbSet<TipoSsGen> TipoSsGens { get; set; }
        public virtual DbSet<Trp> Trps { get; set; }
        public virtual DbSet<Uaf> Uafs { get; set; }
        public virtual DbSet<Usg> Usgs { get; set; }
        public virtual DbSet<Usr> Usrs { get; set; }
        public virtual DbSet<Vdf> Vdfs { get; set; }
        public virtual DbSet<Dlg> Dlgs { get; set; }
        public virtual DbSet<Mte> Mtes { get; set; }
        public virtual DbSet<Glf> Glfs { get; set; }
        public virtual DbSet<Dll> Dlls { get; set; }
        public virtual DbSet<Agendamento> Agendamentos { get; set; }
        public virtual DbSet<AgendamentoPaciente> AgendamentoPacientes { get; set; }
        public virtual DbSet<AgendamentoItem> AgendamentoItens { get; set; }
        public virtual DbSet<Horario> Horarios { get; set; }
        public virtual DbSet<VagaExtra> VagaExtras { get; set; }
        public virtual DbSet<Blq> Blqs { get; set; }
        public virtual DbSet<Cal> Cals { get; set; }
        public virtual DbSet<Cth> Cths { get; set; }
        public virtual DbSet<Qlf> Qlfs { get; set; }
        public virtual DbSet<Qst> Qst { get; set; }
        public virtual DbSet<VcnEsquema> VcnEsquemas { get; set; }
        public virtual DbSet<PacNot> PacNots { get; set; }
        public virtual DbSet<Tbh> Tbhs { get; set; }
        public virtual DbSet<Evt> Evts { get; set; }
        public virtual DbSet<LbtEnv> LbtEnv { get; set; }
        public virtual DbSet<VcnAplic> VcnAplics { get; set; }
        public virtual DbSet<VcnDose> VcnDoses { get; set; }
        public virtual DbSet<VcnTempo> VcnTempos { get; set; }
        public virtual DbSet<VcnVacina> VcnVacinas { get; set; }
        public virtual DbSet<Mma> Mmas { get; set; }
        public virtual DbSet<IhGcs> IhGcs { get; set; }
        public virtual DbSet<Pde> Pdes { get; set; }
        public virtual DbSet<Gco> Gcos { get; set; }
        public virtual DbSet<Nan> Nans { get; set; }
        public virtual DbSet<NanF> NansF { get; set; }
        public virtual DbSet<Pdf> Pdfs { get; set; }
        public virtual DbSet<Bpt> Bpt { get; set; }
        public virtual DbSet<PatCid> PatCid { get; set; }
        public virtual DbSet<Ism> Ism { get; set; }
        public virtual DbSet<Usi> Usi { get; set; }
        public virtual DbSet<Grw> Grw { get; set; }
        public virtual DbSet<Met> Mets { get; set; }
        public virtual DbSet<Ref> Refs { get; set; }
        public virtual DbSet<PatRef> PatRef { get; set; }
        public virtual DbSet<HorarioRestricao> HorarioRestricoes { get; set; }
        public virtual DbSet<HorarioParamDia> HorarioParamDias { get; set; }
        public virtual DbSet<HorarioConvenio> HorarioConvenios { get; set; }
        public virtual DbSet<Lmed> Lmeds { get; set; }
        public virtual DbSet<Dvd> Dvds { get; set; }
        public virtual DbSet<Sit> Sits { get; set; }
        public virtual DbSet<Imd> Imds { get; set; }
        public virtual DbSet<Bra> Bras { get; set; }
        public virtual DbSet<AgendaEtapa> AgendaEtapas { get; set; }
        public virtual DbSet<Agr> Agrs { get; set; }
        public virtual DbSet<Ags> Ags { get; set; }
        public virtual DbSet<AltPas> AltPas { get; set; }
        public virtual DbSet<Alta> Altas { get; set; }
        public virtual DbSet<Apcp> Apcps { get; set; }
        public virtual DbSet<Axm> Axms { get; set; }
        public virtual DbSet<BulTab> BulTabs { get; set; }
        public virtual DbSet<Cep> Ceps { get; set; }
        public virtual DbSet<Cii> Ciis { get; set; }
        public virtual DbSet<Cli> Clis { get; set; }
        public virtual DbSet<CnDeEquipeCcih> CnDeEquipeCcihs { get; set; }
        public virtual DbSet<CnDeExternoCcih> CnDeExternoCcihs { get; set; }
        public virtual DbSet<DenteProc> DenteProcs { get; set; }
        public virtual DbSet<Dia> Dias { get; set; }
        public virtual DbSet<Dststip> Dststips { get; set; }
        public virtual DbSet<Exag> Exags { get; set; }
        public virtual DbSet<Exgm> Exgm { get; set; }
        public virtual DbSet<Exgrm> Exgrms { get; set; }
        public virtual DbSet<ExmSub> ExmSubs { get; set; }
        public virtual DbSet<Exrs> Exrs { get; set; }
        public virtual DbSet<Exstt> Exstts { get; set; }
        public virtual DbSet<Fpa> Fpas { get; set; }
        public virtual DbSet<ImdInteracao> ImdInteracoes { get; set; }
        public virtual DbSet<ImgFdl> ImgFdls { get; set; }
        public virtual DbSet<Ina> Inas { get; set; }
        public virtual DbSet<Inmi> Inmis { get; set; }
        public virtual DbSet<Ip> Ips { get; set; }
        public virtual DbSet<Itbul> Itbuls { get; set; }
        public virtual DbSet<LabAmb> LabAmbs { get; set; }
        public virtual DbSet<Lau> Laus { get; set; }
        public virtual DbSet<Let> Lets { get; set; }
        public virtual DbSet<MatEsp> MatEsps { get; set; }
        public virtual DbSet<Movi> Movi { get; set; }
        public virtual DbSet<Mst> Msts { get; set; }
        public virtual DbSet<OdontoHistGeral> OdontoHistGeral { get; set; }
        public virtual DbSet<OdontoPlanoGrupo> OdontoPlanoGrupos { get; set; }
        public virtual DbSet<OdontoPlanoProc> OdontoPlanoProcs { get; set; }
        public virtual DbSet<OdontoProcedimento> OdontoProcedimentos { get; set; }
        public virtual DbSet<OdontoRegiao> OdontoRegioes { get; set; }
        public virtual DbSet<Optip> Optips { get; set; }
        public virtual DbSet<Ord> Ords { get; set; }
        public virtual DbSet<PacCid> PacCids { get; set; }
        public virtual DbSet<PacienteEnfermDiag> PacienteEnfermDiag { get; set; }
        public virtual DbSet<Paga> Pagas { get; set; }
        public virtual DbSet<Pas> Pas { get; set; }
        public virtual DbSet<PatNaoEncontradoMV> PatNaoEncontradoMVs { get; set; }
        public virtual DbSet<Pec> Pecs { get; set; }
        public virtual DbSet<PrescricaoItem> PrescricaoItems { get; set; }
        public virtual DbSet<ProcDoc> ProcDocs { get; set; }
        public virtual DbSet<Procedimento> Procedimentos { get; set; }
        public virtual DbSet<ProcedimentosMoeda> ProcedimentosMoedas { get; set; }
        public virtual DbSet<ProcedimentosTipo> ProcedimentosTipos { get; set; }
        public virtual DbSet<Propxm> Propxms { get; set; }
        public virtual DbSet<Prv> Prvs { get; set; }
        public virtual DbSet<Pso> Psos { get; set; }
        public virtual DbSet<Rap> Raps { get; set; }
        public virtual DbSet<RclLib> RclLibs { get; set; }
        public virtual DbSet<RclLocal> RclLocais { get; set; }
        public virtual DbSet<Rclcon> Rclcons { get; set; }
        public virtual DbSet<RegCln> RegCln { get; set; }
        public virtual DbSet<Req> Reqs { get; set; }
        public virtual DbSet<ResLab> ResLabs { get; set; }
        public virtual DbSet<Sala> Salas { get; set; }
        public virtual DbSet<SetoresCache> SetoresCaches { get; set; }
        public virtual DbSet<TabelaSinal> TabelaSinais { get; set; }
        public virtual DbSet<Temp> Temps { get; set; }
        public virtual DbSet<Tipcod> Tipcods { get; set; }
        public virtual DbSet<TipoProcedimento> TipoProcedimentos { get; set; }
        public virtual DbSet<TxexmLab> TxexmLabs { get; set; }
        public virtual DbSet<iLink> iLinks { get; set; }
        /// <summary>
        /// The model is built in three stages whose order matters: entity configuration, then the
        /// Oracle or SQLite rename pass, then the keyless result types. The rename passes read the
        /// names the Configure methods have already set, so a Configure call placed after them
        /// would keep its names unchanged. Unless the options register a different model cache key,
        /// EF Core builds this model once per context type and reuses it. The _tipoBanco seen by
        /// the first instance therefore shapes the model for later instances.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // This is the column type handed to the Configure overloads that take a binary column
            // type. It starts as SQL Server's image type and stays so for SQLite and for any
            // _tipoBanco that matches no branch. The SQLite pass below rewrites only
            // varbinary(max), so columns given this value still say image there.
            string tipoBitImg = "image";
            // string.Equals is ordinal and case-sensitive, and calling it on the literal means a
            // null _tipoBanco just fails the test. For example, a value of "oracle" in lower case
            // matches neither this branch nor the SQLITE one. The model then keeps image columns
            // and the names the Configure methods gave.
            if ("ORACLE".Equals(_infoBancoService._tipoBanco))
            {
                // Oracle has no image type, so its long binary type is used for the same columns.
                tipoBitImg = "LONG RAW";
            }


            // Each ConfigureX extension method maps one entity or a small group on the shared
            // ModelBuilder. Configuring an entity through the builder also adds it to the model,
            // so a call can bring in types that have no DbSet above. Where two calls set the same
            // facet of one entity, the later setting is the one kept, as Fluent API settings
            // overwrite earlier ones of the same kind.
            modelBuilder.ConfigureAad();
            modelBuilder.ConfigureAcp();
            modelBuilder.ConfigureAcs();
            modelBuilder.ConfigureAdp();
            modelBuilder.ConfigureAdpCid();
            modelBuilder.ConfigureAgd();
            modelBuilder.ConfigureAgg();
            modelBuilder.ConfigureAgm();
            modelBuilder.ConfigureAld();
            modelBuilder.ConfigureAmg();
            modelBuilder.ConfigureAmo();
            modelBuilder.ConfigureLta();
            modelBuilder.ConfigureAms();
            modelBuilder.ConfigureAms();
            modelBuilder.ConfigureApl();
            modelBuilder.ConfigureApm();
            modelBuilder.ConfigureApq();
            modelBuilder.ConfigureApp();
            modelBuilder.ConfigureAsv();
            modelBuilder.ConfigureAtlGrpSmk();
            modelBuilder.ConfigureAtr();
            modelBuilder.ConfigureAud();
            modelBuilder.ConfigureBmo();
            modelBuilder.ConfigurePdcR();
            modelBuilder.ConfigureBro();
            modelBuilder.ConfigureBul();
            modelBuilder.ConfigureBun();
            modelBuilder.ConfigureBus();
            modelBuilder.ConfigureBhd();
            modelBuilder.ConfigureBhdFech();
            modelBuilder.ConfigureBvi();
            modelBuilder.ConfigureCab();
            modelBuilder.ConfigureCabFav();
            modelBuilder.ConfigureCax();
            // This overload receives tipoBitImg, so the binary columns it sets get LONG RAW on
            // Oracle and image elsewhere. It runs after the parameterless ConfigureCax, so any
            // facet both calls set ends with this overload's value.
            modelBuilder.ConfigureCax(tipoBitImg);
            modelBuilder.ConfigureCde();
            modelBuilder.ConfigureCdf();
            modelBuilder.ConfigureCdg();
            // As with Cax, the overload that takes the column type runs second, so a facet set by
            // both calls keeps this call's value.
            modelBuilder.ConfigureCdg(tipoBitImg);
            modelBuilder.ConfigureCepTit();
            modelBuilder.ConfigureCert();
            modelBuilder.ConfigureCertA1();
            modelBuilder.ConfigureCrc();
            modelBuilder.ConfigureCertCfg();
            modelBuilder.ConfigureCertParm();
            modelBuilder.ConfigureCertPsv();
            modelBuilder.ConfigureCfg();
            modelBuilder.ConfigureCid();
            modelBuilder.ConfigureClsPac();
            modelBuilder.ConfigureCmp();
            modelBuilder.ConfigureCoass();
            modelBuilder.ConfigureCrCls();
            modelBuilder.ConfigureCrCor();
            modelBuilder.ConfigureCnt();
            modelBuilder.ConfigureCnv();
            modelBuilder.ConfigureCnvLib();
            modelBuilder.ConfigureCot();
            modelBuilder.ConfigureCsmk();
            modelBuilder.ConfigureCtf();
            modelBuilder.ConfigureCtl();
            modelBuilder.ConfigureCtrSs();
            modelBuilder.ConfigureCtrSscApt();
            modelBuilder.ConfigureCtrSscStr();
            modelBuilder.ConfigureDaaiCfg();
            modelBuilder.ConfigureDaaiPnd();
            modelBuilder.ConfigureDce();
            modelBuilder.ConfigureDente();
            modelBuilder.ConfigureDenteArcada();
            modelBuilder.ConfigureDenteGrupo();
            modelBuilder.ConfigureDenteHemiarco();
            modelBuilder.ConfigureDenteSextante();
            modelBuilder.ConfigureDenteTipo();
            modelBuilder.ConfigureDic();
            modelBuilder.ConfigureDpd();
            modelBuilder.ConfigureDpr();
            modelBuilder.ConfigureDpv();
            modelBuilder.ConfigureDsc();
            modelBuilder.ConfigureEmp();
            modelBuilder.ConfigureLabUsi();
            modelBuilder.ConfigureEncLabExt();
            modelBuilder.ConfigureEncLabExtSmks();
            modelBuilder.ConfigureEnvEmail();
            modelBuilder.ConfigureEps();
            // Eight calls in this method take tipoBitImg: Cax, Cdg, Err, Img, ImgRcl, Lcs, Ldw and
            // Lwdw. A new entity with such a binary column needs the same parameter to get LONG
            // RAW on Oracle, because the Oracle pass below renames columns but never retypes them.
            modelBuilder.ConfigureErr(tipoBitImg);
            modelBuilder.ConfigureEsm();
            modelBuilder.ConfigureEsp();
            modelBuilder.ConfigureEsq();
            modelBuilder.ConfigureEti();
            modelBuilder.ConfigureEtd();
            modelBuilder.ConfigureExf();
            modelBuilder.ConfigureExm();
            modelBuilder.ConfigureExmInc();
            modelBuilder.ConfigureExmStr();
            modelBuilder.ConfigureExmVar();
            modelBuilder.ConfigureExs();
            modelBuilder.ConfigureFace();
            modelBuilder.ConfigureFdiExm();
            modelBuilder.ConfigureFdiImg();
            modelBuilder.ConfigureFdl();
            modelBuilder.ConfigureFle();
            modelBuilder.ConfigureFnc();
            modelBuilder.ConfigureFpc();
            modelBuilder.ConfigureGcc();
            modelBuilder.ConfigureGih();
            modelBuilder.ConfigureGrApl();
            modelBuilder.ConfigureGrEqp();
            modelBuilder.ConfigureGrLim();
            modelBuilder.ConfigureGrp();
            modelBuilder.ConfigureGrSes();
            modelBuilder.ConfigureGrWeb();
            modelBuilder.ConfigureHab();
            modelBuilder.ConfigureHhs();
            modelBuilder.ConfigureHPe();
            modelBuilder.ConfigureHsp();
            modelBuilder.ConfigureHie();
            modelBuilder.ConfigureImg(tipoBitImg);
            modelBuilder.ConfigureImgCap();
            modelBuilder.ConfigureImgPac();
            modelBuilder.ConfigureImgOsm();
            modelBuilder.ConfigureImgPsv();
            modelBuilder.ConfigureImgRcl(tipoBitImg);
            modelBuilder.ConfigureIni();
            modelBuilder.ConfigureIniUsr();
            modelBuilder.ConfigureIniHost();
            modelBuilder.ConfigurePcRede();
            modelBuilder.ConfigurePcRedeUsr();
            modelBuilder.ConfigurePcRedeGrp();
            modelBuilder.ConfigureIdx();
            modelBuilder.ConfigureIoc();
            modelBuilder.ConfigureIop();
            modelBuilder.ConfigureIpc();
            modelBuilder.ConfigureIntBko();
            modelBuilder.ConfigureLcs(tipoBitImg);
            modelBuilder.ConfigureLdf();
            modelBuilder.ConfigureLdw(tipoBitImg);
            modelBuilder.ConfigureLeg();
            modelBuilder.ConfigureLga();
            modelBuilder.ConfigureLiq();
            modelBuilder.ConfigureLoc();
            modelBuilder.ConfigureLwdw();
            // The last of the paired calls: the parameterless ConfigureLwdw runs first, so a facet
            // both calls set keeps the value this overload gives it.
            modelBuilder.ConfigureLwdw(tipoBitImg);
            modelBuilder.ConfigureLwl();
            modelBuilder.ConfigureMat();
            modelBuilder.ConfigureMfl();
            modelBuilder.ConfigureMmu();
            modelBuilder.ConfigureMot();
            modelBuilder.ConfigureMsg();
            modelBuilder.ConfigureNexoDoc();
            modelBuilder.ConfigureNexoPsc();
            modelBuilder.ConfigureNexoReceita();
            modelBuilder.ConfigureNppp();
            modelBuilder.ConfigureNwa();
            modelBuilder.ConfigureOdonto();
            modelBuilder.ConfigureOdontoArcada();
            modelBuilder.ConfigureOdontoDente();
            modelBuilder.ConfigureOdontoDenteFace();
            modelBuilder.ConfigureOdontoHemiarco();
            modelBuilder.ConfigureOdontoLocal();
            modelBuilder.ConfigureOdontoPex();
            modelBuilder.ConfigureOdontoPlano();
            modelBuilder.ConfigureOdontoPlanoDenteFace();
            modelBuilder.ConfigureOdontoPlanoRcl();
            modelBuilder.ConfigureOdontoRaiz();
            modelBuilder.ConfigureOdontoSextante();
            modelBuilder.ConfigureOdontoSituacao();
            modelBuilder.ConfigureOgp();
            modelBuilder.ConfigureOgpArcada();
            modelBuilder.ConfigureOgpDente();
            modelBuilder.ConfigureOgpDenteHemiarco();
            modelBuilder.ConfigureOgpDenteSextante();
            modelBuilder.ConfigureOgpSmk();
            modelBuilder.ConfigureOrp();
            modelBuilder.ConfigureOrpag();
            modelBuilder.ConfigureOsm();
            modelBuilder.ConfigurePac();
            modelBuilder.ConfigurePacEmp();
            modelBuilder.ConfigurePat();
            modelBuilder.ConfigurePconnectEndpoint();
            modelBuilder.ConfigurePdc();
            modelBuilder.ConfigurePdg();
            modelBuilder.ConfigurePex();
            modelBuilder.ConfigurePexRcl();
            modelBuilder.ConfigurePit();
            modelBuilder.ConfigurePln();
            modelBuilder.ConfigurePpl();
            modelBuilder.ConfigurePre();
            modelBuilder.ConfigurePro();
            modelBuilder.ConfigurePsc();
            modelBuilder.ConfigurePsv();
            modelBuilder.ConfigurePsvToken();
            modelBuilder.ConfigurePsvTotem();
            modelBuilder.ConfigureRcd();
            modelBuilder.ConfigureRcl();
            modelBuilder.ConfigureRci();
            modelBuilder.ConfigureRclRet();
            modelBuilder.ConfigureRda();
            modelBuilder.ConfigureRes();
            modelBuilder.ConfigureRestricaoSmk1();
            modelBuilder.ConfigureRestricaoSmk2();
            modelBuilder.ConfigureRetCab();
            modelBuilder.ConfigureRfe();
            modelBuilder.ConfigureRtc();
            modelBuilder.ConfigureRtcConju();
            modelBuilder.ConfigureRtcConjuPrt();
            modelBuilder.ConfigureRtcConjuSmk();
            modelBuilder.ConfigureSex();
            modelBuilder.ConfigureSmk();
            modelBuilder.ConfigureSmkEmpTerc();
            modelBuilder.ConfigureSmkFav();
            modelBuilder.ConfigureSmkPsvFav();
            modelBuilder.ConfigureSmm();
            modelBuilder.ConfigureSsc();
            modelBuilder.ConfigureSscSmkFree();
            modelBuilder.ConfigureStatusPgtOrc();
            modelBuilder.ConfigureStr();
            modelBuilder.ConfigureStrParm();
            modelBuilder.ConfigureStrVal();
            modelBuilder.ConfigureStu();
            modelBuilder.ConfigureTab();
            modelBuilder.ConfigureTap();
            modelBuilder.ConfigureTdc();
            modelBuilder.ConfigureTdcMtv();
            modelBuilder.ConfigureTdp();
            modelBuilder.ConfigureTipoSSGen();
            modelBuilder.ConfigureTrp();
            modelBuilder.ConfigureUaf();
            modelBuilder.ConfigureUsg();
            modelBuilder.ConfigureUsr();
            modelBuilder.ConfigureVdf();
            modelBuilder.ConfigureDlg();
            modelBuilder.ConfigureOncoHistorical();
            modelBuilder.ConfigureMte();
            modelBuilder.ConfigureDll();
            modelBuilder.ConfigureGlf();
            modelBuilder.ConfigureAgendamento();
            modelBuilder.ConfigureAgendamentoPaciente();
            modelBuilder.ConfigureAgendamentoItem();
            modelBuilder.ConfigureHorario();
            modelBuilder.ConfigureVagaExtra();
            modelBuilder.ConfigureBlq();
            modelBuilder.ConfigureCal();
            modelBuilder.ConfigureCth();
            modelBuilder.ConfigureQlf();
            modelBuilder.ConfigureQst();
            modelBuilder.ConfigureVcnEsquema();
            modelBuilder.ConfigurePacNot();
            modelBuilder.ConfigureTbh();
            modelBuilder.ConfigureEvt();
            modelBuilder.ConfigureLbtEnv();
            modelBuilder.ConfigureVcnAplic();
            modelBuilder.ConfigureVcnDose();
            modelBuilder.ConfigureVcnTempo();
            modelBuilder.ConfigureVcnVacina();
            modelBuilder.ConfigureMma();
            modelBuilder.ConfigureIhGcs();
            modelBuilder.ConfigurePde();
            modelBuilder.ConfigureGco();
            modelBuilder.ConfigureNan();
            modelBuilder.ConfigureNanF();
            modelBuilder.ConfigurePdf();
            modelBuilder.ConfigureBpt();
            modelBuilder.ConfigurePatCid();
            modelBuilder.ConfigureIsm();
            modelBuilder.ConfigureUsi();
            modelBuilder.ConfigureGrw();
            modelBuilder.ConfigureMet();
            modelBuilder.ConfigureRef();
            modelBuilder.ConfigurePatRef();
            modelBuilder.ConfigureHorarioRestricao();
            modelBuilder.ConfigureHorarioParamDia();
            modelBuilder.ConfigureHorarioConvenio();
            modelBuilder.ConfigureLmed();
            modelBuilder.ConfigureDvd();
            modelBuilder.ConfigureSit();
            modelBuilder.ConfigureImd();
            modelBuilder.ConfigureBra();
            modelBuilder.ConfigurePeo();
            modelBuilder.ConfigureAgendaEtapa();
            modelBuilder.ConfigureAgr();
            modelBuilder.ConfigureAgs();
            modelBuilder.ConfigureAltPas();
            modelBuilder.ConfigureAlta();
            modelBuilder.ConfigureApcp();
            modelBuilder.ConfigureAxm();
            modelBuilder.ConfigureBulTab();
            modelBuilder.ConfigureCep();
            modelBuilder.ConfigureCii();
            modelBuilder.ConfigureCli();
            modelBuilder.ConfigureCnDeEquipeCcih();
            modelBuilder.ConfigureCnDeExternoCcih();
            modelBuilder.ConfigureDenteProc();
            modelBuilder.ConfigureDia();
            modelBuilder.ConfigureDststip();
            modelBuilder.ConfigureExag();
            modelBuilder.ConfigureExgm();
            modelBuilder.ConfigureExgrm();
            modelBuilder.ConfigureExmSub();
            modelBuilder.ConfigureExrs();
            modelBuilder.ConfigureExstt();
            modelBuilder.ConfigureFpa();
            modelBuilder.ConfigureImdInteracao();
            modelBuilder.ConfigureImgFdl();
            modelBuilder.ConfigureIna();
            modelBuilder.ConfigureInmi();
            modelBuilder.ConfigureIp();
            modelBuilder.ConfigureItbul();
            modelBuilder.ConfigureLabAmb();
            modelBuilder.ConfigureLau();
            modelBuilder.ConfigureLet();
            modelBuilder.ConfigureMatEsp();
            modelBuilder.ConfigureMovi();
            modelBuilder.ConfigureMst();
            modelBuilder.ConfigureOdontoHistGeral();
            modelBuilder.ConfigureOdontoPlanoGrupo();
            modelBuilder.ConfigureOdontoPlanoProc();
            modelBuilder.ConfigureOdontoProcedimento();
            modelBuilder.ConfigureOdontoRegiao();
            modelBuilder.ConfigureOptip();
            modelBuilder.ConfigureOrd();
            modelBuilder.ConfigurePacCid();
            modelBuilder.ConfigurePacienteEnfermDiag();
            modelBuilder.ConfigurePaga();
            modelBuilder.ConfigurePas();
            modelBuilder.ConfigurePatNaoEncontradoMV();
            modelBuilder.ConfigurePec();
            modelBuilder.ConfigurePrescricaoItem();
            modelBuilder.ConfigureProcDoc();
            modelBuilder.ConfigureProcedimento();
            modelBuilder.ConfigureProcedimentosMoeda();
            modelBuilder.ConfigureProcedimentosTipo();
            modelBuilder.ConfigurePropxm();
            modelBuilder.ConfigurePrv();
            modelBuilder.ConfigurePso();
            modelBuilder.ConfigureRap();
            modelBuilder.ConfigureRclLib();
            modelBuilder.ConfigureRclLocal();
            modelBuilder.ConfigureRclcon();
            modelBuilder.ConfigureRegCln();
            modelBuilder.ConfigureReq();
            modelBuilder.ConfigureResLab();
            modelBuilder.ConfigureSala();
            modelBuilder.ConfigureSetoresCache();
            modelBuilder.ConfigureTabelaSinal();
            modelBuilder.ConfigureTemp();
            modelBuilder.ConfigureTipcod();
            modelBuilder.ConfigureTipoProcedimento();
            modelBuilder.ConfigureTxexmLab();
            // This is the last Configure call. Every entity type in the model at this point,
            // whether it came from a DbSet or from a Configure method, is visited by whichever
            // rename pass runs below.
            modelBuilder.ConfigureiLink();

            // In the Oracle pass, each entity type in the model gets its table name and then its
            // column names upper-cased. Oracle stores unquoted identifiers in upper case, and a
            // quoted name must match that case exactly. ToUpper is called on each table name
            // directly, so the pass expects every entity type present here to have one. That is
            // one reason the keyless result types, which have no table, are added only after this
            // block.
            if ("ORACLE".Equals(_infoBancoService._tipoBanco))
            {
                foreach (var entity in modelBuilder.Model.GetEntityTypes())
                {
                    // Nome da Tabela para maiúsculo
                    entity.SetTableName(entity.GetTableName().ToUpper());

                    // The table was renamed just above and is read back here. The
                    // StoreObjectIdentifier therefore names the upper-case table, which is the one
                    // the property now maps to. The schema argument is null, so the lookup names a
                    // table with no schema.
                    foreach (var property in entity.GetProperties())
                    {
                        // Nome das Colunas para maiúsculo
                        var columnName = property.GetColumnName(StoreObjectIdentifier.Table(entity.GetTableName(), null));
                        // For example, a column mapped as pac_Nome on a table pac ends as PAC_NOME
                        // on PAC. Only names change; keys, relationships and the column types from
                        // tipoBitImg stay as configured.
                        property.SetColumnName(columnName.ToUpper());
                    }
                }
            }

            // SQLite has no sequences and reads no "(max)" length, so CTH_LOG_SEQ stays out of its
            // schema and varbinary(max) columns take SQLite's blob. SQLite matches names whatever
            // the case of their ASCII letters but reports a column by the name its table declares,
            // so those letters are declared in lower case, as SQL Server's names are, for the
            // callers that read rows by column name.
            if ("SQLITE".Equals(_infoBancoService._tipoBanco))
            {
                // Lower-cases ASCII letters only and leaves every other character as it is. For
                // example, "PAC_REG" becomes "pac_reg" and "SITUAÇÃO" becomes "situaÇÃo".
                // ToLowerInvariant keeps the result the same whatever the machine's culture.
                // Non-ASCII letters keep the case their table declares, since SQLite's case
                // folding described above covers only ASCII.
                static string Minusculas(string nome) => string.Concat(nome.Select(c => char.IsAscii(c) ? char.ToLowerInvariant(c) : c));

                // This removes the sequence of this name declared with no schema; if no such
                // sequence exists, nothing is removed. The loop below handles only tables and
                // columns, so the sequence is dealt with here on its own, before the loop.
                modelBuilder.Model.RemoveSequence("CTH_LOG_SEQ");
                // Entity types with no table name are skipped, such as ones mapped only to a view
                // or a query, so the calls below can rely on a non-null table name. The three
                // keyless result types are not yet in the model at this point.
                foreach (var entity in modelBuilder.Model.GetEntityTypes().Where(e => e.GetTableName() != null))
                {
                    // The table is renamed before its columns, so each entity's table and column
                    // names end in the same case; for example, a table PAC becomes pac.
                    entity.SetTableName(Minusculas(entity.GetTableName()));
                    foreach (var property in entity.GetProperties())
                    {
                        // This sets the property's base column name, the one used unless a column
                        // name is overridden for one particular table. Together with the table
                        // rename, a column PAC_NOME on PAC is then declared as pac_nome on pac.
                        property.SetColumnName(Minusculas(property.GetColumnName()));
                        // The comparison is exact and case-sensitive, so only a type spelled
                        // varbinary(max) in lower case is changed. VARBINARY(MAX), varbinary(8000)
                        // and the image columns from tipoBitImg keep what they have. For example,
                        // a column configured as varbinary(max) ends as blob.
                        if (property.GetColumnType() == "varbinary(max)")
                            property.SetColumnType("blob");
                    }
                }
            }

            // Rows of the allergy table function and of the diagnoses that AlergiaRepository reads
            // with FromSqlRaw: no table of their own, so they come after the passes that rename
            // tables.
            modelBuilder.Entity<Smart.Application.DTO.Clinico.DTOAlergiaBrutoResult>().HasNoKey().ToTable((string)null);
            // HasNoKey lets EF Core materialise rows of this type without a key. ToTable with a
            // null name leaves the type mapped to no table; the cast picks the string overload of
            // ToTable. Such a type is read only through raw SQL such as FromSqlRaw. Because it is
            // added after both rename passes, its column names stay as the conventions derive them
            // from the property names, not upper- or lower-cased.
            modelBuilder.Entity<Smart.Application.DTO.Clinico.DTODiagnosticoDetalhe>().HasNoKey().ToTable((string)null);
            // Mapped like the two types above. Keyless entities are never tracked, so changes to
            // their instances are not written back by SaveChanges.
            modelBuilder.Entity<Smart.Application.DTO.Clinico.DTODpdDetalhe>().HasNoKey().ToTable((string)null);
        }

        /// <summary>
        /// EF Core calls this before OnModelCreating, so a convention added here acts while DbSet
        /// discovery and the Configure methods build the model. Equals is called on _tipoBanco
        /// itself, so this method needs _tipoBanco to be non-null before the model is built. The
        /// tests in OnModelCreating call Equals on the literal and only skip their branches when
        /// the value is null.
        /// </summary>
        protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
        {
            // The comparison is ordinal and case-sensitive: only the exact value SQLSERVER adds
            // the convention, and ORACLE, SQLITE or any other spelling builds the model without
            // it.
            if (_infoBancoService._tipoBanco.Equals("SQLSERVER"))
            {
                // The factory lambda ignores the IServiceProvider that EF Core passes it and
                // creates a new BlankTriggerAddingConvention when EF Core asks for the
                // conventions. What the convention changes in the model is defined in its own
                // class.
                configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
            }
        }
    }
}
