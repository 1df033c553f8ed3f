/*
 * Builds a second EF Core context with the same database-type logic as SmartDbOrpContext but a
 * different set of entities; several types, such as Pac, Smk and Usr, appear in both. Model
 * building picks the binary column type, runs the mapping extension calls, three of which take
 * that type, and then upper-cases table and column names when the database is ORACLE.
 * ConfigureConventions adds an extra convention for SQLSERVER.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Smart.Infrastructure.Persistence.ModelBuilderExtensions;

namespace Smart.Infrastructure.Persistence.Context
{
    public class SmartDbOsContext : DbContext
    {
        /// <summary>
        /// Read only while the model is built. Because EF Core caches the model per context type by
        /// default, the _tipoBanco value of the first instance built decides the mapping for every
        /// later SmartDbOsContext in the process.
        /// </summary>
        private readonly InfoBancoService _infoBancoService;

        public SmartDbOsContext(DbContextOptions<SmartDbOsContext> options, InfoBancoService infoBancoService)
            : base(options)
        {
            _infoBancoService = infoBancoService;
        }

        /// <summary>
        /// Cfgs through Ipcs each have a matching Configure call in OnModelCreating. The DbContext
        /// base constructor fills them, so the null! initializer only quiets nullable warnings.
        /// </summary>
        public virtual DbSet<Domain.Entities.Cfg> Cfgs { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Agd> Agds { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Agm> Agms { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Cax> Caxs { get; set; } = null!;
        public virtual DbSet<Domain.Entities.ImgRcl> ImgRcls { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Osm> Osms { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Pac> Pacs { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Psv> Psvs { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Rcl> Rcls { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Smk> Smks { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Smm> Smms { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Usr> Usrs { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Cnv> Cnvs { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Fle> Fles { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Mfl> Mfls { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Pdc> Pdcs { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Rfe> Rfes { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Str> Strs { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Acs> Acs { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Fnc> Fncs { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Grp> Grps { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Uaf> Uafs { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Usg> Usgs { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Loc> Locs { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Hsp> Hsps { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Img> Imgs { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Stu> Stus { get; set; } = null!;
        public virtual DbSet<Domain.Entities.PsvTotem> PsvTotems { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Ctf> Ctfs { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Fpc> Fpcs { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Ipc> Ipcs { get; set; } = null!;


        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            //Usada para identificar os banco que não suporta valores binários em memória
            //Logo no ORACLE uso a opção LONG RAW no caso do SQL SERVER o IMAGE 
            String tipo_dado_binario = "image";
            // Only an exact, case-sensitive ORACLE match picks LONG RAW; a null or any other value
            // keeps image.
            if ("ORACLE".Equals(_infoBancoService._tipoBanco))
            {
                tipo_dado_binario = "LONG RAW";

            }

            // All mapping calls must finish before the ORACLE loop below, which rewrites the names
            // they set.
            modelBuilder.ConfigureCfg();
            modelBuilder.ConfigureCnv();
            modelBuilder.ConfigureAgd();
            modelBuilder.ConfigureAgm();
            // ConfigureImgRcl, ConfigureCax and ConfigureImg are the calls here that receive the
            // binary type name, so it must be settled before them.
            modelBuilder.ConfigureImgRcl(tipo_dado_binario);
            modelBuilder.ConfigureCax(tipo_dado_binario);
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
            modelBuilder.ConfigureImg(tipo_dado_binario);
            modelBuilder.ConfigureHsp();
            modelBuilder.ConfigureIpc();
            modelBuilder.ConfigureFpc();

            if ("ORACLE".Equals(_infoBancoService._tipoBanco))
            {

                //Os modelos criados acima não estão setando a AtttributoColumnName Corretamente causando em iconsistência quando
                //os campos são mapeados para acessar o banco Oracle.                
                foreach (var entity in modelBuilder.Model.GetEntityTypes())
                {
                    //Feito isso por causa dos nomes definidos acima estar sendo jogados para EntityName.
                    entity.SetTableName(entity.GetTableName().ToUpper());
                    // The table identifier used on the next line carries the name just
                    // upper-cased, so each column is resolved against the renamed table; a column
                    // xy on a table ab ends up as XY on AB.
                    foreach (var property in entity.GetProperties())
                    {
                        var columnName = property.GetColumnName(StoreObjectIdentifier.Table(entity.GetTableName()));
                        property.SetColumnName(columnName.ToUpper());
                    }
                }
            }

        }

        /// <summary>
        /// EF Core calls this before OnModelCreating. Equals runs on _tipoBanco itself, so the
        /// value must be non-null here, unlike the ORACLE checks that put the literal first.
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
