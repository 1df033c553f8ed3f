/*
 * Reads and stages data for encaminhamentos (EncLabExt), their services (EncLabExtSmk) and the
 * Smks service catalog. Lookups by key go through EF Core, mostly with AsNoTracking. The listings
 * that union several tables run raw SQL through Dapper on the context's own connection. The
 * Adicionar/Atualizar methods only register changes in the context, so nothing reaches the
 * database until the caller saves it. A referral and its services staged together are therefore
 * written in the same save.
 */
using Dapper;
using Smart.Application.DTO.Encaminhamento;
using Smart.Application.DTO.ServicoMaterialKit;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using Microsoft.EntityFrameworkCore;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public class SmkRepository : ISmkRepository
    {
        /// <summary>
        /// One context shared by every method, so staged adds, updates and tracked lookups all
        /// belong to the same unit of work.
        /// </summary>
        private readonly SmartDbContext _context;
        public SmkRepository(SmartDbContext context)
        {
            _context = context;
        }
        public async Task<Emp?> BuscarEmpresaPorCodigoAsync(int empCod)
        {
            return await _context.Emps
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.EmpCod == empCod);
        }

        public async Task<Psv?> BuscarPrestadorPorCodigoAsync(int psvCod)
        {
            return await _context.Psvs
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.PsvCod == psvCod);
        }

        public async Task<Str?> BuscarSetorPorCodigoAsync(string strCod)
        {
            return await _context.Strs
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.StrCod == strCod);
        }

        /// <summary>
        /// Unlike the other lookups this one is tracked. Changes made to the returned entity are
        /// written when the context is saved.
        /// </summary>
        public async Task<EncLabExt?> BuscarEncaminhamentoPorIdAsync(int encId)
        {
            return await _context.EncLabExts
                .FirstOrDefaultAsync(x => x.EncLeId == encId);
        }

        /// <summary>
        /// Key is the pair of referral id and service code. Returns null when that pair has no row.
        /// </summary>
        public async Task<EncLabExtSmk?> BuscarServicoEncaminhamentoAsync(int encId, string smkCod)
        {
            return await _context.EncLabExtSmks
                .AsNoTracking()
                .FirstOrDefaultAsync(x =>
                    x.EncLesEncLeId == encId &&
                    x.EncLesSmkCod == smkCod);
        }

        public async Task<List<DTOEncaminhamento>> ListarEncaminhamentosAsync(
            int psvcod,
            int pacreg,
            DateTime dthrIni,
            DateTime dthrFim)
        {
            // Status sets the date window. 'P' rows need a validity at or after dthrIni, with no
            // upper limit. 'R' and 'C' rows must fall between dthrIni and dthrFim inclusive. Any
            // other status is dropped. Example: a 'P' row valid past dthrFim is still returned,
            // while an 'R' row with that same date is not. Internado is 'S' when the joined
            // lis0010 row has apt_hpt_tpl set, otherwise 'N'.
            var sql = @"
                    select
                    enc_le_id                       as Id                   ,
                    enc_le_pac_reg                  as PacReg               ,
                    enc_le_psv_cod                  as PsvCod               ,
                    enc_le_emp_cod                  as EmpCod               ,
                    enc_le_str_cod                  as StrCod               ,
                    enc_le_enc_num                  as EncNum               ,
                    enc_le_usu_nom                  as UsuNom               ,
                    enc_le_usu_reg                  as UsuReg               ,
                    enc_le_usu_tp_reg               as UsuTpReg             ,
                    enc_le_usu_ufs_sgl              as UsuUfSgl             ,
                    enc_le_pac_nom                  as PacNom               ,
                    enc_le_pac_dt_nasc              as PacDtNasc            ,
                    enc_le_pac_sex_cod              as PacSexCod            ,
                    enc_le_convenio                 as Convenio             ,
                    enc_le_procedimentos            as Procedimentos        ,
                    enc_le_ind_origem               as IndOrigem            ,
                    enc_le_hrs_cod                  as HrsCod               ,
                    enc_le_hsp_num                  as HspNum               ,
                    enc_le_cns_sol                  as CnsSol               ,
                    enc_le_obs_clinica              as ObsClinica           ,
                    enc_le_tap_cod                  as TapCod               ,
	                (CASE WHEN apt_hpt_tpl IS NULL THEN 'N' ELSE 'S' END) AS Internado,
                    enc_le_dt_hr_validade           as DtHrValidade         ,
                    enc_le_status                   as Status               ,
                    enc_le_anexo1                   as Anexo1               ,
                    enc_le_anexo2                   as Anexo2               ,
                    enc_le_anexo3                   as Anexo3               ,
                    enc_le_anexo4                   as Anexo4               ,
                    enc_le_anexo5                   as Anexo5    
                from res0114
                left join lis0010 on
                    lis0010.apt_tpl = res0114.enc_le_enc_num
                    and apt_pac_reg = enc_le_pac_reg
                where
                    CASE
                        WHEN res0114.enc_le_status = 'P' THEN res0114.enc_le_dt_hr_validade >= :dthrIni
                        WHEN res0114.enc_le_status IN ('R', 'C') THEN res0114.enc_le_dt_hr_validade BETWEEN :dthrIni AND :dthrFim
                        ELSE false
                    END
                    and enc_le_psv_cod = :psvcod
                    and enc_le_pac_reg = :pacreg
                    and lis0010.apt_situacao_interno = 'L';
            ";
            // Dapper binds the anonymous object's members to the :name placeholders and maps
            // columns to DTOEncaminhamento through the aliases.
            return (await _context.Database.GetDbConnection().QueryAsync<DTOEncaminhamento>(sql, new { psvcod, pacreg, dthrIni, dthrFim })).AsList();
        }
        /// <summary>
        /// Searches active ('A') services of one type. Each non-empty filter narrows the result
        /// further with AND. Text filters are trimmed and matched as case-insensitive substrings.
        /// </summary>
        public async Task<List<Smk>> BuscarServicosAtivosContendoAsync(string smkTipo, string? smkCod, string? smkNome, string? smkRot, string? busca)
        {

            var query = _context.Smks
                .AsNoTracking().Where(x => x.SmkTipo == smkTipo && x.SmkStatus == "A");

            if (!string.IsNullOrEmpty(smkCod))
            {
                query = query.Where(x => x.SmkCod == smkCod);
            }
            if (!string.IsNullOrEmpty(smkNome))
            {
                query = query.Where(x => x.SmkNome.ToUpper().Contains(smkNome.Trim().ToUpper()));
            }
            if (!string.IsNullOrEmpty(smkRot))
            {
                query = query.Where(x => x.SmkRot.ToUpper().Contains(smkRot.Trim().ToUpper()));
            }
            // busca matches if it appears in the name, the code or SmkRot. For example, ' abc '
            // becomes 'ABC' and matches a code 'XABC1'.
            if (!string.IsNullOrEmpty(busca))
            {
                query = query.Where(x =>
                    x.SmkNome.ToUpper().Contains(busca.Trim().ToUpper()) ||
                    x.SmkCod.ToUpper().Contains(busca.Trim().ToUpper()) ||
                    x.SmkRot.ToUpper().Contains(busca.Trim().ToUpper())
                );
            }
            // Ordered by code and capped at 30 rows, so a broad search returns only the first 30
            // codes.
            return await query.OrderBy(x => x.SmkCod).Take(30).ToListAsync();
        }

        public async Task<List<DTOSmk>> ListarServicosExternosPorEmpresaAsync(int empCod, string? busca)
        {
            // Rejects zero or negative codes before any SQL is built or run.
            if (empCod <= 0) throw new ArgumentException("Código da empresa inválido.", nameof(empCod));

            // UNION drops duplicate rows across the three branches. The outer select then keeps
            // only EXM and MED types.
            string sql = @"
                                    SELECT * FROM (
                                        SELECT DISTINCT smk_cod as SmkCod, smk_rot as SmkRot, smk_nome as SmkNome, smk_tipo as SmkTipo
                                        from res0110 as empresa INNER JOIN res0055 AS servico ON re_cod = empresa.emp_rescod
                                        where smk_tipo in ('EXM', 'MED') and empresa.emp_cod = :empCod
                                        union
                                        select DISTINCT smk_cod as SmkCod, smk_rot as SmkRot, smk_nome as SmkNome, smk_tipo as SmkTipo from smk_kit INNER JOIN res0110 AS empresa ON smk_kit.smk_cod = empresa.emp_com_servico
                                        where smk_tipo in ('KIT') and smk_status = 'A' and smk_cod = :empCod
                                        union
                                        select DISTINCT smk_cod as SmkCod, smk_rot as SmkRot, smk_nome as SmkNome, smk_tipo as SmkTipo
                                        from res0058 as modelo_laudo INNER JOIN res0110 AS empresa on modelo_laudo.mol_foi_cod = empresa.emp_com_servico
                                        where
                                            smk_tipo in ('PDF') and empresa.emp_cod = :empCod and modelo_laudo.mol_status = 'A'
                                    ) i WHERE i.SmkTipo in ('EXM', 'MED')";

            var parametros = new DynamicParameters();
            parametros.Add(":empCod", empCod);
            // A null, empty or whitespace busca adds no filter. Otherwise the same TRANSLATE and
            // UPPER normalization is applied to both column and term before LIKE. The term is
            // trimmed and wrapped in %, so it can match anywhere in the code, name or SmkRot.
            if (!string.IsNullOrWhiteSpace(busca))
            {
                sql += @" AND (TRANSLATE(UPPER(i.SmkCod),' ЁЂѓєѕіїјљњћќўџҐ',' ееЕіїjљеУеГѓAЕEС') LIKE UPPER(TRANSLATE(:busca,' ЁЂѓєѕіїјљњћќўџҐ',' ееЕіїjљеУеГѓAЕEС')) OR TRANSLATE(UPPER(i.SmkNome),' ЁЂѓєѕіїјљњћќўџҐ',' ееЕіїjљеУеГѓAЕEС') LIKE UPPER(TRANSLATE(:busca,' ЁЂѓєѕіїјљњћќўџҐ',' ееЕіїjљеУеГѓAЕEС')) OR TRANSLATE(UPPER(i.SmkRot),' ЁЂѓєѕіїјљњћќўџҐ',' ееЕіїjљеУеГѓAЕEС') LIKE UPPER(TRANSLATE(:busca,' ЁЂѓєѕіїјљњћќўџҐ',' ееЕіїjљеУеГѓAЕEС')))";
                parametros.Add(":busca", $"%{busca.Trim()}%");
            }

            // Untyped QueryAsync returns dynamic rows, so the mapping below reads members by
            // upper-case names. Those names must match the column labels the database returns.
            var lista = await _context.Database.GetDbConnection().QueryAsync(sql, parametros);

            return lista.Select(smk => new DTOSmk
            {
                smkTipo = smk.SMKTIPO,
                smkCod = smk.SMKCOD,
                smkRot = smk.SMKROT,
                smkNome = smk.SMKNOME
            }).ToList();
        }

        /// <summary>
        /// Same three-branch union as the previous method, but without the outer type filter, so
        /// KIT and PDF rows can appear too.
        /// </summary>
        public async Task<List<DTOSmk>> ListarServicosEncaminhamentoPorEmpresaAsync(
            int empCod,
            int? encId)
        {
            var sql = @"
                select distinct
                    smk_cod as SmkCod,
                    smk_rot as SmkRot,
                    smk_nome as SmkNome,
                    smk_tipo as SmkTipo
                from res0110 as empresa
                INNER JOIN res0055 AS servico
                    ON re_cod = empresa.emp_rescod
                where
                    smk_tipo in ('EXM', 'MED')
                    and empresa.emp_cod = :empCod
                union
                select distinct
                    smk_cod as SmkCod,
                    smk_rot as SmkRot,
                    smk_nome as SmkNome,
                    smk_tipo as SmkTipo
                from smk_kit
                    INNER JOIN res0110 AS empresa
                    ON smk_kit.smk_cod = empresa.emp_com_servico
                where
                    smk_tipo in ('KIT')
                    and smk_status = 'A'
                    and empresa.emp_cod = :empCod
                union
                select distinct
                    smk_cod as SmkCod,
                    smk_rot as SmkRot,
                    smk_nome as SmkNome,
                    smk_tipo as SmkTipo
                from res0058 as modelo_laudo
                    INNER JOIN res0110 AS empresa
                    ON modelo_laudo.mol_foi_cod = empresa.emp_com_servico
                where
                    smk_tipo in ('PDF')
                    and empresa.emp_cod = :empCod
                    and modelo_laudo.mol_status = 'A'
                order by(
                    SmkTipo ";

            // Completes the order by clause. Without encId it sorts by SmkTipo. With encId it
            // sorts by the boolean SmkTipo = 'EXM' and SmkCod = :encId, which sets the matching
            // row apart from the rest.
            if (encId is not null)
                sql += " = 'EXM' and SmkCod = :encId";

            // Closes the parenthesis opened after order by; both branches need it.
            sql += ");";

            // encId is passed even when null. The SQL only refers to it when the extra clause was
            // appended.
            return (
                await _context.Database.GetDbConnection().QueryAsync<DTOSmk>(
                    sql,
                    new { empCod, encId }
                )
            ).AsList();
        }

        /// <summary>
        /// Only stages the insert. The row is written when the context is saved.
        /// </summary>
        public void AdicionarEncaminhamento(EncLabExt encLabExt)
        {
            _context.EncLabExts.Add(encLabExt);
        }
        public void AtualizarEncaminhamento(EncLabExt encLabExt)
        {
            // Update marks every property as modified and attaches the entity if it was not
            // tracked, so all columns are written on save.
            _context.EncLabExts.Update(encLabExt);
        }
        public void AdicionarServicosEncaminhamento(List<EncLabExtSmk> servicos)
        {
            // Stages every service in the list. An empty list stages nothing.
            _context.EncLabExtSmks.AddRange(servicos);
        }
        public void AdicionarServicoEncaminhamento(EncLabExtSmk servico)
        {
            // Single-item form of AdicionarServicosEncaminhamento, also written only on save.
            _context.EncLabExtSmks.Add(servico);
        }
    }
}
