/*
 * Prescription (Psc), Apm, Pit, patient, diagnosis, Bul and Bus lookups, plus change-tracking
 * helpers, all run through the shared _context. Read methods compose LINQ queries or send SQL
 * through FromSqlInterpolated, SqlQuery, SqlQueryRaw or a raw DbCommand, then map the rows to
 * DTOs, tuples or entities. The Adicionar, Atualizar and Remover methods, AdicionarApmAsync and
 * EncaminharFilaOncologiaAsync only stage changes, so nothing reaches the database until a save
 * runs on that same context. ConstruirPitAsync builds an unsaved Pit from a Psc, which
 * AdicionarPit can then stage. BuscarInteracoesImdAsync chains many lookups over the patient's
 * open Apm, Paga history, team settings and Ips rows to pick at most one alert.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.Cids;
using Smart.Application.DTO.Paciente;
using Smart.Application.DTO.Prescricao;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public partial class PrescricaoRepository : IPrescricaoRepository
    {
        /// <summary>
        /// Maps every Buls row whose BulCod equals bulCod to a DTORestricaoPat and reads it without
        /// tracking. No match gives an empty list, not null. NumeroUsos is BulUsoHosp turned into
        /// text inside the projection, so its format comes from how the provider translates
        /// ToString.
        /// </summary>
        public async Task<IEnumerable<DTORestricaoPat>> ObterDadosDosePrincipioAtivoAsync(string bulCod)
        {
            return await _context.Buls
                .AsNoTracking()
                .Where(b => b.BulCod == bulCod)
                .Select(b => new DTORestricaoPat
                {
                    Medicamento = b.BulMed,
                    EntidadePrincipal = b.BulNome,
                    DoseMaximaAlerta = b.BulVadm,
                    NumeroUsos = b.BulUsoHosp.ToString(),
                    SilNumero = b.BulSilNumero
                })
                .ToListAsync();
        }

        /// <summary>
        /// Returns BusQtDia from the first Buss row with the code. When no row matches,
        /// FirstOrDefaultAsync on a decimal gives 0, so a missing code and a stored zero look the
        /// same to the caller. No ordering is applied, so if several rows share a code, this query
        /// does not fix which one is returned.
        /// </summary>
        public async Task<decimal> ObterUsoPorDiaAsync(string busCod)
        {
            return await _context.Buss
                .Where(x => x.BusCod == busCod)
                .Select(x => x.BusQtDia)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Sums ItbulDoseAplicada over the rows that the SQL text returns for the patient, hospital
        /// and pat code. FromSqlInterpolated sends each interpolated value as a DbParameter rather
        /// than as text. A null pacCod or hspCod becomes a NULL parameter, and since "= NULL"
        /// matches no row in SQL, the result is then 0.
        /// </summary>
        public async Task<decimal> ObterDoseAcumuladaPacienteAsync(int? pacCod, int? hspCod, string patCod)
        {
            // GroupBy on the constant 1 puts every row into one group, so the Sum runs inside the
            // database as a single query. With no rows there is no group, and FirstOrDefaultAsync
            // yields null instead of a zero total.
            var acumulado = await _context.Itbuls
                .FromSqlInterpolated($"SELECT * FROM smar_dosagem_accum_201010 WHERE pac_reg = {pacCod} AND hsp_num = {hspCod} AND pat_cod = {patCod}")
                .AsNoTracking()
                .GroupBy(i => 1)
                .Select(g => new
                {
                    Total = g.Sum(i => i.ItbulDoseAplicada)
                })
                .FirstOrDefaultAsync();

            // Treats "no rows" (null) as a dose of zero, so a patient with no history compares as
            // 0 against any limit.
            var doseTotal = acumulado?.Total ?? 0m;

            // AwayFromZero rounds a midpoint away from zero, for example 12.345 to 12.35 and
            // -1.005 to -1.01. Banker's rounding would give 12.34 for the first value.
            return Math.Round(doseTotal, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Copies the listed patient fields into a DTOPaciente. An unknown PacReg gives null. Only
        /// fields named here leave the database, so a field added to DTOPaciente stays at its
        /// default until it is added to this projection.
        /// </summary>
        public async Task<DTOPaciente?> ObterPacienteAsync(int pacCod)
        {
            return await _context.Pacs
                .Where(p => p.PacReg == pacCod)
                .Select(p => new DTOPaciente
                {
                    PacReg = p.PacReg,
                    PacNome = p.PacNome,
                    PacNomeSocial = p.PacNomeSocial,
                    PacSexo = p.PacSexo,
                    PacNasc = p.PacNasc,
                    PacFone = p.PacFone,
                    PacCnvCod = p.PacCnvCod,
                    PacCnv = p.PacCnv,
                    PacPeso = p.PacPeso,
                    PacAlt = p.PacAlt,
                    PacEnd = p.PacEnd,
                    PacComp = p.PacComp,
                    PacCep = p.PacCep,
                    PacCid = p.PacCid,
                    PacUf = p.PacUf,
                    PacEstCivil = p.PacEstCivil,
                    PacNomeMae = p.PacNomeMae,
                    PacNumrg = p.PacNumrg,
                    PacNumcpf = p.PacNumcpf,
                    PacFone2 = p.PacFone2,
                    PacRamal = p.PacRamal,
                    PacEmail = p.PacEmail,
                    PacCelular = p.PacCelular,
                    PacObs = p.PacObs,
                    PacObs2 = p.PacObs2,
                    PacAlerta = p.PacAlerta,
                    PacAborh = p.PacAborh
                })
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Uses the same single-group sum and rounding as ObterDoseAcumuladaPacienteAsync, but over
        /// a rolling window built in LINQ instead of through the SQL function.
        /// </summary>
        public async Task<decimal> ObterDosePeriodoPacienteAsync(int pacCod, int hspCod, string patCod, DateTime dataInicio)
        {
            // The window opens 24 hours before dataInicio. For example, a dataInicio at 10:00
            // counts doses from 10:00 of the previous day. There is no upper bound, so doses sent
            // after dataInicio are counted too.
            var dataCorte = dataInicio.AddHours(-24);

            // Each row's time is BulDthrEnvioLocal when that is set, or BulDthrEnvio otherwise.
            // Rows where both are null fail HasValue and are left out.
            var acumulado = await _context.Itbuls
                .AsNoTracking()
                .Where(i => i.PatCod == patCod &&
                            i.ItapPacReg == pacCod && i.ItapHspNum == hspCod &&
                            (i.BulDthrEnvioLocal ?? i.BulDthrEnvio).HasValue &&
                            (i.BulDthrEnvioLocal ?? i.BulDthrEnvio) >= dataCorte)
                .GroupBy(i => 1)
                .Select(g => new
                {
                    Total = g.Sum(i => i.ItbulDoseAplicada)
                })
                .FirstOrDefaultAsync();

            var doseTotal = acumulado?.Total ?? 0m;

            return Math.Round(doseTotal, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Counts open Psc rows of the opposite type for the same patient, hospital and apm whose
        /// Bul belongs to one of the given pats. Any count above zero means the active ingredient
        /// is already prescribed.
        /// </summary>
        public async Task<bool> ExisteDuplicidadePrincipioAtivoAsync(int? paciente, short hospital, short? apm, string tipo, IEnumerable<string>? pats)
        {
            // Missing input of any kind answers false instead of throwing. A null or empty pats
            // list also prevents an "IN ()" list with nothing in it.
            if (paciente == null || pats == null || !pats.Any() || apm == null || string.IsNullOrEmpty(tipo))
                return false;

            var patsList = pats.ToList();

            // condição de tipo
            string condTipo = tipo switch
            {
                "S" => "(PSC_TIP='M')",
                "M" => "(PSC_TIP='S')",
                _ => null
            };
            // Tipo "S" searches PSC_TIP 'M' rows and tipo "M" searches PSC_TIP 'S' rows, so the
            // check always looks across the two types. Any other tipo leaves condTipo null and the
            // method answers false.
            if (condTipo == null)
                return false;

            // Builds one numbered placeholder per pat. For example, ["A","B"] gives "{0},{1}".
            // SqlQueryRaw later replaces each placeholder with a parameter taken from the argument
            // array, in the same order.
            string patsSql = string.Join(",", patsList.Select((p, i) => $"{{{i}}}"));

            // paciente, hospital and apm are written straight into the SQL text as numbers, while
            // the pat codes go only through the placeholders. The query keeps rows with psc_cod 0,
            // no suspension date, no suspension start, and apm_data not earlier than psc_data.
            string sql = $@"
SELECT COUNT(*)
FROM smart.psc, smart.bul, smart.apm
WHERE (apm_pac_reg = psc_pac) AND (apm_hsp_num = psc_hsp)
  AND (apm_num = psc_apm) AND (psc_adp = bul_cod) AND (apm_data >= psc_data)
  AND (psc_pac = {paciente})
  AND (psc_cod = 0)
  AND (psc_hsp = {hospital})
  AND (psc_apm = {apm})
  AND (psc_dthr_susp IS NULL)
  AND (psc_dtini_sus IS NULL)
  AND (bul_pat IN ({patsSql})) AND {condTipo}
";

            // The pat codes are passed as an object array so that their positions match the {0},
            // {1}… placeholders. COUNT(*) is read as decimal and comes back as a single row.
            var result = await _context.Database
                .SqlQueryRaw<decimal>(sql, patsList.Cast<object>().ToArray())
                .ToListAsync();

            // The decimal count is cast to int. An empty result gives 0 through FirstOrDefault,
            // which makes the method answer false.
            var total = (int)result.FirstOrDefault();

            return total > 0;
        }

        /// <summary>
        /// Reads the restriction columns of smart.apat for the given pat codes through a raw
        /// DbCommand on the context's own connection, then maps the columns by position.
        /// </summary>
        public async Task<List<DTORestricaoPat>> ObterRestricoesPorPatAsync(List<string> pats)
        {
            // Each code is wrapped in single quotes, with any quote inside it doubled. For
            // example, O'X becomes 'O''X'. A null element becomes '' (an empty text literal).
            var patsSql = string.Join(",", pats.Select(p => $"'{p?.Replace("'", "''")}'"));
            var sql = $@"SELECT pat_cod, pat_des, pat_res, pat_res_pct, pat_res_med, pat_alerta, pat_silencio, pat_system_diagnostico FROM smart.apat WHERE pat_cod IN ({patsSql})";

            var resultados = new List<DTORestricaoPat>();

            // The command is created on the connection that the context uses, and the using
            // disposes only the command. A connection opened in this method stays open after it
            // returns.
            using var command = _context.Database.GetDbConnection().CreateCommand();
            command.CommandText = sql;
            // ExecuteReaderAsync needs an open connection, so the connection is opened only when
            // it is not already open. A connection that EF or another caller opened is reused as
            // it is.
            if (_context.Database.GetDbConnection().State != System.Data.ConnectionState.Open)
                await _context.Database.GetDbConnection().OpenAsync();

            using var reader = await command.ExecuteReaderAsync();
            while (await reader.ReadAsync())
            {
                // Ordinals follow the SELECT list: 0 pat_cod goes to Medicamento, 1 pat_des to
                // PrincipioAtivo, and so on up to 7 pat_system_diagnostico. Reordering the columns
                // silently shifts the fields. NULL becomes "", and GetString throws if a column is
                // not text.
                resultados.Add(new DTORestricaoPat
                {
                    Medicamento = reader.IsDBNull(0) ? "" : reader.GetString(0),
                    PrincipioAtivo = reader.IsDBNull(1) ? "" : reader.GetString(1),
                    RestIndicAdulto = reader.IsDBNull(2) ? "" : reader.GetString(2),
                    RestIndicPct = reader.IsDBNull(3) ? "" : reader.GetString(3),
                    RestIndicMed = reader.IsDBNull(4) ? "" : reader.GetString(4),
                    Alerta = reader.IsDBNull(5) ? "" : reader.GetString(5),
                    SilNumero = reader.IsDBNull(6) ? "" : reader.GetString(6),
                    MsgParaSistemaDiagnostico = reader.IsDBNull(7) ? "" : reader.GetString(7)
                });
            }
            return resultados;
        }

        /// <summary>
        /// Active diagnoses are rows with PdgStat "A" whose PdgDelLogica is not "S". Only the CID
        /// code and type are projected, so the result can hold the same CID more than once.
        /// </summary>
        public async Task<List<DTOCid>> ObterDiagnosticosAtivosAsync(int paciente)
        {
            return await _context.Pdgs
                .Where(p => p.PdgPac == paciente && p.PdgStat == "A" && p.PdgDelLogica != "S")
                .Select(p => new DTOCid { CidCod = p.PdgCid, CidTip = p.PdgTip })
                .ToListAsync();
        }

        /// <summary>
        /// True when an Ism row for this serie and number has IsmStatus "X". A match needs both key
        /// values.
        /// </summary>
        public async Task<bool> ExisteMaterialAtendidoAsync(int? SmaSerie, int? SmaNum)
        {
            return await _context.Ism
                .AnyAsync(x => x.IsmSmaSerie == SmaSerie && x.IsmSmaNum == SmaNum && x.IsmStatus == "X");
        }

        /// <summary>
        /// Picks a knowledge-base company row with a positive code and status A, T or null. There
        /// is no OrderBy, so if several rows qualify, which one comes back is not fixed. The entity
        /// is tracked, so edits to it would be saved by the next save on this context.
        /// </summary>
        public async Task<Emp?> ObterEmpresaBaseConhecimentoAsync()
        {
            return await _context.Emps
                .Where(e => e.EmpBaseConhecimento == "S" && e.EmpCod > 0 && (e.EmpStatus == "A" || e.EmpStatus == "T" || e.EmpStatus == null))
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Marks the Psc as Added. The insert happens only when the context is saved.
        /// </summary>
        public void AdicionarPsc(Psc psc)
        {
            _context.Pscs.Add(psc);
        }

        /// <summary>
        /// Update marks every property of the Psc as modified. If another instance with the same
        /// key is already tracked, EF Core throws.
        /// </summary>
        public void AtualizarPsc(Psc psc)
        {
            _context.Pscs.Update(psc);
        }

        /// <summary>
        /// Marks the Psc as Deleted. The delete runs at the next save.
        /// </summary>
        public void RemoverPsc(Psc psc)
        {
            _context.Pscs.Remove(psc);
        }

        /// <summary>
        /// AddAsync tracks the Apm as Added. No database write happens here.
        /// </summary>
        public async Task AdicionarApmAsync(Apm apm)
        {
            await _context.Apms.AddAsync(apm);
        }

        /// <summary>
        /// Marks the Apm as Deleted until the context is saved.
        /// </summary>
        public void RemoverApm(Apm apm)
        {
            _context.Apms.Remove(apm);
        }

        /// <summary>
        /// The tuple's element names differ from the row fields put into them: Via receives Cod,
        /// Unidade receives Med, DoseMin receives DoseMaxAlert, DoseMax receives LimiteInf, and
        /// Fator receives LimiteSup.
        /// </summary>
        public async Task<IEnumerable<(string Via, string Unidade, decimal DoseMin, decimal DoseMax, decimal Fator)>>
            BuscarLimitesDvdAsync(string pscCod)
        {
            // The first UNION branch reads 'SLEXA' children of pscCod. It gets apat through the
            // parent and grandparent Psc rows and divides by contagem, the number of 'S' rows in
            // pscCod's apm. For example, with pat_did 2, weight 50, PSC_QTDIA 3, BUS_QTDIA 3,
            // equivalence 1 and contagem 2: DoseMaxAlert = 2·50·(3/3)·1/2 = 50, LimiteInf =
            // 3·2·50·1/2 = 150, and LimiteSup = (3/3)·2·50·2·1 = 200. Rows with an aajus match are
            // dropped.
            var rows = await _context.Database
                .SqlQuery<LimiteDvdRow>(
                    $@"SELECT DISTINCT
                            t2.psc_cod AS ""Cod"",
                            acaibaadm_bul.bul_med AS ""Med"",
                            ROUND(((apat.pat_did * paciente.pac_peso)   -- dvd
                                    * (CAST(t2.PSC_QTDIA AS float8) / acaibaadm_bul.BUS_QTDIA) -- psc_qtdia / bus_qtdia
                                    ) *
                                   (acaibaadm_bul.ITBUL_QTDE_EQUIV/acaibaadm_bul.ITBUL_DOSE)
                                    / CAST(t3.contagem as float8), 2) as ""DoseMaxAlert"",
                            
                            -- calcula DVD x QTSOLUCAO/PESO do paciente e coverte o resultado para gotas ou ui
                            --     acaibaadm_bul.ITBUL_QTDE_EQUIV / acaibaadm_bul.ITBUL_DOSE
                            -- converte o resultado para ml
                            ROUND(
                                       (CAST(t2.PSC_QTDIA AS DECIMAL) / 1.0 )*(
                                            (apat.pat_did * paciente.pac_peso ) /* * acaibaadm_bul.APAT_APRES_QTE */
                                                                              * (acaibaadm_bul.ITBUL_QTDE_EQUIV/acaibaadm_bul.ITBUL_DOSE)
                                            / CAST(t3.contagem as float8)
                                            )
                                       ,2) AS ""LimiteInf"",

                            --    (apat.pat_dat * paciente.pac_peso * acaibaadm_bul.ITBUL_QTDE_EQUIV/acaibaadm_bul.ITBUL_DOSE / t3.contagem) AS ""LimiteInf"",

                            -- ao multiplicar por 2 o resultado da faixa, como trata-se de proporcao, o valor maximo possivel sera multiplicar DVD pelo PSC_QTDIA
                            ROUND((CAST(t2.PSC_QTDIA AS DECIMAL) / acaibaadm_bul.BUS_QTDIA)*(
                                            (apat.pat_did * paciente.pac_peso * 2 /* acaibaadm_bul.APAT_APRES_QTE */
                                                          * acaibaadm_bul.ITBUL_QTDE_EQUIV/acaibaadm_bul.ITBUL_DOSE)
                                            /* / CAST(t3.contagem as float8) */
                                            ),2) AS ""LimiteSup""
                        FROM smart.psc as t2
                        -- 
                        JOIN smart.pac as paciente ON paciente.pac_reg = t2.PSC_PAC
                        -- obtem dados para fazer busca do ADP
                        JOIN smart.psc as origeml ON t2.psc_pac = origeml.psc_pac AND t2.psc_hsp = origeml.psc_hsp AND t2.psc_apm = origeml.psc_apm AND t2.psc_pscmae = origeml.psc_cod
                        -- obtem a prescrição de medicamento para pegar o apat e bul mae
                        JOIN smart.psc as relacaol ON origeml.psc_pscmae = relacaol.psc_cod
                        JOIN smart.apat as apat ON apat.pat_cod = relacaol.psc_pat
                        -- obtem mapeamento de medicamentos pelo bul do item para obter os conversores sobre quantidades informadas
                        JOIN smart.bul ON origeml.psc_adp = bul.bul_cod
                        JOIN smart.bus ON bus.bus_cod = bul.bul_bus
                        -- obtem ajustes de doses aceitas por princípio ativo
                        left join (select *
                             from smart.aajus join smart.bul b on bul_apat = aajus_apat and bul_atc = aajus_atc) as t1 on t1.bul_apat = bul_apat and t1.bul_atc = bul_atc and t1.aajus_pac_prev = paciente.pac_prev
                        JOIN smart.bul as acaibaadm_bul ON bul_apat = acaibaadm_bul.bul_apat AND bul_atc = acaibaadm_bul.bul_atc AND acaibaadm_bul.bul_via = 'OR' and (git_grupo_estrito('2.3.5.6.8.9.11',acaibaadm_bul.bul_grupo)='N')  and acaibaadm_bul.bul_ind_ativo = 'S'
                        JOIN smart.aapm ON aapm_cod = psc_apm
                        
                        -- obtem contagem de itens por paciente,hospital,agrupamento e biex inicial
                        JOIN (select pre_psc.psc_pac , pre_psc.psc_hsp ,pre_psc.psc_apm ,pre_psc.psc_tip,COUNT(*) as contagem
                              FROM smart.psc as soltesexameiniciais INNER JOIN smart.psc as pre_psc
                                                                        ON soltesexameiniciais.psc_apm = pre_psc.psc_apm
                                                                            AND soltesexameiniciais.psc_pac = pre_psc.psc_pac
                                                                            AND soltesexameiniciais.psc_hsp = pre_psc.psc_hsp
                              -- informar o psc_cod do item dentro do agrupamento de solicitação 
                              WHERE soltesexameiniciais.psc_cod = {pscCod}
                                    AND soltesexameiniciais.psc_tip='M' AND pre_psc.psc_tip='S'
                              GROUP BY pre_psc.psc_pac , pre_psc.psc_hsp ,pre_psc.psc_apm ,pre_psc.psc_tip ) as t3 on t2.psc_pac=t3.psc_pac and t2.psc_apm = t3.psc_apm and t2.psc_hsp = t3.psc_hsp


                       WHERE  t2.psc_apt_cod = 'SLEXA'
                                AND t2.psc_tip = 'S'
                                    AND t2.psc_pscmae = {pscCod}
                                        AND apat.pat_cod not like '%CUSTO ENF%'
                                        AND aapm.apm_dthr_fechamento is null
                                            AND t1.aajus_cod is null
                            and git_grupo_estrito('1.2', acaibaadm_bul.bul_grupo)  = 'N'

                        union all
                            SELECT '' AS ""Cod"",
                               IFNULL(bul.bul_med, '') AS ""Med"",
                               ROUND(((apat.pat_did * pac.pac_peso * (1.0 / bus.bus_qtdia)) * COALESCE(bul.itbul_qtde_equiv,1) / COALESCE(bul.itbul_dose,1)),2) AS ""DoseMaxAlert"",
                               ROUND(((IFNULL(apat.pat_did, 0) * IFNULL(pac.pac_peso, 0) /** IFNULL(1.0 / bus.bus_qtdia, 0) */ * IFNULL(bul.itbul_qtde_equiv, 0)) / IFNULL(bul.itbul_dose, 1)),2)  AS ""LimiteInf"",
                               ROUND((IFNULL(apat.pat_did, 0) * IFNULL(pac.pac_peso, 0) /*  * IFNULL(1.0 / bus.bus_qtdia, 0) */ * IFNULL(bul.itbul_qtde_equiv, 0) / IFNULL(bul.itbul_dose, 1)) * 2,2) AS ""LimiteSup""
                                    FROM smart.psc t2
                                        INNER JOIN smart.apat ON apat.pat_cod = t2.psc_pat
                                        INNER JOIN smart.apm ON apm.apm_num = t2.psc_apm
                                        INNER JOIN smart.pac ON pac.pac_reg = t2.psc_pac
                                            INNER JOIN smart.psc po ON po.psc_pac = t2.psc_pac AND po.psc_hsp = t2.psc_hsp AND po.psc_apm = t2.psc_apm AND
                                                                     po.psc_cod = t2.psc_pscmae
                                                INNER JOIN smart.bul ON bul.bul_cod = po.psc_adp
                                                    INNER JOIN smart.bus ON bus.bus_cod = bul.bul_bus
                                                LEFT OUTER JOIN (SELECT aajus_pac_prev, aajus_apat, aajus_atc, aajus_exce, aajus_cod
                                                                     FROM smart.aajus
                                                                WHERE aajus_pac_prev = 'NUL') AS tab2 ON tab2.aajus_apat = bul.bul_apat AND
                                                                                                         tab2.aajus_atc = bul.bul_atc
                                       WHERE t2.psc_apt_cod = 'SLEXA' AND t2.psc_tip = 'S' AND t2.psc_pscmae = {pscCod} AND
                                             apat.pat_cod not like '%CUSTO ENF%' AND apm.apm_dthr_fechamento is null AND tab2.aajus_exce is null
                             and git_grupo_estrito('1.2', bul.bul_grupo) = 'N'
