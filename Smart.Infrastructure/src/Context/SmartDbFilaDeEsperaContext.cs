/*
 * Defines a second EF Core context that maps a smaller set of the same entity types, following the
 * same provider-driven rules as SmartDbAgendaContext. The injected InfoBancoService supplies the
 * database kind. The kind chooses the store type for the image mappings and triggers an uppercase
 * rename of tables and columns for ORACLE. It also adds a convention for SQLSERVER. Because EF
 * Core caches the model per context type, these choices are fixed at the first model build.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.ModelBuilderExtensions;

namespace Smart.Infrastructure.Persistence.Context;

public class SmartDbFilaDeEsperaContext : DbContext
{
    /// <summary>
    /// Read in both overrides for its _tipoBanco value; nothing else on it is used.
    /// </summary>
    private readonly InfoBancoService _infoBancoService;

    /// <summary>
    /// The database kind in infoBancoService must be set before the first query or model build,
    /// because the model is built from it once and then reused.
    /// </summary>
    public SmartDbFilaDeEsperaContext(DbContextOptions<SmartDbFilaDeEsperaContext> options, InfoBancoService infoBancoService)
        : base(options)
    {
        _infoBancoService = infoBancoService;
    }

    /// <summary>
    /// Every entity type exposed here becomes part of this context's model, independent of the
    /// agenda context's model.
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

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Defaults to "image" and switches to "LONG RAW" only for an exact, case-sensitive
        // "ORACLE" match.
        var tipoNulo = "image";
        if ("ORACLE".Equals(_infoBancoService._tipoBanco))
        {
            tipoNulo = "LONG RAW";
        }
        modelBuilder.ConfigureCfg();
        modelBuilder.ConfigureCnv();
        modelBuilder.ConfigureAgd();
        modelBuilder.ConfigureAgm();
        // Here Cax receives its explicit mapping alongside the others.
        modelBuilder.ConfigureCax();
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
        // The two image entities are the only mappings that take the provider-dependent store
        // type.
        modelBuilder.ConfigureImgRcl(tipoNulo);
        modelBuilder.ConfigureImg(tipoNulo);

        // Placed after all mappings so every table and column they named gets uppercased, e.g.
        // Customer.Name becomes CUSTOMER.NAME.
        if ("ORACLE".Equals(_infoBancoService._tipoBanco))
        {
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                // Replace table names
                entity.SetTableName(entity.GetTableName().ToUpper());

                // Replace column names            
                foreach (var property in entity.GetProperties())
                {
                    // The uppercased table name from the line above is used to find each column,
                    // so the order of these two renames matters.
                    property.SetColumnName(property.GetColumnName(StoreObjectIdentifier.Table(entity.GetTableName())).ToUpper());
                }
            }

        }
    }
    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        // The convention is added only when the kind is exactly "SQLSERVER"; any other value
        // leaves the default conventions unchanged.
        if (_infoBancoService._tipoBanco.Equals("SQLSERVER"))
        {
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }
    }
}
