/*
 * Reads the teeth of one odontogram chart through the EF Core context and shapes them for callers.
 * Both queries left-join the chart's tooth rows to the tooth catalog on the tooth code and sort by
 * DenteInci. The second method first loads the chart's face-status rows and the whole face catalog
 * into memory. Then, for each tooth, it gets five face codes from DTOOdontoDenteTopoCores and
 * looks up each face's name and its status for that tooth in those lists. The only state the
 * methods share is _context.
 */
using Dapper;
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public partial class OdontogramaRepository : IOdontogramaRepository
    {
        /// <summary>
        /// Returns one tuple per tooth on the chart. Despite the tuple name DentePalmer, the first
        /// item holds d.DenteCod.
        /// </summary>
        public async Task<List<(int DentePalmer, int OdontogramaCod, string Deciduo)>> BuscarOdontoDentesComDentesPorOdontogramaAsync(int odontoCod)
        {
            var ctx = _context;
            // The group join followed by DefaultIfEmpty forms a left join, so the chart's
            // OdontoDentes rows drive the result rather than the catalog.
            var result = await (from od in ctx.OdontoDentes
                                join d in ctx.Dentes on
                                    od.DenteCod equals d.DenteCod into gj
                                from d in gj.DefaultIfEmpty()
                                where od.OdontogramaCod == odontoCod
                                orderby d.DenteInci
                                select new
                                {
                                    // DenteDeciduo is normalized: "S" stays "S", and any other
                                    // value, null included, becomes "N".
                                    d.DenteCod,
                                    od.OdontogramaCod,
                                    DenteDeciduo = d.DenteDeciduo == "S" ? "S" : "N"
                                } into x
                                select new
                                {
                                    x.DenteCod,
                                    x.OdontogramaCod,
                                    x.DenteDeciduo
                                }).ToListAsync();

            // The tuple conversion happens in memory after ToListAsync because C# tuple literals
            // cannot appear inside the query expression tree.
            return result.Select(x => (x.DenteCod, x.OdontogramaCod, x.DenteDeciduo)).ToList();
        }

        /// <summary>
        /// A null denteSu returns every tooth on the chart, and a value keeps only the tooth with
        /// that code; either way the order is by DenteInci.
        /// </summary>
        public async Task<List<DTOOdontoDenteBusca>> BuscarDentesAsync(int odontoCod, int? denteSu)
        {
            var ctx = _context;
            // The chart's face rows are loaded once, so the per-tooth lookups below search this
            // list instead of issuing a query per face.
            var facesOdonto = 
                    await (from df in ctx.OdontoDenteFaces
                           where df.OdontoCod == odontoCod
                           orderby df.DenteCod
                           select df).ToListAsync();
            // The whole face catalog is loaded, and BuscarFaceNome falls back to "" when a code
            // has no matching face.
            var listaFaces =
                    await (from f in ctx.Faces
                           orderby f.FaceCod
                           select f).ToListAsync();
            string BuscarFaceNome(int codFace) =>
                listaFaces.FirstOrDefault(x => x.FaceCod == codFace)?.FaceNome ?? "";

            // This query is materialized with ToList before the denteSu filter, so the filtering
            // runs in memory over the full chart.
            var todosDentes =
                (from od in ctx.OdontoDentes
                 join d in ctx.Dentes on
                     od.DenteCod equals d.DenteCod into gj
                 from d in gj.DefaultIfEmpty()
                 where od.OdontogramaCod == odontoCod
                 orderby d.DenteInci
                 select new
                 {
                     d.DenteCod,
                     d.DenteInci,
                     od.OdontogramaCod,
                     d.DenteNome,
                     d.DenteExcluido,
                     d.DenteDeciduo,
                     d.DenteLimite,
                     od.OdontoDenteCir,
                     od.OdontoDenteCol,
                     d.DenteArcad,
                     d.DenteNumero,
                     d.DenteSequência,
                     od.DenteNumeroSuperinumerario
                 }).ToList();


            // When denteSu is given, keeps only that tooth. When null, every tooth on the chart
            // is returned.
            var listaDentes = denteSu != null ?
                todosDentes.Where(x => x.DenteCod == denteSu).ToList() : todosDentes;


            // The five face codes come from calls that take no tooth data as arguments. The status
            // lookup is what ties each face to the current tooth.
            return listaDentes.Select(d =>
            {
                var codigos = DTOOdontoDenteTopoCores.RetornaCodDenteTopo();
                var codigosFaces = DTOOdontoDenteTopoCores.RetornaCoresTopo();
                var mesio = DTOOdontoDenteTopoCores.RetornaValorTopo(codigos, 1, codigosFaces); // MESIO
                var oclusal = DTOOdontoDenteTopoCores.RetornaValorTopo(codigos, 2, codigosFaces); // OCLUSAL
                var vestibular = DTOOdontoDenteTopoCores.RetornaValorTopo(codigos, 3, codigosFaces); // VESTIBULAR
                var lingual = DTOOdontoDenteTopoCores.RetornaValorTopo(codigos, 4, codigosFaces); // LINGUAL
                var distal = DTOOdontoDenteTopoCores.RetornaValorTopo(codigos, 5, codigosFaces); // DISTAL

                // Matches chart, tooth and face code together and returns "" when no status row
                // exists. For example, a tooth with only its oclusal face recorded gets "" for the
                // other four faces.
                string BuscarFaceSituacaoCod(int codFace) =>
                    facesOdonto.FirstOrDefault(f =>
                        f.OdontoCod == odontoCod &&
                        f.DenteCod == d.DenteCod &&
                        f.FaceCod == codFace)
                    ?.FaceSituacaoCod ?? "";

                var mesioSituacaoCod = BuscarFaceSituacaoCod(mesio);
                var oclusalSituacaoCod = BuscarFaceSituacaoCod(oclusal);
                var vestibularSituacaoCod = BuscarFaceSituacaoCod(vestibular);
                var linguaSituacaoCod = BuscarFaceSituacaoCod(lingual);
                var distalSituacaoCod = BuscarFaceSituacaoCod(distal);

                // Each face's code, name and status are returned side by side, so callers need no
                // further lookups.
                return new DTOOdontoDenteBusca
                {
                    DenteCod = d.DenteCod,
                    DenteInci = d.DenteInci,
                    OdontogramaCod = d.OdontogramaCod,
                    DenteNome = d.DenteNome,
                    DenteExcluido = d.DenteExcluido,
                    DenteLimite = d.DenteLimite,
                    OdontoDenteCol = d.OdontoDenteCol,
                    OdontoDenteCir = d.OdontoDenteCir,
                    DenteArcad = d.DenteArcad,
                    DenteNumero = d.DenteNumero,
                    DenteSequencia = d.DenteSequência,
                    DenteNumeroSuperinumerario = d.DenteNumeroSuperinumerario,
                    Mesio = mesio,
                    MesioName = BuscarFaceNome(mesio),
                    MesioSituacaoCod = mesioSituacaoCod,
                    Oclusal = oclusal,
                    OclusalName = BuscarFaceNome(oclusal),
                    OclusalSituacaoCod = oclusalSituacaoCod,
                    Vestibular = vestibular,
                    VestibularName = BuscarFaceNome(vestibular),
                    VestibularSituacaoCod = vestibularSituacaoCod,
                    Lingual = lingual,
                    LingualName = BuscarFaceNome(lingual),
                    LinguaSituacaoCod = linguaSituacaoCod,
                    Distal = distal,
                    DistalName = BuscarFaceNome(distal),
                    DistalSituacaoCod = distalSituacaoCod
                };
            }).ToList();
        }
    }
}
