/*
 * Builds the data for an odontogram's side panel and for its header.
 * BuscaProcedimentosQuadroLateral assembles raw SQL in a StringBuilder. It picks tooth or arch
 * joins, plus extra filters, from isDente and tipo, runs the query through _databaseSmart with
 * Dapper parameters, and maps each dynamic row to a DTOQuadroLateralItem.
 * BuscarCabecalhoOdontograma uses an EF Core context to join Odontos with Psvs, maps the Odonto
 * entity to DTOOdontogramaBusca, and then copies in the PSV name. Each method creates its own
 * context from the factory and disposes it before returning.
 */
using Dapper;
using Microsoft.EntityFrameworkCore;
using Smart.Business.DTO.OdontogramaMod;
using Smart.Business.Enumerador;
using Smart.Business.Extensao;
using Smart.Business.UTIL;
using Smart.Database.Context;
using System.Text;

namespace Smart.Business.BLL.OdontogramaMod
{
    public partial class BLLOdontograma: BLL
    {
        #region Dependencias
        /// <summary>
        /// Factory rather than a single context: each call creates a short-lived context inside a
        /// using block, so no context is shared between calls.
        /// </summary>
        private readonly IDbContextFactory<SmartDbOdontoContext> _smartDbOdontoContext;
        #endregion
        /// <summary>
        /// Busca os procedimentos do quadro lateral (NF, RP, OG)
        /// </summary>
        /// <param name="odontoCod">Codigo do Odontograma</param>
        /// <param name="ogpCod">Codigo do Grupo</param>
        /// <param name="tipo">0=Todos, 1=Superior, 2=Inferior (para dentes). Para arcadas: Arcada_Cod</param>
        /// <param name="isDente">True se for busca de dentes, False se for busca de arcadas</param>
        /// <returns>Lista de DTOs</returns>
        private List<DTOQuadroLateralItem> BuscaProcedimentosQuadroLateral(int odontoCod, int ogpCod, int tipo, bool isDente)
        {
            using (var db = _smartDbOdontoContext.CreateDbContext())
            {
                // Values are bound as parameters, not concatenated into the SQL text; @tipoParam
                // is added only in the branches whose SQL refers to it.
                var param = new DynamicParameters();
                param.Add("@odontoCod", odontoCod);
                param.Add("@ogpCod", ogpCod);

                var sql = new StringBuilder();

                // DISTINCT collapses the repeated rows that the joins can produce for the same
                // procedure, group, observation and status.
                sql.Append(@"
                            SELECT DISTINCT
                            smk.smk_nome AS NomeProcedimento,
                            ogp.ogp_descr AS NomeGrupo,
                            odonto_plano.observacao AS ObservacaoPlano,
                            odonto_plano.plano_status AS StatusProcedimento");

                if (isDente)
                {
                    // For each procedure (smk_cod plus smk_tipo), the subquery gathers the
                    // dente_fdi of teeth with dente_arcada = 2 in the same odontogram and group.
                    // FOR XML PATH concatenates them, and STUFF(..., 1, 2, '') drops the leading
                    // separator, so ", 31, 41" becomes "31, 41".
                    sql.Append(@",
                                dente.dente_fdi AS NomeDente,
                                (
                                    SELECT STUFF((
                                        SELECT DISTINCT ', ' + CAST(dente_f.dente_fdi AS NVARCHAR(MAX))
                                        FROM
                                            odonto_plano AS odonto_plano_f
                                            INNER JOIN odonto_dente AS odonto_dente_f ON odonto_plano_f.odonto_dente_cod = odonto_dente_f.odonto_dente_cod
                                            INNER JOIN dente AS dente_f ON odonto_dente_f.dente_cod = dente_f.dente_su
                                            INNER JOIN smk AS smk_f ON odonto_plano_f.smk_cod = smk_f.smk_cod AND odonto_plano_f.smk_tipo = smk_f.smk_tipo
                                        WHERE
                                            dente_f.dente_arcada = 2
                                            AND odonto_plano_f.odonto_cod = @odontoCod
                                            AND odonto_plano_f.ogp_cod = @ogpCod
                                            AND smk_f.smk_cod = smk.smk_cod
                                            AND smk_f.smk_tipo = smk.smk_tipo
                                        FOR XML PATH(''), TYPE).value('.', 'NVARCHAR(MAX)'), 1, 2, '')
                                ) AS DentesRelacionados");

                    // JOIN com a tabela dente
                    sql.Append(@"
                                FROM
                                    odonto_plano
                                    INNER JOIN odonto_dente ON odonto_plano.odonto_dente_cod = odonto_dente.odonto_dente_cod
                                    INNER JOIN dente ON odonto_dente.dente_cod = dente.dente_su");
                }
                else
                {
                    // JOIN com a tabela de arcada
                    sql.Append(@"
                                FROM
                                    odonto_plano
                                    INNER JOIN odonto_arcada ON odonto_plano.odonto_arcada_cod = odonto_arcada.odonto_arcada_cod
                                    INNER JOIN dente_arcada ON odonto_arcada.arcada_cod = dente_arcada.arcada_cod");
                }

                // Continuação do SQL (JOINs comuns e WHERE comuns)
                sql.Append(@"
                            INNER JOIN ogp ON odonto_plano.ogp_cod = ogp.ogp_id
                            INNER JOIN smk ON odonto_plano.smk_cod = smk.smk_cod AND odonto_plano.smk_tipo = smk.smk_tipo
                            WHERE
                                odonto_plano.odonto_cod = @odontoCod
                                AND ogp.ogp_id = @ogpCod");

                // With tipo 0, the query keeps only dente_arcada 1 rows whose procedure also
                // appears on a dente_arcada 2 tooth of this odontogram. That EXISTS check does not
                // filter by group. The arcada 2 teeth are then reported through
                // DentesRelacionados.
                if (isDente)
                {
                    if (tipo == 0)
                    {
                        sql.Append(@"
                                    AND dente.dente_arcada = 1
                                    AND EXISTS (
                                        SELECT 1 FROM odonto_plano AS f_odonto_plano
                                            INNER JOIN odonto AS f_odonto ON f_odonto_plano.odonto_cod = f_odonto.odonto_cod
                                            INNER JOIN odonto_dente AS f_odonto_dente ON f_odonto_plano.odonto_dente_cod = f_odonto_dente.odonto_dente_cod
                                            INNER JOIN dente AS f_dente ON f_odonto_dente.dente_cod = f_dente.dente_su
                                        WHERE
                                            f_odonto.odonto_cod = @odontoCod
                                            AND f_dente.dente_arcada = 2
                                            AND odonto_plano.smk_cod = f_odonto_plano.smk_cod
                                            AND odonto_plano.smk_tipo = f_odonto_plano.smk_tipo
                                    )");
                    }
                    else if (tipo == 1 || tipo == 2)
                    {
                        // Only 1 and 2 add an arch filter; any other nonzero tipo for teeth leaves
                        // the query without an arch condition.
                        sql.Append(" AND dente.dente_arcada = @tipoParam");
                        param.Add("@tipoParam", tipo);
                    }
                }
                else
                {
                    // For arches, tipo is compared directly to arcada_cod, and 0 means no arch
                    // filter.
                    if (tipo != 0)
                    {
                        sql.Append(" AND dente_arcada.arcada_cod = @tipoParam");
                        param.Add("@tipoParam", tipo);
                    }
                }

                // Rows come back as dynamic, so the SQL aliases must match the property names read
                // below exactly; a mismatch fails only at runtime.
                var query = _databaseSmart.QueryDynamic<dynamic>(sql.ToString(), param);
                return query.Select((dynamic item) =>
                {
                    var dto = new DTOQuadroLateralItem
                    {
                        NomeProcedimento = item.NomeProcedimento,
                        NomeGrupo = item.NomeGrupo,
                        ObservacaoPlano = item.ObservacaoPlano,
                        StatusProcedimento = item.StatusProcedimento,
                    };

                    if (isDente)
                    {
                        // Example: NomeDente 11 with DentesRelacionados "31, 41" gives "Dente 11,
                        // 31, 41". For arch searches, NomeDente is left unset.
                        dto.NomeDente = "Dente " + item.NomeDente;

                        string relacionados = item.DentesRelacionados;
                        // The subquery yields NULL when no related teeth exist, so the separator
                        // is appended only when there is text.
                        if (!string.IsNullOrEmpty(relacionados))
                        {
                            dto.NomeDente += ", " + relacionados;
                        }
                    }
                    return dto;
                }).ToList();
            }
        }
        /// <summary>
        /// Loads the odontogram header by code. It throws SmartWarningException when no Odonto has
        /// that code, and also when its OdontoPsvCod matches no Psv, because the join is inner.
        /// </summary>
        public DTOOdontogramaBusca BuscarCabecalhoOdontograma(int odontoCod)
        {
            using (var db = _smartDbOdontoContext.CreateDbContext())
            {
                // Executa a query fazendo o JOIN
                var resultado = (from odonto in db.Odontos
                                 join psv in db.Psvs
                                 on odonto.OdontoPsvCod equals psv.PsvCod
                                 where odonto.OdontoCod == odontoCod
                                 select new
                                 {
                                     // The whole entity is selected so the mapper can fill every
                                     // mapped field; only the name is taken from the joined Psv.
                                     odonto, // Pega a entidade Odonto completa
                                     psv.PsvNome // Pega apenas a descrição do PSV
                                 }).FirstOrDefault();

                // FirstOrDefault returns null when the join finds nothing, which turns into the
                // warning here instead of a null reference later.
                if (resultado == null)
                    throw new SmartWarningException("Registro não encontrado");

                // Usa o método Map existente para converter a Entidade principal no DTO
                var dtoRetorno = Mapper.Map<Database.Models.Odonto, DTOOdontogramaBusca>(resultado.odonto);

                // Preenche a propriedade que veio do Join manually
                dtoRetorno.PsvNome = resultado.PsvNome;

                // PsvNome is assigned after Map, so the joined value is the one the returned DTO
                // carries.
                return dtoRetorno;
            }
        }
    }
}
