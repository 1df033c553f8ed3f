/*
 * Carries a patient record in two naming styles. The Pac* fields hold measurements, contact and
 * registration data. A lower-case block (pacienteCodigo, cpf, rg, cns and others) holds
 * identification values as strings. It also holds a text field and an optional DTOCid list.
 */
using Smart.Application.DTO.Cids;

namespace Smart.Application.DTO.Paciente;

public class DTOPaciente
{
    public int PacReg { get; set; }
    public int PacPront { get; set; }
    public string? PacNome { get; set; }
    public string? PacNomeSocial { get; set; }
    public string? PacSexo { get; set; }
    public DateTime? PacNasc { get; set; }
    public string? PacFone { get; set; }
    public string? PacCnvCod { get; set; }
    public string? PacTit { get; set; }
    public string? PacCnvNome { get; set; }
    public string? PacCnv { get; set; }
    public decimal? PacPeso { get; set; }
    public decimal? PacCdeCod { get; set; }
    public string? PacCompExtra { get; set; }
    public decimal? PacAlt { get; set; }
    public string? PacEnd { get; set; }
    public string? PacComp { get; set; }
    public string? PacCep { get; set; }
    public string? PacCid { get; set; }
    public string? PacUf { get; set; }
    public string? PacEstCivil { get; set; }
    public string? PacNomeMae { get; set; }
    public string? PacNumrg { get; set; }
    public string? PacNumcpf { get; set; }
    public string? PacFone2 { get; set; }
    public string? PacRamal { get; set; }
    public string? PacEmail { get; set; }
    public string? PacCelular { get; set; }
    public string? PacObs { get; set; }
    public string? PacObs2 { get; set; }
    public string? PacAlerta { get; set; }
    /// <summary>
    /// possuiImagem is a plain bool, so it defaults to false when the source does not set it.
    /// </summary>
    public bool  possuiImagem { get; set; }
    public string? PacProfissao { get; set; }
    public decimal? PacImc { get; set; }
    public decimal? PacSupCorporea { get; set; }
    public string? PacAborh { get; set; }
    /// <summary>
    /// Idade is a non-nullable int kept next to the nullable PacNasc. Nothing here computes one
    /// from the other, so a missing birth date still gives Idade 0 unless it is set.
    /// </summary>
    public int Idade { get; set; }
    public string? PacCat { get; set; }
    public string? PacCls { get; set; }
    public string? PacMcnv { get; set; }
    public string? PacNit { get; set; }


    public string? AlergiasAtivasTexto { get; set; }   // vários registros em uma string

    public List<DTOCid>? DiagnosticosAtivosLista { get; set; }


    public string pacienteCodigo { get; set; }
    public string? pacienteNome { get; set; }
    public string cpf { get; set; }
    public string rg { get; set; }
    public string passaporte { get; set; }
    /// <summary>
    /// dataNascimento is a string separate from the DateTime? PacNasc, so the two can differ in
    /// format and must be filled independently.
    /// </summary>
    public string dataNascimento { get; set; }
    public string? nomeMae { get; set; }
    public string celular { get; set; }
    public string cns { get; set; }
}
