// Starts the cloud-certificate service's stand-in on 127.0.0.1 and prints each request it answers.
// usage: CertificadoNuvem PORTA [CPF=OTP ...]   (the one-time password that releases each CPF's token)
if (args.Length < 1)
{
    Console.Error.WriteLine("uso: CertificadoNuvem PORTA [CPF=OTP ...]");
    return 1;
}
var otpPorCpf = args.Skip(1).Select(a => a.Split('=', 2)).ToDictionary(p => p[0], p => p[1]);
using var servidor = new Smart.CertificadoNuvem.ServidorCertificadoNuvem(int.Parse(args[0]), otpPorCpf);
Console.WriteLine("Serviço de certificado em nuvem em " + servidor.Endereco);
await Task.Delay(Timeout.Infinite);
return 0;
