/*
 * Carries one flat record of ints, strings, a DateTime, nullable decimals and a bool, with no
 * validation or behaviour. Non-nullable strings such as PacNome and PacNumcpf have no initializer,
 * so they still start as null until assigned.
 */
using System.ComponentModel.DataAnnotations;

namespace Smart.Business.DTO.Paciente;

public class DTOPaciente
{
    public int PacReg { get; set; }
    public int PacPront { get; set; }
    public string PacNome { get; set; }
    public string? PacNomeSocial { get; set; }
    public string? PacSexo { get; set; }
    /// <summary>
    /// PacNasc is a non-nullable DateTime, so an unset value reads as DateTime.MinValue rather than
    /// null.
    /// </summary>
    public DateTime PacNasc { get; set; }
    public string? PacFone { get; set; }
    public string? PacCnvCod { get; set; }
    public string? PacCnvNome { get; set; }
    public string PacCnv { get; set; }
    public decimal? PacPeso { get; set; }
    public decimal? PacAlt { get; set; }

    public string PacEnd { get; set; }
    public string? PacComp { get; set; }
    public string PacCep { get; set; }
    public string PacCid { get; set; }
    public string PacUf { get; set; }
    public string PacEstCivil { get; set; }
    public string PacNomeMae { get; set; }
    public string PacNumrg { get; set; }
    public string PacNumcpf { get; set; }
    public string? PacFone2 { get; set; }
    public string? PacRamal { get; set; }
    public string? PacEmail { get; set; }
    public string? PacCelular { get; set; }
    public string? PacObs { get; set; }
    public string? PacObs2 { get; set; }
    public string? PacAlerta { get; set; }
    public bool possuiImagem { get; set; }
    public string? PacProfissao { get; set; }
    public decimal? PacImc { get; set; }
    public decimal? PacSupCorporea { get; set; }
    public string? PacAborh { get; set; }
    /// <summary>
    /// Idade is a stored int kept beside PacNasc, and nothing in the class keeps the two
    /// consistent.
    /// </summary>
    public int Idade { get; set; }
    public string PacCat { get; set; }
    public string PacCls { get; set; }
}
