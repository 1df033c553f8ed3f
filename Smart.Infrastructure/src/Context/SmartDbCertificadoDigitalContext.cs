/*
 * An EF Core DbContext builds its model from the ModelBuilderExtensions Configure methods and
 * adjusts it to the InfoBancoService _tipoBanco value. When EF Core builds the model,
 * ConfigureConventions runs first and adds BlankTriggerAddingConvention only for "SQLSERVER".
 * OnModelCreating then picks the binary column type, applies the Configure calls and, for
 * "ORACLE", upper-cases every table and column name.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.ModelBuilderExtensions;
using System;

namespace Smart.Infrastructure.Persistence.Context
{
    public class SmartDbCertificadoDigitalContext : DbContext
    {
        /// <summary>
        /// In this class it is read only by the two model hooks. With EF Core's default model
        /// cache, one model is built per context type, so the value seen at the first build also
        /// governs later instances.
        /// </summary>
        private readonly InfoBancoService _infoBancoService;

        public SmartDbCertificadoDigitalContext(DbContextOptions<SmartDbCertificadoDigitalContext> options, InfoBancoService infoBancoService)
            : base(options)
        {
            _infoBancoService = infoBancoService;
        }

        /// <summary>
        /// The null! initialisers only satisfy nullable checks, because DbContext assigns
        /// public-setter DbSet properties itself when it is constructed.
        /// </summary>
        public virtual DbSet<Rcl> Rcls { get; set; } = null!;
        public virtual DbSet<Smk> Smks { get; set; } = null!;
        public virtual DbSet<Smm> Smms { get; set; } = null!;
        public virtual DbSet<Img> Imgs { get; set; } = null!;
        public virtual DbSet<Rcd> Rcds { get; set; } = null!;
        public virtual DbSet<Lwdw> Lwdws { get; set; } = null!;
        public virtual DbSet<Psv> Psvs { get; set; } = null!;
        public virtual DbSet<Str> Strs { get; set; } = null!;
        public virtual DbSet<Osm> Osms { get; set; } = null!;
        public virtual DbSet<Cfg> Cfgs { get; set; } = null!;
        public virtual DbSet<ImgRcl> ImgRcls { get; set; } = null!;
        public virtual DbSet<Pac> Pacs { get; set; } = null!;
        public virtual DbSet<Usr> Usrs { get; set; } = null!;
        public virtual DbSet<Cnv> Cnvs { get; set; } = null!;
        public virtual DbSet<Fnc> Fncs { get; set; } = null!;
        public virtual DbSet<Grp> Grps { get; set; } = null!;
        public virtual DbSet<Uaf> Uafs { get; set; } = null!;
        public virtual DbSet<Usg> Usgs { get; set; } = null!;
        public virtual DbSet<Hsp> Hsps { get; set; } = null!;
        public virtual DbSet<Stu> Stus { get; set; } = null!;
        public virtual DbSet<Cdg> Cdgs { get; set; } = null!;

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // The binary type goes to ConfigureImgRcl and ConfigureImg. The check is
            // case-sensitive, so "oracle" or a null value keeps "image".
            string tipoCampo = "image";

            if ("ORACLE".Equals(_infoBancoService._tipoBanco))
            {
                tipoCampo = "LONG RAW";
            }
            modelBuilder.ConfigureCdg();
            modelBuilder.ConfigureRcd();
            modelBuilder.ConfigureRcl();
            modelBuilder.ConfigureCfg();
            modelBuilder.ConfigureCnv();
            modelBuilder.ConfigureImgRcl(tipoCampo);
            modelBuilder.ConfigurePac();
            modelBuilder.ConfigurePsv();
            modelBuilder.ConfigureSmk();
            modelBuilder.ConfigureSmm();
            modelBuilder.ConfigureUsr();
            modelBuilder.ConfigureStr();
            modelBuilder.ConfigureFnc();
            modelBuilder.ConfigureGrp();
            modelBuilder.ConfigureUaf();
            modelBuilder.ConfigureImg(tipoCampo);
            modelBuilder.ConfigureHsp();

            // This runs after all Configure calls, so names they set are upper-cased too; a mapped
            // name such as ab_Cd becomes AB_CD.
            if ("ORACLE".Equals(_infoBancoService._tipoBanco))
            {
                foreach (var entityType in modelBuilder.Model.GetEntityTypes())
                {
                    entityType.SetTableName(entityType.GetTableName()!.ToUpper());
                    foreach (var property in entityType.GetProperties())
                    {
                        // The table passed is the already upper-cased name with a null schema, and
                        // the column is looked up as mapped to that table.
                        var originalColumnName = property.GetColumnName(Microsoft.EntityFrameworkCore.Metadata.StoreObjectIdentifier.Table(entityType.GetTableName()!, null));
                        property.SetColumnName(originalColumnName!.ToUpper());
                    }
                }
            }
        }

        protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
        {
            // Equals is called on the value itself, so _tipoBanco must not be null here, and the
            // match is exact.
            if (_infoBancoService._tipoBanco.Equals("SQLSERVER"))
                configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }
    }
}
