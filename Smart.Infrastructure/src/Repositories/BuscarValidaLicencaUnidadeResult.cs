using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Infrastructure.Persistence.Repositories;

/// <summary>
/// Linha da consulta de licença da unidade (tabela cpsson), pelos nomes de coluna do SELECT.
/// </summary>
public class BuscarValidaLicencaUnidadeResult
{
    [Column("son_login")]
    public string SonLogin { get; set; }

    [Column("cpsson_lic_flutuante")]
    public int CpssonLicFlutuante { get; set; }

    [Column("cpsson_lic_hospitais")]
    public int CpssonLicHospitais { get; set; }
}
