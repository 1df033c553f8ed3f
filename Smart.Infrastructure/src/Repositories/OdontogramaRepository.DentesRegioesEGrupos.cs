/*
 * Reads and stages the odontogram's data through the shared EF Core `_context`. The data covers
 * the reference catalogs (teeth, faces, arches, hemiarches, sextants), each odontogram's tooth,
 * face, root and region rows, plan procedures and procedure groups. Most reads use AsNoTracking,
 * so their entities are not change-tracked. The tooth and face lookups that feed updates stay
 * tracked. The Adicionar, Atualizar and cancel methods only change the context's tracked state, so
 * nothing reaches the database until SaveChanges is called on that same context.
 * BuscarDentesPadraoAsync builds the blank chart from the tooth and face catalogs, using
 * BuscarDenteEquivalente to link each tooth to its FDI counterpart.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public partial class OdontogramaRepository : IOdontogramaRepository
    {
        /// <summary>
        /// Builds the empty chart. It runs two database queries, then projects every tooth in
        /// memory as present, with empty situations, resolved face names, no procedures and a null
        /// dentePermanente.
        /// </summary>
        public async Task<List<DTOOdontoDenteBusca>> BuscarDentesPadraoAsync()
        {
            // Busca todos os dentes do banco
            var dentes = await _context.Dentes.AsNoTracking().ToListAsync();

            // Busca todas as faces e monta um dicionário para lookup rápido
            var faces = await _context.Faces
                .AsNoTracking()
                .ToDictionaryAsync(f => f.FaceCod, f => f.FaceNome);

            // This projection runs on the loaded lists, not in SQL. GetValueOrDefault returns null
            // when a tooth's face code has no entry in the face dictionary. ToDictionaryAsync
            // throws if two Face rows share a FaceCod.
            return dentes
                .Select(dente => new DTOOdontoDenteBusca
                {
                    DenteCod = dente.DenteCod,
                    DentePalmer = dente.DentePalmer,
                    DenteDeciduo = dente.DenteDeciduo == "S" ? true : false,
                    Ausente = false,
                    situacaoL = "",
                    situacaoR = "",
                    situacaoT = "",
                    situacaoB = "", 
                    situacaoC = "", 
                    situacaoF = "",
                    nomeFaceL = faces.GetValueOrDefault(dente.DenteFaceLeft),
                    nomeFaceR = faces.GetValueOrDefault(dente.DenteFaceRight),
                    nomeFaceT = faces.GetValueOrDefault(dente.DenteFaceTop),
                    nomeFaceB = faces.GetValueOrDefault(dente.DenteFaceLow),
                    nomeFaceC = faces.GetValueOrDefault(dente.DenteFaceCenter),
                    nomeFaceF = faces.GetValueOrDefault(dente.DenteFaceFundo),
                    denteRelativo = BuscarDenteEquivalente(dente.DenteCod),
                    procedimentos = null,
                    dentePermanente = default(bool?)
                })
                .ToList();
        }

        // 🔹 Função auxiliar para mapear os dentes permanentes (FDI)
        private int BuscarDenteEquivalente(int DenteCod)
        {
            // The map is symmetric. Permanent codes in positions 1 to 5 of each quadrant (11–15,
            // 21–25, 31–35, 41–45) point to deciduous 51–85, and each deciduous code points back.
            // The dictionary is rebuilt on each call, which means once per tooth in
            // BuscarDentesPadraoAsync.
            var mapaPermanentes = new Dictionary<int, int>
            {
                // Superior direito
                {11, 51}, {12, 52}, {13, 53}, {14, 54}, {15, 55},
                // Superior esquerdo
                {21, 61}, {22, 62}, {23, 63}, {24, 64}, {25, 65},
                // Inferior esquerdo
                {31, 71}, {32, 72}, {33, 73}, {34, 74}, {35, 75},
                // Inferior direito
                {41, 81}, {42, 82}, {43, 83}, {44, 84}, {45, 85},

                {51, 11}, {52, 12}, {53, 13}, {54, 14}, {55, 15},
                {61, 21}, {62, 22}, {63, 23}, {64, 24}, {65, 25},
                {71, 31}, {72, 32}, {73, 33}, {74, 34}, {75, 35},
                {81, 41}, {82, 42}, {83, 43}, {84, 44}, {85, 45}

            };

            // Codes absent from the map give 0, meaning no counterpart. For example, 63 gives 23,
            // 23 gives 63, and molar 17 gives 0.
            return mapaPermanentes.TryGetValue(DenteCod, out var permanente) ? permanente : 0;
        }

        /// <summary>
        /// The plans are written to odonto_plano (GravarPlanoAsync reads the saved plan back by its
        /// code), so they are read from there; the plan procedures below (odonto_plano_proc) keep
        /// their own name.
        /// </summary>
        public Task<List<DTOOdontoPlano>> BuscarPlanoAsync(int? odontogramaCod, int? planoCod, int? odontoDenteCod,
                                                  int? odontoRaizCod, int? odontoArcadaCod,
                                                  int? odontoHemiarcoCod, int? odontoSextanteCod, bool? outros,
                                                  bool? procedimentoExterno)
            => BuscarPlanoResumidoAsync(odontogramaCod, planoCod, odontoDenteCod, null, odontoRaizCod, odontoArcadaCod,
                                        odontoHemiarcoCod, odontoSextanteCod, outros, procedimentoExterno);

        /// <summary>
        /// Every join is an inner join, so a plan procedure appears only when its plan, procedure,
        /// document, type and a currency row all exist. A procedure with several currency rows
        /// whose ProcMoeStatus is "N" yields one result row per such currency row.
        /// </summary>
        public async Task<List<DTOOdontoPlano>> BuscarPlanoProcedimentosAsync(int? odontogramaCod, int? planoCod, int? odontoDenteCod,
                                                  int? odontoRaizCod, int? odontoArcadaCod,
                                                  int? odontoHemiarcoCod, int? odontoSextanteCod, bool? outros,
                                                  bool? procedimentoExterno)
        {
            // The query is kept as IQueryable so that the optional filters below are added to the
            // same SQL statement before anything is executed.
            var query = from opp in _context.OdontoPlanoProcs
                        join op in _context.OdontoPlanos on opp.PlanoCod equals op.PlanoCod
                        join p in _context.Procedimentos on opp.ProcCod equals p.ProcCod
                        join pd in _context.ProcDocs on opp.ProcDocCod equals pd.ProcDocCod
                        join tp in _context.TipoProcedimentos on p.TprProcCod equals tp.TprProcCod
                        join pm in _context.ProcedimentosMoedas on p.ProcCod equals pm.ProcCod                       
                        where pm.ProcMoeStatus == "N"
                        select new { opp, op, p, pd, tp, pm };

            // Each filter applies only when its argument has a value, and the filters combine with
            // AND. Passing null everywhere returns every plan procedure that survives the joins.
            if (odontogramaCod.HasValue)
                query = query.Where(x => x.opp.OdontoCod == odontogramaCod.Value);

            if (planoCod.HasValue)
                query = query.Where(x => x.opp.PlanoCod == planoCod.Value);

            if (odontoDenteCod.HasValue)
                query = query.Where(x => x.opp.DenteCod == odontoDenteCod.Value);

            if (odontoRaizCod.HasValue)
                query = query.Where(x => x.opp.RaizCod == odontoRaizCod.Value);

            if (odontoArcadaCod.HasValue)
                query = query.Where(x => x.opp.ArcadaCod == odontoArcadaCod.Value);

            if (odontoHemiarcoCod.HasValue)
                query = query.Where(x => x.opp.HemiarcoCod == odontoHemiarcoCod.Value);

            if (odontoSextanteCod.HasValue)
                query = query.Where(x => x.opp.SextanteCod == odontoSextanteCod.Value);

            // Outros is stored as text, so true matches "S" and false matches "N".
            if (outros.HasValue)
                query = query.Where(x => x.opp.Outros == (outros.Value ? "S" : "N"));

            // Unlike Outros, ProcedimentoExterno is compared as a boolean directly.
            if (procedimentoExterno.HasValue)
                query = query.Where(x => x.opp.ProcedimentoExterno == procedimentoExterno.Value);


            // The projection is translated to SQL. OdontoStatus comes from the plan's PlanoStatus.
            // ProcDescricao and ProcValor come from the currency row, not the procedure.
            // ProcTipoDescr joins the type code and description, so code 3 with description "X"
            // gives "3 - X".
            return await query.Select(x => new DTOOdontoPlano
            {
                PlanoCod = x.opp.PlanoCod,
                PlanoDescr = x.op.PlanoDescr,
                OdontoStatus = x.op.PlanoStatus,
                ProcCod = x.opp.ProcCod,
                DenteCod = x.opp.DenteCod,
                RaizCod = x.opp.RaizCod,
                ArcadaCod = x.opp.ArcadaCod,
                HemiarcoCod = x.opp.HemiarcoCod,
                SextanteCod = x.opp.SextanteCod,
                Outros = x.opp.Outros,
                OutrosTexto = x.opp.OutrosTexto,
                ProcedimentoExterno = x.opp.ProcedimentoExterno,
                OrcamentoPlano = x.opp.OrcamentoPlano,
                ProcDocCod = x.opp.ProcDocCod,
                ProcDocDescr = x.pd.ProcDocDescr,
                ProcDescricao = x.pm.ProcMoeDescr,
                ProcTipoDescr = x.p.TprProcCod + " - " + x.tp.TprProcDescr,
                ProcValor = x.pm.ProcMoePreco,
            }).ToListAsync();
        }

        /// <summary>
        /// The face situations are written to odonto_dente_face (GravarInfoDenteAsync) and read back
        /// as LEFTI..FUNDO, as GetSituacaoDenteFacesAsync does; the procedure siglas by tooth below
        /// (dente_proc) keep their own name.
        /// </summary>
        public Task<DTOSituacaoDenteFaces> BuscarSituacaoDenteAsync(int odontogramaCod, int denteCod)
            => GetSituacaoDenteFacesAsync(odontogramaCod, denteCod);

        /// <summary>
        /// Fills a face-situation DTO from the DenteProcs rows of the given tooth. It replaces each
        /// row's procedure type with that type's sigla.
        /// </summary>
        public async Task<DTOSituacaoDenteFaces> BuscarSituacaoDenteProcAsync(int odontogramaCod, int denteCod)
        {
            var situacoes = await _context.DenteProcs
                .Where(dp => dp.DenteCod == denteCod)
                .ToListAsync();

            var faces = new DTOSituacaoDenteFaces();

            foreach (var dp in situacoes)
            {
                // This runs one extra query per row that has a type. A row with no type, or a type
                // with no catalog entry, yields a null sigla.
                string sigla = dp.ProcedTipoCod.HasValue ?
                    await _context.ProcedimentosTipos
                    .Where(pt => pt.ProcedTipoCod == dp.ProcedTipoCod)
                    .Select(pt => pt.ProcedTipoSigla)
                    .FirstOrDefaultAsync()
                    : null;
                // Face codes 1 to 6 map to L, R, T, B, C and F. Any other code is ignored. When
                // several rows hit the same face, the last one in list order wins.
                switch (dp.FaceCod)
                {
                    case 1:
                        faces.situacaoL = sigla;
                        break;
                    case 2:
                        faces.situacaoR = sigla;
                        break;
                    case 3:
                        faces.situacaoT = sigla;
                        break;
                    case 4:
                        faces.situacaoB = sigla;
                        break;
                    case 5:
                        faces.situacaoC = sigla;
                        break;
                    case 6:
                        faces.situacaoF = sigla;
                        break;
                }
            }

            // Faces with no matching row keep the values the DTO starts with.
            return faces;
        }

        /// <summary>
        /// Returns the untracked catalog tooth, or null when the code is not found.
        /// </summary>
        public async Task<Dente?> BuscarDentePorFdiAsync(int DenteCod)
        {
            return await _context.Dentes.AsNoTracking()
                .FirstOrDefaultAsync(d => d.DenteCod == DenteCod);
        }

        /// <summary>
        /// The entity stays tracked, so edits to it are saved by the next SaveChanges without
        /// calling Update. Returns null when the tooth is not in the odontogram.
        /// </summary>
        public async Task<OdontoDente?> BuscarOdontoDenteAsync(int odontoCod, int denteCod)
        {
            return await _context.OdontoDentes
                .FirstOrDefaultAsync(o => o.OdontogramaCod == odontoCod && o.DenteCod == denteCod);
        }

        /// <summary>
        /// This works like the two-argument overload, but the caller chooses whether the result is
        /// tracked. Pass true when the entity is only read.
        /// </summary>
        public async Task<OdontoDente?> BuscarOdontoDenteAsync(int odontoCod, int denteCod, bool asNoTracking)
        {
            var query = _context.OdontoDentes
               .Where(o => o.OdontogramaCod == odontoCod && o.DenteCod == denteCod);

            if (asNoTracking)
                query = query.AsNoTracking();

            return await query.FirstOrDefaultAsync();
        }

        /// <summary>
        /// Uses the same filter as BuscarOdontoDenteAsync, and the result is likewise tracked.
        /// </summary>
        public async Task<OdontoDente?> BuscarOdontoDentePorCodAsync(int odontogramaCod, int denteCod)
        {
            return await _context.OdontoDentes
                .FirstOrDefaultAsync(o => o.OdontogramaCod == odontogramaCod && o.DenteCod == denteCod);
        }

        /// <summary>
        /// Returns the untracked odontogram header, or null.
        /// </summary>
        public async Task<Odonto?> BuscarOdontoCompletoAsync(int odontoCod)
        {
            return await _context.Odontos.AsNoTracking()
                .FirstOrDefaultAsync(o => o.OdontoCod == odontoCod);
        }

        /// <summary>
        /// Looks up the patient by registration number without tracking. Returns null if no patient
        /// has that number.
        /// </summary>
        public async Task<Pac?> BuscarPacPorRegAsync(int pacReg)
        {
            return await _context.Pacs
                .AsNoTracking()
                .FirstOrDefaultAsync(p => p.PacReg == pacReg);
        }

        /// <summary>
        /// Returns the existing tracked row instead of a flag, so the caller can update it. A null
        /// result means the tooth is not yet recorded.
        /// </summary>
        public async Task<OdontoDente?> VerificarDenteJaExisteAsync(int odontoCod, int DenteCod)
        {
            return await _context.OdontoDentes
                .FirstOrDefaultAsync(o =>
                    o.OdontogramaCod == odontoCod &&
                    o.DenteCod == DenteCod);
        }

        /// <summary>
        /// Only marks the entity as Added. The INSERT happens on SaveChanges.
        /// </summary>
        public async Task AdicionarOdontoDenteAsync(OdontoDente odontoDente)
        {
            await _context.OdontoDentes.AddAsync(odontoDente);
        }

        /// <summary>
        /// Update marks the entity and all of its properties as modified. It attaches the entity if
        /// the entity came from an untracked query.
        /// </summary>
        public void AtualizarOdontoDente(OdontoDente odontoDente)
        {
            _context.OdontoDentes.Update(odontoDente);
        }

        /// <summary>
        /// The result is tracked, keyed by odontogram, tooth and face together.
        /// </summary>
        public async Task<OdontoDenteFace?> BuscarOdontoDenteFaceAsync(int OdontoCod, int DenteCod, int faceCod)
        {
            return await _context.OdontoDenteFaces
                .FirstOrDefaultAsync(f => f.FaceCod == faceCod && f.OdontoCod == OdontoCod && f.DenteCod == DenteCod);
        }

        /// <summary>
        /// Stages a new face row, which is inserted on SaveChanges.
        /// </summary>
        public async Task AdicionarOdontoDenteFaceAsync(OdontoDenteFace odontoDenteFace)
        {
            await _context.OdontoDenteFaces.AddAsync(odontoDenteFace);
        }

        /// <summary>
        /// Marks the whole face row as modified, so every column is written on save.
        /// </summary>
        public void AtualizarOdontoDenteFace(OdontoDenteFace odontoDenteFace)
        {
            _context.OdontoDenteFaces.Update(odontoDenteFace);
        }

        /// <summary>
        /// Matches status "A" with no ordering. If a patient had several active odontograms, which
        /// one is returned is undefined.
        /// </summary>
        public async Task<Odonto?> BuscarOdontoAtivoPorPacAsync(int pacReg)
        {
            return await _context.Odontos
                .AsNoTracking()
                .FirstOrDefaultAsync(o => o.OdontoPac == pacReg && o.OdontoStatus == "A");
        }

        /// <summary>
        /// Excludes status "C" and picks the row with the newest OdontoDthr. Returns null when the
        /// patient has none.
        /// </summary>
        public async Task<Odonto?> BuscarUltimoOdontoNaoCanceladoAsync(int pacReg)
        {
            return await _context.Odontos
                .AsNoTracking()
                .Where(o => o.OdontoPac == pacReg && o.OdontoStatus != "C")
                .OrderByDescending(o => o.OdontoDthr)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Stages the new odontogram. Any database-generated key is filled in only after
        /// SaveChanges.
        /// </summary>
        public async Task AdicionarOdontoAsync(Odonto odonto)
        {
            await _context.Odontos.AddAsync(odonto);
        }

        /// <summary>
        /// The denteSu argument is compared with DenteRaizCod, and the result is untracked.
        /// </summary>
        public async Task<OdontoRaiz?> BuscarOdontoRaizAsync(int odontoCod, int denteSu)
        {
            return await _context.OdontoRaizs
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.OdontoCod == odontoCod && x.DenteRaizCod == denteSu);
        }

        /// <summary>
        /// Stages a root row for insertion.
        /// </summary>
        public async Task AdicionarOdontoRaizAsync(OdontoRaiz odontoRaiz)
        {
            await _context.OdontoRaizs.AddAsync(odontoRaiz);
        }

        /// <summary>
        /// Catalog lookup for an arch, untracked.
        /// </summary>
        public async Task<DenteArcada?> BuscarDenteArcadaAsync(int arcadaCod)
        {
            return await _context.DenteArcada
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.ArcadaCod == arcadaCod);
        }

        /// <summary>
        /// Tells whether the arch is already recorded for the odontogram. Returns null if it is
        /// not.
        /// </summary>
        public async Task<OdontoArcada?> BuscarOdontoArcadaAsync(int odontoCod, int arcadaCod)
        {
            return await _context.OdontoArcadas
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.OdontoCod == odontoCod && x.ArcadaCod == arcadaCod);
        }

        /// <summary>
        /// Stages an arch row for insertion.
        /// </summary>
        public async Task AdicionarOdontoArcadaAsync(OdontoArcada odontoArcada)
        {
            await _context.OdontoArcadas.AddAsync(odontoArcada);
        }

        /// <summary>
        /// Catalog lookup for a hemiarch, untracked.
        /// </summary>
        public async Task<DenteHemiarco?> BuscarDenteHemiarcoAsync(int hemiarcoCod)
        {
            return await _context.DenteHemiarcos
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.HemiarcoCod == hemiarcoCod);
        }

        /// <summary>
        /// Returns the hemiarch recorded in the odontogram, or null.
        /// </summary>
        public async Task<OdontoHemiarco?> BuscarOdontoHemiarcoAsync(int odontoCod, int hemiarcoCod)
        {
            return await _context.OdontoHemiarcos
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.OdontoCod == odontoCod && x.HemiarcoCod == hemiarcoCod);
        }

        /// <summary>
        /// Stages a hemiarch row for insertion.
        /// </summary>
        public async Task AdicionarOdontoHemiarcoAsync(OdontoHemiarco odontoHemiarco)
        {
            await _context.OdontoHemiarcos.AddAsync(odontoHemiarco);
        }

        /// <summary>
        /// The catalog key here is DenteSextanteCod, not SextanteCod.
        /// </summary>
        public async Task<DenteSextante?> BuscarDenteSextanteAsync(int sextanteCod)
        {
            return await _context.DenteSextantes
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.DenteSextanteCod == sextanteCod);
        }

        /// <summary>
        /// Returns the sextant recorded in the odontogram, or null.
        /// </summary>
        public async Task<OdontoSextante?> BuscarOdontoSextanteAsync(int odontoCod, int sextanteCod)
        {
            return await _context.OdontoSextantes
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.OdontoCod == odontoCod && x.SextanteCod == sextanteCod);
        }

        /// <summary>
        /// Stages a sextant row for insertion.
        /// </summary>
        public async Task AdicionarOdontoSextanteAsync(OdontoSextante odontoSextante)
        {
            await _context.OdontoSextantes.AddAsync(odontoSextante);
        }

        /// <summary>
        /// The result is tracked and must match patient, hospital number and code together. With a
        /// null hspNum, EF Core matches rows whose OdontoHspNum is null.
        /// </summary>
        public async Task<Odonto?> BuscarOdontoParaAtualizarAsync(int pacReg, int? hspNum, int odontoCod)
        {
            return await _context.Odontos
                .FirstOrDefaultAsync(o => o.OdontoPac == pacReg && o.OdontoHspNum == hspNum && o.OdontoCod == odontoCod);
        }

        /// <summary>
        /// Marks every column of the odontogram as modified for the next save.
        /// </summary>
        public void AtualizarOdonto(Odonto odonto)
        {
            _context.Odontos.Update(odonto);
        }

        /// <summary>
        /// Loads the odontogram's plans as tracked entities and sets each status to "C". The change
        /// is persisted only by a later SaveChanges, and an odontogram with no plans changes
        /// nothing.
        /// </summary>
        public async Task CancelarPlanosDeTratamentoAsync(int odontoCod)
        {
            var planos = await _context.OdontoPlanos
                .Where(o => o.OdontoCod == odontoCod)
                .ToListAsync();

            foreach (var plano in planos)
            {
                plano.PlanoStatus = "C";
            }
        }

        /// <summary>
        /// Returns the full face catalog, untracked.
        /// </summary>
        public async Task<List<Face>> BuscarFacesAsync()
        {
            return await _context.Faces.AsNoTracking().ToListAsync();
        }

        /// <summary>
        /// The tooth code is matched against OgpDenteCod. The inner join returns one group per link
        /// row, so a group linked twice appears twice.
        /// </summary>
        public async Task<List<DTOOdontoGrupoProcedimento>> BuscarGruposPorDenteAsync(int denteSu)
        {
            return await _context.OgpDentes
                .AsNoTracking()
                .Where(d => d.OgpDenteCod == denteSu)
                .Join(_context.Ogps,
                      d => d.OgpId,
                      grupo => grupo.OgpId,
                      (d, grupo) => new { d, grupo })
                .Select(x => new DTOOdontoGrupoProcedimento
                {
                    OgpId = x.grupo.OgpId,
                    OgpDescr = x.grupo.OgpDescr,
                    OgpStatus = x.grupo.OgpStatus
                })
                .ToListAsync();
        }

        /// <summary>
        /// Follows the same link-then-join pattern as the tooth version, keyed by arch code.
        /// </summary>
        public async Task<List<DTOOdontoGrupoProcedimento>> BuscarGruposPorArcadaAsync(int arcadaCod)
        {
            return await _context.OgpArcada
                .AsNoTracking()
                .Where(d => d.ArcadaCod == arcadaCod)
                .Join(_context.Ogps,
                      d => d.OgpId,
                      grupo => grupo.OgpId,
                      (d, grupo) => new { d, grupo })
                .Select(x => new DTOOdontoGrupoProcedimento
                {
                    OgpId = x.grupo.OgpId,
                    OgpDescr = x.grupo.OgpDescr,
                    OgpStatus = x.grupo.OgpStatus
                })
                .ToListAsync();
        }

        /// <summary>
        /// Follows the same pattern, keyed by hemiarch code.
        /// </summary>
        public async Task<List<DTOOdontoGrupoProcedimento>> BuscarGruposPorHemiarcoAsync(int hemiarcoCod)
        {
            return await _context.OgpDenteHemiarcos
                .AsNoTracking()
                .Where(d => d.HemiarcoCod == hemiarcoCod)
                .Join(_context.Ogps,
                      d => d.OgpId,
                      grupo => grupo.OgpId,
                      (d, grupo) => new { d, grupo })
                .Select(x => new DTOOdontoGrupoProcedimento
                {
                    OgpId = x.grupo.OgpId,
                    OgpDescr = x.grupo.OgpDescr,
                    OgpStatus = x.grupo.OgpStatus
                })
                .ToListAsync();
        }

        /// <summary>
        /// Follows the same pattern, keyed by sextant code.
        /// </summary>
        public async Task<List<DTOOdontoGrupoProcedimento>> BuscarGruposPorSextanteAsync(int sextanteCod)
        {
            return await _context.OgpDenteSextantes
                .AsNoTracking()
                .Where(d => d.SextanteCod == sextanteCod)
                .Join(_context.Ogps,
                      d => d.OgpId,
                      grupo => grupo.OgpId,
                      (d, grupo) => new { d, grupo })
                .Select(x => new DTOOdontoGrupoProcedimento
                {
                    OgpId = x.grupo.OgpId,
                    OgpDescr = x.grupo.OgpDescr,
                    OgpStatus = x.grupo.OgpStatus
                })
                .ToListAsync();
        }

        /// <summary>
        /// Unlike the region lookups, this reads groups directly, keeps only status "S", and sorts
        /// them by description.
        /// </summary>
        public async Task<List<DTOOdontoGrupoProcedimento>> BuscarGruposOutrosAsync()
        {
            return await _context.Ogps
                .Where(ogp => ogp.OgpStatus == "S")
                .Select(ogp => new DTOOdontoGrupoProcedimento
                {
                    OgpId = ogp.OgpId,
                    OgpDescr = ogp.OgpDescr,
                    OgpStatus = ogp.OgpStatus
                })
                .AsNoTracking()
                .OrderBy(x => x.OgpDescr)
                .ToListAsync();
        }
    }
}
