/*
 * Builds an Entity Framework Core context whose database provider is chosen per request from a
 * Unidade object stored under the "unidade" key of the current HttpContext.Items. OnConfiguring
 * picks SQL Server or Oracle from that object and copies its connection string, bank type and
 * Oracle version into public fields. ConfigureConventions and OnModelCreating then read the bank
 * type field, so they depend on OnConfiguring having run first, which EF Core does before it
 * builds the model. OnModelCreating applies the per-entity mapping extensions, chooses the binary
 * column type for the two image mappings, and for Oracle rewrites every table and column name in
 * upper case.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Oracle.EntityFrameworkCore.Infrastructure;
using Smart.Database.Models;
using Smart.Database.ModelBuilderExtensions;

namespace Smart.Database.Context;

public class SmartDbDescritorContext : DbContext
{

    /// <summary>
    /// Gives access to request-scoped data; outside a request HttpContext is null, so no Unidade is
    /// found and no provider is set here.
    /// </summary>
    private readonly IHttpContextAccessor _httpContextAccessor;

    /// <summary>
    /// Public fields filled by OnConfiguring; they stay null when no Unidade is found or when the
    /// options already configured a provider.
    /// </summary>
    public string? _connectionString;

    public string? _tipoBanco;

    public string? _versaoOracle;

    public SmartDbDescritorContext(
        DbContextOptions<SmartDbDescritorContext> options,
        IHttpContextAccessor httpContextAccessor)
        : base(options)
    {
        _httpContextAccessor = httpContextAccessor;
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // Runs only when the options passed to the constructor set no provider. If they did set
        // one, the fields below stay null, so the model keeps "image" columns and mixed-case
        // names, and the trigger convention is not added.
        if (!optionsBuilder.IsConfigured)
        {
            // Null when there is no request, the key is missing, or the stored value is not a
            // Unidade.
            var connInfo = _httpContextAccessor.HttpContext?.Items["unidade"] as Unidade;

            if (connInfo != null)
            {
                // Called before ConnectioString is read below, so the provider receives the value
                // as it stands after this call.
                connInfo.MontarConnectionString();

                // Exact, case-sensitive match: any other value, including null or "sqlserver",
                // falls into the Oracle branch.
                if (connInfo.Tipobanco == "SQLSERVER")
                {
                    optionsBuilder.UseSqlServer(connInfo.ConnectioString);
                }
                else
                {
                    OracleSQLCompatibility oracleSQLCompatibility;

                    // The version must be non-empty and parse, ignoring case, into an
                    // OracleSQLCompatibility value (Enum.TryParse also accepts a numeric string).
                    // If it is empty or does not parse, no provider is registered in this method.
                    if (!string.IsNullOrEmpty(connInfo.Versaooracle) && Enum.TryParse(connInfo.Versaooracle, true, out oracleSQLCompatibility))
                    {
                        optionsBuilder.UseOracle(connInfo.ConnectioString, opt =>
                            opt.UseOracleSQLCompatibility(oracleSQLCompatibility));
                    }
                }
            }

            // Assigned even when connInfo is null, leaving all three null. In the Oracle branch
            // with an unparseable version, _tipoBanco is still set, so OnModelCreating applies
            // Oracle naming anyway.
            _connectionString = connInfo?.ConnectioString;
            _tipoBanco = connInfo?.Tipobanco;
            _versaoOracle = connInfo?.Versaooracle;

        }
    }

    /// <summary>
    /// Each set exposes one mapped entity; table, column and key details come from the ModelBuilder
    /// extension calls in OnModelCreating rather than from these declarations.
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

    public virtual DbSet<Stu> Stus { get; set; }

    public virtual DbSet<PsvTotem> PsvTotems { get; set; }

    public virtual DbSet<Ctf> Ctfs { get; set; }

    public virtual DbSet<Dente> Dentes { get; set; }

    public virtual DbSet<Face> Faces { get; set; }

    public virtual DbSet<OdontoDente> OdontoDentes { get; set; }

    public virtual DbSet<Odonto> Odontos { get; set; }

    public virtual DbSet<DenteGrupo> DenteGrupos { get; set; }

    public virtual DbSet<DenteSextante> DenteSextantes { get; set; }

    public virtual DbSet<DenteTipo> DenteTipos { get; set; }

    public virtual DbSet<OdontoDenteFace> OdontoDenteFaces { get; set; }

    public virtual DbSet<OdontoSituacao> OdontoSituacaos { get; set; }

    public virtual DbSet<OdontoHistoricoDente> OdontoHistoricoDentes { get; set; }

    public virtual DbSet<DenteArcada> DenteArcada { get; set; }

    public virtual DbSet<DenteHemiarco> DenteHemiarcos { get; set; }

    public virtual DbSet<Ogp> Ogps { get; set; }

    public virtual DbSet<OgpArcada> OgpArcada { get; set; }

    public virtual DbSet<OgpDente> OgpDentes { get; set; }

    public virtual DbSet<OgpDenteHemiarco> OgpDenteHemiarcos { get; set; }

    public virtual DbSet<OgpDenteSextante> OgpDenteSextantes { get; set; }

    public virtual DbSet<OgpSmk> OgpSmks { get; set; }

    public virtual DbSet<OdontoPlano> OdontoPlanos { get; set; }

    public virtual DbSet<OdontoArcada> OdontoArcadas { get; set; }

    public virtual DbSet<OdontoHemiarco> OdontoHemiarcos { get; set; }

    public virtual DbSet<OdontoSextante> OdontoSextantes { get; set; }

    public virtual DbSet<OdontoRaiz> OdontoRaizs { get; set; }

    public virtual DbSet<OdontoArcada> OdontoArcada { get; set; }

    public virtual DbSet<OdontoPlanoDenteFace> OdontoPlanoDenteFaces { get; set; }

    public virtual DbSet<Hsp> Hsps { get; set; }

    public virtual DbSet<Hab> Habs { get; set; }

    public virtual DbSet<RtcLan> RtcLans { get; set; }

    public virtual DbSet<RestricaoSmk1> RestricaoSmk1s { get; set; }

    public virtual DbSet<RestricaoSmk2> RestricaoSmk2s { get; set; }

    public virtual DbSet<RtcConju> RtcConjus { get; set; }

    public virtual DbSet<RtcConjuPrt> RtcConjuPrts { get; set; }

    public virtual DbSet<RtcConjuSmk> RtcConjuSmks { get; set; }

    public virtual DbSet<OdontoLocal> OdontoLocals { get; set; }

    public virtual DbSet<Cab> Cabs { get; set; }

    public virtual DbSet<Bro> Bros { get; set; }
    public virtual DbSet<RclRet> RclRets { get; set; }
    public virtual DbSet<RetCab> RetCabs { get; set; }

    public virtual DbSet<Ldf> Ldfs { get; set; }

    public virtual DbSet<Dsc> Dscs { get; set; }

    public virtual DbSet<Dic> Dics { get; set; }

    public virtual DbSet<Atr> Atrs { get; set; }

    public virtual DbSet<Dce> Dces { get; set; }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Default binary column type, passed only to the ImgRcl and Img mappings.
        var tipoBinary = "image";

        // Exact, case-sensitive check: a Tipobanco of "Oracle" still gets the Oracle provider in
        // OnConfiguring, but keeps "image" here and mixed-case names below.
        if ("ORACLE".Equals(_tipoBanco))
        {
            tipoBinary = "LONG RAW";
        }
        // These calls set the table and column names that the upper-case pass at the end reads, so
        // every mapping call must stay before that pass.
        modelBuilder.ConfigureCfg();
        modelBuilder.ConfigureCnv();
        modelBuilder.ConfigureAgd();
        modelBuilder.ConfigureAgm();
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
        // Receives the provider-specific binary type chosen above; it is "LONG RAW" only when
        // _tipoBanco is exactly "ORACLE".
        modelBuilder.ConfigureImgRcl(tipoBinary);
        modelBuilder.ConfigureImg(tipoBinary);
        modelBuilder.ConfigureOdonto();
        modelBuilder.ConfigureDente();
        modelBuilder.ConfigureDenteGrupo();
        modelBuilder.ConfigureDenteSextante();
        modelBuilder.ConfigureDenteTipo();
        modelBuilder.ConfigureFace();
        modelBuilder.ConfigureOdontoDente();
        modelBuilder.ConfigureOdontoRaiz();
        modelBuilder.ConfigureOdontoDenteFace();
        modelBuilder.ConfigureOdontoSituacao();
        modelBuilder.ConfigureOdontoHistoricoDente();
        modelBuilder.ConfigureDenteArcada();
        modelBuilder.ConfigureDenteHemiarco();
        modelBuilder.ConfigureOgp();
        modelBuilder.ConfigureOgpArcada();
        modelBuilder.ConfigureOgpDente();
        modelBuilder.ConfigureOgpDenteHemiarco();
        modelBuilder.ConfigureOgpDenteSextante();
        modelBuilder.ConfigureOgpSmk();
        modelBuilder.ConfigureOdontoPlano();
        modelBuilder.ConfigureOdontoArcada();
        modelBuilder.ConfigureOdontoHemiarco();
        modelBuilder.ConfigureOdontoSextante();
        modelBuilder.ConfigureOdontoPlanoDenteFace();
        modelBuilder.ConfigureHsp();
        modelBuilder.ConfigureHab();
        modelBuilder.ConfigureRtc();
        modelBuilder.ConfigureRtcConju();
        modelBuilder.ConfigureRtcConjuSmk();
        modelBuilder.ConfigureRtcConjuPrt();
        modelBuilder.ConfigureRestricaoSmk1();
        modelBuilder.ConfigureRestricaoSmk2();
        modelBuilder.ConfigureOdontoLocal();
        modelBuilder.ConfigureCab();
        modelBuilder.ConfigureBro();
        modelBuilder.ConfigureRclRet();
        modelBuilder.ConfigureRetCab();
        modelBuilder.ConfigureLdf();
        modelBuilder.ConfigureDsc();
        modelBuilder.ConfigureDic();
        modelBuilder.ConfigureAtr();
        modelBuilder.ConfigureDce();

        // Runs after all mappings so it sees their final names; a mapping added after this block
        // would keep its original casing.
        if ("ORACLE".Equals(_tipoBanco))
        {
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {

                // For example, a table mapped as "TbAbc" becomes "TBABC".
                entity.SetTableName(entity.GetTableName().ToUpper());

                foreach (var property in entity.GetProperties())
                {
                    // The column name is resolved against the table name just upper-cased on the
                    // line above, since the entity's table name has already changed at this point.
                    string columnName = property.GetColumnName(
                        Microsoft.EntityFrameworkCore.Metadata.StoreObjectIdentifier.Table(entity.GetTableName())
                    );
                    property.SetColumnName(columnName.ToUpper());
                }
            }
        }

    }

    /// <summary>
    /// EF Core calls this before OnModelCreating; the convention is added only when _tipoBanco is
    /// exactly "SQLSERVER", so Oracle or a null bank type never gets it.
    /// </summary>
    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        if ("SQLSERVER".Equals(_tipoBanco))
        {
            configurationBuilder.Conventions.Add(
                _ => new BlankTriggerAddingConvention());
        }
    }
}
