/*
 * Sets up the Entity Framework Core context for a Smart database that can run on SQL Server or
 * Oracle. Each non-options constructor stores a connection string and a database-type string. That
 * type string then steers three later EF hooks: OnConfiguring picks the provider, OnModelCreating
 * picks the binary column type and upper-cases Oracle names, and ConfigureConventions adds a
 * convention only for SQL Server. The mapping itself comes from the ModelBuilder Configure
 * extension calls, not from the DbSet list. A context built from DbContextOptions leaves the type
 * null and gets its provider from those options alone.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Smart.Database.Models;
using Smart.Database.ModelBuilderExtensions;
using System;

namespace Smart.Database.Context
{
	public class SmartDbContext : DbContext
	{
		/// <summary>
		/// Public and mutable, and passed unchanged to UseSqlServer or UseOracle in OnConfiguring.
		/// </summary>
		public string _connectionString;
		/// <summary>
		/// Compared case-sensitively. Exactly "SQLSERVER" selects SQL Server, and any other
		/// non-null value selects Oracle, but only exactly "ORACLE" turns on LONG RAW and name
		/// upper-casing in OnModelCreating. So "oracle" would get the Oracle provider with the SQL
		/// Server-style mapping.
		/// </summary>
		public string _tipoBanco;
		/// <summary>
		/// Parsed case-insensitively into OracleSQLCompatibility in OnConfiguring. A null or
		/// unmatched value falls back to DatabaseVersion12.
		/// </summary>
		public string _versaoOracle;
		public string _banco;
		public SmartDbContext(string connectionString, string tipoBanco, string versaoOracle)
		{
			_connectionString = connectionString;
			_tipoBanco = tipoBanco;
			_versaoOracle = versaoOracle;
		}

        /// <summary>
        /// MontarConnectionString is called before ConnectioString is read, so the value copied is
        /// whatever that call leaves. _banco is set only by this constructor and stays null for the
        /// other two.
        /// </summary>
        public SmartDbContext(Models.Unidade conexaoCliente)
        {
            conexaoCliente.MontarConnectionString();

            _connectionString = conexaoCliente.ConnectioString;
            _tipoBanco = conexaoCliente.Tipobanco;
            _versaoOracle = conexaoCliente.Versaooracle;
            _banco = conexaoCliente.Nome;
        }

        /// <summary>
        /// Leaves all four fields null, so OnConfiguring defers entirely to the options and
        /// ConfigureConventions adds no convention.
        /// </summary>
        public SmartDbContext(DbContextOptions<SmartDbContext> options)
			: base(options)
			{}

		/// <summary>
		/// DbContext assigns DbSet properties that have public setters when it is constructed, so
		/// null! only quiets nullable warnings until then.
		/// </summary>
		public virtual DbSet<Cfg> Cfgs { get; set; } = null!;
		public virtual DbSet<Agd> Agds { get; set; } = null!;
		public virtual DbSet<Agm> Agms { get; set; } = null!;
		public virtual DbSet<Cax> Caxs { get; set; } = null!;
		public virtual DbSet<ImgRcl> ImgRcls { get; set; } = null!;
		public virtual DbSet<Osm> Osms { get; set; } = null!;
		public virtual DbSet<Pac> Pacs { get; set; } = null!;
		public virtual DbSet<Psv> Psvs { get; set; } = null!;
		public virtual DbSet<Rcl> Rcls { get; set; } = null!;
		public virtual DbSet<Smk> Smks { get; set; } = null!;
		public virtual DbSet<Smm> Smms { get; set; } = null!;
		public virtual DbSet<Usr> Usrs { get; set; } = null!;
		public virtual DbSet<Cnv> Cnvs { get; set; } = null!;
		public virtual DbSet<Fle> Fles { get; set; } = null!;
		public virtual DbSet<Mfl> Mfls { get; set; } = null!;
		public virtual DbSet<Pdc> Pdcs { get; set; } = null!;
		public virtual DbSet<Rfe> Rfes { get; set; } = null!;
		public virtual DbSet<Str> Strs { get; set; } = null!;
		public virtual DbSet<Acs> Acs { get; set; } = null!;
		public virtual DbSet<Fnc> Fncs { get; set; } = null!;
		public virtual DbSet<Grp> Grps { get; set; } = null!;
		public virtual DbSet<Uaf> Uafs { get; set; } = null!;
		public virtual DbSet<Usg> Usgs { get; set; } = null!;
		public virtual DbSet<Loc> Locs { get; set; } = null!;
		public virtual DbSet<Img> Imgs { get; set; } = null!;
		public virtual DbSet<Stu> Stus { get; set; } = null!;
		public virtual DbSet<PsvTotem> PsvTotems { get; set; } = null!;
		public virtual DbSet<Ctf> Ctfs { get; set; } = null!;
		public virtual DbSet<Rcd> Rcds { get; set; } = null!;
		public virtual DbSet<Atr> Atrs { get; set; } = null!;
		public virtual DbSet<Ldf> Ldfs { get; set; } = null!;
		public virtual DbSet<Vdf> Vdfs { get; set; } = null!;
		public virtual DbSet<Dsc> Dscs { get; set; } = null!;
		public virtual DbSet<Dic> Dics { get; set; } = null!;
		public virtual DbSet<StrVal> StrVals { get; set; } = null!;
		public virtual DbSet<Cid> Cids { get; set; } = null!;
		public virtual DbSet<Sex> Sexs { get; set; } = null!;
		public virtual DbSet<Ppl> Ppls { get; set; } = null!;
		public virtual DbSet<AtlGrpSmk> AtlGrpSmks { get; set; } = null!;

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
		{
            // Contexts built from options already carry their provider configuration.
            if (_tipoBanco == null)
            {
                base.OnConfiguring(optionsBuilder);
                return;
            }

            if (_tipoBanco.Equals("SQLSERVER"))
            {
                // QueryInterceptor is registered for both providers, so every query from this
                // context passes through it.
                optionsBuilder.UseSqlServer(_connectionString);
                optionsBuilder.AddInterceptors(new QueryInterceptor());
                base.OnConfiguring(optionsBuilder);
            }
            else
            {
                // The SQL is generated for the Oracle version _versaoOracle names, or for 12 when it
                // names none, as in the request-based context (SetDbsContextExtensions).
                optionsBuilder.UseOracle(_connectionString, opt => opt.UseOracleSQLCompatibility(
                    Enum.TryParse(_versaoOracle, true, out Oracle.EntityFrameworkCore.Infrastructure.OracleSQLCompatibility compatibilidade)
                        ? compatibilidade : Oracle.EntityFrameworkCore.Infrastructure.OracleSQLCompatibility.DatabaseVersion12));
                optionsBuilder.AddInterceptors(new QueryInterceptor());
                base.OnConfiguring(optionsBuilder);
            }
		}

		protected override void OnModelCreating(ModelBuilder modelBuilder)
		{
			// "image" is the SQL Server binary type and "LONG RAW" the Oracle one. The string only
			// reaches ConfigureImgRcl and ConfigureImg.
			string textoLongRaw = "image";

			if ("ORACLE".Equals(_tipoBanco))
			{
				textoLongRaw = "LONG RAW";
			}

			modelBuilder.ConfigureCfg();
			modelBuilder.ConfigureCnv();
			modelBuilder.ConfigureAgd();
			modelBuilder.ConfigureAgm();
			modelBuilder.ConfigureImgRcl(textoLongRaw);
			modelBuilder.ConfigureOsm();
			modelBuilder.ConfigurePac();
			modelBuilder.ConfigurePsv();
			modelBuilder.ConfigureRcl();
			modelBuilder.ConfigureRcd();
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
			modelBuilder.ConfigureImg(textoLongRaw);
			modelBuilder.ConfigureStu();
			modelBuilder.ConfigurePsvTotem();
			modelBuilder.ConfigureCtf();
			modelBuilder.ConfigureAtr();
			modelBuilder.ConfigureLdf();
			modelBuilder.ConfigureVdf();
			modelBuilder.ConfigureDsc();
			modelBuilder.ConfigureDic();
			modelBuilder.ConfigureCid();
			modelBuilder.ConfigureStrVal();
			modelBuilder.ConfigureSex();
			modelBuilder.ConfigurePpl();
			modelBuilder.ConfigureAtlGrpSmk();

			// Runs after every Configure call, so names those calls set are upper-cased too; for
			// example, table "pac" with column "cd_pac" becomes "PAC" and "CD_PAC". Oracle stores
			// unquoted identifiers in upper case, so these names match tables created without
			// quotes.
			if ("ORACLE".Equals(_tipoBanco))
			{
				foreach (var entityType in modelBuilder.Model.GetEntityTypes())
				{
					entityType.SetTableName(entityType.GetTableName().ToUpper());

					foreach (var property in entityType.GetProperties())
					{
						// Built from the already renamed table, so GetColumnName resolves the
						// column against the upper-cased table name.
						var storeObjectIdentifier = StoreObjectIdentifier.Table(entityType.GetTableName(), null);
						var columnName = property.GetColumnName(storeObjectIdentifier);
						property.SetColumnName(columnName.ToUpper());
					}
				}
			}
		}

        protected override void ConfigureConventions(
            ModelConfigurationBuilder configurationBuilder)
        {
            // Calling Equals on the literal means a null _tipoBanco simply compares false, so
            // options-built contexts skip the convention.
            if ("SQLSERVER".Equals(_tipoBanco))
            {
                // Adicionando o nosso BlankTriggerAddingConvention
                configurationBuilder.Conventions.Add(
                    _ => new BlankTriggerAddingConvention()
                );
            }
        }
    }
}
