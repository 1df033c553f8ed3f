/*
 * Exposes a set of entity types, among them Pex, Exm, OdontoPex and FdiExm, through an Entity
 * Framework Core context whose provider is chosen per HTTP request from the Unidade in
 * HttpContext.Items["unidade"]. SQLSERVER selects SQL Server; other values select Oracle when
 * Versaooracle parses as an OracleSQLCompatibility value. OnConfiguring runs first and stores the
 * unit's bank type in _tipoBanco. ConfigureConventions and OnModelCreating then branch on that
 * field while EF builds the model. ORACLE selects LONG RAW binary columns and upper-case table and
 * column names; SQLSERVER adds a trigger convention.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;
using Smart.Database.ModelBuilderExtensions;
using Oracle.EntityFrameworkCore;

namespace Smart.Database.Context;

public class SmartDbPedidoExameContext : DbContext
{
    /// <summary>
    /// Supplies the current request; when HttpContext is null the unit lookup yields null.
    /// </summary>
    private readonly IHttpContextAccessor _httpContextAccessor;
    /// <summary>
    /// Filled from the unit at the end of OnConfiguring and public; only _tipoBanco is read while
    /// the model is built.
    /// </summary>
    public String _connectionString;
    public String _tipoBanco;
    public String _versaoOracle;
    public SmartDbPedidoExameContext(DbContextOptions<SmartDbPedidoExameContext> options, IHttpContextAccessor httpContextAccessor)
        : base(options)
    {
        _httpContextAccessor = httpContextAccessor;
    }


    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // Skipped when the injected options already carry a provider; then the fields below are
        // never assigned.
        if (!optionsBuilder.IsConfigured)
        {
            // Acesso à HttpContext
            var unidade = _httpContextAccessor.HttpContext?.Items["unidade"] as Unidade;
            if (unidade != null)
            {
                // Must precede the reads of ConnectioString below.
                unidade.MontarConnectionString();

                // Case-sensitive: anything other than exactly SQLSERVER, null included, is handled
                // as Oracle.
                if (unidade.Tipobanco == "SQLSERVER")
                {
                    optionsBuilder.UseSqlServer(unidade.ConnectioString);
                }
                else
                {
                    var tratarlist = OracleSQLCompatibility.DatabaseVersion11;
                    // Case-insensitive parse, e.g. DATABASEVERSION11 gives DatabaseVersion11; when
                    // Versaooracle is empty or names no member, UseOracle is not called.
                    if (!string.IsNullOrEmpty(unidade.Versaooracle) && Enum.TryParse(unidade.Versaooracle, true, out tratarlist))
                    {
                        optionsBuilder.UseOracle(unidade.ConnectioString, opt =>
                                        opt.UseOracleSQLCompatibility(tratarlist) );
                    }
                }
            }
            // Left null when there is no request or unit.
            _connectionString = unidade?.ConnectioString;
            _tipoBanco = unidade?.Tipobanco;
            _versaoOracle = unidade?.Versaooracle;

        }
    }

    /// <summary>
    /// Sets queried through this context; their table mappings are set in OnModelCreating.
    /// </summary>
    public virtual DbSet<Pex> Pexs { get; set; }
    public virtual DbSet<Exs> Exss { get; set; }
    public virtual DbSet<Exm> Exms { get; set; }
    public virtual DbSet<Smk> Smks { get; set; }
    public virtual DbSet<Agd> Agds { get; set; }
    public virtual DbSet<Agm> Agms { get; set; }
    public virtual DbSet<Cnv> Cnvs { get; set; }
    public virtual DbSet<Osm> Osms { get; set; }
    public virtual DbSet<Pac> Pacs { get; set; }
    public virtual DbSet<Img> Imgs { get; set; }
    public virtual DbSet<ImgRcl> ImgRcls { get; set; }
    public virtual DbSet<Psv> Psvs { get; set; }
    public virtual DbSet<Rcl> Rcls { get; set; }
    public virtual DbSet<Rfe> Rfes { get; set; }
    public virtual DbSet<Smm> Smms { get; set; }
    public virtual DbSet<Str> Strs { get; set; }
    public virtual DbSet<Usr> Usrs { get; set; }
    public virtual DbSet<Usg> Usgs { get; set; }
    public virtual DbSet<Pdc> Pdcs { get; set; }
    public virtual DbSet<Acs> Acss { get; set; }
    public virtual DbSet<Cfg> Cfgs { get; set; }
    public virtual DbSet<Fnc> Fncs { get; set; }
    public virtual DbSet<Grp> Grps { get; set; }
    public virtual DbSet<Loc> Locs { get; set; }
    public virtual DbSet<Mfl> Mfls { get; set; }
    public virtual DbSet<Uaf> Uafs { get; set; }
    public virtual DbSet<Hab> Habs { get; set; }
    public virtual DbSet<Ctf> Ctfs { get; set; }
    public virtual DbSet<OdontoPex> OdontoPexes { get; set; }
    public virtual DbSet<Gih> Gihs { get; set; }
    public virtual DbSet<FdiExm> FdiExms { get; set; }
    public virtual DbSet<Exf> Exfs { get; set; }
    public virtual DbSet<Msg> Msg { get; set; }
    public virtual DbSet<Npp> Npp { get; set; }
    public virtual DbSet<Stu> Stu { get; set; }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // image for SQL Server and any other non-ORACLE value, LONG RAW for ORACLE; passed only to
        // ConfigureImg and ConfigureImgRcl.
        String tipoclob = "image";
        if ("ORACLE".Equals(_tipoBanco))
        {
            tipoclob = "LONG RAW";
        }
        //Cada tabela deve ter um metodo responsavel por cria-la para ter manuntencao melhor e tambem para facilitar futuras manutenções no DER:
        modelBuilder.ConfigurePex();
        modelBuilder.ConfigureExs();
        modelBuilder.ConfigureExm();
        modelBuilder.ConfigureSmk();
        modelBuilder.ConfigureAgd();
        modelBuilder.ConfigureAgm();
        modelBuilder.ConfigureCnv();
        modelBuilder.ConfigureOsm();
        modelBuilder.ConfigurePsv();
        modelBuilder.ConfigurePac();
        modelBuilder.ConfigureImg(tipoclob);
        modelBuilder.ConfigureImgRcl(tipoclob);
        modelBuilder.ConfigureRcl();
        modelBuilder.ConfigureRfe();
        modelBuilder.ConfigureSmm();
        modelBuilder.ConfigureStr();
        modelBuilder.ConfigureUsr();
        modelBuilder.ConfigureUsg();
        modelBuilder.ConfigurePdc();
        modelBuilder.ConfigureAcs();
        modelBuilder.ConfigureCfg();
        modelBuilder.ConfigureFnc();
        modelBuilder.ConfigureGrp();
        modelBuilder.ConfigureLoc();
        modelBuilder.ConfigureMfl();
        modelBuilder.ConfigureUaf();
        modelBuilder.ConfigureHab();
        modelBuilder.ConfigureCtf();
        modelBuilder.ConfigureOdontoPex();
        modelBuilder.ConfigureGih();
        modelBuilder.ConfigureFdiExm();
        modelBuilder.ConfigureExf();
        modelBuilder.ConfigureMsg();
        modelBuilder.ConfigureNppp();
        modelBuilder.ConfigureStu();
        // Must follow all Configure calls, since it rewrites the names they set: a table named exm
        // would become EXM.
        if ("ORACLE".Equals(_tipoBanco))
        {
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                entity.SetTableName(entity.GetTableName().ToUpper());

                // Column names are upper-cased one property at a time across every entity type.
                foreach (var property in entity.GetProperties())
                {
                    string columnName = property.GetColumnName().ToUpper();
                    property.SetColumnName(columnName);
                }

            }
        }
    }
    /// <summary>
    /// _tipoBanco is set by OnConfiguring. When it is null (no unit, or options supplied from
    /// outside) the convention is not added.
    /// </summary>
    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        //WORKAROUND
        if ("SQLSERVER".Equals(_tipoBanco))
        {
            // Added only for an exact SQLSERVER match; the service-provider argument of the
            // factory is discarded.
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());//WORKAROUND
        }
    }

}
