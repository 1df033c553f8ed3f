/*
 * Keeps a per-flow UTC offset, in hours, for the current unit and converts times with it.
 * SetUnidade must run first, because SetSetor and HoraBancoUtcZero open contexts for that unit.
 * SetSetor then resolves the sector's company and stores that company's offset. ObterHoraUnidade
 * reads the database server's clock and shifts it by the offset, so audit and message timestamps
 * depend on this flow's last SetSetor.
 */
using System.Data.Common;
using Microsoft.EntityFrameworkCore;
using Smart.Business.Extensao;
using Smart.Database.Context;
using Smart.Database.Models;

namespace Smart.Business.UTIL;

/// <summary>
/// Time-zone state kept per asynchronous flow: one sector and one UTC offset for the current call chain,
/// overwritten by each SetSetor call.
/// </summary>
public static class FusoHorario
{
    private static readonly AsyncLocal<Unidade?> _unidadeLocal = new();
    private static readonly AsyncLocal<ClaimsSmart?> _claimsSmartLocal = new();
    private static readonly AsyncLocal<string?> _strCodLocal = new();
    private static readonly AsyncLocal<int?> _utcLocal = new();

    private static Unidade? _unidade { get => _unidadeLocal.Value; set => _unidadeLocal.Value = value; }
    private static ClaimsSmart? _claimsSmart { get => _claimsSmartLocal.Value; set => _claimsSmartLocal.Value = value; }

    private static string? _strCod { get => _strCodLocal.Value; set => _strCodLocal.Value = value; }
    private static int? _utc { get => _utcLocal.Value; set => _utcLocal.Value = value; }

    public static void SetUnidade(Unidade unidade, ClaimsSmart claim)
    {
        _unidade = unidade;
        _claimsSmart = claim;
    }

    /// <summary>
    /// The sector code must exist, since its row is dereferenced without a null check. A sector
    /// with a company code uses that code; otherwise the parent sector's company code is used. A
    /// sector with neither clears the offset.
    /// </summary>
    public static void SetSetor(string strCod)
    {
        _strCod = strCod;
        var _contexto = new SmartDbRecepcaoContext(_unidade);
        if (_contexto == null)
            throw new ArgumentNullException(nameof(_contexto));

        int empCod = 0;
        var str = _contexto.Strs.Where(x => x.StrCod == strCod).FirstOrDefault();
        if (str.StrEmpCod == null && str.StrStrCod == null)
        {
            _utc = null;
            return;
        }

        if (str.StrEmpCod != null)
            empCod = str?.StrEmpCod ?? 0;
        else
        {
            str = _contexto.Strs.Where(x => x.StrCod == str.StrStrCod).FirstOrDefault();
            empCod = str?.StrEmpCod ?? 0;
        }

        if (empCod == 0)
            _utc = null;

        var context = new SmartDbEmpContext(_unidade);
        // Only a company row that is found sets _utc.
        var emp = context.Emps.Where(x => x.EmpCod == empCod).FirstOrDefault();
        if (emp != null)
        {
            _utc = emp.EmpUtc;
        }
    }

    /// <summary>
    /// The device's offset is truncated to whole hours and the difference is added. A unit at -3 on
    /// a machine at 0 gives AddHours(-3), and on a machine at -3 nothing changes. With no offset
    /// set, the time is returned unchanged.
    /// </summary>
    public static DateTime ConverterParaHoraUnidade(DateTime dtRegistro)
    {
        if (!_utc.HasValue)
            return dtRegistro;

        // Obtém o offset UTC do dispositivo
        int utcDispositivo = (int)System.TimeZoneInfo.Local.GetUtcOffset(dtRegistro).TotalHours;
        int diferencaFuso = _utc.Value - utcDispositivo;

        return dtRegistro.AddHours(diferencaFuso);
    }

    public static DateTime ObterHoraUnidade()
    {
        var horaUtc = HoraBancoUtcZero();
        if (horaUtc == null)
            throw new SmartErrorException("Erro ao obter horário da unidade.");
        if (_utc == 0 || !_utc.HasValue)
            return horaUtc.Result;
        // A database time of 15:00 with an offset of -3 returns 12:00.
        var horaAjustada = horaUtc.Result.AddHours(_utc.Value);
        return horaAjustada;
    }


    public async static Task<DateTime> HoraBancoUtcZero()
    {
        var _contexto = new SmartDbRecepcaoContext(_unidade);
        DbConnection connection = _contexto.Database.GetDbConnection();
        try
        {
            await connection.OpenAsync();
            using (var command = connection.CreateCommand())
            {
                // The query text depends on the context's database type, and ExecuteScalar returns
                // the first column of the first row from cfg.
                if (_contexto._tipoBanco.Contains("SQLSERVER"))
                    command.CommandText = $"SELECT GETUTCDATE() from cfg";
                else
                    command.CommandText = $"SELECT sysdate FROM cfg";

                var lastId = await command.ExecuteScalarAsync();
                return Convert.ToDateTime(lastId);
            }
        }
        finally
        {
            if (connection != null)
            {
                await connection.DisposeAsync();
            }
        }
    }


    public static int ObterUtcUnidade()
    {
        return _utc ?? 0;
    }
}