"
                )
                .ToListAsync();

            // LimiteDvdRow must have properties named exactly like the quoted aliases (Cod, Med,
            // DoseMaxAlert, LimiteInf, LimiteSup), because SqlQuery maps columns by name.
            return rows.Select(r => (r.Cod, r.Med, r.DoseMaxAlert, r.LimiteInf, r.LimiteSup)).ToList();
        }

        /// <summary>
        /// Tuple names differ from their sources: PatCidPatNome receives Pat, PatCidCod receives
        /// Cid, PatCidTip receives RestSexo, PatCidAcao receives Alerta, and PatCidDescricao
        /// receives MsgSysDiag. Only apat rows with a non-null pat_alerta and apcid rows with a
        /// matching apes take part.
        /// </summary>
        public async Task<IEnumerable<(string PatCidPatNome, string PatCidCod, string PatCidTip, string RestEspecie, string PatCidAcao, string PatCidDescricao)>>
            BuscarPatCidRestricaoAsync(string bulMed)
        {
            // bulMed is sent as a parameter. Rows are ordered by pat code, then by CID, and
            // PatCidRestricaoRow properties must match the quoted aliases.
            var rows = await _context.Database
                .SqlQuery<PatCidRestricaoRow>(
                    $@"SELECT apcid.apcid_pat AS ""Pat"",
                              apcid.apcid_cid AS ""Cid"",
                              apcid.apcid_rest_sexo AS ""RestSexo"",
                              apcid.apcid_enf AS ""RestEspecie"",
                              apat.pat_alerta AS ""Alerta"",
                              apat.pat_system_diagnostico AS ""MsgSysDiag""
                         FROM smart.apcid
                              INNER JOIN smart.apes ON apes.apes_cod = apcid.apcid_apes_cod
                              INNER JOIN smart.apat ON apcid.apcid_pat = apat.pat_cod AND apat.pat_alerta IS NOT NULL
                              INNER JOIN smart.bul ON bul.bul_apat = apat.pat_cod
                        WHERE bul.bul_med = {bulMed}
                     ORDER BY apat.pat_cod, apcid.apcid_cid"
                )
                .ToListAsync();

            return rows.Select(r => (r.Pat, r.Cid, r.RestSexo, r.RestEspecie, r.Alerta, r.MsgSysDiag)).ToList();
        }

        /// <summary>
        /// Filters on the item's own EsqAdpTipo and EsqAdpCod, and orders by EsqAsc and then
        /// EsqNum. The result is read without tracking.
        /// </summary>
        public async Task<IEnumerable<Esq>> BuscarEsquemaItensAsync(string tipo, string codigo)
        {
            return await _context.Esqs
                .Where(e => e.EsqAdpTipo == tipo && e.EsqAdpCod == codigo)
                .OrderBy(e => e.EsqAsc)
                .ThenBy(e => e.EsqNum)
                .AsNoTracking()
                .ToListAsync();
        }

        /// <summary>
        /// Filters on esq_esq_adp_tipo and esq_esq_adp_cod. With SQL "||", a null part makes the
        /// whole text null, so FilhoRef falls back to '' when either child column is null.
        /// Descricao uses esq_tx first and the ADP name second.
        /// </summary>
        public async Task<List<DTOEsqItemDetalhe>> BuscarEsqItensDetalhadoAsync(string tipo, string codigo)
        {
            var rows = await _context.Database
                .SqlQuery<DTOEsqItemDetalhe>(
                    $@"SELECT e.esq_grupo,
                              e.esq_esq_adp_tipo || '_' || e.esq_esq_adp_cod AS ""EsqRef"",
                              COALESCE(e.esq_adp_tipo || '_' || e.esq_adp_cod, '') AS ""FilhoRef"",
                              COALESCE(e.esq_tx, a.adp_nome) AS ""Descricao"",
                              e.esq_tipo_pos AS ""TipoPos"",
                              e.esq_qtde AS ""Qtd"",
                              e.esq_adv AS ""Adv"",
                              e.esq_asc AS ""Asc"",
                              e.esq_especial AS ""Especial"",
                              e.esq_nota AS ""Nota"",
                              e.esq_adp_tipo AS ""AdpTipo"",
                              e.esq_adp_cod  AS ""AdpCod""
                       FROM smart.esq e
                       LEFT JOIN smart.adp a
                           ON e.esq_adp_tipo = a.adp_tipo AND e.esq_adp_cod = a.adp_cod
                       WHERE e.esq_esq_adp_tipo = {tipo}
                         AND e.esq_esq_adp_cod  = {codigo}
                       ORDER BY e.esq_asc, e.esq_num"
                )
                .ToListAsync();

            // Popular lmed_itens individualmente — o SqlQuery não suporta coleções aninhadas
            foreach (var item in rows)
            {
                // Only "Solutions" rows with both child keys get LmedItens. Every other row keeps
                // the DTO's default. Each matching row runs its own Lmeds query, so the number of
                // queries grows with the number of such rows.
                if (item.EsqGrupo == "Solutions" && item.AdpTipo != null && item.AdpCod != null)
                {
                    var lmeds = await _context.Lmeds
                        .Where(l => l.LmedAdpTipo == item.AdpTipo && l.LmedAdpCod == item.AdpCod)
                        .AsNoTracking()
                        .ToListAsync();

                    // Copies the six Lmed fields into plain DTOs, so the response carries no
                    // entity objects.
                    item.LmedItens = lmeds.Select(l => new DTOLmedItem
                    {
                        LmedAdpTipo = l.LmedAdpTipo,
                        LmedAdpCod  = l.LmedAdpCod,
                        LmedMat     = l.LmedMat,
                        LmedTipo    = l.LmedTipo,
                        LmedQtd     = l.LmedQtd,
                        LmedAprq    = l.LmedAprq
                    }).ToList();
                }
            }

            return rows;
        }

        /// <summary>
        /// Joins each esq row to its enuns group by esq_asc. With no DISTINCT, a group appears once
        /// per esq row that shares it; for example, three esq rows with the same esq_asc return
        /// that group three times. The output is ordered by processo, then by display order.
        /// </summary>
        public async Task<List<DTOGrupoEsquema>> BuscarGruposEsquemaAsync()
        {
            return await _context.Database
                .SqlQuery<DTOGrupoEsquema>(
                    $@"SELECT en.enum_cod_num_1  AS ""Codigo"",
                              en.enum_texto       AS ""Descricao"",
                              en.enum_processo    AS ""Processo"",
                              en.enum_cod_num_2   AS ""OrdemExibicao""
                       FROM smart.esq e
                       JOIN smart.enuns en ON en.enum_cod_num_1 = e.esq_asc
                       WHERE en.enum_processo IN ('EsquemaGrupo','EsquemaSubgrupo')
                       ORDER BY en.enum_processo, en.enum_cod_num_2"
                )
                .ToListAsync();
        }

        /// <summary>
        /// Same Lmeds filter as the one inside BuscarEsqItensDetalhadoAsync, but it returns the
        /// entities without tracking.
        /// </summary>
        public async Task<IEnumerable<Lmed>> BuscarLmedItensAsync(string tipo, string codigo)
        {
            return await _context.Lmeds
                .Where(l => l.LmedAdpTipo == tipo && l.LmedAdpCod == codigo)
                .AsNoTracking()
                .ToListAsync();
        }

        public async Task<(bool Alergico, int Pat, string PatDes, string PatCid, string RestPct)>
            VerificarAlergiasPacienteAsync(int pacReg, string bulMed)
        {
            // Looks for the patient's Ips rows through PacRioId, newest IpNum first. This works as
            // a gate: when the patient has no linked row, the method returns the negative tuple
            // without running the second query.
            var ultimoIp = await (
                from pac in _context.Pacs
                where pac.PacReg == pacReg
                join ip in _context.Ips on pac.PacRioId equals ip.IpRioId
                orderby ip.IpNum descending
                select new { ip.IpPacReg, ip.IpHspNum }
            ).FirstOrDefaultAsync();

            if (ultimoIp is null)
                return (false, 0, "", "", "");

            // Returns the Bul rows for bulMed whose apat has, through rio rows with rio_agr_cod
            // equal to pat_cod, a CID matching one of the patient's active, undeleted diagnoses.
            // bulMed and pacReg are sent as parameters.
            var rows = await _context.Database
                .SqlQuery<AlergiaRow>(
                    $@"SELECT b.bul_apat as ""Pat"", apat.pat_des as ""PatDes"",
                              b.bul_apat_agr as ""PatCid"", apat.pat_res_pct as ""RestPct""
                         FROM smart.bul b
                         JOIN smart.apat apat ON b.bul_apat = apat.pat_cod
                        WHERE b.bul_med = {bulMed}
                          AND EXISTS (
                              SELECT 1
                                FROM smart.rio r
                                JOIN pdg_202306 p ON p.pdg_rio_id   = r.rio_id
                                                 AND p.pdg_pac_reg  = {pacReg}
                                                 AND p.pdg_stat     = 'A'
                                                 AND p.pdg_del_logica <> 'S'
                                JOIN smart.cid10 c ON c.cid10_pref_cod = p.pdg_cid
                                                  AND c.cid10_pref_cd = r.rio_refer_cod
                               WHERE r.rio_agr_cod = apat.pat_cod
                          )"
                )
                .ToListAsync();

            // No matching row means "not allergic", returned as (false, 0, "", "", "").
            if (rows.Count == 0)
                return (false, 0, "", "", "");

            // Only the first row is reported. The SQL has no ORDER BY, so when several pats match,
            // which one comes first is not fixed by the query.
            return (true, rows[0].Pat, rows[0].PatDes, rows[0].PatCid, rows[0].RestPct);
        }

        /// <summary>
        /// Reads 'A' Psc rows that have psc_apacitcod, are tied to the oncologia esquema table, and
        /// are linked through ip to a shb with setor 'ONC' for this patient and hospital. Each
        /// alias must equal a Psc property name for the mapping. The newest psc_num comes first.
        /// </summary>
        public async Task<IEnumerable<Psc>> BuscarHistoricoQuimioterapiaPmcAsync(int pacReg, short hspNum)
        {
            return await _context.Database
                .SqlQuery<Psc>(
                    $@"SELECT pscp.psc_pac        AS ""PscPac"",
                              pscp.psc_hsp        AS ""PscHsp"",
                              pscp.psc_num        AS ""PscNum"",
                              pscp.psc_apm        AS ""PscApm"",
                              pscp.psc_cod        AS ""PscCod"",
                              pscp.psc_pscmae     AS ""PscPscMae"",
                              pscp.psc_tip        AS ""PscTip"",
                              pscp.psc_adp        AS ""PscAdp"",
                              pscp.psc_pat        AS ""PscPat"",
                              pscp.psc_dthr_sol   AS ""PscDthrSol"",
                              pscp.psc_dtini      AS ""PscDtIni"",
                              pscp.psc_hrini      AS ""PscHrIni"",
                              pscp.psc_dthr_fim   AS ""PscDthrFim"",
                              pscp.psc_dthr_susp  AS ""PscDthrSusp"",
                              pscp.psc_dtini_sus  AS ""PscDtIniSus"",
                              pscp.psc_qtdia      AS ""PscQtDia"",
                              pscp.psc_qtdade     AS ""PscQtdade"",
                              pscp.psc_status     AS ""PscStatus"",
                              pscp.psc_ind_proc   AS ""PscIndProc"",
                              pscp.psc_med_cominv AS ""PscMedComInv"",
                              pscp.psc_qtdcompras AS ""PscQtdCompras"",
                              pscp.psc_ind_med    AS ""PscIndMed"",
                              pscp.psc_ncontinuo  AS ""PscNContinuo"",
                              pscp.psc_apacitobs  AS ""PscApacitObs"",
                              pscp.psc_apacitcod  AS ""PscApacitCod"",
                              pscp.psc_apacitcicl AS ""PscApacitCicl"",
                              pscp.psc_apacitprl  AS ""PscApacitPrl"",
                              pscp.psc_apacitunid AS ""PscApacitUnid"",
                              pscp.psc_apacitfix  AS ""PscApacitFix"",
                              pscp.psc_apacitdose AS ""PscApacitDose"",
                              pscp.psc_apacitques AS ""PscApacitQuest"",
                              pscp.psc_apcp_faixa AS ""PscApcpFaixa"",
                              pscp.psc_apcp_cod   AS ""PscApcpCod""
                         FROM smart.psc pscp
                         JOIN smart.psc_oncologia_esquema onc ON onc.psc_pac = pscp.psc_pac AND onc.psc_hsp = pscp.psc_hsp AND onc.psc_num = pscp.psc_num AND onc.psc_cod = pscp.psc_cod AND onc.psc_adp = pscp.psc_adp AND onc.psc_tip = pscp.psc_tip
                         JOIN smart.ip ip    ON ip.ip_pac_reg = onc.onc_esq_pac AND ip.ip_hsp_num = onc.onc_esq_hsp AND ip.ip_num = onc.onc_esq_numip
                         JOIN smart.shb shb  ON shb.shb_cod = ip.ip_hepid
                        WHERE shb.shb_setor = 'ONC'
                          AND pscp.psc_pac = {pacReg}
                          AND pscp.psc_hsp = {hspNum}
                          AND pscp.psc_tip = 'A'
                          AND pscp.psc_apacitcod IS NOT NULL
                        ORDER BY pscp.psc_num DESC, pscp.psc_pscmae DESC, onc.psc_cod DESC"
                )
                .ToListAsync();
        }

        // ─────────────────────────────────────────────────────────────────────────
        // ExistePitAtivoAsync
        // Verifica se o item tem PIT ativo (PIT_DTHR_FIM IS NULL) no paciente/hospital.
        // ─────────────────────────────────────────────────────────────────────────
        public async Task<bool> ExistePitAtivoAsync(int pacReg, short hspNum, string adpTipo, string adpCod)
        {
            // ConstruirPitAsync fills PitAdpTipo from PscTip and PitAdpCod from PscAdp, so
            // checking a Psc means passing those two values here. Any Pit with a set end time does
            // not count.
            return await _context.Pits.AnyAsync(p =>
                p.PitPacReg == pacReg
                && p.PitHspNum == hspNum
                && p.PitAdpTipo == adpTipo
                && p.PitAdpCod == adpCod
                && p.PitDthrFim == null);
        }

        // ─────────────────────────────────────────────────────────────────────────
        // AdicionarPit
        // Adiciona uma entidade Pit ao DbContext (INSERT) — NÃO chama SaveChanges.
        // ─────────────────────────────────────────────────────────────────────────
        public void AdicionarPit(Pit pit)
        {
            // Adding a second Pit with a key that the context already tracks makes EF Core throw.
            _context.Pits.Add(pit);
        }

        // ─────────────────────────────────────────────────────────────────────────
        // ConstruirPitAsync
        // Monta o objeto Pit a partir dos dados da Psc + STR/LOC derivados da Hsp.
        // Não persiste nada.
        // ─────────────────────────────────────────────────────────────────────────
        public async Task<Pit?> ConstruirPitAsync(Psc psc, string userLogin)
        {
            // The Hsp is found by patient and Psc hospital number. When it is missing, the method
            // returns null, so no Pit can be built.
            var hsp = await _context.Hsps
                .AsNoTracking()
                .FirstOrDefaultAsync(h => h.HspPac == psc.PscPac && h.HspNum == psc.PscHsp);

            if (hsp is null)
                return null;

            // strCod starts as the Hsp sector. For an "I" Hsp that has a location, the Loc's
            // sector replaces it. For example, HspLoc "L1" with a Loc row whose LocStr is "S2"
            // gives strCod "S2" and locCod "L1".
            string strCod = hsp.HspStrCod;
            string? locCod = hsp.HspLoc;

            if (hsp.HspTratInt == "I" && !string.IsNullOrWhiteSpace(locCod))
            {
                var loc = await _context.Locs
                    .AsNoTracking()
                    .FirstOrDefaultAsync(l => l.LocCod == locCod);

                // If the Loc row is missing, strCod keeps the Hsp sector, but locCod keeps HspLoc.
                if (loc is not null)
                    strCod = loc.LocStr;
            }
            else
            {
                // For any Hsp that is not "I", or an "I" Hsp with a blank location, the Pit is
                // stored without a location.
                locCod = null;
            }

            // One local DateTime.Now is used for both PitDthr and PitDthrReg, so the two are
            // equal.
            var agora = DateTime.Now;

            // PitNum comes from PscNum, and PitValor is always "-".
            return new Pit
            {
                PitPacReg = psc.PscPac,
                PitHspNum = psc.PscHsp,
                PitNum = psc.PscNum,
                PitAdpTipo = psc.PscTip,
                PitAdpCod = psc.PscAdp,
                PitDthr = agora,
                PitValor = "-",
                PitUsrLogin = userLogin,
                PitDthrReg = agora,
                PitStrCod = strCod,
                PitLocCod = locCod
            };
        }

        /// <summary>
        /// An Apm is open while ApmDthrSaida is null. The highest ApmNum wins, and the entity is
        /// tracked, so changes to it would be saved.
        /// </summary>
        public async Task<Apm?> BuscarApmAbertaMaisRecenteAsync(int pacReg, int hspNum)
        {
            return await _context.Apms
                .Where(a => a.ApmPac == pacReg
                    && a.ApmHsp == hspNum
                    && a.ApmDthrSaida == null)
                .OrderByDescending(a => a.ApmNum)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// The same open-Apm filter as above, returning all matches with the newest first. All of
        /// them are tracked.
        /// </summary>
        public async Task<List<Apm>> BuscarApmsAbertasAsync(int pacReg, int hspNum)
        {
            return await _context.Apms
                .Where(a => a.ApmPac == pacReg
                    && a.ApmHsp == hspNum
                    && a.ApmDthrSaida == null)
                .OrderByDescending(a => a.ApmNum)
                .ToListAsync();
        }

        // ─────────────────────────────────────────────────────────────────────────
        // BuscarBulNomesAsync
        // Retorna Dictionary<BulMed, BulNome> para as chaves informadas.
        // ─────────────────────────────────────────────────────────────────────────
        public async Task<Dictionary<string, string>> BuscarBulNomesAsync(IEnumerable<string> cods)
        {
            // Null and empty codes are skipped and duplicates are removed. Each remaining code
            // runs its own query. Codes with no Buls row, or with a null BulNome, are left out of
            // the dictionary instead of mapping to null.
            var resultado = new Dictionary<string, string>();

            foreach (var cod in cods.Where(c => !string.IsNullOrEmpty(c)).Distinct())
            {
                var nome = await _context.Buls
                    .AsNoTracking()
                    .Where(b => b.BulMed == cod)
                    .Select(b => b.BulNome)
                    .FirstOrDefaultAsync();

                if (nome != null)
                    resultado[cod] = nome;
            }

            return resultado;
        }

        /// <summary>
        /// Returns the rows for one prescription id, ordered by NexoReceitaId, without tracking.
        /// </summary>
        public async Task<List<NexoReceita>> BuscarNexoReceitasAsync(int idPrescricao)
        {
            return await _context.NexoReceitas
                .Where(item => item.NexoReceitaNexoPscId == idPrescricao)
                .OrderBy(item => item.NexoReceitaId)
                .AsNoTracking()
                .ToListAsync();
        }

        // ─────────────────────────────────────────────────────────────────────────
        // BuscarCodigosMedicamentosMavAsync
        // Retorna o conjunto de códigos bul_med que são MAV: bul_ind_mav = 'S'.
        // ─────────────────────────────────────────────────────────────────────────
        public async Task<HashSet<string>> BuscarCodigosMedicamentosMavAsync(IEnumerable<string> cods)
        {
            // This method also skips whitespace-only codes (IsNullOrWhiteSpace), while
            // BuscarBulNomesAsync skips only null or empty ones. Each code needs one AnyAsync
            // round trip.
            var resultado = new HashSet<string>();

            foreach (var cod in cods.Where(c => !string.IsNullOrWhiteSpace(c)).Distinct())
            {
                if (await _context.Buls
                        .AsNoTracking()
                        .AnyAsync(b => b.BulMed == cod && b.BulIndMav == "S"))
                    resultado.Add(cod);
            }

            return resultado;
        }

        // ─────────────────────────────────────────────────────────────────────────
        // BuscarAdpNomesAsync
        // Retorna Dictionary<"TIPO|COD", Nome> para as chaves tipo+cod informadas.
        // ─────────────────────────────────────────────────────────────────────────
        public async Task<Dictionary<string, string>> BuscarAdpNomesAsync(
            IEnumerable<(string Tipo, string Cod)> chaves)
        {
            // Keys join type and code with "|". For example, ("EQP","12") gives "EQP|12". Distinct
            // compares both tuple parts, and a pair with an empty part is skipped.
            var resultado = new Dictionary<string, string>();

            foreach (var (tipo, cod) in chaves
                .Where(c => !string.IsNullOrEmpty(c.Tipo) && !string.IsNullOrEmpty(c.Cod))
                .Distinct())
            {
                var nome = await _context.Adps
                    .AsNoTracking()
                    .Where(a => a.AdpTipo == tipo && a.AdpCod == cod)
                    .Select(a => a.AdpNome)
                    .FirstOrDefaultAsync();

                if (nome != null)
                    resultado[tipo + "|" + cod] = nome;
            }

            return resultado;
        }

        /// <summary>
        /// Null when no Psvs row has the code or its name is null.
        /// </summary>
        public async Task<string?> BuscarNomePsvAsync(int psvCod)
        {
            return await _context.Psvs
                .AsNoTracking()
                .Where(p => p.PsvCod == psvCod)
                .Select(p => p.PsvNome)
                .FirstOrDefaultAsync();
        }

        public async Task<bool> PacientePossuiDiagnosticoAsync(int pacReg, int hspNum)
        {
            // Counts only S or X diagnoses whose PdgProced is null or not INT/TAM, and which are
            // not logically deleted.
            var query = _context.Pdgs
                .AsNoTracking()
                .Where(d => d.PdgPac == pacReg
                    && new[] { "S", "X" }.Contains(d.PdgTip)
                    && (d.PdgProced == null || !new[] { "INT", "TAM" }.Contains(d.PdgProced))
                    && d.PdgDelLogica != "S");

            // A hospital number of 0 or less leaves the hospital filter out, so diagnoses from any
            // hospital count.
            if (hspNum > 0)
                query = query.Where(d => d.PdgHsp == hspNum);

            return await query.AnyAsync();
        }

        public async Task EncaminharFilaOncologiaAsync(int pacReg, int psvCodFila, DateTime dataPrescricao, string usuarioAtivo)
        {
            // A queue code of 0 or less means there is no queue to join, and nothing is staged.
            if (psvCodFila <= 0)
                return;

            // The window covers the whole calendar day of dataPrescricao. For example, 14:30 gives
            // 00:00:00 through 23:59:59.9999999 of that day.
            var dtIni = dataPrescricao.Date;
            var dtFim = dataPrescricao.Date.AddDays(1).AddTicks(-1);

            // The check reads the database only. A Fle staged by an earlier call on this context
            // but not yet saved is not seen, so two calls before a save can stage two rows.
            bool jaNaFila = await _context.Fles.AnyAsync(f =>
                f.FlePacReg == pacReg
                && f.FlePsvCod == psvCodFila
                && f.FleDthrChegada >= dtIni
                && f.FleDthrChegada <= dtFim
                && (f.FleStatus == "A" || f.FleStatus == "E" || f.FleStatus == "P"));

            if (!jaNaFila)
            {
                // The arrival time stored is DateTime.Now, not dataPrescricao, so a dataPrescricao
                // from another day checks one day and records another. A null user becomes
                // "SISTEMA".
                var fle = new Fle
                {
                    FlePacReg = pacReg,
                    FlePsvCod = psvCodFila,
                    FleDthrChegada = DateTime.Now,
                    FleStatus = "A",
                    FleStrCod = "999",
                    FleUsrLogin = usuarioAtivo ?? "SISTEMA"
                };
                // Only stages the Fle. The caller's save writes it.
                _context.Fles.Add(fle);
            }
        }

        public async Task<List<DTOInteracaoImd>> BuscarInteracoesImdAsync(string bulMed, int pacReg, short hspNum)
        {
            // An empty list means no alert. Each path adds at most one DTOInteracaoImd and then
            // returns.
            var resultado = new List<DTOInteracaoImd>();

            // An empty bulMed skips the Imds block check and goes straight to the Paga and team
            // checks.
            if (!string.IsNullOrEmpty(bulMed))
            {
                var bloqueioResult = await _context.Imds
                    .AsNoTracking()
                    .Where(b => b.ImdMed == bulMed)
                    .Select(b => new { b.ImdEqp, b.ImdCriterioExameFeito, b.ImdIndAtivo })
                    .FirstOrDefaultAsync();

                if (bloqueioResult != null && bloqueioResult.ImdIndAtivo == "S")
                {
                    var bloqueado = false;
                    // A block with an exam criterion only counts when the patient already has an
                    // Ipcs row with that exam in this hospital. If the exam is missing, the Codigo
                    // 10 entry is not added and the later checks run.
                    if (bloqueioResult.ImdCriterioExameFeito != null)
                    {
                        var temExame = await _context.Ipcs
                            .AsNoTracking()
                            .AnyAsync(i =>
                                i.IpcPacReg == pacReg
                                && i.IpcHspNum == hspNum
                                && i.IpcExaCod == bloqueioResult.ImdCriterioExameFeito);

                        bloqueado = !temExame;
                    }

                    if (!bloqueado)
                    {
                        // Codigo 10 carries ImdEqp in both texts and a fixed color value.
                        // Returning here skips every later check.
                        resultado.Add(new DTOInteracaoImd
                        {
                            Codigo              = 10,
                            TextoPrioritario    = bloqueioResult.ImdEqp,
                            TextoParaCoParticip = bloqueioResult.ImdEqp,
                            CorVermelha         = "514721",
                            Observacao          = ""
                        });

                        return resultado;
                    }
                }
            }

            // Takes the Paga of the newest open Apm that has no end observation, ordered by
            // ApmNum, PagaDthr and PagaNum descending. Its Fpa is loaded in the same projection.
            var paga = await (
                from ap in _context.Apms
                join p in _context.Pagas on ap.ApmNum equals p.PagaApm
                where ap.ApmPac == pacReg
                   && ap.ApmHsp == hspNum
                   && ap.ApmDthrSaida == null
                   && p.PagaEndObservacao == null
                orderby ap.ApmNum descending, p.PagaDthr descending, p.PagaNum descending
                select new
                {
                    p.PagaDthr, p.PagaApm, p.PagaNum, p.PagaPcs, p.PagaFpa,
                    p.PagaStrCod, p.PagaLocCod, p.PagaUsrLogin, p.PagaDthrReg,
                    p.PagaIndStatus, p.PagaUsrLoginReg, p.PagaPriorPlano,
                    p.PagaEquipe, p.PagaLeito, p.PagaCorIdentPulseira,
                    p.PagaCorIdentPulseiraApagada, p.PagaCorIdentPulseiraApagadaUsrReg,
                    p.PagaCorIdentPulseiraApagadaDthrReg, p.PagaCuidadosConCod,
                    p.PagaEndMotivo, p.PagaEndObservacao, p.PagaEndDthr,
                    p.PagaEndStrCod, p.PagaEndLocCod, p.PagaEndUsrLogin,
                    p.PagaEndUsrLoginReg, p.PagaEndDthrReg, p.PagaModeloImpr,
                    p.PagaDataChegada, p.PagaNumCid, p.PagaStatusPulseira,
                    p.PagaMotivoPulseiraVermelha, p.PagaMotivoMudouPulseiraVermelha,
                    p.PagaMotivoMudouPulseiraVermelhaObs, p.PagaPulseiraVermelhaUsrReg,
                    p.PagaPulseiraVermelhaDthrReg, p.PagaDthrSugestaoAlta,
                    p.PagaAposEvidenciaUsrLogin, p.PagaAposEvidenciaDthrReg,
                    p.PagaPulseiraVermelhaUsrLogin, p.PagaPulseiraVermelhaDthrUp,
                    p.PagaPulseiraAmareladaUsrLogin, p.PagaPulseiraAmareladaDthrReg,
                    p.PagaPulseiraAmareladaDthrUp, p.PagaIndUltimos24hUsrLogin,
                    p.PagaIndUltimos24hDthrReg, p.PagaIndUltimos24hDthrLog,
                    p.PagaObsUltimos24h, p.PagaObsUltimos24hUsrLogin,
                    p.PagaObsUltimos24hDthrReg, p.PagaObsUltimos24hDthrUp,
                    p.PagaIndSolicFeita, p.PagaIndSolicFeitaUsrLogin,
                    p.PagaIndSolicFeitaDthrReg, p.PagaIndSolicFeitaDthrUp,
                    p.PagaDthrSaidaEquipe, p.PagaDthrRecebEquipe,
                    p.PagaDthrUltimaAdicaoEquipeResp,
                    fpa = _context.Fpas.FirstOrDefault(f => f.FpaCod == p.PagaFpa),
                })
                .FirstOrDefaultAsync();

            // Without a current Paga there is nothing to compare, so no alert.
            if (paga == null)
                return resultado;

            // Looks for the latest Paga ordered before the current one by time and number. The
            // search covers only this patient's Pagas in this hospital.
            var paAntes = await _context.Pagas
                .Where(p => _context.Apms.Any(a => a.ApmNum == p.PagaApm && a.ApmPac == pacReg && a.ApmHsp == hspNum))
                .Where(p => p.PagaDthr.CompareTo(paga.PagaDthr) < 0
                         || (p.PagaDthr == paga.PagaDthr && p.PagaNum < paga.PagaNum)
                         || (p.PagaDthr == paga.PagaDthr && p.PagaNum == paga.PagaNum && p.PagaDthrCasoNecessite == "S"))
                .OrderByDescending(p => p.PagaDthr)
                .ThenByDescending(p => p.PagaNum)
                .ThenByDescending(p => p.PagaDthrCasoNecessite)
                .Select(p => new
                {
                    p.PagaDthrSaidaAntigo, p.PagaDthrRecebAntigo, p.PagaDthrFimAntigo,
                    p.PagaEquipeAnteriorAntigo, p.PagaDthrUltimaAdicaoEquipeResp
                })
                .FirstOrDefaultAsync();

            // Current dates come from paga. The four "previous" values come from paAntes and are
            // all null when no earlier Paga exists.
            var dataEquipe           = paga.PagaDthrSaidaEquipe;
            var dataRecebida         = paga.PagaDthrRecebEquipe;
            var dataAceito           = paAntes?.PagaDthrFimAntigo;
            var dataRecebidaAnt      = paAntes?.PagaDthrRecebAntigo;
            var equipeAnteriorAntiga = paAntes?.PagaEquipeAnteriorAntigo;
            var dtUltimaAdicaoEquipe = paAntes?.PagaDthrUltimaAdicaoEquipeResp;

            // indexInferior keeps the earlier of the old exit and old receipt dates, as ddMMyyyy
            // text. For example, an exit on day 10 and a receipt on day 8 of the same month give
            // day 8. A receipt alone fills it too.
            var indexInferior = paAntes?.PagaDthrSaidaAntigo?.ToString("ddMMyyyy");
            if (paAntes?.PagaDthrRecebAntigo != null)
            {
                if (string.IsNullOrWhiteSpace(indexInferior))
                    indexInferior = paAntes.PagaDthrRecebAntigo.Value.ToString("ddMMyyyy");
                else if (paAntes.PagaDthrRecebAntigo.Value < paAntes.PagaDthrSaidaAntigo)
                    indexInferior = paAntes.PagaDthrRecebAntigo.Value.ToString("ddMMyyyy");
            }

            // An Apcps row authorizes when its sector is "999" or the origin sector, and its
            // location is null, equals locOrigem, or equals sector plus location. For example,
            // sector "12" with location "A" gives "12A".
            const string strPrescritora = "999";
            var strOrigem = paga.PagaStrCod;
            var locOrigem = paga.PagaLocCod;

            var praptorAutorizado = await _context.Apcps
                .AnyAsync(f =>
                    (f.ApcpFilialPraptorStrCod == strPrescritora || f.ApcpFilialPraptorStrCod == strOrigem)
                    && (f.ApcpFilialPraptorLocCod == null
                        || strPrescritora == "XXX"
                        || f.ApcpFilialPraptorLocCod == locOrigem
                        || f.ApcpFilialPraptorLocCod == strOrigem + locOrigem));

            const string hepidPostoCom    = "9997";
            const string hepidBancoSangue = "9998";
            // The authorization result picks which of the two hepid constants the Ips search below
            // looks for.
            var ipHepid = praptorAutorizado ? hepidPostoCom : hepidBancoSangue;

            // The team must exist as an active ADP of type EQP. Otherwise no alert is produced.
            var adp = await _context.Adps
                .FirstOrDefaultAsync(l => l.AdpCod == paga.PagaEquipe && l.AdpTipo == "EQP" && l.AdpInd == "A");

            if (adp == null)
                return resultado;

            // Parses the ddMMyyyy text back into a date and compares it as a date.
            var equipeAtualizada = indexInferior != null && DateTime.ParseExact(indexInferior, "ddMMyyyy", System.Globalization.CultureInfo.InvariantCulture) >= new DateTime(2023, 12, 4);
            // equipeAtualizada is true only when indexInferior parses to a date on or after the
            // fixed cut-off in the line above. novoInicio then starts from the old receipt. It
            // falls back to the current receipt when that value is null or the last team addition
            // is later, and to dataEquipe ?? dataRecebida if the addition is still later. For
            // example, an old receipt at 08:00, an addition at 09:00 and a receipt at 10:00 give
            // 10:00.
            DateTime? novoInicio = null;
            if (equipeAtualizada && dataRecebidaAnt != null)
                novoInicio = dataRecebidaAnt;

            if (novoInicio == null || (dtUltimaAdicaoEquipe != null && dtUltimaAdicaoEquipe > novoInicio))
                novoInicio = dataRecebida;

            if (dtUltimaAdicaoEquipe != null && dtUltimaAdicaoEquipe > novoInicio)
                novoInicio = dataEquipe ?? dataRecebida;

            // Two minutes are added to the chosen start, and "now" is used when no start exists.
            // For example, 10:00 gives 10:02.
            var dtIni = (novoInicio ?? DateTime.Now).AddMinutes(2);

            var dtIndo = dataEquipe;
            if (dtIndo == null)
                dtIndo = dataRecebida;

            // The adjusted start begins from the old receipt, or else from the team exit or
            // receipt, plus two minutes. When an accepted date exists, the later of dtIni and that
            // date is used instead. For example, dtIni 10:02 and an accepted date of 11:00 give
            // 11:00.
            var dtIniRetro = dataRecebidaAnt ?? dtIndo;
            DateTime? dtIniAjuste = (dtIniRetro ?? DateTime.Now).AddMinutes(2);
            if (dataAceito != null)
                dtIniAjuste = dtIni > dataAceito ? dtIni : dataAceito;

            var datacorte = dtIniAjuste;
            if (equipeAtualizada && dataAceito != null && datacorte < dataAceito)
                datacorte = dataAceito;

            // Starts from the accepted date and moves to the old receipt when that is later and
            // the team counts as updated.
            var datacorteAceitouAntiga = dataAceito;
            if (equipeAtualizada && dataRecebidaAnt != null && dataAceito != null && dataAceito < dataRecebidaAnt)
                datacorteAceitouAntiga = dataRecebidaAnt;

            // The config key is sector plus location when both are present, the sector alone when
            // the location is null, and a fixed text when the sector is empty. An empty but
            // non-null location still takes the first form, so "12" plus "" gives "12".
            var chaveConfig = !string.IsNullOrEmpty(strOrigem) && locOrigem != null
                ? strOrigem + locOrigem
                : (!string.IsNullOrEmpty(strOrigem) ? strOrigem : "TRecebidaEquipeaz");

            // paraPorto is true for team "99999". paraMedico is true for that team, or for any
            // team code 12 characters long.
            var equipeAdp = paga.PagaEquipe.ToString();
            var paraPorto = equipeAdp == "99999";
            var paraMedico = paraPorto || paga.PagaEquipe.ToString().Length == 12;

            // Picks the active team configuration for the key or for "all". Enfermagem rows match
            // the team code, while Médico rows match the postfix only when paraMedico is true. A
            // row qualifies when any of the cut-off, start, adjusted start or last-addition dates
            // falls before an open-ended row's start or inside a closed row's range, or when the
            // accepted date is before its start. The newest history date wins.
            var cnDeDemaisEquipes = await _context.CnDeEquipeCcihs
                .Where(e => (chaveConfig == e.CndeqCod || "all" == e.CndeqCod)
                            && ((e.CndeqTipo == "Enfermagem" && equipeAdp == e.CndeqEquipe)
                                || (e.CndeqTipo == "Médico" && e.CndeqPostofixo == (paraMedico ? equipeAdp : "XXXXXXXXXXXXXXXXXXXXX")))
                            && e.CndeqAtivoInativoAll == "Ativo"
                            && ((datacorteAceitouAntiga != null && datacorteAceitouAntiga < e.CndeqHistoricoData)
                                || (e.CndeqHistoricoDataFim == null && datacorte <= e.CndeqHistoricoData)
                                || (e.CndeqHistoricoDataFim != null && datacorte >= e.CndeqHistoricoData && datacorte <= e.CndeqHistoricoDataFim)
                                || (e.CndeqHistoricoDataFim == null && dtIni <= e.CndeqHistoricoData)
                                || (e.CndeqHistoricoDataFim != null && dtIni >= e.CndeqHistoricoData && dtIni <= e.CndeqHistoricoDataFim)
                                || (e.CndeqHistoricoDataFim == null && dtIniAjuste <= e.CndeqHistoricoData)
                                || (e.CndeqHistoricoDataFim != null && dtIniAjuste >= e.CndeqHistoricoData && dtIniAjuste <= e.CndeqHistoricoDataFim)
                                || (e.CndeqHistoricoDataFim == null && dtIniAjuste.Value > paga.PagaDthrUltimaAdicaoEquipeResp && paga.PagaDthrUltimaAdicaoEquipeResp <= e.CndeqHistoricoData)
                                || (e.CndeqHistoricoDataFim != null && dtIniAjuste.Value > paga.PagaDthrUltimaAdicaoEquipeResp && paga.PagaDthrUltimaAdicaoEquipeResp >= e.CndeqHistoricoData && paga.PagaDthrUltimaAdicaoEquipeResp <= e.CndeqHistoricoDataFim)))
                .OrderByDescending(e => e.CndeqHistoricoData)
                .ThenByDescending(e => e.CndeqNum)
                .ThenBy(e => e.CndeqCod)
                .ThenBy(e => e.CndeqCentroCod)
                .FirstOrDefaultAsync();

            // For team "99991", or when paraPorto is true, a non-empty location other than
            // "CCLFAT" becomes "UNI" plus the location; for example, "L3" gives "UNIL3". Otherwise
            // the configured name is used, or else the fallback text. The location comes from the
            // configuration, or else from the Paga.
            const string paraAlmox = "99991";
            var cndeqLocConfig = cnDeDemaisEquipes?.CndeqLocCod ?? paga.PagaLocCod;
            var lidoEquipe = (!string.IsNullOrEmpty(cndeqLocConfig) && (paraPorto || equipeAdp == paraAlmox) && "CCLFAT" != cndeqLocConfig)
                ? "UNI" + cndeqLocConfig
                : (cnDeDemaisEquipes?.CndeqNome ?? "TRecebidaEquipeaz");

            var valorEquipeIMDResp = await ObterEquipeImdAsync();

            // Without the IMD team setting no alert is produced.
            if (valorEquipeIMDResp is null)
                return resultado;

            // Local copies of the hepid constants and team flags, used by the Ips filter that
            // follows.
            const string hepidPostoCom2    = hepidPostoCom;
            const string hepidBancoSangue2 = hepidBancoSangue;
            var paraPorto2                 = paraPorto;
            var paraMedico2                = paraMedico;
            var equipeAdp2                 = equipeAdp;

            // The patient's IPs, linked through PacRioId as in VerificarAlergiasPacienteAsync,
            // newest first.
            var ipsCandidatos = await _context.Ips
                .Where(ip => ip.IpHepid != null && ip.IpHepid.Contains(ipHepid))
                .Join(_context.Pacs.Where(pac => pac.PacReg == pacReg), ip => ip.IpRioId, pac => pac.PacRioId, (ip, pac) => ip)
                .OrderByDescending(ip => ip.IpNum)
                .ToListAsync();

            // Takes the newest candidate that is not excluded. A candidate is excluded when it has
            // the first hepid constant and paraPorto is false, or the second and paraMedico is
            // false. Every candidate is excluded when paraMedico is true and the team code is not
            // 12 characters long. For example, team "99999" sets paraMedico but has 5 characters,
            // so igIp becomes null and the result is empty. The candidates matched their hepid by
            // substring (Contains), so longer codes that include it also qualify.
            var igIp = ipsCandidatos.FirstOrDefault(ip =>
                !((ip.IpHepid == hepidPostoCom2 && !paraPorto2)
                || ((ip.IpHepid == hepidBancoSangue2 && !paraMedico2) || (paraMedico2 && equipeAdp2.Length != 12))));

            if (igIp == null)
                return resultado;

            // When the chosen row has no IpPacReg, the Paga's Apm and number take the place of the
            // key used for the Hsp and Ips lookups below.
            var ipPacRegForHsp = igIp.IpPacReg;
            decimal? ipNumForHsp = ipPacRegForHsp is not null ? igIp.IpNum : null;
            if (ipPacRegForHsp is null)
            {
                ipPacRegForHsp = paga.PagaApm;
                ipNumForHsp = paga.PagaNum;
            }

            // Checks whether the key has an Ips row with the chosen hepid, "9999", or the second
            // constant.
            var achoIp = await _context.Ips
                .AnyAsync(ip => ip.IpPacReg == ipPacRegForHsp
                             && ip.IpNum == ipNumForHsp
                             && (ip.IpHepid == ipHepid || ip.IpHepid == "9999" || ip.IpHepid == hepidBancoSangue));

            var strArs = string.Empty;
            // When no such row exists, strArs is taken in two steps: the Hsp for the key, then the
            // Hsp with the fixed patient number and a HspNum equal to the first one's
            // HspDecidiuFicarLeito. strArs stays "" when either step finds nothing.
            if (!achoIp)
            {
                const int decidiuStrArs = 67305;
                var hsp1 = await _context.Hsps.FirstOrDefaultAsync(h => h.HspPac == ipPacRegForHsp && h.HspNum == ipNumForHsp);
                if (hsp1 is not null)
                {
                    var hsp2 = await _context.Hsps.FirstOrDefaultAsync(h => h.HspPac == decidiuStrArs && h.HspNum == hsp1.HspDecidiuFicarLeito);
                    if (hsp2 is not null)
                        strArs = hsp2.HspStrCod ?? string.Empty;
                }
            }

            var ipSemIpHepid = ipsCandidatos.FirstOrDefault(ip => ip.IpHepid == null) is { } ipNH
                ? ipNH
                : null;

            // These two flags later decide the CPLPN/EFC exclusion and the EFCFORMA branch.
            bool bancoGlobal = igIp.IpHepid == hepidBancoSangue && equipeAdp == paraAlmox;
            bool postoLocal  = igIp.IpHepid == hepidPostoCom && equipeAdp.Length != 12;
            if ((bancoGlobal || postoLocal) && ipSemIpHepid != null)
                igIp = ipSemIpHepid;

            // Takes the rule whose ticket or context equals the row's observation, preferring the
            // highest OptipRegra. It is null when none exists.
            var igOptipRegra = await _context.Optips
                .Where(o => o.OptipTicket == igIp.IpObservacao
                            || o.OptipContext == igIp.IpObservacao)
                .OrderByDescending(o => o.OptipRegra)
                .FirstOrDefaultAsync();

            const string strHospital = "999";

            // The trimmed hepid is compared with the listed codes. The query for this key, sector
            // "999" and those codes is only built here and runs at each awaited use below.
            var ipHepidNormalizado = igIp.IpHepid?.Trim();
            var ipHepidCandidatos = _context.Ips
                .Where(ip => ip.IpPacReg == ipPacRegForHsp
                             && ip.IpStrCod == strHospital
                             && ip.IpNum    == ipNumForHsp
                             && (ip.IpHepid == ipHepid
                                 || ip.IpHepid == hepidPostoCom2
                                 || ip.IpHepid == hepidBancoSangue2
                                 || ip.IpHepid == "99990"
                                 || ip.IpHepid == "999299998"))
                .OrderByDescending(ip => ip.IpNum)
                .AsNoTracking();

            var ipTolerado = await ipHepidCandidatos
                .Select(ip => new {
                    ip.IpHepid,
                    HepidNormalizado = ip.IpHepid.Trim()
                })
                .Where(x => ipHepidNormalizado == ipHepid
                            || ipHepidNormalizado == hepidPostoCom2
                            || ipHepidNormalizado == hepidBancoSangue2
                            || ipHepidNormalizado == "99990"
                            || ipHepidNormalizado == "999299998")
                .OrderByDescending(x => ipNumForHsp)
                .Select(x => x.IpHepid)
                .FirstOrDefaultAsync();

            // When no tolerated code was chosen and the row has no hepid, the first code that the
            // query returns is used.
            if (ipTolerado == null && ipHepidNormalizado == null)
            {
                ipTolerado = await ipHepidCandidatos
                    .Select(x => x.IpHepid)
                    .FirstOrDefaultAsync();
            }

            // A tolerated code different from the current hepid reloads igIp as the row with that
            // key and code. The code was just read for this same key, so FirstAsync finds a row
            // unless the data changed in between.
            if (ipTolerado is not null && ipTolerado.Trim() != ipHepidNormalizado)
            {
                igIp = await _context.Ips
                    .AsNoTracking()
                    .FirstAsync(ip => ip.IpPacReg == ipPacRegForHsp
                                      && ip.IpNum == ipNumForHsp
                                      && ip.IpHepid == ipTolerado);
            }

            // codigo 0 means no alert. Each branch below may set a code and up to four message
            // parts.
            int codigo = 0;
            string textoPrio = string.Empty, textoCoPart = string.Empty,
                   msg1 = string.Empty, msg2 = string.Empty,
                   msg3 = string.Empty, msg4 = string.Empty;

            // This path applies when the banco constant is in use and the row's number plus one
            // differs from the key number. The current number comes from Altas.AltaUltNumIp, or
            // else from the highest banco IpNum. Code 2 is set when the key number plus one equals
            // it; for example, key 4 and a current number of 5 give code 2.
            if (igIp.IpNum != null && igIp.IpNum + 1m != ipNumForHsp && igIp.IpPacReg == ipPacRegForHsp
                && ipHepid == hepidBancoSangue)
            {
                decimal numIpAtual;
                var alta = await _context.Altas
                    .AsNoTracking()
                    .FirstOrDefaultAsync(a => a.AltaPacReg == igIp.IpPacReg && a.AltaHspNum == igIp.IpHspNum);
                if (alta is not null)
                    numIpAtual = alta.AltaUltNumIp ?? 0;
                else
                {
                    numIpAtual = await _context.Ips
                        .Where(ip => ip.IpPacReg == igIp.IpPacReg
                                     && ip.IpHspNum == igIp.IpHspNum
                                     && ip.IpHepid == hepidBancoSangue)
                        .MaxAsync(ip => (decimal?)ip.IpNum) ?? 0;
                }

                if (igIp.IpNum != null && ipNumForHsp + 1m == numIpAtual)
                {
                    codigo = 2;
                    msg1 = igIp.IpHepid;
                }
            }

            // Rows with either hepid constant take code 2 with the hepid, whatever the previous
            // block did.
            if (igIp.IpHepid == hepidBancoSangue)
            {
                codigo = 2;
                msg1 = igIp.IpHepid;
            }
            else if (igIp.IpHepid == hepidPostoCom)
            {
                codigo = 2;
                msg1 = igIp.IpHepid;
            }
            else
            {
                // An active external configuration is looked up by strArs. An empty strArs matches
                // only a row whose external code is also empty.
                var externo = await _context.CnDeExternoCcihs
                    .FirstOrDefaultAsync(e => e.CndeexExterno == strArs && e.CndeexAtivoInativoAll == "Ativo");

                // An external entry gives code 1 unless the rule is CPLPN, EFC or EFCFORMA. The
                // second message is the external team, trimmed, or else lidoEquipe.
                if (externo != null
                    && !(igOptipRegra != null
                         && igOptipRegra.OptipInteracao is "CPLPN" or "EFC" or "EFCFORMA"))
                {
                    codigo = 1;
                    msg1 = valorEquipeIMDResp;
                    msg2 = externo.CndeexEq is not null
                        ? externo.CndeexEq.TrimEnd()
                        : lidoEquipe;
                }
                else if (igOptipRegra != null)
                {
                    // Rule values not listed leave codigo as the earlier steps set it.
                    switch (igOptipRegra.OptipInteracao)
                    {
                        case "DCAVISAR":
                            // DCAVISAR needs the rule's first ticket to equal the observation and
                            // a second ticket to exist. The second ticket becomes the message.
                            if (igOptipRegra.OptipTicket != null
                                && igOptipRegra.OptipTicket == igIp.IpObservacao
                                && igOptipRegra.OptipTicket2 != null)
                            {
                                codigo = 3;
                                msg1 = igOptipRegra.OptipTicket2;
                            }
                            break;

                        case "CPLPN":
                        case "EFC":
                            // CPLPN gives code 4 and EFC gives code 5. Both need the matching
                            // ticket and a second ticket, and are suppressed by either team flag,
                            // by the IMD team itself, by an external entry, or by ticket 3 or 4
                            // matching the observation.
                            if (igOptipRegra.OptipTicket != null
                                && igOptipRegra.OptipTicket == igIp.IpObservacao
                                && igOptipRegra.OptipTicket2 != null
                                && !((bancoGlobal || postoLocal) || equipeAdp == valorEquipeIMDResp
                                     || externo != null
                                     || igOptipRegra.OptipTicket3 == igIp.IpObservacao
                                     || igOptipRegra.OptipTicket4 == igIp.IpObservacao))
                            {
                                codigo = igOptipRegra.OptipInteracao == "CPLPN" ? 4 : 5;
                                msg1 = valorEquipeIMDResp;
                                msg2 = igOptipRegra.OptipTicket2;
                                msg3 = igOptipRegra.OptipTicket3;
                                msg4 = igOptipRegra.OptipTicket4;
                            }
                            break;

                        case "EFCFORMA":
                            // Either team flag gives code 1 with ticket 3 and lidoEquipe.
                            // Otherwise code 1 needs a matching ticket, a second ticket, and a
                            // team that is not the IMD team.
                            if (bancoGlobal || postoLocal)
                            {
                                codigo = 1;
                                msg1 = igOptipRegra.OptipTicket3;
                                msg2 = lidoEquipe;
                            }
                            else if (igOptipRegra.OptipTicket == igIp.IpObservacao
                                     && igOptipRegra.OptipTicket2 != null
                                     && equipeAdp != valorEquipeIMDResp)
                            {
                                codigo = 1;
                                msg1 = valorEquipeIMDResp;
                                msg2 = igOptipRegra.OptipTicket2;
                            }
                            break;
                    }
                }
            }

            if (codigo == 0)
                return resultado;

            switch (codigo)
            {
                case 1:
                    // Trim drops the appended "\r" together with any spaces around msg1, and three
                    // spaces then separate it from msg2. For example, msg1 "E1 " and msg2 "X" give
                    // the prefix, then "E1   X".
                    textoPrio      = "IMD Radiologia - " + $"{msg1}\r". Trim() + "   " + msg2;
                    textoCoPart    = "IMD Radiologia";
                    resultado.Add(new DTOInteracaoImd { Codigo = codigo, TextoPrioritario = textoPrio, TextoParaCoParticip = textoCoPart });
                    break;

                case 3:
                    textoPrio       = msg1;
                    resultado.Add(new DTOInteracaoImd { Codigo = codigo, TextoPrioritario = textoPrio });
                    break;

                case 5:
                    textoPrio      = "SERVCLINICOS" + msg1;
                    textoCoPart    = "SERVCLINICOS - ENCERRAR SOBRE CONSUMO meses anteriores";
                    resultado.Add(new DTOInteracaoImd { Codigo = codigo, TextoPrioritario = textoPrio, TextoParaCoParticip = textoCoPart });
                    break;

                // Codes 2 and 4 reach this branch. textoPrio still holds its starting empty string
                // for them.
                default:
                    resultado.Add(new DTOInteracaoImd { Codigo = codigo, TextoPrioritario = textoPrio });
                    break;
            }

            return resultado;
        }

        /// <summary>
        /// The client's responsible IMD team, from its settings (ASSIST / IMD_EQUIPE); null when the
        /// setting is missing.
        /// </summary>
        private async Task<string> ObterEquipeImdAsync()
            => await _context.Inis
                .AsNoTracking()
                .Where(i => i.IniIngCod == "ASSIST" && i.IniCod == "IMD_EQUIPE")
                .Select(i => i.IniValor)
                .FirstOrDefaultAsync();
    }
}
