/*
 * Entity Framework Core context for the Cid and Cdf entity sets that takes its database provider
 * from the Unidade stored in the current request's HttpContext.Items. OnConfiguring chooses SQL
 * Server or Oracle and records the connection string, database type and Oracle version in public
 * fields. OnModelCreating and ConfigureConventions read the type field afterwards: they uppercase
 * table and column names for Oracle and add a convention for SQL Server only.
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
using static Smart.Database.ModelBuilderExtensions.CidModelBuilderExtensions;
using static Smart.Database.ModelBuilderExtensions.CdfModelBuilderExtensions;

namespace Smart.Database.Context;

public class SmartDbCidContext : DbContext
{
    private readonly IHttpContextAccessor _httpContextAccessor;
    public string _connectionString;
    public string _tipoBanco;
    public string _versaoOracle;

    public SmartDbCidContext(DbContextOptions<SmartDbCidContext> options,
        IHttpContextAccessor httpContextAccessor)
        : base(options)
    {
        _httpContextAccessor = httpContextAccessor;
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // When the options already carry a provider, the unit is not read and the fields stay
        // null, so neither the Oracle renaming nor the SQL Server convention is applied.
        if (!optionsBuilder.IsConfigured)
        {
            var unidade = _httpContextAccessor.HttpContext?.Items["unidade"] as Unidade;

            if (unidade != null)
            {
                unidade.MontarConnectionString();

                // An exact, case-sensitive match is required; every other non-null type is treated
                // as Oracle.
                if (unidade.Tipobanco == "SQLSERVER")
                {
                    optionsBuilder.UseSqlServer(unidade.ConnectioString);
                }
                else
                {
                    if (!string.IsNullOrEmpty(unidade.Versaooracle))
                    {
                        // Oracle is configured only when the version is non-empty and parses,
                        // ignoring case, to an OracleSQLCompatibility member; otherwise no
                        // provider is set here.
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

            _connectionString = unidade?.ConnectioString;
            _tipoBanco = unidade?.Tipobanco;
            _versaoOracle = unidade?.Versaooracle;
        }
    }

    public virtual DbSet<Cid> Cids { get; set; }

    public virtual DbSet<Cdf> Cdfs { get; set; }
    
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        modelBuilder.ConfigureCid();
        modelBuilder.ConfigureCdf();

        // The table is renamed before its columns, so the column lookup targets the uppercased
        // table name, and a column mapped as Nome becomes NOME.
        if ("ORACLE".Equals(_tipoBanco))
        {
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
        if ("SQLSERVER".Equals(_tipoBanco))
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
    }
}
