/*
 * Builds an EF Core model through ModelBuilder extension methods and adapts it to the database
 * type held by InfoBancoService. ConfigureConventions runs first and adds a convention only for
 * "SQLSERVER". OnModelCreating then picks the image column type, applies each entity mapping and,
 * for "ORACLE", uppercases all table and column names. It uses the same mapping methods as
 * SmartDbArquivosContext but registers a different entity list, including Mot, Aud, StrParm,
 * CepTit and Ssc.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.ModelBuilderExtensions;


namespace Smart.Infrastructure.Persistence.Context
{
    public class SmartDbRecepcaoContext : DbContext
    {
        /// <summary>
        /// Only _tipoBanco is read from this service, and both overrides compare it with exact,
        /// case-sensitive strings.
        /// </summary>
        private readonly InfoBancoService _infoBancoService;
        /// <summary>
        /// Typed options let dependency injection give this context its own configuration.
        /// </summary>
        public SmartDbRecepcaoContext(DbContextOptions<SmartDbRecepcaoContext> options, InfoBancoService infoBancoService)
            : base(options)
        {
            _infoBancoService = infoBancoService;
        }

        public virtual DbSet<Cfg> Cfgs { get; set; }
        public virtual DbSet<Agd> Agds { get; set; }
        public virtual DbSet<Agm> Agms { get; set; }
        public virtual DbSet<Cax> Caxs { get; set; }
        public virtual DbSet<ImgRcl> ImgRcls { get; set; }
        public virtual DbSet<Osm> Osms { get; set; }
        public virtual DbSet<Pac> Pacs { get; set; }
        public virtual DbSet<Psv> Psvs { get; set; }
        public virtual DbSet<Rcl> Rcls { get; set; }
        public virtual DbSet<Smk> Smks { get; set; }
        public virtual DbSet<Smm> Smms { get; set; }
        public virtual DbSet<Usr> Usrs { get; set; }
        public virtual DbSet<Cnv> Cnvs { get; set; }
        public virtual DbSet<Fle> Fles { get; set; }
        public virtual DbSet<Mfl> Mfls { get; set; }
        public virtual DbSet<Pdc> Pdcs { get; set; }
        public virtual DbSet<Rfe> Rfes { get; set; }
        public virtual DbSet<Str> Strs { get; set; }
        public virtual DbSet<Acs> Acs { get; set; }
        public virtual DbSet<Fnc> Fncs { get; set; }
        public virtual DbSet<Grp> Grps { get; set; }
        public virtual DbSet<Uaf> Uafs { get; set; }
        public virtual DbSet<Usg> Usgs { get; set; }
        public virtual DbSet<Loc> Locs { get; set; }
        public virtual DbSet<Img> Imgs { get; set; }
        public virtual DbSet<Stu> Stus { get; set; }
        public virtual DbSet<PsvTotem> PsvTotems { get; set; }
        public virtual DbSet<Ctf> Ctfs { get; set; }
        public virtual DbSet<Mot> Mots { get; set; }
        public virtual DbSet<Aud> Auds { get; set; }
        public virtual DbSet<StrParm> StrParms { get; set; }
        public virtual DbSet<CepTit> CepTits { get; set; }
        public virtual DbSet<Ssc> Ssc { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // This value is used only by ConfigureImgRcl and ConfigureImg. "ORACLE" gives "LONG
            // RAW", while "SQLSERVER", null or a lowercase "oracle" leaves "image".
            string tipoImagem = "image";
            if ("ORACLE".Equals(_infoBancoService._tipoBanco))
            {
                tipoImagem = "LONG RAW";
            }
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
            modelBuilder.ConfigureAcs();
            modelBuilder.ConfigureFnc();
            modelBuilder.ConfigureGrp();
            modelBuilder.ConfigureUaf();
            modelBuilder.ConfigureUsg();
            modelBuilder.ConfigureLoc();
            modelBuilder.ConfigureStu();
            modelBuilder.ConfigurePsvTotem();
            modelBuilder.ConfigureCtf();
            modelBuilder.ConfigureImgRcl(tipoImagem);
            modelBuilder.ConfigureImg(tipoImagem);
            // These five mappings are not registered by SmartDbArquivosContext; they still run
            // before the uppercase pass, so their names are converted as well.
            modelBuilder.ConfigureMot();
            modelBuilder.ConfigureAud();
            modelBuilder.ConfigureStrParm();
            modelBuilder.ConfigureCepTit();
            modelBuilder.ConfigureSsc();
            // Uppercasing has to follow every Configure call, because a mapping applied afterwards
            // would set mixed-case names again. The table is renamed before its columns, and each
            // column is read for the renamed table, so a table Abc with column cod ends as ABC
            // with COD.
            if ("ORACLE".Equals(_infoBancoService._tipoBanco))
            {
                // Atribui os nomes de tabelas e colunas em maiúsculas.
                // Sem esse trecho de código o EF Core em Oracle está colocando as propriedades com letra minúscula e assim não está funcionando.
                foreach (var entity in modelBuilder.Model.GetEntityTypes())
                {
                    //set unmanged table names in uppercase
                    entity.SetTableName(entity.GetTableName().ToUpper());

                    //set unmanaged column names in uppercase
                    foreach (var property in entity.GetProperties())
                        property.SetColumnName(property.GetColumnName(Microsoft.EntityFrameworkCore.Metadata.StoreObjectIdentifier.Table(entity.GetTableName())).ToUpper());
                }
            }

        }

        /// <summary>
        /// EF Core calls this before OnModelCreating. BlankTriggerAddingConvention is added only
        /// when _tipoBanco is exactly "SQLSERVER", and the lambda discards the service provider it
        /// is given and creates a new instance.
        /// </summary>
        protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
        {
            if (_infoBancoService._tipoBanco.Equals("SQLSERVER"))
            {
                configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
            }
        }
    }
}
