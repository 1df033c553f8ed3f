/*
 * Builds an Entity Framework Core context from a Unidade passed straight to the constructor, not
 * from injected options or the HTTP request. The constructor builds the unit's connection string
 * and copies it, the database type and the Oracle version into public fields. OnConfiguring,
 * OnModelCreating and ConfigureConventions then read only those fields. OnConfiguring picks SQL
 * Server or Oracle and adds a QueryInterceptor in both cases. On Oracle the model also gets "LONG
 * RAW" binary columns and upper-case table and column names.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Oracle.EntityFrameworkCore.Metadata;
using Smart.Database.Models;
using Smart.Database.ModelBuilderExtensions;

namespace Smart.Database.Context;

public class SmartDbCaxContext : DbContext
{
    private readonly IHttpContextAccessor _httpContextAccessor;
    public string _connectionString;
    public string _tipoBanco;
    public string _versaoOracle;
    /// <summary>
    /// This is the only constructor, so instances are made with new and a unit. The unit must be
    /// non-null because MontarConnectionString is called on it before ConnectioString is copied.
    /// </summary>
    public SmartDbCaxContext(Unidade conexaoCliente)
    {
        conexaoCliente.MontarConnectionString();

        this._connectionString = conexaoCliente.ConnectioString;
        this._tipoBanco = conexaoCliente.Tipobanco;
        this._versaoOracle = conexaoCliente.Versaooracle;
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // Equals is called on the field itself, so the unit's Tipobanco must be non-null here. Any
        // value other than exactly "SQLSERVER" takes the Oracle branch.
        if ( _tipoBanco .Equals( "SQLSERVER"))
        {
            optionsBuilder.UseSqlServer(_connectionString);

            // The interceptor is registered in both branches, so it is in place whichever provider
            // is chosen.
            optionsBuilder.AddInterceptors(new QueryInterceptor());
            base.OnConfiguring(optionsBuilder);
        }
        else
        {
            // As in the request-based context (SetDbsContextExtensions), the SQL is generated for
            // the Oracle version the unit's Versaooracle names, or for 12 when it names none.
            optionsBuilder.UseOracle(_connectionString, opt => opt.UseOracleSQLCompatibility(
                Enum.TryParse(_versaoOracle, true, out Oracle.EntityFrameworkCore.Infrastructure.OracleSQLCompatibility compatibilidade)
                    ? compatibilidade : Oracle.EntityFrameworkCore.Infrastructure.OracleSQLCompatibility.DatabaseVersion12));


            // Same as the SQL Server branch: the interceptor is added after the provider call,
            // then the base method runs.
            optionsBuilder.AddInterceptors(new QueryInterceptor());
            base.OnConfiguring(optionsBuilder);
        }
    }
    /// <summary>
    /// Compared with SmartDbBviContext, this set list adds Fdl, FdiImg, ImgPac, ImgPsv, ImgCap, Tdp
    /// and FdiExm.
    /// </summary>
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
        // Same rule as the request-based context: "LONG RAW" only when the type is exactly
        // "ORACLE", "image" otherwise. Here the value goes to ConfigureImgRcl and ConfigureImg.
        var strhb = "image";
        if ("ORACLE".Equals(_tipoBanco))
        {
            strhb = "LONG RAW";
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
        modelBuilder.ConfigureImgRcl(strhb);
        modelBuilder.ConfigureImg(strhb);
        modelBuilder.ConfigureImgPac();
        modelBuilder.ConfigureImgPsv();
        modelBuilder.ConfigureFdiImg();
        modelBuilder.ConfigureImgCap();
        modelBuilder.ConfigureTdp();
        modelBuilder.ConfigureFdiExm();
        modelBuilder.ConfigureCax();
        modelBuilder.ConfigureCdg();




        // Runs after every Configure call above, so their table and column names are the ones
        // forced to upper case. An entity "Paciente" with column "NomePac" would become "PACIENTE"
        // and "NOMEPAC".
        if ("ORACLE".Equals(_tipoBanco))
        {
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                // Forçar tabelas em maiúsculo
                entity.SetTableName(entity.GetTableName().ToUpper());

                // Forçar colunas em maiúsculo
                foreach (var property in entity.GetProperties())
                {
                    // The column is resolved against the table identifier built from the
                    // upper-cased name just set, then stored upper-cased.
                    property.SetColumnName(property.GetColumnName(
                        Microsoft.EntityFrameworkCore.Metadata.StoreObjectIdentifier.Table(entity.GetTableName())).ToUpper());
                }
            }
        }
    }
    /// <summary>
    /// _tipoBanco was copied from the unit in the constructor, so here too it must be non-null for
    /// Equals. Only an exact "SQLSERVER" adds the blank-trigger convention, so Oracle models never
    /// get it.
    /// </summary>
    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        if (_tipoBanco.Equals("SQLSERVER"))
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());

    }
}
