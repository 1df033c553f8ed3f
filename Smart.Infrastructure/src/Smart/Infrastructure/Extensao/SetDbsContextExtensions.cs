/*
 * Registers a context factory for each concrete DbContext subclass found in the
 * Smart.Infrastructure.Persistence.Context namespace. It reflects over EF Core's
 * AddDbContextFactory overloads and invokes the first one whose parameters it can fill. Each
 * registered factory builds its options through ConfigureOptions, which picks SQLite, SQL Server
 * or Oracle from tipoBanco and adds interceptors. Under an attached debugger, EF log messages are
 * appended to a StringBuilder kept per async flow in EfSqlLogger. SetarContextoEmDbContextsDomain
 * throws if any context it finds cannot be registered.
 */
using System.Diagnostics;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Oracle.EntityFrameworkCore.Infrastructure;
using Smart.Infrastructure.Persistence;

namespace Smart.Infrastructure.Extensao;

public static class SetDbsContextExtensions
{
    public static class EfSqlLogger
    {
        /// <summary>
        /// Each async flow sees its own builder, and the logging callback creates one on the first
        /// message in a flow, so a flow that has logged nothing reads null.
        /// </summary>
        public static AsyncLocal<System.Text.StringBuilder> Current = new AsyncLocal<System.Text.StringBuilder>();
    }
    
    public static IServiceCollection SetarContextoEmDbContextsDomain(
        this IServiceCollection services,
        string tipoBanco,
        string connectionString,
        string? versaoOracle = null)
    {
        
        // Only the exact namespace matches, so contexts in sub-namespaces and abstract base
        // contexts are not registered.
        var types = Assembly.Load("Smart.Infrastructure").GetTypes()
            .Where(t => t.IsClass && !t.IsAbstract && t.IsSubclassOf(typeof(DbContext)) && t.Namespace == "Smart.Infrastructure.Persistence.Context")
            .ToList();
        
        // With no matching context, the collection is returned unchanged rather than failing.
        if (!types.Any()) return services;

        var actTypeOpts = typeof(Action<DbContextOptionsBuilder>);
        var actSpTypeOpts = typeof(Action<,>).MakeGenericType(typeof(IServiceProvider), typeof(DbContextOptionsBuilder));

        // Only overloads with a single type parameter are kept, which excludes those that also
        // take a custom factory type.
        var candidateMethods = typeof(EntityFrameworkServiceCollectionExtensions)
            .GetMethods(BindingFlags.Public | BindingFlags.Static)
            .Where(m => m.Name == nameof(EntityFrameworkServiceCollectionExtensions.AddDbContextFactory)
                        && m.IsGenericMethodDefinition
                        && m.GetGenericArguments().Length == 1)
            .ToList();

        foreach (var type in types)
        {
            var registered = false;

            foreach (var gm in candidateMethods)
            {
                var prms = gm.GetParameters();
                if (prms.Length == 0 || !typeof(IServiceCollection).IsAssignableFrom(prms[0].ParameterType))
                    continue;
                
                var args = new List<object?> { services };
         
                
                bool configurable = true;
                // The second parameter must accept one of the two callback shapes, and both
                // forward to ConfigureOptions, ignoring the service provider. An overload with
                // only the collection parameter is invoked without any options callback.
                if (prms.Length >= 2)
                {
                    var p1 = prms[1].ParameterType;

                    if (p1 == actTypeOpts || p1.IsAssignableFrom(actTypeOpts))
                    {
                        Action<DbContextOptionsBuilder> config = opts => ConfigureOptions(opts, tipoBanco, connectionString, versaoOracle);
                        args.Add(config);
                    }
                    else if (p1 == actSpTypeOpts || p1.IsAssignableFrom(actSpTypeOpts))
                    {
                        Action<IServiceProvider, DbContextOptionsBuilder> config = (sp, opts) =>
                            ConfigureOptions(opts, tipoBanco, connectionString, versaoOracle);
                        args.Add(config);
                    }
                    else
                    {
                        // não é um dos callback tipos que conhecemos -> tentar próximo overload
                        continue;
                    }
                }

               
                // Later parameters are filled positionally: a ServiceLifetime gets Scoped, a
                // defaulted parameter gets its default, and anything else rules the overload out.
                for (int i = 2; i < prms.Length; i++)
                {
                    var p = prms[i];
                    if (p.ParameterType == typeof(ServiceLifetime))
                        args.Add(ServiceLifetime.Scoped);
                    else if (p.HasDefaultValue)
                        args.Add(p.DefaultValue);
                    else
                    {
                        configurable = false;
                        break;
                    }
                }

                if (!configurable) continue;
                
                var generic = gm.MakeGenericMethod(type);
                // Any exception is swallowed so the next candidate is tried, including a
                // TargetInvocationException wrapping one thrown by the overload itself.
                try
                {
                    generic.Invoke(null, args.ToArray());
                    registered = true;
                    break; // já registrou esse DbContext, não tenta outros overloads
                }
                catch (TargetInvocationException)
                {
                   
                }
                catch
                {
                    
                }
            }

            // Reached when every candidate was skipped or threw, so registration stops with an
            // error instead of leaving the context unregistered.
            if (!registered)
            {
                throw new InvalidOperationException($"Não foi possível registrar AddDbContextFactory para {type.FullName} — nenhuma sobrecarga compatível foi encontrada.");
            }
        }

        return services;
    }
    
    
    
    /// <summary>
    /// Runs when options are built for a context rather than during registration, so
    /// Debugger.IsAttached is checked at that moment.
    /// </summary>
    private static void ConfigureOptions(DbContextOptionsBuilder options,string tipoBanco, string connectionString, string versaoOracle)
    {
        if (Debugger.IsAttached)
        {
            // Sensitive data logging puts parameter values into these captured messages.
            options.EnableSensitiveDataLogging(true)
                .EnableDetailedErrors(true)
                .LogTo(message =>
                {
                    if (EfSqlLogger.Current.Value == null)
                    {
                        EfSqlLogger.Current.Value = new System.Text.StringBuilder();
                    }
                    EfSqlLogger.Current.Value.AppendLine(message);
                }, LogLevel.Information);
        }
        
        // The QueryInterceptor is added for every provider, and SQLite additionally gets the
        // SqliteFuncoes interceptor.
        options.AddInterceptors(new QueryInterceptor());
        
        // SQLITE is the stand-in database; any other value than SQLSERVER or SQLITE, matched
        // ignoring case, is treated as Oracle.
        if (tipoBanco.Equals("SQLITE", StringComparison.OrdinalIgnoreCase))
        {
            options.UseSqlite(connectionString).AddInterceptors(new Smart.Sqlite.SqliteFuncoes());
        }
        else if (tipoBanco.Equals("SQLSERVER", StringComparison.OrdinalIgnoreCase))
        {
            options.UseSqlServer(connectionString);
        }
        else
        {
            // Defaults to the 19 setting (the oldest the provider offers) when the version is empty or does not name an
            // OracleSQLCompatibility member; a bare number such as "11" names no member, though
            // Enum.TryParse also accepts numeric strings.
            var compatibility = OracleSQLCompatibility.DatabaseVersion19;

            // Parsing ignores case, so "databaseversion19" yields DatabaseVersion19, and a failed
            // parse keeps the default.
            if (!string.IsNullOrEmpty(versaoOracle) &&
                Enum.TryParse<OracleSQLCompatibility>(versaoOracle, ignoreCase: true, out var parsed))
            {
                compatibility = parsed;
            }

            options.UseOracle(connectionString, opt =>
            {
                opt.UseOracleSQLCompatibility(compatibility);
            });
        }
    }
}
