/*
 * Builds the Entity Framework Core model for one context and adapts it to the database type held
 * in the injected InfoBancoService. OnModelCreating first picks a binary column type based on the
 * database. It then applies each entity mapping through its ModelBuilder extension method and, for
 * Oracle only, rewrites every table and column name in uppercase. ConfigureConventions adds
 * BlankTriggerAddingConvention only for SQL Server. Both overrides read _tipoBanco, so the service
 * must already hold the database type when the model is built.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.ModelBuilderExtensions;

namespace Smart.Infrastructure.Persistence.Context
{
    public class SmartDbAudContext : DbContext
    {
        /// <summary>
        /// Supplies _tipoBanco, the database type string that both overrides compare,
        /// case-sensitively, against "ORACLE" and "SQLSERVER".
        /// </summary>
        private readonly InfoBancoService _infoBancoService;

        public SmartDbAudContext(DbContextOptions<SmartDbAudContext> options, InfoBancoService infoBancoService) : base(options)
        {
            _infoBancoService = infoBancoService;
        }
        /// <summary>
        /// The null! initialisers only silence nullable warnings, since DbContext assigns its DbSet
        /// properties when the context is constructed.
        /// </summary>
        public virtual DbSet<Aud> Auds { get; set; } = null!;
        public virtual DbSet<Mot> Mots { get; set; } = null!;
        public virtual DbSet<Usr> Usr { get; set; } = null!;
        public virtual DbSet<Psv> Psvs { get; set; } = null!;
        public virtual DbSet<Str> Strs { get; set; } = null!;
        public virtual DbSet<Grp> Grps { get; set; } = null!;
        public virtual DbSet<Pac> Pacs { get; set; } = null!;
        public virtual DbSet<Usr> Usrs { get; set; } = null!;
        public virtual DbSet<Fdl> Fdls { get; set; } = null!;
        public virtual DbSet<Cfg> Cfgs { get; set; } = null!;

        public virtual DbSet<Agd> Agds { get; set; } = null!;
        public virtual DbSet<Agm> Agms { get; set; } = null!;
        public virtual DbSet<Cax> Caxs { get; set; } = null!;
        public virtual DbSet<ImgRcl> ImgRcls { get; set; } = null!;
        public virtual DbSet<Osm> Osms { get; set; } = null!;
        public virtual DbSet<Rcl> Rcls { get; set; } = null!;
        public virtual DbSet<Smk> Smks { get; set; } = null!;
        public virtual DbSet<Smm> Smms { get; set; } = null!;
        public virtual DbSet<Cnv> Cnvs { get; set; } = null!;
        public virtual DbSet<Fle> Fles { get; set; } = null!;
        public virtual DbSet<Mfl> Mfls { get; set; } = null!;
        public virtual DbSet<Pdc> Pdcs { get; set; } = null!;
        public virtual DbSet<Rfe> Rfes { get; set; } = null!;
        public virtual DbSet<Acs> Acs { get; set; } = null!;
        public virtual DbSet<Fnc> Fncs { get; set; } = null!;
        public virtual DbSet<Uaf> Uafs { get; set; } = null!;
        public virtual DbSet<Usg> Usgs { get; set; } = null!;
        public virtual DbSet<Loc> Locs { get; set; } = null!;
        public virtual DbSet<Img> Imgs { get; set; } = null!;
        public virtual DbSet<Stu> Stus { get; set; } = null!;
        public virtual DbSet<PsvTotem> PsvTotems { get; set; } = null!;
        public virtual DbSet<Ctf> Ctfs { get; set; } = null!;
        public virtual DbSet<FdiImg> FdiImgs { get; set; } = null!;
        public virtual DbSet<ImgPac> ImgPacs { get; set; } = null!;
        public virtual DbSet<ImgPsv> ImgPsvs { get; set; } = null!;
        public virtual DbSet<ImgCap> ImgCaps { get; set; } = null!;
        public virtual DbSet<Tdp> Tdps { get; set; }
                = null!;


        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Column type handed to the binary mappings below. It stays "image" for any value
            // other than exactly "ORACLE", including "SQLSERVER", "Oracle" and null.
            var tipoColunaLongBlob = "image";
            if ("ORACLE".Equals(_infoBancoService._tipoBanco)) { tipoColunaLongBlob = "LONG RAW"; }



            #region Sistemas
            // Each extension method configures one entity's mapping on this builder.
            modelBuilder.ConfigureAud();
            modelBuilder.ConfigureMot();
            modelBuilder.ConfigureUsr();

            modelBuilder.ConfigurePsv();
            modelBuilder.ConfigureStr();
            modelBuilder.ConfigureGrp();
            modelBuilder.ConfigurePac();
            modelBuilder.ConfigureFdl();
            modelBuilder.ConfigureCfg();
            modelBuilder.ConfigureCnv();


            modelBuilder.ConfigureAgd();
            modelBuilder.ConfigureAgm();
            modelBuilder.ConfigureOsm();
            modelBuilder.ConfigureRcl();
            modelBuilder.ConfigureSmk();
            modelBuilder.ConfigureSmm();
            modelBuilder.ConfigureFle();
            modelBuilder.ConfigureMfl();
            modelBuilder.ConfigurePdc();
            modelBuilder.ConfigureRfe();
            modelBuilder.ConfigureAcs();
            modelBuilder.ConfigureFnc();
            modelBuilder.ConfigureUaf();
            modelBuilder.ConfigureUsg();
            modelBuilder.ConfigureLoc();
            modelBuilder.ConfigureStu();
            modelBuilder.ConfigurePsvTotem();
            modelBuilder.ConfigureCtf();


            // Only these two mappings receive the column type; the other image-related mappings
            // that follow take no argument.
            modelBuilder.ConfigureImgRcl(tipoColunaLongBlob);
            modelBuilder.ConfigureImg(tipoColunaLongBlob);
            modelBuilder.ConfigureImgPac();
            modelBuilder.ConfigureImgPsv();
            modelBuilder.ConfigureFdiImg();
            modelBuilder.ConfigureImgCap();
            modelBuilder.ConfigureTdp();


            #endregion


            // Runs after every Configure call, so all entity types are already in the model and
            // the names those calls set get overridden. For example, a column mapped as NomeCampo
            // becomes NOMECAMPO. Because the check calls "ORACLE".Equals, a null _tipoBanco just
            // skips this block.
            if ("ORACLE".Equals(_infoBancoService._tipoBanco))
            {
                foreach (var entityType in modelBuilder.Model.GetEntityTypes())
                {
                    // The table name is changed first, so the StoreObjectIdentifier built below
                    // already refers to the uppercase table and returns the column name mapped for
                    // it.
                    entityType.SetTableName(entityType.GetTableName().ToUpper());

                    foreach (var property in entityType.GetProperties())
                    {
                        var columnName = property.GetColumnName(StoreObjectIdentifier.Table(entityType.GetTableName()));
                        property.SetColumnName(columnName.ToUpper());
                    }
                }
            }

        }

        protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
        {
            // Unlike the "ORACLE" checks above, Equals is called on _tipoBanco itself, so here it
            // must not be null. The factory lambda ignores its argument and creates a new
            // convention instance each time it is invoked.
            if (_infoBancoService._tipoBanco.Equals("SQLSERVER"))
                configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }

    }
}
