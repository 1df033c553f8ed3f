/*
 * Builds an EF Core model from ModelBuilder extension methods and adapts it to the database type
 * read from InfoBancoService. EF Core calls ConfigureConventions first and then OnModelCreating,
 * and both branch on the same _tipoBanco string. "SQLSERVER" adds a convention, while "ORACLE"
 * switches the image column type and, after every entity is configured, uppercases all table and
 * column names. The DbSet properties only expose the entity sets to queries; their mapping comes
 * from the Configure calls.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.ModelBuilderExtensions;


namespace Smart.Infrastructure.Persistence.Context
{
    public class SmartDbArquivosContext : DbContext
    {
        /// <summary>
        /// Supplied through the constructor; only its _tipoBanco value is read, and that value
        /// picks the column type, naming and convention branches below.
        /// </summary>
        private readonly InfoBancoService _infoBancoService;
        /// <summary>
        /// Taking DbContextOptions of this exact context type lets dependency injection keep this
        /// context's options apart from those of other contexts.
        /// </summary>
        public SmartDbArquivosContext(DbContextOptions<SmartDbArquivosContext> options, InfoBancoService infoBancoService)
            : base(options)
        {
            _infoBancoService = infoBancoService;
        }

        public virtual DbSet<Pac> Pacs { get; set; }
        public virtual DbSet<Usr> Usrs { get; set; }
        public virtual DbSet<Fdl> Fdls { get; set; }
        public virtual DbSet<Cfg> Cfgs { get; set; }
        public virtual DbSet<Agd> Agds { get; set; }
        public virtual DbSet<Agm> Agms { get; set; }
        public virtual DbSet<Cax> Caxs { get; set; }
        public virtual DbSet<ImgRcl> ImgRcls { get; set; }
        public virtual DbSet<Osm> Osms { get; set; }
        public virtual DbSet<Psv> Psvs { get; set; }
        public virtual DbSet<Rcl> Rcls { get; set; }
        public virtual DbSet<Smk> Smks { get; set; }
        public virtual DbSet<Smm> Smms { get; set; }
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
        public virtual DbSet<ImgOsm> ImgOsms { get; set; }
        public virtual DbSet<Stu> Stus { get; set; }
        public virtual DbSet<PsvTotem> PsvTotems { get; set; }
        public virtual DbSet<Ctf> Ctfs { get; set; }
        public virtual DbSet<FdiImg> FdiImgs { get; set; }
        public virtual DbSet<ImgPac> ImgPacs { get; set; }
        public virtual DbSet<ImgPsv> ImgPsvs { get; set; }
        public virtual DbSet<ImgCap> ImgCaps { get; set; }
        public virtual DbSet<Tdp> Tdps { get; set; }
        public virtual DbSet<FdiExm> FdiExms { get; set; }

        /// <summary>
        /// Maps the same Cax entity as Caxs, so both properties read and write the same table.
        /// </summary>
        public virtual DbSet<Cax> Caxes { get; set; }
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // This column type is passed only to ConfigureImgRcl and ConfigureImg. "ORACLE" gives
            // "LONG RAW", while "SQLSERVER", any other value or null keeps "image". The comparison
            // is ordinal and case-sensitive, so "oracle" also keeps "image".
            string tipoImagem = "image";
            if ("ORACLE".Equals(_infoBancoService._tipoBanco))
            {
                tipoImagem = "LONG RAW";
            }

            // Each call adds one entity's mapping to the same builder, and the uppercase pass
            // below must stay after the last of them so it sees the names they set.
            modelBuilder.ConfigurePac();
            modelBuilder.ConfigureUsr();
            modelBuilder.ConfigureFdl();
            modelBuilder.ConfigureCfg();
            modelBuilder.ConfigureCnv();
            modelBuilder.ConfigureAgd();
            modelBuilder.ConfigureAgm();
            modelBuilder.ConfigureOsm();
            modelBuilder.ConfigurePsv();
            modelBuilder.ConfigureRcl();
            modelBuilder.ConfigureSmk();
            modelBuilder.ConfigureSmm();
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
            modelBuilder.ConfigureImgPac();
            modelBuilder.ConfigureImgOsm();
            modelBuilder.ConfigureImgPsv();
            modelBuilder.ConfigureFdiImg();
            modelBuilder.ConfigureImgCap();
            modelBuilder.ConfigureTdp();
            modelBuilder.ConfigureFdiExm();
            modelBuilder.ConfigureCax();
            // The table name is uppercased before its columns are touched, and each column is then
            // read against the renamed table. For a table configured as Abc with a column cod, the
            // table becomes ABC, and cod is then read from StoreObjectIdentifier.Table("ABC") and
            // set to COD.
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
        /// EF Core calls this before OnModelCreating. Only an exact "SQLSERVER" value registers
        /// BlankTriggerAddingConvention, and the factory ignores the service provider argument it
        /// receives. For "ORACLE", no convention is added here.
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
