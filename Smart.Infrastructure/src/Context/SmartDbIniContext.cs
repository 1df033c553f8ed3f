/*
 * Maps three entity sets with the same database-type switch as SmartDbEmpContext. On Oracle, the
 * names set by the Configure calls are upper-cased afterwards, and on SQL Server an extra
 * convention is registered.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.ModelBuilderExtensions;

namespace Smart.Infrastructure.Persistence.Context;

public class SmartDbIniContext : DbContext
{
	private readonly InfoBancoService _infoBancoService;
	public SmartDbIniContext(DbContextOptions<SmartDbIniContext> options, InfoBancoService infoBancoService)
		: base(options)
	{
		_infoBancoService = infoBancoService;
	}

	public virtual DbSet<Ini> Inis { get; set; }
	public virtual DbSet<IniUsr> IniUsrs { get; set; }
	public virtual DbSet<IniHost> IniHosts { get; set; }

	protected override void OnModelCreating(ModelBuilder modelBuilder)
	{
		bool isOracle = _infoBancoService._tipoBanco.Equals("ORACLE");

		modelBuilder.ConfigureIniUsr();
		modelBuilder.ConfigureIniHost();
		modelBuilder.ConfigureIni();

		if (isOracle)
		{
			foreach (var entity in modelBuilder.Model.GetEntityTypes())
			{
				entity.SetTableName(entity.GetTableName().ToUpper());
				foreach (var property in entity.GetProperties())
				{
					// The column name is read for the table under its already upper-cased name,
					// because SetTableName ran just above for this entity.
					var columnName = property.GetColumnName(StoreObjectIdentifier.Table(entity.GetTableName()));
					property.SetColumnName(columnName.ToUpper());
				}
			}
		}
	}

	protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
	{
		// Only the exact string SQLSERVER registers it; ORACLE, or any other value or casing,
		// keeps the default conventions.
		if (_infoBancoService._tipoBanco.Equals("SQLSERVER"))
		{
			configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
		}
	}
}
