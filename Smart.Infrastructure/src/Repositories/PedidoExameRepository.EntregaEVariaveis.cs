using Microsoft.EntityFrameworkCore;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Constants;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.Repositories;

/// <summary>
/// 🔹 Repositório para operações relacionadas a PedidoExame
/// 
/// Fornece consultas e comandos para gerenciar datas de exames disponíveis,
/// unidades solicitantes e solicitações de entrega de exames via mensageria.
/// 
/// Classe: PedidoExameRepository
/// Namespace: Smart.Infrastructure.Persistence.Repositories
/// </summary>
public partial class PedidoExameRepository : IPedidoExameRepository
{

    /// <summary>
    /// 🔹 Busca o setor de atendimento de um serviço pelo código SMK
    /// </summary>
    /// <param name="smkTipo">Tipo do serviço (L = Laboratório, R = Radiologia, E = Endoscopia)</param>
    /// <param name="smkCod">Código do serviço na tabela SMK</param>
    /// <returns>Sigla do setor de atendimento (ex: "DIAG") ou null</returns>
    public async Task<string?> ObterSetorSmkAsync(string? smkTipo, string? smkCod)
    {
        // Either code missing returns null before querying, the same result as "no service found",
        // so callers cannot tell the two apart.
        if (string.IsNullOrEmpty(smkTipo) || string.IsNullOrEmpty(smkCod))
            return null;

        // An inner join: a service whose sector code has no matching sector row yields null, as
        // does a sector whose service type is null.
        return await _context.Smks
            .Join(_context.Strs, smk => smk.SmkStr, str => str.StrCod, (smk, str) => new { smk, str })
            .Where(x => x.smk.SmkTipo == smkTipo && x.smk.SmkCod == smkCod)
            .Select(x => x.str.StrTipoAtende)
            .FirstOrDefaultAsync();
    }

    /// <summary>
    /// 🔹 Obtém logins dos usuários médicos para receber solicitações de entrega de exames
    /// </summary>
    /// <param name="strCod">Código da unidade/setor (STR_COD)</param>
    /// <param name="grpDestino">Grupo médico destino (opcional)</param>
    /// <returns>Lista de logins dos médicos (pode estar vazia se não houver usuários configurados)</returns>
    /// <remarks>
    /// Busca todos os usuários com vínculo ao setor (STU_STR_COD) com status ativo e que desejam
    /// receber mensagens automáticas (USR_IND_RECEB_MSG_AUTO = 'S').
    /// 
    /// Regras de negócio:
    /// - USR_STATUS deve ser 'A' (Ativo) ou NULL (null é tratado como ativo)
    /// - USR_IND_RECEB_MSG_AUTO deve ser 'S' (Sim)
    /// - Se grpDestino for informado, apenas usuários desse grupo (USR_GRP)
    /// - Apenas logins são retornados
    /// 
    /// Exemplo de uso:
    /// <code>
    /// // Buscar usuários do setor LBE para receber solicitações de LBE
    /// var logins = await ObterLoginsUsuariosEntregaExamesAsync("LBE", null);
    /// // logins = ["medico1", "medico2", "medico3"]
    /// 
    /// // Buscar usuários de uma unidade específica
    /// var logins = await ObterLoginsUsuariosEntregaExamesAsync("UND001", null);
    /// </code>
    /// </remarks>
    public async Task<List<string>> ObterLoginsUsuariosEntregaExamesAsync(string strCod, string? grpDestino)
    {
        // The join on Stus can yield one row per link between a login and a unit. Rows are not
        // made distinct, so callers should not assume each login appears once.
        var query = (from usr in _context.Usrs
                     join stu in _context.Stus on usr.UsrLogin equals stu.StuUsrLogin
                     where stu.StuStrCod == strCod
                        && (usr.UsrStatus == "A" || usr.UsrStatus == null)
                        && usr.UsrIndRecebMsgAuto == "S"
                     select usr);

        // Filtrar por grupo se especificado
        if (!string.IsNullOrEmpty(grpDestino))
        {
            query = query.Where(usr => usr.UsrGrp == grpDestino);
        }

        // Only logins are projected, so no entities are materialized and AsNoTracking has nothing
        // to track. An empty list, never null, is returned when no user qualifies.
        return await query
            .Select(usr => usr.UsrLogin)
            .AsNoTracking()
            .ToListAsync();
    }

    /// <summary>
    /// 🔹 Obtém a lista de variáveis de exame (ExmVar) de um exame
    /// </summary>
    /// <param name="exmCod">Código do exame no SMART</param>
    /// <returns>Lista de variáveis ordenada por ExmVDescr</returns>
    public async Task<List<ExmVar>> ObterExameVariaveisAsync(decimal exmCod)
    {
        // The sort is by description only; ties between equal descriptions come back in no
        // guaranteed order.
        return await _context.ExmVars
            .Where(v => v.ExmVExmCod == exmCod)
            .OrderBy(v => v.ExmVDescr)
            .ToListAsync();
    }

    /// <summary>
    /// 🔹 Obtém a variável de exame (ExmVar) indicada para uma observação de exame
    /// </summary>
    /// <param name="exmCod">Código do exame no SMART</param>
    /// <param name="obs">Texto da observação</param>
    /// <returns>Primeira variável do exame (não complementar, com SMK) cuja descrição corresponde à observação; null se a observação for vazia ou se não houver correspondência</returns>
    public async Task<ExmVar?> ObterExameVariavelPorObservacaoAsync(decimal exmCod, string obs)
    {
        if (string.IsNullOrEmpty(obs))
            return null;

        // Only non-complementary variables (ExmVIndCompl "N") that carry a service code are
        // candidates. The description must equal the observation exactly, as the database
        // collation compares it. With several matches, FirstOrDefaultAsync has no ordering, so
        // which row comes back is not fixed.
        return await _context.ExmVars
            .Where(v => v.ExmVExmCod == exmCod
                  && v.ExmVDescr == obs
                  && v.ExmVSmkCod != null
                  && v.ExmVIndCompl == "N")
            .FirstOrDefaultAsync();
    }

    /// <summary>
    /// 🔹 Obtém a variável de exame (ExmVar) indicada para um token de observação de exame
    /// </summary>
    /// <param name="exmCod">Código do exame no SMART</param>
    /// <param name="obsToken">Texto da observação</param>
    /// <returns>Primeira variável complementar do exame (com SMK) cuja descrição corresponde ao token; null se não houver correspondência</returns>
    public async Task<ExmVar?> ObterExameVariavelPorObservacaoTokenAsync(decimal exmCod, string? obsToken)
    {
        // No empty-string guard here, unlike the observation lookup: a null or empty token reaches
        // the query. Under EF Core's null-comparison rules a null token also matches variables
        // whose description is null, so the result depends on the data rather than on an early
        // return.
        return await _context.ExmVars
            .Where(v => v.ExmVExmCod == exmCod
                  && v.ExmVIndCompl == "S"
                  && v.ExmVDescr == obsToken
                  && v.ExmVSmkCod != null)
            .FirstOrDefaultAsync();
    }

    /// <summary>
    /// 🔹 Verifica se existem documentos de incentivo para um exame
    /// </summary>
    /// <param name="exmCod">Código do exame no SMART</param>
    /// <returns>true se há documentos; false caso contrário</returns>
    public async Task<bool> ExisteDocsExameAsync(decimal exmCod)
    {
        return await _context.ExmIncs.AnyAsync(i => i.ExmIExmCod == exmCod);
    }
}
