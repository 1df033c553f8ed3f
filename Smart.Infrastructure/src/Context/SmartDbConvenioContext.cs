/*
 * An EF Core DbContext covers a set of entities that includes Hsp and Cax, and its model adapts to
 * the InfoBancoService _tipoBanco string. ConfigureConventions runs first during model building
 * and adds BlankTriggerAddingConvention only for the exact value "SQLSERVER". OnModelCreating then
 * applies the ModelBuilderExtensions Configure calls, three of which receive the chosen binary
 * column type. For "ORACLE" it finishes by upper-casing every table and column name in the model.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.ModelBuilderExtensions;
using System;

namespace Smart.Infrastructure.Persistence.Context
{
    public class SmartDbConvenioContext : DbContext
    {
        /// <summary>
        /// Its _tipoBanco is only consulted while the model is built. With EF Core's default model
        /// caching per context type, the first instance's value shapes the model the rest reuse.
        /// </summary>
        private readonly InfoBancoService _infoBancoService;

        public SmartDbConvenioContext(DbContextOptions<SmartDbConvenioContext> options, InfoBancoService infoBancoService)
            : base(options)
        {
            _infoBancoService = infoBancoService;
        }

        /// <summary>
        /// DbContext assigns these DbSet properties itself on construction, so the null!
        /// initialisers only satisfy nullable analysis.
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
        public virtual DbSet<Hsp> Hsps { get; set; } = null!;
        public virtual DbSet<Img> Imgs { get; set; } = null!;
        public virtual DbSet<Stu> Stus { get; set; } = null!;
        public virtual DbSet<PsvTotem> PsvTotems { get; set; } = null!;
        public virtual DbSet<Ctf> Ctfs { get; set; } = null!;

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Binary column type passed to ConfigureImgRcl, ConfigureCax and ConfigureImg. It is
            // "image" unless the kind is exactly "ORACLE", and a null kind keeps "image".
            string tipoCampo = "image";

            if ("ORACLE".Equals(_infoBancoService._tipoBanco))
            {
                // LONG RAW is the Oracle binary type, and image is the SQL Server one.
                tipoCampo = "LONG RAW";
            }

            modelBuilder.ConfigureCfg();
            modelBuilder.ConfigureCnv();
            modelBuilder.ConfigureAgd();
            modelBuilder.ConfigureAgm();
            modelBuilder.ConfigureImgRcl(tipoCampo);
            modelBuilder.ConfigureCax(tipoCampo);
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
            modelBuilder.ConfigureImg(tipoCampo);
            modelBuilder.ConfigureHsp();

            // Placed after the Configure calls so their final names are the ones upper-cased; a
            // name set later by a Configure call would otherwise stay mixed case. A table mapped
            // as ab_Cd becomes AB_CD.
            if ("ORACLE".Equals(_infoBancoService._tipoBanco))
            {
                foreach (var entityType in modelBuilder.Model.GetEntityTypes())
                {
                    entityType.SetTableName(entityType.GetTableName()!.ToUpper());
                    foreach (var property in entityType.GetProperties())
                    {
                        // The lookup uses the upper-cased table name just set, with a null schema,
                        // to read the column name mapped for that table.
                        var originalColumnName = property.GetColumnName(Microsoft.EntityFrameworkCore.Metadata.StoreObjectIdentifier.Table(entityType.GetTableName()!, null));
                        property.SetColumnName(originalColumnName!.ToUpper());
                    }
                }
            }
        }

        protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
        {
            // Equals is invoked on _tipoBanco, so it must not be null here, and only the exact,
            // case-sensitive "SQLSERVER" adds the convention.
            if (_infoBancoService._tipoBanco.Equals("SQLSERVER"))
                configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }
    }
}
