/*
 * Defines a second Entity Framework Core context built the same way as
 * SmartDbTabelaDePrecoContext. It makes a fixed run of ModelBuilder extension calls and picks the
 * "LONG RAW" or "image" store type from _tipoBanco. It adds an Oracle-only pass that uppercases
 * all table and column names and a SQL Server-only BlankTriggerAddingConvention. Its entity sets
 * differ: it adds Aad and the sets prefixed Gr, and leaves out ClsPac, TipoSsGen, Rcd and others.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.ModelBuilderExtensions;

namespace Smart.Infrastructure.Persistence.Context
{
    public class SmartDbusuarioContext : DbContext
    {
        /// <summary>
        /// Protected rather than private, so a derived context can also read the database kind. It
        /// is consulted only while the model is built.
        /// </summary>
        protected readonly InfoBancoService _infoBancoService;

        public SmartDbusuarioContext(DbContextOptions<SmartDbusuarioContext> options, InfoBancoService infoBancoService)
            : base(options)
        {
            _infoBancoService = infoBancoService;
        }

        //Usuário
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
        /// <summary>
        /// These six sets appear only in this context, and each has a matching Configure call at
        /// the end of OnModelCreating.
        /// </summary>
        public virtual DbSet<Aad> Aads { get; set; } = null!;
        public virtual DbSet<GrSes> GrSess { get; set; } = null!;
        public virtual DbSet<GrWeb> GrWebs { get; set; } = null!;
        public virtual DbSet<GrApl> GrApls { get; set; } = null!;
        public virtual DbSet<GrEqp> GrEqps { get; set; } = null!;
        public virtual DbSet<GrLim> GrLims { get; set; } = null!;

        /// <summary>
        /// Rcd has neither a DbSet nor a Configure call here, and the two calls taking fileType
        /// come after the Ctf configuration. The Oracle pass still runs last, so it sees every name
        /// set above.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Case-sensitive match; null or any value other than exactly "ORACLE" leaves the
            // "image" type.
            var fileType = "image";
            if ("ORACLE".Equals(_infoBancoService._tipoBanco))
            {
                fileType = "LONG RAW";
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
            // Both calls receive the store type picked above, and they are the only configuration
            // calls here that take an argument.
            modelBuilder.ConfigureImgRcl(fileType);
            modelBuilder.ConfigureImg(fileType);
            modelBuilder.ConfigureAad();
            modelBuilder.ConfigureGrSes();
            modelBuilder.ConfigureGrWeb();
            modelBuilder.ConfigureGrApl();
            modelBuilder.ConfigureGrEqp();
            modelBuilder.ConfigureGrLim();

            if ("ORACLE".Equals(_infoBancoService._tipoBanco))
            {
                // Every entity type in the model is renamed, not only those exposed as DbSet
                // properties above. For example, a table named abc becomes ABC.
                foreach (var entity in modelBuilder.Model.GetEntityTypes())
                {
                    // Set table name
                    entity.SetTableName(entity.GetTableName().ToUpper());

                    // Set column names
                    foreach (var property in entity.GetProperties())
                    {
                        // Looks the column up under the table name already uppercased above, which
                        // is why SetTableName runs first.
                        var columnName = property.GetColumnName(StoreObjectIdentifier.Table(entity.GetTableName(), null));
                        property.SetColumnName(columnName.ToUpper());
                    }
                }
            }
        }

        /// <summary>
        /// Runs before OnModelCreating. Calling Equals on _tipoBanco means it must not be null
        /// here, and only the exact string "SQLSERVER" registers the convention.
        /// </summary>
        protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
        {
            if (_infoBancoService._tipoBanco.Equals("SQLSERVER"))
                configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }
    }
}
