/*
 * Builds the EF Core model for four entity sets, with naming and conventions chosen by the
 * database type string from the injected InfoBancoService. EF Core calls ConfigureConventions
 * before OnModelCreating. It normally builds the model once per context type and caches it, so the
 * type seen at that first build holds for later instances.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.ModelBuilderExtensions;

namespace Smart.Infrastructure.Persistence.Context;

public class SmartDbEmpContext : DbContext
{
	private readonly InfoBancoService _infoBancoService;
	public SmartDbEmpContext(DbContextOptions<SmartDbEmpContext> options, InfoBancoService infoBancoService)
		: base(options)
	{
		_infoBancoService = infoBancoService;
	}

	public virtual DbSet<SmkEmpTerc> SmkEmpTercs { get; set; }
	public virtual DbSet<Emp> Emps { get; set; }
	public virtual DbSet<CtrSsStr> CtrSsStrs { get; set; }
	public virtual DbSet<CtrSs> CtrSss { get; set; }

	protected override void OnModelCreating(ModelBuilder modelBuilder)
	{
		bool isOracle = _infoBancoService._tipoBanco.Equals("ORACLE");

		modelBuilder.ConfigureEmp();
		modelBuilder.ConfigureSmkEmpTerc();
		modelBuilder.ConfigureCtrSscStr();
		modelBuilder.ConfigureCtrSs();


		// Runs after every Configure call so the final names they set are the ones upper-cased: a
		// table emp with column cd_emp becomes EMP and CD_EMP.
		if (isOracle)
		{
			foreach (var entity in modelBuilder.Model.GetEntityTypes())
			{
				entity.SetTableName(entity.GetTableName().ToUpper());
				foreach (var property in entity.GetProperties())
				{
					var columnName = property.GetColumnName(StoreObjectIdentifier.Table(entity.GetTableName()));
					property.SetColumnName(columnName.ToUpper());
				}
			}
		}
	}

	protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
	{
		if (_infoBancoService._tipoBanco.Equals("SQLSERVER"))
		{
			configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
		}
	}
}
