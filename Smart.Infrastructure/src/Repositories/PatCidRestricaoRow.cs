namespace Smart.Infrastructure.Persistence.Repositories;

/// <summary>
/// Linha da consulta de restrição do princípio ativo por CID, pelos aliases do SELECT.
/// </summary>
public class PatCidRestricaoRow
{
    public string Pat { get; set; }
    public string Cid { get; set; }
    public string RestSexo { get; set; }
    public string RestEspecie { get; set; }
    public string Alerta { get; set; }
    public string MsgSysDiag { get; set; }
}
