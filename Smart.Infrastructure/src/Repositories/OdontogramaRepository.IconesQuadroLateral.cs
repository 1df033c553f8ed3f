/*
 * Builds an odontogram's side panel by sorting the icons of its plans into three columns: arch 1
 * only, both arches, and arch 2 only. For each column it assembles one SQL string, working either
 * through individual teeth or through whole arches depending on the query kind. All three passes
 * share one parameter object. Each returned icon flagged for the panel gets its procedures loaded
 * by BuscarProcedimentosQuadroLateralAsync, which receives the same column code, so that lookup
 * has to follow the arch split used here.
 */
using Dapper;
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO;
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Interfaces.Repositories;
using System.Text;

namespace Smart.Infrastructure.Persistence.Repositories;

public partial class OdontogramaRepository : IOdontogramaRepository
{
    /// <summary>
    /// When nothing matches, the result holds empty lists rather than nulls. Each accepted icon
    /// triggers its own awaited procedure lookup, one after another, so the time taken grows with
    /// the number of icons.
    /// </summary>
    public async Task<DTOQuadroLateralOdontograma> ObterQuadroLateral(int odontoCod, bool? deciduo, string tipoConsulta)
    {
        // All three lists are created up front, so callers can read C1, C2 and C3 without null
        // checks even when a column has no icons.
        var quadro = new DTOQuadroLateralOdontograma
        {
            C1 = new List<DTOQuadroLateralIcone>(),
            C2 = new List<DTOQuadroLateralIcone>(),
            C3 = new List<DTOQuadroLateralIcone>()
        };

        var parametros = new DynamicParameters();
        parametros.Add("@odontoCod", odontoCod);
        // Only an explicit false selects permanent teeth ("N"); both true and null map to "S".
        // Only the tooth query references this flag.
        parametros.Add("@deciduo", deciduo == false ? "N" : "S");

        // The column code is 1 for arch 1 only, 0 for an icon present on both arches and 2 for
        // arch 2 only. The parameter object is reused across passes, so @tipo and @tipoAlternativo
        // set in one pass are still present in later ones. The both-arches query does not
        // reference them.
        foreach (var tipo in new int[] { 1, 0, 2 })
        {
            var sql = new StringBuilder();

            // distinct collapses an icon planned on several teeth or arches into one row per pass.
            sql.Append($@"
                select distinct
                    ogp.ogp_id,
                    ogp.ogp_img,
                    ogp.ogp_local_img
                from odonto_plano");

            // Dentes finds the arch through each planned tooth and filters on deciduous status.
            // Arcada finds it through the plan's arch record and ignores that status.
            if (tipoConsulta == "Dentes")
            {
                sql.Append(@"
                    inner join odonto on odonto_plano.odonto_cod = odonto.odonto_cod
                    inner join odonto_dente on odonto_plano.dente_cod = odonto_dente.dente_cod and odonto_plano.odonto_cod = odonto_dente.odontograma_cod
                    inner join dente on odonto_dente.dente_cod = dente.dente_cod and dente.dente_deciduo = @deciduo
                    inner join ogp on odonto_plano.ogp_cod = ogp.ogp_id
                    where odonto.odonto_cod = @odontoCod");

                // Starts from arch 1 and keeps only rows that have a counterpart on arch 2, so
                // each shared icon is found once. Here a counterpart is a plan with the same
                // ogp_cod, that is the same icon.
                if (tipo == 0)
                {
                    sql.Append(@"
                        and dente.dente_arcada = 1
                        and exists (
                            select 1 from odonto_plano as f_odonto_plano
                                inner join odonto as f_odonto on f_odonto_plano.odonto_cod = f_odonto.odonto_cod
                                inner join odonto_dente as f_odonto_dente on f_odonto_plano.dente_cod = f_odonto_dente.dente_cod and f_odonto_plano.odonto_cod = f_odonto_dente.odontograma_cod
                                inner join dente as f_dente on f_odonto_dente.dente_cod = f_dente.dente_cod
                            where f_odonto.odonto_cod = @odontoCod
                                and f_dente.dente_arcada = 2
                                and odonto_plano.ogp_cod = f_odonto_plano.ogp_cod
                        )");
                }
                else
                {
                    // Caso 2: Busca por tipo e remove se a mesma condição for encontrada em outro tipo
                    sql.Append(@"
                        and dente.dente_arcada = @tipo
                        and not exists (
                            select 1
                            from odonto_plano as f_odonto_plano
                            inner join ogp as f_ogp on f_odonto_plano.ogp_cod = f_ogp.ogp_id
                            inner join odonto_dente as f_odonto_dente on f_odonto_plano.dente_cod = f_odonto_dente.dente_cod and f_odonto_plano.odonto_cod = f_odonto_dente.odontograma_cod
                            inner join dente as f_dente on f_odonto_dente.dente_cod = f_dente.dente_cod
                            where f_ogp.ogp_id = ogp.ogp_id and f_dente.dente_arcada = @tipoAlternativo and f_odonto_plano.odonto_cod = @odontoCod
                        )");
                    parametros.Add("@tipo", tipo);
                    // @tipoAlternativo is the opposite arch: 2 when tipo is 1, and 1 when tipo is
                    // 2. An icon planned on both arches is therefore dropped here and is returned
                    // only by the tipo 0 pass.
                    parametros.Add("@tipoAlternativo", tipo == 1 ? 2 : 1);
                }
            }
            else if (tipoConsulta == "Arcada")
            {
                sql.Append(@"
                    inner join odonto on odonto_plano.odonto_cod = odonto.odonto_cod
                    inner join odonto_arcada on odonto_plano.odonto_arcada_cod = odonto_arcada.odonto_arcada_cod
                    inner join dente_arcada on odonto_arcada.arcada_cod = dente_arcada.arcada_cod
                    inner join ogp on odonto_plano.ogp_cod = ogp.ogp_id
                    where odonto.odonto_cod = @odontoCod");

                // Same shared-arch rule as the tooth query: a counterpart is any arch 2 plan with
                // the same ogp_cod.
                if (tipo == 0)
                {
                    sql.Append(@"
                        and dente_arcada.arcada_cod = 1
                        and exists (
                            select 1
                            from odonto_plano as odonto_plano_2
                            inner join odonto as odonto_2 on odonto_plano_2.odonto_cod = odonto_2.odonto_cod
                            inner join odonto_arcada as odonto_arcada_2 on odonto_plano_2.odonto_arcada_cod = odonto_arcada_2.odonto_arcada_cod
                            inner join dente_arcada as dente_arcada_2 on odonto_arcada_2.arcada_cod = dente_arcada_2.arcada_cod
                            inner join ogp on odonto_plano_2.ogp_cod = ogp.ogp_id
                            where odonto_2.odonto_cod = @odontoCod
                            and dente_arcada_2.arcada_cod = 2
                            and odonto_plano_2.ogp_cod = odonto_plano.ogp_cod
                        )");
                }
                else
                {
                    // Caso 2: Busca por tipo e remove se a mesma condição for encontrada em outro tipo
                    sql.Append(@"
                        and dente_arcada.arcada_cod = @tipo
                        and not exists (
                            select 1
                            from odonto_plano as f_odonto_plano
                            inner join odonto as f_odonto on f_odonto_plano.odonto_cod = f_odonto.odonto_cod
                            inner join odonto_arcada as f_odonto_arcada on f_odonto_plano.odonto_arcada_cod = f_odonto_arcada.odonto_arcada_cod
                            inner join dente_arcada as f_dente_arcada on f_odonto_arcada.arcada_cod = f_dente_arcada.arcada_cod
                            inner join ogp as f_ogp on f_odonto_plano.ogp_cod = f_ogp.ogp_id
                            where f_odonto.odonto_cod = @odontoCod
                                and f_dente_arcada.arcada_cod = @tipoAlternativo
                                and f_ogp.ogp_id = ogp.ogp_id
                        )");
                    // This mirrors the tooth query: with tipo 2, any icon also planned on arch 1
                    // is excluded from this pass.
                    parametros.Add("@tipo", tipo);
                    parametros.Add("@tipoAlternativo", tipo == 1 ? 2 : 1);
                }
            }

            // Each of the three columns runs its own database query.
            var grupos = _databaseSmart.QueryDynamic<dynamic>(sql.ToString(), parametros);

            foreach (var item in grupos)
            {
                // Rows with a blank image are skipped, and so are rows whose location is not "Q"
                // after trimming. Only Q-flagged icons are kept.
                if (!string.IsNullOrWhiteSpace(item.ogp_img) && item.ogp_local_img.Trim() == "Q")
                {
                    var icone = new DTOQuadroLateralIcone
                    {
                        Icone = ((string)item.ogp_img).Trim()
                    };

                    // The last argument tells the lookup whether to work per tooth (true) or per
                    // arch (false). tipo is passed on so the procedures match the column the icon
                    // lands in.
                    icone.procedimentos = tipoConsulta == "Dentes"
                        ? await BuscarProcedimentosQuadroLateralAsync(odontoCod, item.ogp_id, tipo, true)
                        : await BuscarProcedimentosQuadroLateralAsync(odontoCod, item.ogp_id, tipo, false);

                    // For example, an icon planned on one tooth of arch 1 and another of arch 2 is
                    // returned only by the tipo 0 pass and ends up in C2. An icon planned only on
                    // arch 2 lands in C3.
                    if (tipo == 1)
                        quadro.C1.Add(icone);
                    else if (tipo == 0)
                        quadro.C2.Add(icone);
                    else if (tipo == 2)
                        quadro.C3.Add(icone);
                }
            }
        }

        return quadro;
    }
}
