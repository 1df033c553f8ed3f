/*
 * CertA1 stores a file as a byte array, together with its name, extension, identifier and password
 * strings and a CertA1PsvCod int; every member is required.
 */
namespace Smart.Domain.Entities;

public partial class CertA1
{
    public int CertA1Id { get; set; }

    public string CertA1NomeArquivo { get; set; } = null!;

    public string CertA1ExtensaoArquivo { get; set; } = null!;

    public byte[] CertA1Arquivo { get; set; } = null!;

    public string CertA1Identificador { get; set; } = null!;

    public string CertA1Senha { get; set; } = null!;

    public int CertA1PsvCod { get; set; }
}
