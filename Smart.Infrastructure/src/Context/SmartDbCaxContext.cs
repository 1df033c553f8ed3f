/*
 * Gives one client database connection an Entity Framework Core context, choosing SQLite, SQL
 * Server or Oracle from the connection's bank type. The constructor copies the connection string,
 * type and Oracle version into fields. OnConfiguring then uses those fields to pick the provider
 * and interceptors, and ConfigureConventions and OnModelCreating use the type to adjust the model.
 * The model itself comes from the Configure extension methods, and on Oracle every table and
 * column name is then upper-cased.
 */
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.ModelBuilderExtensions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Scaffolding;
using Oracle.EntityFrameworkCore.Infrastructure;

namespace Smart.Infrastructure.Persistence.Context;

public class SmartDbCaxContext : DbContext
{
    /// <summary>
    /// These three fields are written once by the constructor and read by all three overrides, so a
    /// null _tipoBanco makes each of them throw.
    /// </summary>
    public string _connectionString;
    public string _tipoBanco;
    public string _versaoOracle;



    public SmartDbCaxContext(ConexaoBanco conexaoCliente)
    {
        // MontarConnectionString runs before any property is read, so the fields take whatever
        // values it leaves on conexaoCliente.
        conexaoCliente.MontarConnectionString();
        _connectionString = conexaoCliente.ConnectioString;
        _tipoBanco = conexaoCliente.Tipobanco;
        _versaoOracle = conexaoCliente.Versaooracle;
    }

    /// <summary>
    /// Every provider branch registers a QueryInterceptor. Only SQLite also adds SqliteFuncoes.
    /// </summary>
    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // The comparison is exact and case-sensitive. Any value other than "SQLSERVER" or "SQLITE",
        // including a lower-case one, selects the Oracle provider. A null _tipoBanco throws here.
        if (_tipoBanco.Equals("SQLITE"))
        {
            optionsBuilder.UseSqlite(_connectionString);
            optionsBuilder.AddInterceptors(new QueryInterceptor(), new Smart.Sqlite.SqliteFuncoes());
            base.OnConfiguring(optionsBuilder);
        }
        else if (_tipoBanco.Equals("SQLSERVER"))
        {
            optionsBuilder.UseSqlServer(_connectionString);
            optionsBuilder.AddInterceptors(new QueryInterceptor());
            base.OnConfiguring(optionsBuilder);
        }
        else
        {
            // As in the request-based contexts (SetDbsContextExtensions), the SQL is generated for
            // the Oracle version the unit's Versaooracle names, or for 19 when it names none.
            optionsBuilder.UseOracle(_connectionString, opt => opt.UseOracleSQLCompatibility(
                Enum.TryParse(_versaoOracle, true, out OracleSQLCompatibility compatibilidade) ? compatibilidade : OracleSQLCompatibility.DatabaseVersion19));
            optionsBuilder.AddInterceptors(new QueryInterceptor());
            base.OnConfiguring(optionsBuilder);
        }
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
    public virtual DbSet<Stu> Stus { get; set; }
    public virtual DbSet<PsvTotem> PsvTotems { get; set; }
    public virtual DbSet<Ctf> Ctfs { get; set; }
    public virtual DbSet<FdiImg> FdiImgs { get; set; }
    public virtual DbSet<ImgPac> ImgPacs { get; set; }
    public virtual DbSet<ImgPsv> ImgPsvs { get; set; }
    public virtual DbSet<ImgCap> ImgCaps { get; set; }
    public virtual DbSet<Tdp> Tdps { get; set; }
    public virtual DbSet<FdiExm> FdiExms { get; set; }

    public virtual DbSet<Cdg> Cdg { get; set; }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Only ConfigureImgRcl and ConfigureImg receive this column type. Oracle gets "LONG RAW"
        // and the other providers keep "image".
        string imageType = "image";
        // Unlike OnConfiguring, this test needs exactly "ORACLE". Any other value still goes to
        // the Oracle provider but keeps the "image" type and the configured name casing.
        if (_tipoBanco.Equals("ORACLE"))
        {
            imageType = "LONG RAW";
        }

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
        modelBuilder.ConfigureImgRcl(imageType);
        modelBuilder.ConfigureImg(imageType);
        modelBuilder.ConfigureImgPac();
        modelBuilder.ConfigureImgPsv();
        modelBuilder.ConfigureFdiImg();
        modelBuilder.ConfigureImgCap();
        modelBuilder.ConfigureTdp();
        modelBuilder.ConfigureFdiExm();
        modelBuilder.ConfigureCax();
        modelBuilder.ConfigureCdg();

        // This pass runs after every Configure call, so it covers all entities they add. Moving it
        // earlier would leave later-configured tables in their original case.
        if (_tipoBanco.Equals("ORACLE"))
        {
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                // The table is renamed first, so GetTableName below returns the upper-cased name.
                // For example, a table configured as "pac" becomes "PAC".
                entity.SetTableName(entity.GetTableName().ToUpper());

                foreach (var property in entity.GetProperties())
                {
                    // The column name is looked up against the table identifier the entity now
                    // maps to, and that name is then upper-cased, so "nome" becomes "NOME".
                    var columnName = property.GetColumnName(Microsoft.EntityFrameworkCore.Metadata.StoreObjectIdentifier.Table(entity.GetTableName()));
                    property.SetColumnName(columnName.ToUpper());
                }
            }
        }
    }

    /// <summary>
    /// EF Core runs ConfigureConventions before OnModelCreating, so this convention is already
    /// active while the Configure calls build the SQL Server model. The other providers add no
    /// convention.
    /// </summary>
    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        if (_tipoBanco.Equals("SQLSERVER"))
        {
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }
    }

}
