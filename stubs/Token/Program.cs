// Stand-in for the sign-in service: prints a bearer token for Smart.Api (see TokenSmart).
// usage: Token [--settings Smart.Api/appsettings.json] AMBIENTE USUARIO UNIDADE
// Jwt:Issuer/Audience come from the settings file, Jwt:Secret from the environment (Jwt__Secret).
using Microsoft.Extensions.Configuration;
using Smart.Token;

var settings = "Smart.Api/appsettings.json";
var argumentos = args.ToList();
int i = argumentos.IndexOf("--settings");
if (i >= 0 && i + 1 < argumentos.Count)
{
    settings = argumentos[i + 1];
    argumentos.RemoveRange(i, 2);
}

if (argumentos.Count != 3)
{
    Console.Error.WriteLine("uso: Token [--settings CAMINHO/appsettings.json] AMBIENTE USUARIO UNIDADE");
    return 1;
}

var configuration = new ConfigurationBuilder()
    .AddJsonFile(Path.GetFullPath(settings), optional: false)
    .AddEnvironmentVariables()
    .Build();

Console.WriteLine(TokenSmart.Gerar(configuration, argumentos[0], argumentos[1], argumentos[2]));
return 0;
