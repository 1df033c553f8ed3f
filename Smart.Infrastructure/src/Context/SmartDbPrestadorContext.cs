/*
 * Builds the EF Core model for this context's thirty entity sets from per-entity Configure
 * extension methods, adapting it to the database type string in the injected InfoBancoService.
 * That string picks the image column type passed to two of the Configure calls. It also drives the
 * upper-casing of all table and column names on Oracle and the extra convention added on SQL
 * Server. EF Core runs ConfigureConventions before OnModelCreating and normally caches the built
 * model per context type.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.ModelBuilderExtensions;

namespace Smart.Infrastructure.Persistence.Context;

public class SmartDbPrestadorContext : DbContext
{
	/// <summary>
	/// Supplies _tipoBanco, which is read only during model building and convention setup, not per
	/// query.
	/// </summary>
	private readonly InfoBancoService _infoBancoService;
	public SmartDbPrestadorContext(DbContextOptions<SmartDbPrestadorContext> options, InfoBancoService infoBancoService)
		: base(options)
	{
		_infoBancoService = infoBancoService;
	}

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
	public virtual DbSet<Esm> Esms { get; set; }
	public virtual DbSet<Esp> Esps { get; set; }

	protected override void OnModelCreating(ModelBuilder modelBuilder)
	{
		bool isOracle = _infoBancoService._tipoBanco.Equals("ORACLE");
		// Column type for image data: image by default, and LONG RAW only when the type is exactly
		// ORACLE; any other value keeps image.
		var imageSqlExp = "image";
		if (isOracle)
		{
			imageSqlExp = "LONG RAW";
		}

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
		// Both image-holding configurations receive the same type string chosen above, so they
		// always match each other.
		modelBuilder.ConfigureImg(imageSqlExp);
		modelBuilder.ConfigureImgRcl(imageSqlExp);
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
		modelBuilder.ConfigureEsm();
		modelBuilder.ConfigureEsp();

		// Placed after all thirty Configure calls so the upper-casing applies to the names they
		// set: a table exm with column cd_exm becomes EXM and CD_EXM.
		if (isOracle)
		{
			foreach (var entity in modelBuilder.Model.GetEntityTypes())
			{
				entity.SetTableName(entity.GetTableName().ToUpper());
				foreach (var property in entity.GetProperties())
				{
					// The lookup uses the table name just upper-cased on this entity, so it
					// resolves the column against the renamed table.
					var columnName = property.GetColumnName(StoreObjectIdentifier.Table(entity.GetTableName()));
					property.SetColumnName(columnName.ToUpper());
				}
			}
		}
	}

	protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
	{
		// Exact, case-sensitive match; ORACLE and other values add no convention.
		if (_infoBancoService._tipoBanco.Equals("SQLSERVER"))
		{
			configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
		}
	}
}
