/*
 * Builds an Entity Framework Core context whose database provider is chosen per HTTP request from
 * the Unidade stored in HttpContext.Items under "unidade". OnConfiguring reads that unit, builds
 * its connection string, picks SQL Server or Oracle, and then keeps the connection string,
 * database type and Oracle version in public fields. OnModelCreating and ConfigureConventions read
 * the database type from those fields, so they depend on OnConfiguring having run first. EF Core
 * runs it first when it initializes the context. When no unit is found the fields stay null, so
 * the model keeps the "image" binary type and the original-case names, and it gets no
 * blank-trigger convention.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Oracle.ManagedDataAccess.Client;
using Oracle.EntityFrameworkCore.Metadata;
using Smart.Database.Models;
using Smart.Database.ModelBuilderExtensions;

namespace Smart.Database.Context;

public class SmartDbBviContext : DbContext
{
    /// <summary>
    /// Used only in OnConfiguring to reach the current request. HttpContext is null outside a
    /// request, and then no provider is set here.
    /// </summary>
    private readonly IHttpContextAccessor _httpContextAccessor;

    /// <summary>
    /// These fields are filled by OnConfiguring only when a unit is found, and stay null otherwise.
    /// The code here compares _tipoBanco with "SQLSERVER" and "ORACLE" exactly and
    /// case-sensitively.
    /// </summary>
    public string _connectionString;
    public string _tipoBanco;
    public string _versaoOracle;

    /// <summary>
    /// The options come from dependency injection. When they already name a provider, OnConfiguring
    /// leaves them unchanged.
    /// </summary>
    public SmartDbBviContext(DbContextOptions<SmartDbBviContext> options, IHttpContextAccessor httpContextAccessor)
        : base(options)
    {
        _httpContextAccessor = httpContextAccessor;
    }
    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // Skipped when the injected options already set a provider. The request's unit is then
        // ignored and the three fields stay null.
        if (!optionsBuilder.IsConfigured)
        {
            // The as cast gives null when the stored item is not a Unidade, and the
            // null-conditional gives null outside a request. In either case nothing is configured
            // here.
            var conexaoCliente = _httpContextAccessor.HttpContext?.Items["unidade"] as Unidade;

            if (conexaoCliente != null)
            {
                // ConnectioString is read only after this call, both for the provider and for the
                // saved field.
                conexaoCliente.MontarConnectionString();

                // Any value other than exactly "SQLSERVER", null included, selects Oracle.
                // OnModelCreating, however, needs exactly "ORACLE" for its Oracle handling. So a
                // value such as "oracle" gets the Oracle provider but keeps the "image" column
                // type and the mixed-case names.
                if (conexaoCliente.Tipobanco == "SQLSERVER")
                {
                    optionsBuilder.UseSqlServer(conexaoCliente.ConnectioString);
                }
                else
                {
                    OracleSQLCompatibility versaoCompativel;

                    // The unit's Oracle version text must parse to an OracleSQLCompatibility
                    // member name (case is ignored), or UseOracle runs with its default compatibility.
                    if (!string.IsNullOrEmpty(conexaoCliente.Versaooracle)
                        && Enum.TryParse<OracleSQLCompatibility>(conexaoCliente.Versaooracle, true, out versaoCompativel))
                    {
                        optionsBuilder.UseOracle(conexaoCliente.ConnectioString, opt =>
                       {
                           opt.UseOracleSQLCompatibility(versaoCompativel);

                       });
                    }
                    else
                    {
                        optionsBuilder.UseOracle(conexaoCliente.ConnectioString);
                    }
                }

                // Salvar conexão e tipo de banco para outras operações
                this._connectionString = conexaoCliente.ConnectioString;
                // These are saved so the model and
                // conventions follow the unit's database type.
                this._tipoBanco = conexaoCliente.Tipobanco;
                this._versaoOracle = conexaoCliente.Versaooracle;
            }
            
        }
    }

    /// <summary>
    /// Most of these sets have a matching Configure extension call in OnModelCreating, which
    /// supplies their mapping.
    /// </summary>
    public virtual DbSet<Rcl> Rcls { get; set; }

    public virtual DbSet<Smk> Smks { get; set; }

    public virtual DbSet<Smm> Smms { get; set; }

    public virtual DbSet<Img> Imgs { get; set; }
    public virtual DbSet<Rcd> Rcds { get; set; }
    public virtual DbSet<Atr> Atrs { get; set; }
    public virtual DbSet<Ldf> Ldfs { get; set; }
    public virtual DbSet<Vdf> Vdfs { get; set; }
    public virtual DbSet<Dsc> Dscs { get; set; }
    public virtual DbSet<Dic> Dics { get; set; }
    public virtual DbSet<Lwdw> Lwdws { get; set; }
    public virtual DbSet<Psv> Psvs { get; set; }
    public virtual DbSet<Hab> Habs { get; set; }
    public virtual DbSet<Ctf> Ctfs { get; set; }
    public virtual DbSet<Hhs> Hhss { get; set; }
    public virtual DbSet<Str> Strs { get; set; }
    public virtual DbSet<Osm> Osms { get; set; }
    public virtual DbSet<Cfg> Cfgs { get; set; }
    public virtual DbSet<Agd> Agds { get; set; }
    public virtual DbSet<Agm> Agms { get; set; }
    public virtual DbSet<Cax> Caxs { get; set; }
    public virtual DbSet<ImgRcl> ImgRcls { get; set; }
    public virtual DbSet<Pac> Pacs { get; set; }
    public virtual DbSet<Usr> Usrs { get; set; }
    public virtual DbSet<Cnv> Cnvs { get; set; }
    public virtual DbSet<Fle> Fles { get; set; }
    public virtual DbSet<Mfl> Mfls { get; set; }
    public virtual DbSet<Pdc> Pdcs { get; set; }
    public virtual DbSet<Rfe> Rfes { get; set; }
    public virtual DbSet<Acs> Acs { get; set; }
    public virtual DbSet<Fnc> Fncs { get; set; }
    public virtual DbSet<Grp> Grps { get; set; }
    public virtual DbSet<Uaf> Uafs { get; set; }
    public virtual DbSet<Usg> Usgs { get; set; }
    public virtual DbSet<Loc> Locs { get; set; }
    public virtual DbSet<Hsp> Hsps { get; set; }
    public virtual DbSet<Stu> Stus { get; set; }
    public virtual DbSet<PsvTotem> PsvTotems { get; set; }
    public virtual DbSet<Fpc> Fpcs { get; set; }
    public virtual DbSet<Ipc> Ipcs { get; set; }
    public virtual DbSet<Cdg> Cdgs { get; set; }
    public virtual DbSet<Pex> Pexs { get; set; }
    public virtual DbSet<Exs> Exss { get; set; }
    public virtual DbSet<Exm> Exms { get; set; }
    public virtual DbSet<Apl> Apls { get; set; }
    public virtual DbSet<Apm> Apms { get; set; }
    public virtual DbSet<Bul> Buls { get; set; }
    public virtual DbSet<Bun> Buns { get; set; }
    public virtual DbSet<Bvi> Bvis { get; set; }
    public virtual DbSet<Psc> Pscs { get; set; }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // This binary column type is handed to ConfigureImgRcl, ConfigureImg and ConfigureLwdw. It
        // is "image" unless the saved database type is exactly "ORACLE", in which case it is "LONG
        // RAW".
        var strhb = "image";

        if ("ORACLE".Equals(_tipoBanco))
        {
            strhb = "LONG RAW";
        }
        
        // All mappings are registered before the Oracle pass at the end of this method, so the
        // names these extensions set are the ones that get upper-cased.
        modelBuilder.ConfigureRcd();
        modelBuilder.ConfigureRcl();
        modelBuilder.ConfigureCfg();
        modelBuilder.ConfigureCnv();
        modelBuilder.ConfigureAgd();
        modelBuilder.ConfigureAgm();
        modelBuilder.ConfigureImgRcl(strhb);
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
        modelBuilder.ConfigureImg(strhb);
        modelBuilder.ConfigureStu();
        modelBuilder.ConfigureAtr();
        modelBuilder.ConfigureLdf();
        modelBuilder.ConfigureVdf();
        modelBuilder.ConfigureDsc();
        modelBuilder.ConfigureDic();
        modelBuilder.ConfigurePsv();
        modelBuilder.ConfigureLwdw(strhb);
        modelBuilder.ConfigureHab();
        modelBuilder.ConfigureCtf();
        modelBuilder.ConfigureHhs();
        modelBuilder.ConfigureStr();
        modelBuilder.ConfigureCdg();
        modelBuilder.ConfigurePsvTotem();
        modelBuilder.ConfigureCtf();
        modelBuilder.ConfigureHsp();
        modelBuilder.ConfigureIpc();
        modelBuilder.ConfigureFpc();
        modelBuilder.ConfigurePex();
        modelBuilder.ConfigureExs();
        modelBuilder.ConfigureExm();
        modelBuilder.ConfigurePsc();
        modelBuilder.ConfigureApl();
        modelBuilder.ConfigureApm();
        modelBuilder.ConfigureBul();
        modelBuilder.ConfigureBun();
        modelBuilder.ConfigureBus();
        modelBuilder.ConfigureBvi();
        modelBuilder.ConfigurePsc();

        // This pass must stay after every Configure call, because a mapping added after the loop
        // would keep its original case. For example, a table "Agenda" with a column "DataAg" ends
        // up as "AGENDA" and "DATAAG".
        if ("ORACLE".Equals(_tipoBanco))
        {
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                // Forçar tabelas em maiúsculo
                entity.SetTableName(entity.GetTableName().ToUpper());

                // Forçar colunas em maiúsculo
                foreach (var property in entity.GetProperties())
                {
                    // The column is looked up under a table identifier built from the upper-cased
                    // name set just above, then stored upper-cased.
                    property.SetColumnName(property.GetColumnName(
                            Microsoft.EntityFrameworkCore.Metadata.StoreObjectIdentifier.Table(entity.GetTableName())).ToUpper());
                }
            }
        }
    }

    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        // When _tipoBanco is null (no unit, or options supplied from outside) the convention is
        // not added. The blank-trigger convention is only added for SQL Server.
        if ("SQLSERVER".Equals(_tipoBanco))
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());

    }

}
