/*
 * Sets up a second EF Core context built around the laudo cache tables, whose connection settings
 * come from application configuration rather than from constructor arguments. The constructor
 * reads the connection string and database type. OnConfiguring uses them to choose SQL Server or
 * Oracle, even though DbContextOptions are also passed to the base. OnModelCreating registers the
 * cache entities along with many of the configurations SmartDbContext also applies, then
 * upper-cases Oracle names the same way.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.Extensions.Configuration;
using Smart.Database.ModelBuilderExtensions;
using Smart.Database.Models;
using System;

namespace Smart.Database.Context
{
    public class SmartDbContextCacheLaudo : DbContext
    {
        public string _connectionString;
        public string _tipoBanco;
        public string _versaoOracle;

        /// <summary>
        /// GetConnectionString reads ConnectionStrings:SmartConexoesConnection, and the other two
        /// keys are read directly; a missing key yields null.
        /// </summary>
        public SmartDbContextCacheLaudo(DbContextOptions<SmartDbContextCacheLaudo> options, IConfiguration configuration) : base(options)
        {
            _connectionString = configuration.GetConnectionString("SmartConexoesConnection");
            _tipoBanco = configuration["ConnectionStrings:TipoBanco"];
            _versaoOracle = configuration["ConnectionStrings:VersaoOracle"];
        }

        public virtual DbSet<CacheLaudo> CacheLaudos { get; set; } = null!;
        public virtual DbSet<CacheLaudoItem> CacheLaudosItens { get; set; } = null!;
        public virtual DbSet<Emp> Emps { get; set; } = null!;
        public virtual DbSet<Rcl> Rcls { get; set; } = null!;
        public virtual DbSet<Rda> Rdas { get; set; } = null!;

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // Case-sensitive, as in SmartDbContext: any value other than exactly "SQLSERVER"
            // selects Oracle.
            if (_tipoBanco.Equals("SQLSERVER"))
            {
                optionsBuilder.UseSqlServer(_connectionString);
                optionsBuilder.AddInterceptors(new QueryInterceptor());
                base.OnConfiguring(optionsBuilder);
            }
            else
            {
                // No SQL compatibility level is passed here, so the Oracle provider's own default
                // applies.
                optionsBuilder.UseOracle(_connectionString);
                optionsBuilder.AddInterceptors(new QueryInterceptor());
                base.OnConfiguring(optionsBuilder);
            }
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Passed to both cache configurations as well as ImgRcl and Img, so all four map their
            // binary column to the type of the chosen provider.
            string textoLongRaw = "image";

            if ("ORACLE".Equals(_tipoBanco))
            {
                textoLongRaw = "LONG RAW";
            }

            // Only five types have DbSets, but the shared Configure calls below run here as well,
            // so any entity they register becomes part of this model too.
            modelBuilder.ConfigureCacheLaudo(textoLongRaw);
            modelBuilder.ConfigureCacheLaudoItem(textoLongRaw);
            modelBuilder.ConfigureEmp();
            modelBuilder.ConfigureRcl();
            modelBuilder.ConfigureCfg();
            modelBuilder.ConfigureCnv();
            modelBuilder.ConfigureAgd();
            modelBuilder.ConfigureAgm();
            modelBuilder.ConfigureImgRcl(textoLongRaw);
            modelBuilder.ConfigureOsm();
            modelBuilder.ConfigurePac();
            modelBuilder.ConfigurePsv();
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
            modelBuilder.ConfigureImg(textoLongRaw);
            modelBuilder.ConfigureStu();
            modelBuilder.ConfigureRda();

            // Same upper-casing as SmartDbContext, applied to every entity type registered above,
            // whether shared or cache-specific; for example, table "rda" becomes "RDA".
            if ("ORACLE".Equals(_tipoBanco))
            {
                foreach (var entityType in modelBuilder.Model.GetEntityTypes())
                {
                    entityType.SetTableName(entityType.GetTableName().ToUpper());

                    foreach (var property in entityType.GetProperties())
                    {
                        var storeObjectIdentifier = StoreObjectIdentifier.Table(entityType.GetTableName(), null);
                        var columnName = property.GetColumnName(storeObjectIdentifier);
                        property.SetColumnName(columnName.ToUpper());
                    }
                }
            }
        }

        protected override void ConfigureConventions(
    ModelConfigurationBuilder configurationBuilder)
        {
            // The SQL Server-only convention is added here just as in SmartDbContext.
            if (_tipoBanco.Equals("SQLSERVER"))
            {
                // Adicionando o nosso BlankTriggerAddingConvention
                configurationBuilder.Conventions.Add(
                    _ => new BlankTriggerAddingConvention()
                );
            }
        }
    }
}
