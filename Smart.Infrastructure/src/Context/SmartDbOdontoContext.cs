/*
 * Builds the Entity Framework Core model for this database and exposes a DbSet for each mapped
 * entity. OnModelCreating hands each entity's mapping to a ModelBuilder extension method, then
 * adjusts the resulting names when the database is Oracle. ConfigureConventions adds a trigger
 * convention only for SQL Server. Both overrides read the same `_tipoBanco` string from the
 * injected InfoBancoService, and EF Core calls ConfigureConventions before OnModelCreating. EF
 * Core caches the built model per context type by default, so the database kind seen on the first
 * build applies to later instances.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.ModelBuilderExtensions;

namespace Smart.Infrastructure.Persistence.Context
{
    public class SmartDbOdontoContext : DbContext
    {
        /// <summary>
        /// Holds the database kind as a string. It is compared by exact, case-sensitive match with
        /// "ORACLE" and "SQLSERVER", so a value such as "oracle" matches neither. A null
        /// `_tipoBanco` makes either override throw when it calls Equals.
        /// </summary>
        private readonly InfoBancoService _infoBancoService;

        /// <summary>
        /// The options come from the context's registration, and the service must be resolvable
        /// from the same container for the context to be created.
        /// </summary>
        public SmartDbOdontoContext(DbContextOptions<SmartDbOdontoContext> options, InfoBancoService infoBancoService)
            : base(options)
        {
            _infoBancoService = infoBancoService;
            
        }

        /// <summary>
        /// EF Core assigns these sets when the context is constructed. `null!` only silences
        /// nullable warnings and is never the value seen at run time.
        /// </summary>
        public virtual DbSet<Cfg> Cfgs { get; set; } = null!;
        public virtual DbSet<Agd> Agds { get; set; } = null!;
        public virtual DbSet<Agm> Agms { get; set; } = null!;
        public virtual DbSet<Cax> Caxs { get; set; } = null!;
        public virtual DbSet<ImgRcl> ImgRcls { get; set; } = null!;
        public virtual DbSet<Osm> Osms { get; set; } = null!;
        public virtual DbSet<Pac> Pacs { get; set; } = null!;
        public virtual DbSet<Psv> Psvs { get; set; } = null!;
        public virtual DbSet<Rcl> Rcls { get; set; } = null!;
        public virtual DbSet<Smk> Smks { get; set; } = null!;
        public virtual DbSet<Smm> Smms { get; set; } = null!;
        public virtual DbSet<Usr> Usrs { get; set; } = null!;
        public virtual DbSet<Cnv> Cnvs { get; set; } = null!;
        public virtual DbSet<Fle> Fles { get; set; } = null!;
        public virtual DbSet<Mfl> Mfls { get; set; } = null!;
        public virtual DbSet<Pdc> Pdcs { get; set; } = null!;
        public virtual DbSet<Rfe> Rfes { get; set; } = null!;
        public virtual DbSet<Str> Strs { get; set; } = null!;
        public virtual DbSet<Acs> Acs { get; set; } = null!;
        public virtual DbSet<Fnc> Fncs { get; set; } = null!;
        public virtual DbSet<Grp> Grps { get; set; } = null!;
        public virtual DbSet<Uaf> Uafs { get; set; } = null!;
        public virtual DbSet<Usg> Usgs { get; set; } = null!;
        public virtual DbSet<Loc> Locs { get; set; } = null!;
        public virtual DbSet<Img> Imgs { get; set; } = null!;
        public virtual DbSet<Stu> Stus { get; set; } = null!;
        public virtual DbSet<PsvTotem> PsvTotems { get; set; } = null!;
        public virtual DbSet<Ctf> Ctfs { get; set; } = null!;
        public virtual DbSet<Dente> Dentes { get; set; } = null!;
        public virtual DbSet<Face> Faces { get; set; } = null!;
        public virtual DbSet<OdontoDente> OdontoDentes { get; set; } = null!;
        public virtual DbSet<Odonto> Odontos { get; set; } = null!;
        public virtual DbSet<DenteGrupo> DenteGrupos { get; set; } = null!;
        public virtual DbSet<DenteSextante> DenteSextantes { get; set; } = null!;
        public virtual DbSet<DenteTipo> DenteTipos { get; set; } = null!;
        public virtual DbSet<OdontoDenteFace> OdontoDenteFaces { get; set; } = null!;
        public virtual DbSet<OdontoSituacao> OdontoSituacaos { get; set; } = null!;
        public virtual DbSet<DenteArcada> DenteArcada { get; set; } = null!;
        public virtual DbSet<DenteHemiarco> DenteHemiarcos { get; set; } = null!;
        public virtual DbSet<Ogp> Ogps { get; set; } = null!;
        public virtual DbSet<OgpArcada> OgpArcada { get; set; } = null!;
        public virtual DbSet<OgpDente> OgpDentes { get; set; } = null!;
        public virtual DbSet<OgpDenteHemiarco> OgpDenteHemiarcos { get; set; } = null!;
        public virtual DbSet<OgpDenteSextante> OgpDenteSextantes { get; set; } = null!;
        public virtual DbSet<OgpSmk> OgpSmks { get; set; } = null!;
        public virtual DbSet<OdontoPlano> OdontoPlanos { get; set; } = null!;
        public virtual DbSet<OdontoArcada> OdontoArcadas { get; set; } = null!;
        public virtual DbSet<OdontoHemiarco> OdontoHemiarcos { get; set; } = null!;
        public virtual DbSet<OdontoSextante> OdontoSextantes { get; set; } = null!;
        public virtual DbSet<OdontoRaiz> OdontoRaizs { get; set; } = null!;
        /// <summary>
        /// OdontoArcadas and OdontoArcada expose the same entity type, so both sets query the same
        /// table. The same is true of Caxs and Caxes.
        /// </summary>
        public virtual DbSet<OdontoArcada> OdontoArcada { get; set; } = null!;
        public virtual DbSet<OdontoPlanoDenteFace> OdontoPlanoDenteFaces { get; set; } = null!;
        public virtual DbSet<Hsp> Hsps { get; set; } = null!;
        public virtual DbSet<Hab> Habs { get; set; } = null!;
        public virtual DbSet<RtcLan> RtcLans { get; set; } = null!;
        public virtual DbSet<RestricaoSmk1> RestricaoSmk1s { get; set; } = null!;
        public virtual DbSet<RestricaoSmk2> RestricaoSmk2s { get; set; } = null!;
        public virtual DbSet<RtcConju> RtcConjus { get; set; } = null!;
        public virtual DbSet<RtcConjuPrt> RtcConjuPrts { get; set; } = null!;
        public virtual DbSet<RtcConjuSmk> RtcConjuSmks { get; set; } = null!;
        public virtual DbSet<OdontoLocal> OdontoLocals { get; set; } = null!;
        public virtual DbSet<OdontoPlanoRcl> OdontoPlanoRcls { get; set; } = null!;
        public virtual DbSet<Ioc> Iocs { get; set; } = null!;
        public virtual DbSet<Iop> Iops { get; set; } = null!;
        public virtual DbSet<Orp> Orps { get; set; } = null!;

        public virtual DbSet<Rcd> Rcds { get; set; } = null!;
        public virtual DbSet<SmkPsvFav> SmkPsvFavs { get; set; } = null!;
        public virtual DbSet<Cdg> Cdgs { get; set; } = null!;
        public virtual DbSet<Csmk> Csmks { get; set; } = null!;
        public virtual DbSet<Cax> Caxes { get; set; } = null!;

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // These store type names are for the binary image columns. SQL Server's `image` is the
            // default, so any value other than "ORACLE" keeps it.
            const string imageOracle = "LONG RAW";
            const string imageSqlServer = "image";
            // Only ConfigureCdg, ConfigureImgRcl and ConfigureImg receive this string. The other
            // configurations do not depend on the database kind here.
            var kindOfField = imageSqlServer;

            if (_infoBancoService._tipoBanco.Equals("ORACLE"))
            {
                kindOfField = imageOracle;
            }

            // Each call adds one entity's mapping, such as keys, columns and relationships. They
            // must all run before the Oracle renaming loop below, because that loop reads the
            // table and column names these calls set. An entity left out here still gets EF's
            // conventional names, and the loop upper-cases those too.
            modelBuilder.ConfigureCfg();
            modelBuilder.ConfigureCnv();
            modelBuilder.ConfigureAgd();
            modelBuilder.ConfigureAgm();
            modelBuilder.ConfigureOsm();
            modelBuilder.ConfigurePac();
            modelBuilder.ConfigurePsv();
            modelBuilder.ConfigureRcl();
            modelBuilder.ConfigureSmk();
            modelBuilder.ConfigureSmm();
            modelBuilder.ConfigureUsr();
            modelBuilder.ConfigureFle();
            modelBuilder.ConfigureMfl();
            modelBuilder.ConfigurePdc();
            modelBuilder.ConfigureRfe();
            modelBuilder.ConfigureStr();
            modelBuilder.ConfigureCdg(kindOfField);
            modelBuilder.ConfigureAcs();
            modelBuilder.ConfigureFnc();
            modelBuilder.ConfigureGrp();
            modelBuilder.ConfigureUaf();
            modelBuilder.ConfigureUsg();
            modelBuilder.ConfigureLoc();
            modelBuilder.ConfigureStu();
            modelBuilder.ConfigurePsvTotem();
            modelBuilder.ConfigureCtf();
            modelBuilder.ConfigureImgRcl(kindOfField);
            modelBuilder.ConfigureImg(kindOfField);
            modelBuilder.ConfigureOdonto();
            modelBuilder.ConfigureDente();
            modelBuilder.ConfigureDenteGrupo();
            modelBuilder.ConfigureDenteSextante();
            modelBuilder.ConfigureDenteTipo();
            modelBuilder.ConfigureFace();
            modelBuilder.ConfigureOdontoDente();
            modelBuilder.ConfigureOdontoRaiz();
            modelBuilder.ConfigureOdontoDenteFace();
            modelBuilder.ConfigureOdontoSituacao();
            modelBuilder.ConfigureDenteArcada();
            modelBuilder.ConfigureDenteHemiarco();
            modelBuilder.ConfigureOgp();
            modelBuilder.ConfigureOgpArcada();
            modelBuilder.ConfigureOgpDente();
            modelBuilder.ConfigureOgpDenteHemiarco();
            modelBuilder.ConfigureOgpDenteSextante();
            modelBuilder.ConfigureOgpSmk();
            modelBuilder.ConfigureOdontoPlano();
            modelBuilder.ConfigureOdontoArcada();
            modelBuilder.ConfigureOdontoHemiarco();
            modelBuilder.ConfigureOdontoSextante();
            modelBuilder.ConfigureOdontoPlanoDenteFace();
            modelBuilder.ConfigureHsp();
            modelBuilder.ConfigureHab();
            modelBuilder.ConfigureRtc();
            modelBuilder.ConfigureRtcConju();
            modelBuilder.ConfigureRtcConjuSmk();
            modelBuilder.ConfigureRtcConjuPrt();
            modelBuilder.ConfigureRestricaoSmk1();
            modelBuilder.ConfigureRestricaoSmk2();
            modelBuilder.ConfigureOdontoLocal();
            modelBuilder.ConfigureOdontoPlanoRcl();
            modelBuilder.ConfigureOrp();
            modelBuilder.ConfigureIop();
            modelBuilder.ConfigureIoc();
            modelBuilder.ConfigureRcd();
            modelBuilder.ConfigureSmkPsvFav();
            modelBuilder.ConfigureCsmk();
            modelBuilder.ConfigureCax();

            // Adicionar no caso do Oracle colocar o campo em maiusculo na criação no  banco 
            if (_infoBancoService._tipoBanco.Equals("ORACLE"))
            {
                // This visits every entity type in the finished model, including those configured
                // above and any EF added by convention. It changes only names, not types or keys.
                foreach (var entity in modelBuilder.Model.GetEntityTypes())
                {

                    // Oracle treats unquoted identifiers as upper case, while EF quotes the names
                    // it generates. Upper-casing here lets the mapped names match tables created
                    // without quotes. For example, a table named `Pac` becomes `PAC`.
                    entity.SetTableName(entity.GetTableName().ToUpper());

                    foreach (var property in entity.GetProperties())
                    {
                        // The check upper-cases before comparing, so `last_modified`,
                        // `Last_Modified` and `LAST_MODIFIED` all match. Such a column is renamed
                        // to `TIME_STAMP` in the Oracle model instead of keeping its own name.
                        if (property.GetColumnName().ToUpper().Equals("LAST_MODIFIED"))
                        {
                            property.SetColumnName("TIME_STAMP");
                        }
                        else
                        {
                            // Every other column keeps its spelling but in upper case. For
                            // example, `CodPac` becomes `CODPAC`. Property names in C# are
                            // unchanged, so queries written against the entities still work.
                            property.SetColumnName(property.GetColumnName().ToUpper());
                        }

                    }
                }
            }
           
        }

        /// <summary>
        /// EF Core runs this before OnModelCreating, so the convention is in place while the
        /// Configure methods build the model. Oracle and any other value add no extra convention.
        /// </summary>
        protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
        {
            // Adiciona a convenção de gatilho em branco
            if (_infoBancoService._tipoBanco.Equals("SQLSERVER"))
            {
                // The factory ignores the service provider it is given and creates a new
                // convention instance. The convention is then applied to every entity in the
                // model, not only to selected tables.
                configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
            }
           


        }


    }
}
