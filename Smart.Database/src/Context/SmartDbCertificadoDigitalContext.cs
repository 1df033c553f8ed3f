/*
 * Entity Framework Core context that picks its database provider per HTTP request, from a Unidade
 * object stored in HttpContext.Items under "unidade". OnConfiguring builds that unit's connection
 * string, chooses SQL Server or Oracle, and copies the connection string, database type and Oracle
 * version into public fields. ConfigureConventions and OnModelCreating read the database type
 * field afterwards, so they depend on OnConfiguring having run first. From that type they choose
 * the binary column type, apply the per-entity configuration extensions, uppercase names for
 * Oracle and add a convention for SQL Server only.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.AspNetCore.Http;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Metadata;
using Oracle.EntityFrameworkCore.Infrastructure;
using Oracle.EntityFrameworkCore.Storage.Internal;
using Smart.Database;
using Smart.Database.Models;
using static Smart.Database.ModelBuilderExtensions.CdgModelBuilderExtensions;
using static Smart.Database.ModelBuilderExtensions.CfgModelBuilderExtensions;
using static Smart.Database.ModelBuilderExtensions.CnvModelBuilderExtensions;
using static Smart.Database.ModelBuilderExtensions.FncModelBuilderExtensions;
using static Smart.Database.ModelBuilderExtensions.GrpModelBuilderExtensions;
using static Smart.Database.ModelBuilderExtensions.HspModelBuilderExtensions;
using static Smart.Database.ModelBuilderExtensions.ImgModelBuilderExtensions;
using static Smart.Database.ModelBuilderExtensions.ImgRclModelBuilderExtensions;
using static Smart.Database.ModelBuilderExtensions.PacModelBuilderExtensions;
using static Smart.Database.ModelBuilderExtensions.PsvModelBuilderExtensions;
using static Smart.Database.ModelBuilderExtensions.RclModelBuilderExtensions;
using static Smart.Database.ModelBuilderExtensions.RcdModelBuilderExtensions;
using static Smart.Database.ModelBuilderExtensions.SmkModelBuilderExtensions;
using static Smart.Database.ModelBuilderExtensions.SmmModelBuilderExtensions;
using static Smart.Database.ModelBuilderExtensions.StrModelBuilderExtensions;
using static Smart.Database.ModelBuilderExtensions.UafModelBuilderExtensions;
using static Smart.Database.ModelBuilderExtensions.UsrModelBuilderExtensions;

namespace Smart.Database.Context;

public class SmartDbCertificadoDigitalContext : DbContext
{
    private readonly IHttpContextAccessor _httpContextAccessor;
    public string _connectionString;
    public string _tipoBanco;
    public string _versaoOracle;

    public SmartDbCertificadoDigitalContext(DbContextOptions<SmartDbCertificadoDigitalContext> options,
        IHttpContextAccessor httpContextAccessor)
        : base(options)
    {
        _httpContextAccessor = httpContextAccessor;
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // Skipped when the injected options already carry a provider; then no unit is read and the
        // three public fields stay null.
        if (!optionsBuilder.IsConfigured)
        {
            // HttpContext is null outside a request, and a missing key or an item of another type
            // gives null through the as cast, so unidade can be null here.
            var unidade = _httpContextAccessor.HttpContext?.Items["unidade"] as Unidade;

            if (unidade != null)
            {
                unidade.MontarConnectionString();

                // Only the exact, case-sensitive value "SQLSERVER" selects SQL Server; any other
                // non-null value falls through to the Oracle branch.
                if (unidade.Tipobanco == "SQLSERVER")
                {
                    optionsBuilder.UseSqlServer(unidade.ConnectioString);
                }
                else
                {
                    if (!string.IsNullOrEmpty(unidade.Versaooracle))
                    {
                        // Parsing ignores case, so a lower-case version name still matches an
                        // OracleSQLCompatibility member; an empty or unparsable version leaves the
                        // context with no provider at all.
                        if (Enum.TryParse(unidade.Versaooracle, true, out OracleSQLCompatibility compatibility))
                        {
                            optionsBuilder.UseOracle(unidade.ConnectioString, opt =>
                            {
                                opt.UseOracleSQLCompatibility(compatibility);
                            });
                        }
                    }
                }
            }

            // Assigned even when unidade is null, which sets all three fields to null;
            // OnModelCreating and ConfigureConventions later read _tipoBanco.
            _connectionString = unidade?.ConnectioString;
            _tipoBanco = unidade?.Tipobanco;
            _versaoOracle = unidade?.Versaooracle;
        }
    }

    public virtual DbSet<Rcl> Rcls { get; set; }

    public virtual DbSet<Smk> Smks { get; set; }

    public virtual DbSet<Smm> Smms { get; set; }

    public virtual DbSet<Img> Imgs { get; set; }

    public virtual DbSet<Rcd> Rcds { get; set; }

    public virtual DbSet<Lwdw> Lwdws { get; set; }

    public virtual DbSet<Psv> Psvs { get; set; }

    public virtual DbSet<Str> Strs { get; set; }

    public virtual DbSet<Osm> Osms { get; set; }

    public virtual DbSet<Cfg> Cfgs { get; set; }

    public virtual DbSet<ImgRcl> ImgRcls { get; set; }

    public virtual DbSet<Pac> Pacs { get; set; }

    public virtual DbSet<Usr> Usrs { get; set; }

    public virtual DbSet<Cnv> Cnvs { get; set; }

    public virtual DbSet<Fnc> Fncs { get; set; }

    public virtual DbSet<Grp> Grps { get; set; }

    public virtual DbSet<Uaf> Uafs { get; set; }

    public virtual DbSet<Usg> Usgs { get; set; }

    public virtual DbSet<Hsp> Hsps { get; set; }

    public virtual DbSet<Stu> Stus { get; set; }

    public virtual DbSet<Cdg> Cdgs { get; set; }    

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Binary column type, passed only to the ImgRcl and Img configurations: it becomes LONG
        // RAW when _tipoBanco is exactly "ORACLE" and stays image for a null or any other value.
        string blob_type = "image";
        if("ORACLE".Equals(_tipoBanco)) 
            blob_type = "LONG RAW";

        modelBuilder.ConfigureCdg();
        modelBuilder.ConfigureRcd();
        modelBuilder.ConfigureRcl();
        modelBuilder.ConfigureCfg();
        modelBuilder.ConfigureCnv();
        modelBuilder.ConfigureImgRcl(blob_type);
        modelBuilder.ConfigurePac();
        modelBuilder.ConfigurePsv();
        modelBuilder.ConfigureSmk();
        modelBuilder.ConfigureSmm();
        modelBuilder.ConfigureUsr();
        modelBuilder.ConfigureStr();
        modelBuilder.ConfigureFnc();
        modelBuilder.ConfigureGrp();
        modelBuilder.ConfigureUaf();
        modelBuilder.ConfigureImg(blob_type);
        modelBuilder.ConfigureHsp();

        if ("ORACLE".Equals(_tipoBanco))
        {
            // Runs after every Configure call so it sees their final names. The table is renamed
            // first, so the column lookup below uses the uppercased table name; for example, a
            // column mapped as Nome becomes NOME.
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                entity.SetTableName(entity.GetTableName().ToUpper());

                foreach (var property in entity.GetProperties())
                {
                    var columnName = property.GetColumnName(StoreObjectIdentifier.Table(entity.GetTableName(), null));
                    property.SetColumnName(columnName.ToUpper());
                }
            }
        }
    }

    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        // Added only for the exact value "SQLSERVER"; Oracle and an unset type get no extra
        // convention.
        if ("SQLSERVER".Equals(_tipoBanco))
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
    }
}
