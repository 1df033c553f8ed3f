/*
 * Builds an Entity Framework Core context whose model depends on the database type read from the
 * injected InfoBancoService. During model building it first picks a binary column type name, then
 * runs a long series of ModelBuilder extension calls that map the entities, two of which receive
 * that type name, and finally, for ORACLE only, upper-cases every table and column name in the
 * built model. Before that, ConfigureConventions registers an extra convention when the type is
 * SQLSERVER. EF Core caches the model per context type by default, so the database type seen by
 * the first instance shapes the model that later instances use.
 */
using System;
using Smart.Infrastructure.Persistence.ModelBuilderExtensions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;

namespace Smart.Infrastructure.Persistence.Context
{
    public class SmartDbOrpContext : DbContext
    {
        /// <summary>
        /// Only its _tipoBanco value is read, compared exactly against "ORACLE" and "SQLSERVER";
        /// any other value, including different letter case such as "oracle", takes the image type
        /// and adds no convention.
        /// </summary>
        private readonly InfoBancoService _infoBancoService;

        public SmartDbOrpContext(DbContextOptions<SmartDbOrpContext> options,InfoBancoService infoBancoService)            
            : base(options)
        {
            _infoBancoService = infoBancoService;
        }

        /// <summary>
        /// The DbContext base constructor assigns these DbSet properties, so the null! initializer
        /// only silences nullable warnings until then.
        /// </summary>
        public virtual DbSet<Domain.Entities.Smk> Smks { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Ioc> Iocs { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Iop> Iops { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Orp> Orps { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Gcc> Gccs { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Pac> Pacs { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Str> Strs { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Cnv> Cnvs { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Leg> Legs { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Pln> Plns { get; set; } = null!;
        public virtual DbSet<Domain.Entities.CnvLib> CnvLibs { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Cid> Cids { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Tdc> Tdcs { get; set; } = null!;
        public virtual DbSet<Domain.Entities.StrVal> StrVals { get; set; } = null!;
        public virtual DbSet<Domain.Entities.EncLabExt> EncLabExts { get; set; } = null!;
        public virtual DbSet<Domain.Entities.EncLabExtSmk> EncLabExtSmks { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Psv> Psvs { get; set; } = null!;
        public virtual DbSet<Domain.Entities.TdcMtv> TdcMtvs { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Emp> Emps { get; set; } = null!;
        public virtual DbSet<Domain.Entities.CtrSs> CtrSss { get; set; } = null!;
        public virtual DbSet<Domain.Entities.CtrSsStr> CtrSsStrs { get; set; } = null!;
        public virtual DbSet<Domain.Entities.ClsPac> ClsPac { get; set; } = null!;
        public virtual DbSet<Domain.Entities.TipoSsGen> TipoSsGens { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Usr> Usrs { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Pex> Pexs { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Exs> Exss { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Exm> Exms { get; set; } = null!;
        public virtual DbSet<Domain.Entities.StatusPgtOrc> StatusPgtOrcs { get; set; } = null!;
        public virtual DbSet<Domain.Entities.Agm> Agms { get; set; } = null!;


        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            //Usada para identificar os banco que não suporta valores binários em memória
            //Logo no ORACLE uso a opção LONG RAW no caso do SQL SERVER o IMAGE 

            String tipo_dado_binario= "image";
            // The literal is on the left, so a null _tipoBanco simply keeps image here; only the
            // exact, case-sensitive string ORACLE switches to LONG RAW.
            if ("ORACLE".Equals(_infoBancoService._tipoBanco))
            {
                tipo_dado_binario= "LONG RAW";

            }

            // Every call here must finish before the ORACLE pass below, which reads and rewrites
            // the names they set. Several calls, such as ConfigureAgd, ConfigureCfg and
            // ConfigureImg, have no matching DbSet property in this class.
            modelBuilder.ConfigureSmk();
            modelBuilder.ConfigureIoc();
            modelBuilder.ConfigureIop();
            modelBuilder.ConfigureOrp();
            modelBuilder.ConfigureGcc();
            modelBuilder.ConfigurePac();
            modelBuilder.ConfigureStr();
            modelBuilder.ConfigureCnv();
            modelBuilder.ConfigureLeg();
            modelBuilder.ConfigurePln();
            modelBuilder.ConfigureCnvLib();
            modelBuilder.ConfigureCid();
            modelBuilder.ConfigureTdc();
            modelBuilder.ConfigureStrVal();
            modelBuilder.ConfigureEncLabExt();
            modelBuilder.ConfigureEncLabExtSmks();
            modelBuilder.ConfigurePsv();
            modelBuilder.ConfigureTdcMtv();            
            modelBuilder.ConfigureEmp();
            modelBuilder.ConfigureCtrSs();
            modelBuilder.ConfigureCtrSscStr();
            modelBuilder.ConfigureClsPac();
            modelBuilder.ConfigureUsr();
            modelBuilder.ConfigureTipoSSGen();
            modelBuilder.ConfigureAgd();
            modelBuilder.ConfigureAgm();
            modelBuilder.ConfigureCfg();
            // This call and ConfigureImg further down are the two that receive the binary type
            // name, so it has to be chosen before either runs.
            modelBuilder.ConfigureImgRcl(tipo_dado_binario);
            modelBuilder.ConfigureOsm();
            modelBuilder.ConfigurePsv();
            modelBuilder.ConfigureRcl();
            modelBuilder.ConfigureRcd();
            modelBuilder.ConfigureSmm();
            modelBuilder.ConfigureUsr();
            modelBuilder.ConfigureFle();
            modelBuilder.ConfigureMfl();
            modelBuilder.ConfigurePdc();
            modelBuilder.ConfigureRfe();
            modelBuilder.ConfigureAcs();
            modelBuilder.ConfigureFnc();
            modelBuilder.ConfigureGrp();
            modelBuilder.ConfigureUaf();
            modelBuilder.ConfigureUsg();
            modelBuilder.ConfigureLoc();
            modelBuilder.ConfigureImg(tipo_dado_binario);
            modelBuilder.ConfigureStu();
            modelBuilder.ConfigurePsvTotem();
            modelBuilder.ConfigureCtf();
            modelBuilder.ConfigureAtr();
            modelBuilder.ConfigureLdf();
            modelBuilder.ConfigureVdf();            
            modelBuilder.ConfigureDsc();            
            modelBuilder.ConfigureDic();
            modelBuilder.ConfigurePex();
            modelBuilder.ConfigureExm();
            modelBuilder.ConfigureExs();
            modelBuilder.ConfigureStatusPgtOrc();

            if ("ORACLE".Equals(_infoBancoService._tipoBanco))
            {
               
                //Os modelos criados acima não estão setando a AtttributoColumnName Corretamente causando em iconsistência quando
                //os campos são mapeados para acessar o banco Oracle.                
                foreach (var entity in modelBuilder.Model.GetEntityTypes())
                {                    
                    //Feito isso por causa dos nomes definidos acima estar sendo jogados para EntityName.
                    entity.SetTableName(entity.GetTableName().ToUpper());
                    // The table name is upper-cased first, so the StoreObjectIdentifier built on
                    // the next line already carries the new name, and each column is resolved
                    // against the renamed table; for a table abc with a column cd the result is
                    // table ABC with column CD.
                    foreach (var property in entity.GetProperties())
                    {
                        var columnName = property.GetColumnName(StoreObjectIdentifier.Table(entity.GetTableName()));
                        property.SetColumnName(columnName.ToUpper());
                    }
                }

            }

        }

        /// <summary>
        /// EF Core calls this before OnModelCreating, so the convention is in place while the model
        /// is built. Here Equals runs on _tipoBanco itself, so the value must be non-null at this
        /// point, whereas the ORACLE checks tolerate null.
        /// </summary>
        protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
        {
            if (_infoBancoService._tipoBanco.Equals("SQLSERVER"))
            {
                // The factory ignores its service provider argument and creates a new convention
                // instance when the conventions are built.
                configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
            }
        }

    }
}
