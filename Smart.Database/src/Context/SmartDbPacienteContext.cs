/*
 * Opens an Entity Framework Core session whose database is chosen per HTTP request. OnConfiguring
 * reads a Unidade from HttpContext.Items["unidade"], builds its connection string, picks SQL
 * Server or Oracle, and records the unit's bank type in _tipoBanco. EF runs OnConfiguring first,
 * then ConfigureConventions and OnModelCreating while the model is built. Both later steps branch
 * on _tipoBanco, so the model depends on the unit read earlier. For ORACLE the model gets LONG RAW
 * binary columns and upper-case table and column names; otherwise it gets image, with an extra
 * trigger convention only for SQLSERVER.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;
using Smart.Database.ModelBuilderExtensions;
using Oracle.EntityFrameworkCore;

namespace Smart.Database.Context;

public class SmartDbPacienteContext : DbContext
{
    /// <summary>
    /// Taken from dependency injection; HttpContext on it is null outside a request, which leaves
    /// the context without a unit.
    /// </summary>
    private readonly IHttpContextAccessor _httpContextAccessor;
    /// <summary>
    /// Public copies of the unit's values, written at the end of OnConfiguring; _tipoBanco is the
    /// one the model-building methods read, and it must be exactly SQLSERVER or ORACLE for their
    /// branches to apply.
    /// </summary>
    public String _connectionString;
    public String _tipoBanco;
    public String _versaoOracle;
    /// <summary>
    /// If options already name a provider, OnConfiguring skips the per-unit setup entirely and the
    /// three fields stay null.
    /// </summary>
    public SmartDbPacienteContext(DbContextOptions<SmartDbPacienteContext> options, IHttpContextAccessor httpContextAccessor)
        : base(options)
    {
        _httpContextAccessor = httpContextAccessor;
    }


    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // True when the options passed in already configured a provider, so the unit is never
        // consulted.
        if (!optionsBuilder.IsConfigured)
        {
            // Acesso à HttpContext
            var unidade = _httpContextAccessor.HttpContext?.Items["unidade"] as Unidade;
            if (unidade != null)
            {
                // Called before ConnectioString is read, so the provider receives the value as it
                // stands after this call.
                unidade.MontarConnectionString();

                // Exact, case-sensitive match: any other value, including null or sqlserver in
                // lower case, goes to the Oracle branch.
                if (unidade.Tipobanco == "SQLSERVER")
                {
                    optionsBuilder.UseSqlServer(unidade.ConnectioString);
                }
                else
                {
                    var tratarlist = OracleSQLCompatibility.DatabaseVersion11;
                    // TryParse ignores case, so databaseversion11 yields DatabaseVersion11; when
                    // Versaooracle is empty or names no member, UseOracle is not called and this
                    // branch sets no provider.
                    if (!string.IsNullOrEmpty(unidade.Versaooracle) && Enum.TryParse(unidade.Versaooracle, true, out tratarlist))
                    {
                        optionsBuilder.UseOracle(unidade.ConnectioString, opt =>
                                        opt.UseOracleSQLCompatibility(tratarlist));
                    }
                }
            }
            // This sits outside the null check on unidade. With no request or no unit the fields
            // stay null.
            _connectionString = unidade?.ConnectioString;
            _tipoBanco = unidade?.Tipobanco;
            _versaoOracle = unidade?.Versaooracle;

        }
    }

    /// <summary>
    /// Each set is queried against the table mapped for its type in OnModelCreating.
    /// </summary>
    public virtual DbSet<Cfg> Cfgs { get; set; }
    public virtual DbSet<Agd> Agds { get; set; }
    public virtual DbSet<Agm> Agms { get; set; }
    public virtual DbSet<Cax> Caxs { get; set; }
    public virtual DbSet<ImgRcl> ImgRcls { get; set; }
    public virtual DbSet<Osm> Osms { get; set; }
    public virtual DbSet<Pac> Pacs { get; set; }
    public virtual DbSet<Psv> Psvs { get; set; }
    public virtual DbSet<Rcl> Rcls { get; set; }
    public virtual DbSet<Smk> Smks { get; set; }
    public virtual DbSet<Smm> Smms { get; set; }
    public virtual DbSet<Usr> Usrs { get; set; }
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
    public virtual DbSet<Pro> Pros { get; set; }
    public virtual DbSet<Emp> Emps { get; set; }
    public virtual DbSet<Cid> Cids { get; set; }
    public virtual DbSet<Acp> Acps { get; set; }
    public virtual DbSet<Hsp> Hsps { get; set; }
    public virtual DbSet<Gih> Gihs { get; set; }
    public virtual DbSet<Adp> Adps { get; set; }
    public virtual DbSet<AdpCid> AdpCids { get; set; }
    public virtual DbSet<ClsPac> ClsPacs { get; set; }
    public virtual DbSet<App> Apps { get; set; }
    public virtual DbSet<Dpd> Dpds { get; set; }
    public virtual DbSet<Pat> Pats { get; set; }
    public virtual DbSet<Tap> Taps { get; set; }
    public virtual DbSet<Pdg> Pdgs { get; set; }
    public virtual DbSet<Etd> Etds { get; set; }
    public virtual DbSet<Cde> Cdes { get; set; }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Column type handed to the three Configure calls that take it: image for every value but
        // ORACLE, including null, and LONG RAW for ORACLE.
        String tipoclob = "image";
        if ("ORACLE".Equals(_tipoBanco))
        {
            tipoclob = "LONG RAW";
        }
        //Cada tabela deve ter um metodo responsavel por cria-la para ter manuntencao melhor e tambem para facilitar futuras manutenções no DER:
        modelBuilder.ConfigureCfg();
        modelBuilder.ConfigureCnv();
        modelBuilder.ConfigureAgd();
        modelBuilder.ConfigureAgm();
        modelBuilder.ConfigureImgRcl(tipoclob);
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
        modelBuilder.ConfigureImg(tipoclob);
        modelBuilder.ConfigurePro();
        modelBuilder.ConfigureEmp();
        modelBuilder.ConfigureCid();
        modelBuilder.ConfigureAcp();
        modelBuilder.ConfigureHsp();
        modelBuilder.ConfigureGih();
        modelBuilder.ConfigureAdp();
        modelBuilder.ConfigureAdpCid();
        modelBuilder.ConfigureClsPac();
        modelBuilder.ConfigureCax(tipoclob);
        modelBuilder.ConfigureApp();
        modelBuilder.ConfigureTap();
        modelBuilder.ConfigureDpd();
        modelBuilder.ConfigurePat();
        modelBuilder.ConfigurePdg();
        modelBuilder.ConfigureEtd();
        modelBuilder.ConfigureCde();
        // Runs after every Configure call so it upper-cases the names they set; only an exact
        // ORACLE value triggers it, e.g. a table named pac becomes PAC.
        if ("ORACLE".Equals(_tipoBanco))
        {
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                entity.SetTableName(entity.GetTableName().ToUpper());

                // Each property's column name is rewritten in turn, whatever case the Configure
                // call gave it.
                foreach (var property in entity.GetProperties())
                {
                    string columnName = property.GetColumnName().ToUpper();
                    property.SetColumnName(columnName);
                }

            }
        }
    }
    /// <summary>
    /// Runs before OnModelCreating. It needs _tipoBanco from OnConfiguring, and adds no convention
    /// if that field is null.
    /// </summary>
    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        //WORKAROUND para Poder utilizar e parear aplicações dealrgado e a Nova, devido erro no banco de dados do dealrgado com triggers. 
        //Em uma tabela que foi dada errou de compatibilidade com o codigo fonte
        if ("SQLSERVER".Equals(_tipoBanco))
        {
            // The factory's service-provider argument is discarded; the convention instance is
            // created from it when the model is built.
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());//WORKAROUND
        }
    }

}
