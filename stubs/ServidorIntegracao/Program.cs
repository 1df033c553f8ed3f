// Starts the integration server's stand-in on 127.0.0.1 and prints each request it answers.
// usage: ServidorIntegracao PORTA USUARIO SENHA CAMINHO   (ini WEB/PXUSR, WEB/PXPWD, WEB/PXCON_ORP)
if (args.Length != 4)
{
    Console.Error.WriteLine("uso: ServidorIntegracao PORTA USUARIO SENHA CAMINHO");
    return 1;
}
using var servidor = new Smart.ServidorIntegracao.ServidorIntegracao(args[1], args[2], args[3], int.Parse(args[0]));
Console.WriteLine("Servidor de integração em " + servidor.Endereco);
await Task.Delay(Timeout.Infinite);
return 0;
