// Starts the dictation licence server's stand-in on 127.0.0.1 and prints each request it refuses.
// usage: LicencaDitado PORTA
if (args.Length != 1)
{
    Console.Error.WriteLine("uso: LicencaDitado PORTA");
    return 1;
}
using var servidor = new Smart.LicencaDitado.ServidorLicencaDitado(int.Parse(args[0]));
Console.WriteLine("Servidor de licença do ditado em " + servidor.Endereco);
await Task.Delay(Timeout.Infinite);
return 0;
