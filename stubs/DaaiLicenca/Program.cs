// Starts the dictation licence server's stand-in on 127.0.0.1 and prints each request it refuses.
// usage: DaaiLicenca PORTA
if (args.Length != 1)
{
    Console.Error.WriteLine("uso: DaaiLicenca PORTA");
    return 1;
}
using var servidor = new Smart.DaaiLicenca.ServidorLicencaDaai(int.Parse(args[0]));
Console.WriteLine("Servidor de licença do ditado em " + servidor.Endereco);
await Task.Delay(Timeout.Infinite);
return 0;
