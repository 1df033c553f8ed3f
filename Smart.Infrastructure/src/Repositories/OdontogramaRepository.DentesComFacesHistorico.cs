/*
 * Builds, for a set of already-filtered odontogram tooth records, a history view that pairs each
 * record with its tooth definition and up to six face records (left, right, top, low, center,
 * fundo). Tooth definitions and the odontogram's face rows are each loaded with one no-tracking
 * query, and the join then runs in memory with LINQ to Objects. A face slot is null when no face
 * row matches it. The result has the same tuple shape as an equivalent EF query would give.
 */
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public partial class OdontogramaRepository : IOdontogramaRepository
    {
        /// <summary>
        /// Returns an empty list for null or empty input without touching the database. Any record
        /// whose DenteCod has no matching Dente row is dropped, because the tooth join is an inner
        /// join. If more than one face row matches a slot, or a DenteCod appears on several Dente
        /// rows, that record appears once per combination rather than once.
        /// </summary>
        public async Task<List<(OdontoDente OdontoDente, Dente Dente, OdontoDenteFace FaceLeft, OdontoDenteFace FaceRight, OdontoDenteFace FaceTop, OdontoDenteFace FaceLow, OdontoDenteFace FaceCenter, OdontoDenteFace FaceFundo)>> BuscarOdontoDentesComFacesParaHistoricoAsync(
    List<OdontoDente> odontoDentesFiltrados)
        {
            // 1) validações rápidas
            if (odontoDentesFiltrados == null || !odontoDentesFiltrados.Any())
                return new();

            // 2) descobre os códigos de dentes e o odontogramaCod (assumindo filtro por 1 odontogramaCod)
            var denteCods = odontoDentesFiltrados.Select(x => x.DenteCod).Distinct().ToList();
            // Faces are loaded only for the first element's OdontogramaCod, so all elements are
            // expected to share it. An element with a different code still joins on its own
            // OdontogramaCod, finds no loaded faces, and gets null in all six slots.
            var odontoCod = odontoDentesFiltrados.First().OdontogramaCod;

            // 3) busca os dentes e mantém SOMENTE os dos códigos necessários
            var dentes = await _context.Dentes
                .AsNoTracking()
                .ToListAsync();

            // Keeps only teeth referenced by the input. The Contains test scans denteCods linearly
            // for each tooth, but the distinct list stays small.
            dentes = dentes
                .Where(d => denteCods.Contains(d.DenteCod))
                .ToList();

            // 4) busca TODAS as faces do odontograma de uma vez (uma ida no banco)
            var faces = await _context.OdontoDenteFaces
                .AsNoTracking()
                .Where(f => f.OdontoCod == odontoCod)
                .ToListAsync();

            // 5) LEFT JOIN em memória usando join API (mais fiel à query LINQ)
            var query =
                from odontoDentes in odontoDentesFiltrados
                join dente in dentes
                    on odontoDentes.DenteCod equals dente.DenteCod
                join faceLeft in faces
                    on new { Face = dente.DenteFaceLeft, Odonto = odontoDentes.OdontogramaCod, Dente = dente.DenteCod }
                    equals new { Face = faceLeft.FaceCod, Odonto = faceLeft.OdontoCod, Dente = faceLeft.DenteCod }
                    into faceLeftJoin
                from faceLeft in faceLeftJoin.DefaultIfEmpty()

                join faceRight in faces
                    on new { Face = dente.DenteFaceRight, Odonto = odontoDentes.OdontogramaCod, Dente = dente.DenteCod }
                    equals new { Face = faceRight.FaceCod, Odonto = faceRight.OdontoCod, Dente = faceRight.DenteCod }
                    into faceRightJoin
                from faceRight in faceRightJoin.DefaultIfEmpty()

                join faceTop in faces
                    on new { Face = dente.DenteFaceTop, Odonto = odontoDentes.OdontogramaCod, Dente = dente.DenteCod }
                    equals new { Face = faceTop.FaceCod, Odonto = faceTop.OdontoCod, Dente = faceTop.DenteCod }
                    into faceTopJoin
                from faceTop in faceTopJoin.DefaultIfEmpty()

                join faceLow in faces
                    on new { Face = dente.DenteFaceLow, Odonto = odontoDentes.OdontogramaCod, Dente = dente.DenteCod }
                    equals new { Face = faceLow.FaceCod, Odonto = faceLow.OdontoCod, Dente = faceLow.DenteCod }
                    into faceLowJoin
                from faceLow in faceLowJoin.DefaultIfEmpty()

                join faceCenter in faces
                    on new { Face = dente.DenteFaceCenter, Odonto = odontoDentes.OdontogramaCod, Dente = dente.DenteCod }
                    equals new { Face = faceCenter.FaceCod, Odonto = faceCenter.OdontoCod, Dente = faceCenter.DenteCod }
                    into faceCenterJoin
                from faceCenter in faceCenterJoin.DefaultIfEmpty()

                join faceFundo in faces
                    on new { Face = dente.DenteFaceFundo, Odonto = odontoDentes.OdontogramaCod, Dente = dente.DenteCod }
                    equals new { Face = faceFundo.FaceCod, Odonto = faceFundo.OdontoCod, Dente = faceFundo.DenteCod }
                    into faceFundoJoin
                from faceFundo in faceFundoJoin.DefaultIfEmpty()

                select new
                {
                    // Each face slot matches on three keys: the face code stored on the tooth
                    // definition for that position, the odontogram, and the tooth. For example, a
                    // tooth 11 whose DenteFaceLeft is 3 gets the face row with FaceCod 3, the same
                    // OdontoCod and DenteCod 11 as FaceLeft.
                    odontoDentes,
                    dentes = dente,
                    faceLeft,
                    faceRight,
                    faceTop,
                    faceLow,
                    faceCenter,
                    faceFundo
                };

            // 6) transforma no mesmo tupla-resultado do EF
            return query
                .ToList()
                .Select(x => (
                    x.odontoDentes,
                    x.dentes,
                    x.faceLeft,
                    x.faceRight,
                    x.faceTop,
                    x.faceLow,
                    x.faceCenter,
                    faceFundo: x.faceFundo
                ))
                .ToList();
        }
    }
}
