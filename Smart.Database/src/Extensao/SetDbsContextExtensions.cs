/*
 * Registers a DbContext factory for each concrete DbContext subclass in the Smart.Database.Context
 * namespace of this assembly. It calls EF Core's AddDbContextFactory through reflection because
 * the context types are found at run time. For each context the overloads are tried in turn, with
 * arguments built from the parameter list, and the first overload that invokes without throwing
 * registers it. Each registration gets an options callback that runs ConfigureOptions, so the
 * provider, connection string, Oracle compatibility and interceptor are applied whenever EF builds
 * options, not at registration.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.Extensions.DependencyInjection;
using Smart.Database.Context;
using System.Reflection;

namespace Smart.Database.Extensao
{
    public static class SetDbsContextExtensions
    {
        /// <summary>
        /// Registra todos os DbContexts existentes no assembly atual (namespace Smart.Database.Context).
        /// Procura métodos AddDbContextFactory adequados e chama dinamicamente.
        /// </summary>
        public static IServiceCollection SetarContextoEmDbContexts(this IServiceCollection services, string tipoBanco, string connectionString, string versaoOracle = null)
        {
            // Encontrar todos os tipos que herdam de DbContext no namespace esperado
            var contextTypes = Assembly.GetExecutingAssembly()
                .GetTypes()
                .Where(t => t.IsClass && !t.IsAbstract && t.IsSubclassOf(typeof(DbContext)) && t.Namespace == "Smart.Database.Context")
                .ToList();

            // With no matching context there is nothing to register, so services is returned
            // untouched.
            if (!contextTypes.Any())
            {
                return services;
            }

            var actionOptionsType = typeof(Action<DbContextOptionsBuilder>);
            // This closed Action<IServiceProvider, DbContextOptionsBuilder> type is compared
            // against each overload's second parameter to choose which lambda shape to pass.
            var actionWithProviderType = typeof(Action<,>).MakeGenericType(typeof(IServiceProvider), typeof(DbContextOptionsBuilder));

            // Only AddDbContextFactory overloads with a single type argument are kept, because
            // MakeGenericMethod below supplies just the context type.
            var candidateMethods = typeof(EntityFrameworkServiceCollectionExtensions)
                .GetMethods(BindingFlags.Public | BindingFlags.Static)
                .Where(m => m.Name == "AddDbContextFactory" && m.IsGenericMethodDefinition && m.GetGenericArguments().Length == 1)
                .ToList();

            foreach (var contextType in contextTypes)
            {
                // Set only when an invoke succeeds; it decides whether the
                // InvalidOperationException below is thrown.
                var registered = false;

                foreach (var method in candidateMethods)
                {
                    // validamos assinaturas que comecem com IServiceCollection (lambda + lifetime opcionais)
                    var parameters = method.GetParameters();
                    if (parameters.Length < 1) { continue; }
                    if (!typeof(IServiceCollection).IsAssignableFrom(parameters[0].ParameterType)) { continue; }

                    // build args
                    var args = new List<object?>();
                    args.Add(services);

                    // tenta montar segundo parâmetro como lambda
                    if (parameters.Length >= 2)
                    {
                        var second = parameters[1].ParameterType;

                        // IsAssignableFrom also accepts a wider parameter type, such as Delegate,
                        // that can hold an Action<DbContextOptionsBuilder>.
                        if (second == actionOptionsType || second.IsAssignableFrom(actionOptionsType))
                        {
                            Action<DbContextOptionsBuilder> setOptions = opts =>
                            {
                                ConfigureOptions(opts, tipoBanco, connectionString, versaoOracle);
                            };

                            args.Add(setOptions);
                        }
                        else if (second == actionWithProviderType || second.IsAssignableFrom(actionWithProviderType))
                        {
                            // The service provider argument is ignored, so both lambda shapes
                            // configure options the same way.
                            Action<IServiceProvider, DbContextOptionsBuilder> setOptionsWithProvider = (sp, opts) =>
                            {
                                ConfigureOptions(opts, tipoBanco, connectionString, versaoOracle);
                            };

                            args.Add(setOptionsWithProvider);
                        }
                        else
                        {
                            // não suportado esse parâmetro -> skip este método
                            continue;
                        }
                    }

                    // preenche parâmetros adicionais com valores padrão (se possível)
                    var valid = true;
                    for (int i = 2; i < parameters.Length; i++)
                    {
                        var p = parameters[i];
                        // This check runs before the HasDefaultValue one, so a lifetime parameter
                        // gets Scoped even when it declares a different default.
                        if (p.ParameterType == typeof(ServiceLifetime))
                        {
                            // default ServiceLifetime.Scoped
                            args.Add(ServiceLifetime.Scoped);
                            continue;
                        }

                        // Any other optional parameter takes its declared default; a required
                        // parameter of another type makes the overload unusable.
                        if (p.HasDefaultValue)
                        {
                            args.Add(p.DefaultValue);
                            continue;
                        }

                        // não sabemos preencher esse parâmetro -> inválido
                        valid = false;
                        break;
                    }

                    if (!valid) { continue; }

                    // tenta invocar
                    try
                    {
                        // A failure in MakeGenericMethod or Invoke, including a generic constraint
                        // mismatch, is swallowed by the catches below so that the next overload is
                        // tried.
                        var generic = method.MakeGenericMethod(contextType);
                        // The target is null because this is a static extension method. args lines
                        // up one to one with the parameters, because every parameter was either
                        // filled or the overload was skipped.
                        generic.Invoke(null, args.ToArray());
                        registered = true;
                        break;
                    }
                    catch (TargetInvocationException)
                    {
                        // se falhar na invocação, continua tentando outras sobrecargas
                    }
                    catch
                    {
                        // ignora e tenta outras
                    }
                }

                // Reached when every overload was skipped or threw. One context that cannot be
                // registered aborts the call, though contexts handled earlier stay registered.
                if (!registered)
                {
                    // Falhou ao registrar com qualquer sobrecarga encontrada
                    throw new InvalidOperationException($"Não foi possível registrar AddDbContextFactory para {contextType.FullName} — nenhuma sobrecarga compatível foi encontrada.");
                }
            }

            return services;
        }

        /// <summary>
        /// tipoBanco must not be null, since Equals is called on it. "SQLSERVER" in any letter case
        /// selects SQL Server, and every other value selects Oracle.
        /// </summary>
        private static void ConfigureOptions(DbContextOptionsBuilder options, string tipoBanco, string connectionString, string versaoOracle)
        {
            options.AddInterceptors(new QueryInterceptor());

            // Configure o provedor de banco de dados
            if (tipoBanco.Equals("SQLSERVER", StringComparison.OrdinalIgnoreCase))
                options.UseSqlServer(connectionString);
            else
            {
                // Compatibility defaults to DatabaseVersion12. versaoOracle overrides it only when
                // it parses case-insensitively as an OracleSQLCompatibility value, so
                // "databaseversion12" is accepted while an unknown name keeps the default.
                var compatibility = OracleSQLCompatibility.DatabaseVersion12;

                if (!string.IsNullOrEmpty(versaoOracle) &&
                    Enum.TryParse(versaoOracle, true, out OracleSQLCompatibility parsedCompatibility))
                {
                    compatibility = parsedCompatibility;
                }

                options.UseOracle(connectionString, opt => opt.UseOracleSQLCompatibility(compatibility));
            }

        }
    }
}
