/*
 * Two read-only lookups over clinical record templates. Each opens and disposes its own database
 * context and returns at most ten DTOs. The first ranks templates by how often they appear in
 * clinical records, optionally limited to one patient or professional. The second lists the
 * current user's favorite templates, optionally narrowed for audio transcription. Neither method
 * changes data or shares state with the other.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Business.DTO.RegistroClinico;
using Smart.Business.Util.Controller;
using Smart.Database.Context;

namespace Smart.Business.BLL.RegistroClinico
{
    public partial class BLLRegistroClinico : BLL
    {
        /// <summary>
        /// Returns up to ten templates, most used first. A null or non-positive pacReg or psvCod
        /// turns that filter off. For example, pacReg 0 and psvCod 5 counts records of every
        /// patient written by professional 5.
        /// </summary>
        public List<DTORegistrosMaisUsados> BuscarRegistrosMaisUsados(int? pacReg, int? psvCod)
        {
            // The context is created per call and disposed on exit, so the materialized lists stay
            // usable after it closes.
            using (SmartDbRclContext factory = _smartDbRclContext.CreateDbContext())
            {
                // A record matches a template only when both code and type agree, so equal codes
                // of different types never join.
                List<DTORegistrosMaisUsados> retorno = (from rcl in factory.Rcls
                                                        join smk in factory.Smks on rcl.RclCod equals smk.SmkCod
                                                        where smk.SmkTipo == rcl.RclTpcod
                                                        && rcl.RclStat != "C"
                                                        && rcl.RclStat != "A"
                                                        && (smk.SmkLd == "03" || smk.SmkLd == "15" || smk.SmkLd == "16" || smk.SmkLd == "18" || smk.SmkLd == "90")
                                                        && (pacReg == null || pacReg <= 0 || rcl.RclPac == pacReg)
                                                        && (psvCod == null || psvCod <= 0 || rcl.RclMed == psvCod)
                                                        select new
                                                        {
                                                            smk.SmkRot,
                                                            smk.SmkNome,
                                                            smk.SmkCod,
                                                            smk.SmkTipo,
                                                            smk.SmkIndSigiloso
                                                        } into agrupamento
                                                        group agrupamento by new
                                                        {
                                                            agrupamento.SmkRot,
                                                            agrupamento.SmkNome,
                                                            agrupamento.SmkCod,
                                                            agrupamento.SmkTipo,
                                                            agrupamento.SmkIndSigiloso
                                                        } into g
                                                        orderby g.Count() descending
                                                        select new
                                                        {
                                                            // Take(10) comes before ToList, so the limit runs in
                                                            // the database and only the top ten groups are read.
                                                            // Quantidade is computed here but is not copied into
                                                            // the DTO.
                                                            g.Key.SmkRot,
                                                            g.Key.SmkNome,
                                                            g.Key.SmkCod,
                                                            g.Key.SmkTipo,
                                                            g.Key.SmkIndSigiloso,
                                                            Quantidade = g.Count()
                                                        }).AsNoTracking().Take(10).ToList().Select(retorno => new DTORegistrosMaisUsados()
                                                        {
                                                            SmkRot = retorno.SmkRot,
                                                            SmkNome = retorno.SmkNome,
                                                            SmkCod = retorno.SmkCod,
                                                            SmkTipo = retorno.SmkTipo,
                                                            SmkIndSigiloso = retorno.SmkIndSigiloso,
                                                        }).ToList();

                return retorno;
            }
        }

        /// <summary>
        /// Favorites belong to the logged-in user in claim.Usuario, not to psvCod. A template whose
        /// SmkStatus is "S" is skipped, while null counts as active.
        /// </summary>
        public List<DTORegistrosFavoritos> BuscarRegistrosFavoritos(int psvCod, string registroTranscricaoAudio = "N")
        {
            using (SmartDbRclContext factory = _smartDbRclContext.CreateDbContext())
            {
                List<DTORegistrosFavoritos> retorno = new List<DTORegistrosFavoritos>();
                // The query is only composed here and not run, so the optional Where below still
                // becomes part of the SQL.
                var query = from smk in factory.Smks
                            join smkFav in factory.SmkFavs on smk.SmkCod equals smkFav.SmkFavSmkCod
                            where smk.SmkTipo == smkFav.SmkFavSmkTipo
                            && smkFav.SmkFavUsrLogin == claim.Usuario
                            && (smk.SmkStatus == null || smk.SmkStatus != "S")
                            select new
                            {
                                smk.SmkRot,
                                smk.SmkNome,
                                smk.SmkCod,
                                smk.SmkTipo,
                                smk.SmkLd,
                                smk.SmkIndSigiloso
                            };

                // If da transcrição do audio pedindo os favoritos, filtra apenas os que vai ser utilizado
                if (registroTranscricaoAudio != null && registroTranscricaoAudio == "S")
                {
                    // Only the exact value "S" applies this narrowing. The default "N", null or
                    // any other text returns favorites of every SmkLd.
                    query = query.Where(x => x.SmkLd == "03");
                }

                // The query runs once here. No ordering is applied, so which ten favorites come
                // back when there are more is up to the database.
                foreach (var item in query.AsNoTracking().Take(10).ToList())
                {
                    retorno.Add(new DTORegistrosFavoritos
                    {
                        SmkRot = item.SmkRot,
                        SmkNome = item.SmkNome,
                        SmkCod = item.SmkCod,
                        SmkTipo = item.SmkTipo,
                        SmkLd = item.SmkLd,
                        SmkIndSigiloso = item.SmkIndSigiloso
                    });
                }

                return retorno;
            }
        }
    }
}
