// Stand-in for the SMTP server the e-mail job sends through (ini SMART/SMTP_HOST, SMART/SMTP_PORT):
// the served netDumbster on 127.0.0.1, printing each message it receives (from, to, subject, attachments).
// usage: ServidorSmtp PORTA
using System.Net;
using System.Text.RegularExpressions;
using netDumbster.smtp;

if (args.Length != 1)
{
    Console.Error.WriteLine("uso: ServidorSmtp PORTA");
    return 1;
}
using var servidor = Configuration.Configure().WithAddress(IPAddress.Loopback).WithPort(int.Parse(args[0])).Build();
servidor.MessageReceived += (_, e) =>
{
    var anexos = e.Message.MessageParts.Select(p => Regex.Match(p.HeaderData, "filename=\"?([^\";\r\n]+)")).Where(m => m.Success).Select(m => m.Groups[1].Value);
    Console.WriteLine($"de: {e.Message.FromAddress}; para: {string.Join(", ", e.Message.ToAddresses.Select(a => a.Address))}; " +
        $"assunto: {e.Message.Subject}; anexos: {string.Join(", ", anexos)}");
};
Console.WriteLine("SMTP em 127.0.0.1:" + args[0]);
await Task.Delay(Timeout.Infinite);
return 0;
