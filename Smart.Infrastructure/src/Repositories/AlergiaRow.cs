namespace Smart.Infrastructure.Persistence.Repositories;

/// <summary>
/// Linha da consulta de alergia por princípio ativo, pelos aliases do SELECT.
/// </summary>
public class AlergiaRow
{
    public int Pat { get; set; }
    public string PatDes { get; set; }
    public string PatCid { get; set; }
    public string RestPct { get; set; }
}
