/*
 * Reads a patient's allergy and diagnosis data through EF Core, mostly with raw SQL over database
 * table functions mapped onto result types and read without change tracking. The allergy detail
 * method checks the provider first and, on SQLite, reuses the alert repository on the same context
 * instead of SQL Server functions. The diagnosis method loads diagnosis rows, then queries
 * discharge records and attaches the rows of the highest discharge number to every diagnosis.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.Clinico;
using Smart.Application.Interfaces.Repositories;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories;

public class AlergiaRepository : IAlergiaRepository
{
    /// <summary>
    /// The injected context serves every query here and is also handed to AlertaRepository in the
    /// SQLite branch.
    /// </summary>
    private readonly SmartDbContext _context;

    public AlergiaRepository(SmartDbContext context)
    {
        _context = context;
    }

    /// <summary>
    /// Returns one (code, name) pair per function row, or an empty list when the function yields
    /// none; the PacReg column is selected but dropped by the projection.
    /// </summary>
    public async Task<List<(string PatCod, string PatNome)>> BuscarAlergiasPacienteDetalhadoAsync(
        int pacReg)
    {
        var pacientes = await _context.Set<DTOSaidaExcelAlergia>()
            .FromSqlRaw("""
                select pacReg          as PacReg,
                       pacCodigo       as PatCod,
                       nomePaciente    as PatNome
                from dbo.UFN_NSF_Saida_Alergia(@pacReg)
                """,
                new Microsoft.Data.SqlClient.SqlParameter("@pacReg", pacReg))
            .AsNoTracking()
            .Select(x => new { x.PatCod, x.PatNome })
            .ToListAsync();

        // C# expression trees cannot hold tuple literals, so EF projects to an anonymous type
        // first and the tuple is built in memory.
        return pacientes.Select(x => (x.PatCod, x.PatNome)).ToList();
    }

    public async Task<List<DTOAlergiaDetalhe>> ObterAlergiasDetalhadasAsync(
        int pacReg, int hspNum = 0)
    {
        // SQLite (the stand-in database) runs no table functions: there the patient's allergy alerts
        // come from APP, as AlertaRepository lists them, with the substance's name where the
        // patient summary reads it.
        if (_context.Database.IsSqlite())
        {
            var alertas = await new Clinico.AlertaRepository(_context).ListarPorPacienteAsync(pacReg, hspNum, false);
            // ForEach changes the listed alerts in place, so the returned list already carries the
            // copied value.
            alertas.ForEach(a => a.Substancia = a.SubstanciaDescricao);
            return alertas;
        }

        // hspNum defaults to 0 and goes to the function as given; AlergiaId and HspNum are read
        // but not mapped, and sorting by register then date runs in SQL.
        return await _context.Set<DTOAlergiaBrutoResult>()
            .FromSqlRaw(
                "SELECT pacAlergiaDescricao AS AlergiaDescricao, pacAlergiaID AS AlergiaId, pacRegistro AS PacRegistro, pacNome AS PacNome, pacSexo AS PacSexo, pacDataNascimentoCompleta AS PacDataNascimentoCompleta, pacIdade AS PacIdade, alergiaData AS AlergiaData, cidCodigo AS CidCodigo, medico, medClassificacao AS MedClassificacao, registroMedico AS RegistroMedico, hspNum AS HspNum FROM dbo.ObterAlergias(@pacReg, @hspNum)",
                new Microsoft.Data.SqlClient.SqlParameter("@pacReg", pacReg),
                new Microsoft.Data.SqlClient.SqlParameter("@hspNum", hspNum))
            .AsNoTracking()
            .Select(r => new DTOAlergiaDetalhe
            {
                PacRegistro = r.PacRegistro,
                PacNome = r.PacNome,
                PacSexo = r.PacSexo,
                PacDataNascimento = r.PacDataNascimentoCompleta,
                PacIdade = r.PacIdade,
                AlergiaDescricao = r.AlergiaDescricao,
                AlergiaData = r.AlergiaData,
                Cid = r.CidCodigo,
                RegistroMedico = r.RegistroMedico,
                Medico = r.Medico,
                MedClassificacao = r.MedClassificacao
            })
            .OrderBy(x => x.PacRegistro).ThenBy(x => x.AlergiaData)
            .ToListAsync();
    }

    public async Task<List<DTODiagnosticoDetalhe>> ObterDiagnosticosDetalhadosAsync(int pacReg)
    {
        // This filter is translated to SQL on the mapped set, so only the patient's own diagnoses
        // are loaded.
        var diagnosticos = await _context.Set<DTODiagnosticoDetalhe>()
            .Where(d => d.PacReg == pacReg)
            .AsNoTracking()
            .ToListAsync();

        // DPD é a última saída de um paciente não residente — os maiores PKs são sempre os mais recentes
        const string sql = """
            SELECT DISTINCT a.pdgNum, m.pacNumero, m.pacReg, m.pacNome, m.pacSexo,
                   m.pacDataNascimentoCompleta, m.pacIdade,
                   c.cidCodigo, c.cidNomePortuguesPortaria1399, j.dpdSequencia
            FROM pedidoDesfechoPaciente a
            LEFT JOIN dadosPedidoDesfechoPaciente j ON a.pdgNum = j.dpdPdgNum
            LEFT JOIN dbo.ObterPaciente(@pacReg) m ON 1=1
            LEFT JOIN cidcompativelwindows c ON j.dpdCiaCodigo = c.cidCodigo
            WHERE a.pdgPac = @pacReg
            ORDER BY a.pdgNum DESC, j.dpdSequencia
            """;

        // The SQL ORDER BY only shapes the raw rows; the grouping below picks the latest discharge
        // by key, not by row order.
        var rows = (await _context.Set<DTODpdDetalhe>()
            .FromSqlRaw(sql, new Microsoft.Data.SqlClient.SqlParameter("@pacReg", pacReg))
            .AsNoTracking()
            .ToListAsync())
            .Select(d => new { d.DpdPdgNum, Detalhe = d })
            .ToList();

        // Agrupa pela saída (pdgNum DESC → maior PK primeiro = mais recente)
        var ultimaSaida = rows
            .GroupBy(x => x.DpdPdgNum)
            .OrderByDescending(g => g.Key)
            .Select(g => g.Select(x => x.Detalhe).ToList())
            .FirstOrDefault() ?? [];

        // Every diagnosis shares the same list instance: rows for pdgNum 12, 12 and 9 give both
        // rows of 12 to each one, and no rows give an empty list.
        foreach (var diagnostico in diagnosticos)
            diagnostico.Dpds = ultimaSaida;

        return diagnosticos;
    }
}
