/*
 * Carries one OdontoPex record as flat properties: an optional code, names and observation, a
 * required OdontoPexMed, two required date-times, and optional patient and provider codes.
 */
using System;

namespace Smart.Application.DTO.PedidoExame;

public class DTOOdontoPex
{
    public decimal? OdontoPexCod { get; set; }
    public string? OdontoPexNome { get; set; }
    public int OdontoPexMed { get; set; }
    public string? OdontoPsvNome { get; set; }
    public string? OdontoPexPacNome { get; set; }
    public string? OdontoPexObs { get; set; }
    public DateTime OdontoPexDthr { get; set; }
    public DateTime OdontoPexDthrAgenda { get; set; }
    public int? OdontoPexPacReg { get; set; }
    public int? OdontoPexPsvCod { get; set; }
}
