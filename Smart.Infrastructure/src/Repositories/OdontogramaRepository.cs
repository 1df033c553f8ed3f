/*
 * Reads a dental chart (odontograma) and shapes it into DTOs for display: the header, the tree of
 * roots, per-tooth arch cells, hemiarch and sextant cells, plan counts and a side panel of planned
 * procedures grouped by plan group. Entity reads go through the EF Core context with AsNoTracking,
 * so every returned entity is detached, while the side panel is built from hand-assembled SQL run
 * with Dapper parameters through DatabaseSmart. The arch, hemiarch and sextant builders each load
 * their reference tables once, filter them in memory, and then call the matching
 * PreencheOdontogramaSinais overload, which runs one more query per DTO to fill its situation. The
 * side panel runs one query for the plan groups of each section and then one
 * BuscarProcedimentosQuadroLateralAsync query for each group found.
 */
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using Dapper;
using Microsoft.EntityFrameworkCore;
using System.Text;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public partial class OdontogramaRepository : IOdontogramaRepository
    {
        /// <summary>
        /// EF Core context used for every entity read in this repository; all of those reads use
        /// AsNoTracking.
        /// </summary>
        private readonly SmartDbContext _context;
        /// <summary>
        /// Runs the raw SQL built for the side panel, with parameters passed as Dapper
        /// DynamicParameters.
        /// </summary>
        private readonly DatabaseSmart _databaseSmart;

        public OdontogramaRepository(SmartDbContext context, DatabaseSmart databaseSmart)
        {
            _context = context;
            _databaseSmart = databaseSmart;
        }

        /// <summary>
        /// Returns the chart row whose OdontoCod matches, or null when there is none.
        /// </summary>
        public async Task<Odonto?> BuscarOdontoPorCodAsync(int odontoCod)
        {
            return await _context.Odontos.AsNoTracking().FirstOrDefaultAsync(o => o.OdontoCod == odontoCod);
        }

        /// <summary>
        /// Returns null when the chart does not exist; otherwise it takes the header from
        /// ObterOdontogramaBuscaAsync and then sets its date and both agreement fields from the
        /// chart row.
        /// </summary>
        public async Task<DTOOdontogramaBusca?> BuscarCabecalhoOdontogramaAsync(int odontoCod)
        {
            var odonto = await _context.Odontos.AsNoTracking().FirstOrDefaultAsync(o => o.OdontoCod == odontoCod);
            if (odonto == null) return null;

            var cabecalho = await ObterOdontogramaBuscaAsync(odontoCod);
            cabecalho.Data = odonto.DtaAvaliacao;
            cabecalho.ConvenioCod = odonto.ConvOdCod;
            cabecalho.ConvenioSub = odonto.ConvOdSubCod;
            return cabecalho;
        }

        /// <summary>
        /// With raizSu null it starts from the chart's top-level roots, meaning those with no
        /// OdontoRaizCodSu. With a value it takes roots that point to that parent through any of
        /// the three parent columns. The result is flat: all DTOs of this level come first,
        /// followed by the whole subtree of the first root, then the subtree of the second, and so
        /// on. Each level costs one query, and recursion stops at a level that returns no rows.
        /// </summary>
        public async Task<List<DTOOdontoRaizBusca>> BuscarRaizesAsync(int odontoCod, int? raizSu)
        {
            var query = _context.OdontoRaizs.AsNoTracking().Where(r => r.OdontoCod == odontoCod);
            
            if (raizSu.HasValue)
                query = query.Where(r => r.OdontoRaizCodSu == raizSu.Value || r.OdontoRaizCodSuDir == raizSu.Value || r.OdontoRaizCodSuEsq == raizSu.Value);
            else
                query = query.Where(r => r.OdontoRaizCodSu == null);

            // The entities are kept, not only the DTOs, because the loop below needs each root's
            // key to fetch its children.
            var raizes = await query.ToListAsync();
            var listBusca = raizes.Select(raiz => ConstruirDTORaizBusca(raiz)).ToList();

            // Busca raízes suplementares recursivamente de cada uma
            foreach (var raiz in raizes)
            {
                var filhos = await BuscarRaizesAsync(odontoCod, raiz.OdontoRaizCod);
                listBusca.AddRange(filhos);
            }

            return listBusca;
        }

        /// <summary>
        /// Yields one DTO for each pairing of a tooth in arch 1 or 2 with a DenteArcada row of that
        /// same arch. Pairings are dropped when the arch position is null, when no signal row
        /// exists for the tooth type, or when the signal Posicao is 5. The result is sorted by arch
        /// and then by position.
        /// </summary>
        public async Task<List<DTOOdontoArcada>> BuscarArcadasAsync(int odontoCod)
        {
            // The chart's recorded teeth, keyed by tooth code; used below for situation, absence
            // and OdontoDenteCod.
            var odontoDentes = await BuscarDenteArcadas(odontoCod);
            var dentes = await _context.Dentes.AsNoTracking().Where(d => d.DenteArcada == 1 || d.DenteArcada == 2).ToListAsync();
            // Both reference tables are read whole once and then filtered in memory inside the
            // loops.
            var arcadaDentesMap = await _context.DenteArcada.AsNoTracking().ToListAsync();
            var tabelaSinais = await _context.TabelaSinais.AsNoTracking().ToListAsync();

            var listaDTO = new List<DTOOdontoArcada>();

            foreach (var dente in dentes)
            {
                // Arch row of this chart for the tooth's arch. This query runs once per tooth and
                // gives the default value when the chart has no row for that arch.
                var odontoCodArcada = await _context.OdontoArcadas.AsNoTracking()
                    .Where(x => x.OdontoCod == odontoCod && x.ArcadaCod == dente.DenteArcada)
                    .Select(x => x.OdontoArcadaCod)
                    .FirstOrDefaultAsync();

                // A tooth can yield several DTOs, one for each mapping row of its arch that passes
                // the filter below.
                var arcadaDentes = arcadaDentesMap.Where(a => a.ArcadaCod == dente.DenteArcada).ToList();

                foreach (var item in arcadaDentes)
                {
                    var odontoDenteEncontrado = odontoDentes.TryGetValue(dente.DenteCod, out var val) ? val : null;
                    // Only the first signal row for the mapping's tooth type is used.
                    var tabelaSinalEncontrado = tabelaSinais.FirstOrDefault(x => x.TipoDenteCod == item.TipoDenteCod);
                    // Arch 1 takes the upper position column; any other arch takes the lower one.
                    var denteArcadaPosicao = dente.DenteArcada == 1 ? item.PosicaoSup : item.PosicaoInf;

                    if (denteArcadaPosicao == null || tabelaSinalEncontrado == null || tabelaSinalEncontrado.Posicao == 5)
                        continue;

                    var dtoOdontoArcada = new DTOOdontoArcada
                    {
                        arcadaCod = dente.DenteArcada,
                        DenteArcadaPosicao = denteArcadaPosicao,
                        TipoDenteCod = item.TipoDenteCod,
                        OdontoArcadaCod = odontoCodArcada,
                        OdontoDenteCod = odontoDenteEncontrado?.DenteCod
                    };

                    // A positive tooth code fills the real tooth's fields. Otherwise the cell is a
                    // marker that only shows the signal's name.
                    if (dente.DenteCod > 0)
                    {
                        dtoOdontoArcada.DenteCod = dente.DenteCod;
                        dtoOdontoArcada.NomeDente = dente.DenteNome;
                        dtoOdontoArcada.OdontoDenteSituacao = odontoDenteEncontrado?.SituacaoDenteCod;
                        // Teeth not recorded in the chart count as not absent.
                        dtoOdontoArcada.OdontoDenteAusente = odontoDenteEncontrado?.Ausente ?? false;
                        // Comparison ignores case, so "s" also counts as generic; a null
                        // DenteGenerico gives false.
                        dtoOdontoArcada.OdontoDenteGenerico = dente.DenteGenerico?.ToUpper() == "S";

                        if (!string.IsNullOrWhiteSpace(dente.DenteGenerico))
                        {
                            // Both sides map a position to a letter by adding 64, so the name is
                            // kept only when the two positions are equal. Example: arch position 1
                            // gives "WA"; a signal at position 1 also gives "WA" and keeps its
                            // name, while a signal at position 2 gives "WB" and yields null.
                            dtoOdontoArcada.NomeTapinha = $"W{(char)(denteArcadaPosicao + 64)}" == $"W{(char)(tabelaSinalEncontrado.Posicao + 64)}" 
                                ? tabelaSinalEncontrado.NomeTapinha : null;
                        }
                    }
                    else
                    {
                        dtoOdontoArcada.NomeTapinha = tabelaSinalEncontrado.NomeTapinha;
                    }

                    // Adds one query per DTO to read the arch situation.
                    await PreencheOdontogramaSinais(dtoOdontoArcada);
                    listaDTO.Add(dtoOdontoArcada);
                }
            }

            // OrderBy is stable, so DTOs with the same arch and position keep the order in which
            // the loops produced them.
            return listaDTO.OrderBy(x => x.arcadaCod).ThenBy(x => x.DenteArcadaPosicao).ToList();
        }

        /// <summary>
        /// Yields one DTO for each signal row with Posicao 1 to 4. Positions 1 and 2 fall in
        /// hemiarch 1, which is shown in arch 1; positions 3 and 4 fall in hemiarch 2, which is
        /// shown in arch 2.
        /// </summary>
        public async Task<List<DTOOdontoHemiarco>> BuscarHemiarcosAsync(int odontoCod)
        {
            var listaOdontoHemiArco = await _context.OdontoHemiarcos.AsNoTracking().Where(h => h.OdontoCod == odontoCod).ToListAsync();
            var listaSinal = await _context.TabelaSinais.AsNoTracking().Where(s => s.Posicao == 1 || s.Posicao == 2 || s.Posicao == 3 || s.Posicao == 4).ToListAsync();

            var odontoArcadaSup = await _context.OdontoArcadas.AsNoTracking().FirstOrDefaultAsync(a => a.OdontoCod == odontoCod && a.ArcadaCod == 1);
            var odontoArcadaInf = await _context.OdontoArcadas.AsNoTracking().FirstOrDefaultAsync(a => a.OdontoCod == odontoCod && a.ArcadaCod == 2);

            var listaArcaDentes = await _context.DenteArcada.AsNoTracking().ToListAsync();
            var odontoDentes = await BuscarDenteArcadas(odontoCod);

            var listaDTO = new List<DTOOdontoHemiarco>();

            foreach (var item in listaSinal)
            {
                int hemiarcoCod = item.Posicao == 1 || item.Posicao == 2 ? 1 : 2;

                // 0 stands for a missing arch row and is turned into null when the DTO is built.
                int odontoArcadaCod = hemiarcoCod == 1 ? (odontoArcadaSup?.OdontoArcadaCod ?? 0) : (odontoArcadaInf?.OdontoArcadaCod ?? 0);
                int arcaCod = hemiarcoCod == 1 ? 1 : 2;

                // With no recorded hemiarch row the key stays 0, and the situation lookup that
                // follows then finds no match.
                var odontoHemiarco = listaOdontoHemiArco.FirstOrDefault(h => h.HemiarcoCod == hemiarcoCod);
                // The arch code always equals the hemiarch code here, so only posicaoSup is used
                // for hemiarch 1 and only posicaoInf for hemiarch 2. Example: Posicao 1 and 2 stay
                // 1 and 2; Posicao 3 gives 7 + (4 - (3 - 4)) = 12, and Posicao 4 gives 7 + 4 = 11.
                int posicaoSup = hemiarcoCod == 1 ? item.Posicao : (3 - (item.Posicao - 4));
                int posicaoInf = hemiarcoCod == 1 ? (3 + (item.Posicao - 1)) : (7 + (4 - (item.Posicao - 4)));

                var dto = new DTOOdontoHemiarco
                {
                    ArcadaCod = arcaCod,
                    hemiarcoCod = hemiarcoCod,
                    NomeTapinha = item.NomeTapinha,
                    DenteArcadaPosicao = arcaCod == 1 ? posicaoSup : posicaoInf,
                    TipoDenteCod = null,
                    OdontoArcadaCod = odontoArcadaCod == 0 ? null : odontoArcadaCod,
                    OdontoHemiarcoCod = odontoHemiarco?.OdontoHemiarcoCod ?? 0
                };

                await PreencheOdontogramaSinais(dto);
                listaDTO.Add(dto);
            }

            // Each arch holds a single hemiarch, so the second key changes nothing. Within an
            // arch, rows keep the order of the signal query.
            return listaDTO.OrderBy(x => x.ArcadaCod).ThenByDescending(x => x.hemiarcoCod).ToList();
        }

        /// <summary>
        /// Builds six sextants from the parallel arrays at the same index: hemiarch, arch, an
        /// inclusive Posicao range and a tooth code, where 0 becomes a null DenteCod. Each signal
        /// in the range produces a DTO when its tooth type has a mapping row in that arch. Because
        /// listaSinal only holds Posicao 1 to 4, the ranges 4..6 match only Posicao 4.
        /// </summary>
        public async Task<List<DTOOdontoSextante>> BuscarSextantesAsync(int odontoCod)
        {
            var listaOdontoSextante = await _context.OdontoSextantes.AsNoTracking().Where(s => s.OdontoCod == odontoCod).ToListAsync();
            var listaSinal = await _context.TabelaSinais.AsNoTracking().Where(s => s.Posicao == 1 || s.Posicao == 2 || s.Posicao == 3 || s.Posicao == 4).ToListAsync();

            var odontoArcadaSup = await _context.OdontoArcadas.AsNoTracking().FirstOrDefaultAsync(a => a.OdontoCod == odontoCod && a.ArcadaCod == 1);
            var odontoArcadaInf = await _context.OdontoArcadas.AsNoTracking().FirstOrDefaultAsync(a => a.OdontoCod == odontoCod && a.ArcadaCod == 2);

            var listaArcaDentes = await _context.DenteArcada.AsNoTracking().ToListAsync();
            var odontoDentes = await BuscarDenteArcadas(odontoCod);

            var listaDTO = new List<DTOOdontoSextante>();

            var arrayHemiarco = new int[] { 1, 1, 1, 2, 2, 2 };
            var arrayArcada = new int[] { 1, 1, 2, 1, 2, 2 };
            var arrayInicio = new int[] { 4, 1, 1, 4, 1, 1 };
            var arrayFinal = new int[] { 6, 3, 1, 6, 3, 1 };
            var arrayDenteCod = new int[] { 0, 0, 0, 281, 280, 279 };

            for (int i = 0; i < 6; i++)
            {
                int hemiarcoCod = arrayHemiarco[i];
                int arcadaCod = arrayArcada[i];
                int inicio = arrayInicio[i];
                int final = arrayFinal[i];
                var denteCod = arrayDenteCod[i];

                // The sextant row is matched on both hemiarch and arch; when none exists the key
                // falls back to 0 below.
                var odontoSextante = listaOdontoSextante.FirstOrDefault(s => s.HemiarcoCod == hemiarcoCod && s.ArcadaCod == arcadaCod);

                int odontoArcadaCod = arcadaCod == 1 ? (odontoArcadaSup?.OdontoArcadaCod ?? 0) : (odontoArcadaInf?.OdontoArcadaCod ?? 0);

                var sinalEncontrados = listaSinal.Where(s => s.Posicao >= inicio && s.Posicao <= final).ToList();

                foreach (var sinal in sinalEncontrados)
                {
                    // Signals whose tooth type has no mapping row in this sextant's arch produce
                    // no DTO.
                    var sinalArca = listaArcaDentes.FirstOrDefault(a => a.TipoDenteCod == sinal.TipoDenteCod && a.ArcadaCod == arcadaCod);
                    if (sinalArca == null) continue;

                    // The same formulas as for hemiarches, but chosen by arch. Example: arch 2
                    // with Posicao 1 gives 7 + (4 - (1 - 4)) = 14, and arch 1 with Posicao 4 keeps
                    // 4.
                    int posicaoSup = arcadaCod == 1 ? sinal.Posicao : (3 - (sinal.Posicao - 4));
                    int posicaoInf = arcadaCod == 1 ? (3 + (sinal.Posicao - 1)) : (7 + (4 - (sinal.Posicao - 4)));

                    var dto = new DTOOdontoSextante
                    {
                        DenteCod = denteCod == 0 ? null : denteCod,
                        ArcadaCod = arcadaCod,
                        HemiarcoCod = hemiarcoCod,
                        NomeTapinha = sinal.NomeTapinha,
                        DenteArcadaPosicao = arcadaCod == 1 ? posicaoSup : posicaoInf,
                        TipoDenteCod = sinalArca.TipoDenteCod,
                        OdontoArcadaCod = odontoArcadaCod == 0 ? null : odontoArcadaCod,
                        OdontoSextanteCod = odontoSextante?.OdontoSextanteCod ?? 0
                    };

                    await PreencheOdontogramaSinais(dto);
                    listaDTO.Add(dto);
                }
            }

            // Arch ascending, then hemiarch 2 before hemiarch 1 inside each arch.
            return listaDTO.OrderBy(x => x.ArcadaCod).ThenByDescending(x => x.HemiarcoCod).ToList();
        }

        /// <summary>
        /// Only the first positive key counts, checked in the order tooth, root, arch, hemiarch. It
        /// returns 0 when none is positive. Example: (0, 5, 7, 0) counts only the plans whose
        /// OdontoRaizCod is 5.
        /// </summary>
        public async Task<int> BuscarQtProcedimentosAsync(int odontoDenteCod, int odontoRaizCod, int odontoArcadaCod, int odontoHemiarcoCod)
        {
            if (odontoDenteCod > 0)
                return await _context.OdontoPlanos.AsNoTracking().Where(p => p.DenteCod == odontoDenteCod).CountAsync();
            
            if (odontoRaizCod > 0)
                return await _context.OdontoPlanos.AsNoTracking().Where(p => p.OdontoRaizCod == odontoRaizCod).CountAsync();

            if (odontoArcadaCod > 0)
                return await _context.OdontoPlanos.AsNoTracking().Where(p => p.OdontoArcadaCod == odontoArcadaCod).CountAsync();

            if (odontoHemiarcoCod > 0)
                return await _context.OdontoPlanos.AsNoTracking().Where(p => p.OdontoHemiarcoCod == odontoHemiarcoCod).CountAsync();

            return 0;
        }

        /// <summary>
        /// Counts this chart's plans for one tooth code.
        /// </summary>
        public async Task<int> BuscarQuantidadePlanosPorDenteCodAsync(int odontoCod, int denteCod)
        {
            return await _context.OdontoPlanos.AsNoTracking()
                .Where(p => p.DenteCod != null && p.OdontoCod == odontoCod && p.DenteCod == denteCod)
                .CountAsync();
        }

        /// <summary>
        /// Adds each section allowed by tipoConsulta to Data before filling it, so a section
        /// appears even when it has no plans. A section gets one item per plan group found, and a
        /// single empty item when the chart has no plans or the section has no groups. Total counts
        /// group items only, never those empty items.
        /// </summary>
        public async Task<DTOQuadroLateralOdontograma> BuscarDadosQuadroLateralAsync(int odontoCod, string tipoConsulta, bool? deciduo = false)
        {
            // Section 0 reads plans linked to an arch; sections 1 and 2 read plans linked to a
            // tooth of that arch.
            var tipos = new List<(int tipo, string texto, bool isDente)>
            {
                (0, "GERAIS", false),
                (1, "SUPERIOR", true),
                (2, "INFERIOR", true)
            };

            // The chart's plan groups are the groups (ogp_cod) of the plans written to odonto_plano.
            var listaOdontoPlanoGrupos = await _context.OdontoPlanos.AsNoTracking().Where(g => g.OdontoCod == odontoCod).ToListAsync();
            var resultado = new DTOQuadroLateralOdontograma { Total = 0 };

            foreach (var (tipo, texto, isDente) in tipos)
            {
                // "completa" keeps all three sections; "Dentes" the tooth sections, "Arcada" the
                // arch section. Otherwise only the section whose tipo matches the text ("0", "1" or
                // "2") is built.
                if (tipoConsulta != "completa" && tipoConsulta != (isDente ? "Dentes" : "Arcada") && tipoConsulta != tipo.ToString()) continue;

                var dto = new DTOQuadroLateralOrigem
                {
                    Tipo = tipo,
                    TipoTexto = texto,
                    IsDente = isDente
                };
                // The section is added to the result first, so the skips below still leave it in
                // the output.
                resultado.Data.Add(dto);

                // When the chart has no plans at all, every section gets an empty item and no SQL
                // is run.
                if (!listaOdontoPlanoGrupos.Any())
                {
                    dto.Itens.Add(new DTOQuadroLateralItem());
                    continue;
                }

                // Distinct plan groups of this chart, reached either through the tooth tables or
                // through the arch tables.
                var sqlGrupos = new StringBuilder();
                sqlGrupos.Append(@"
                    SELECT DISTINCT ogp.ogp_id AS OgpCod, ogp.ogp_descr AS OgpNome
                    FROM odonto_plano
                        INNER JOIN ogp ON odonto_plano.ogp_cod = ogp.ogp_id");

                // The tooth join matches on both dente_cod and the chart code, so only teeth
                // recorded in this chart qualify.
                if (isDente)
                {
                    sqlGrupos.Append(@"
                    INNER JOIN odonto_dente ON odonto_plano.dente_cod = odonto_dente.dente_cod and odonto_plano.odonto_cod = odonto_dente.odontograma_cod
                    INNER JOIN dente ON odonto_dente.dente_cod = dente.dente_cod");
                }
                else
                {
                    sqlGrupos.Append(@"
                    INNER JOIN odonto_arcada ON odonto_plano.odonto_arcada_cod = odonto_arcada.odonto_arcada_cod
                    INNER JOIN dente_arcada ON odonto_arcada.arcada_cod = dente_arcada.arcada_cod");
                }

                sqlGrupos.Append(@"
                    WHERE odonto_plano.odonto_cod = @odontoCod");

                if (isDente)
                {
                    if (tipo == 0)
                    {
                        sqlGrupos.Append(@"
                        AND dente.dente_arcada = 1
                        AND EXISTS (
                            SELECT 1 FROM odonto_plano AS f_odonto_plano
                                INNER JOIN odonto AS f_odonto ON f_odonto_plano.odonto_cod = f_odonto.odonto_cod
                                INNER JOIN odonto_dente AS f_odonto_dente ON f_odonto_plano.dente_cod = f_odonto_dente.dente_cod and f_odonto_plano.odonto_cod = f_odonto_dente.odontograma_cod
                                INNER JOIN dente AS f_dente ON f_odonto_dente.dente_cod = f_dente.dente_cod
                            WHERE
                                f_odonto.odonto_cod = @odontoCod
                                AND f_dente.dente_arcada = 2
                                AND odonto_plano.smk_cod = f_odonto_plano.smk_cod
                                AND odonto_plano.smk_tipo = f_odonto_plano.smk_tipo
                        )");
                    }
                    else if (tipo == 1 || tipo == 2)
                    {
                        // Keeps only teeth whose arch equals the section number.
                        sqlGrupos.Append(" AND dente.dente_arcada = @tipoParam");
                    }
                }
                else if (tipo != 0)
                {
                    sqlGrupos.Append(" AND dente_arcada.arcada_cod = @tipoParam");
                }

                var parGrupos = new DynamicParameters();
                parGrupos.Add("@odontoCod", odontoCod);
                // @tipoParam is added only when the SQL above refers to it.
                if (tipo != 0) parGrupos.Add("@tipoParam", tipo);
                if (isDente && tipo == 0) parGrupos.Add("@tipoParam", tipo);

                // Rows bind to QuadroLateralGrupoRaw through the OgpCod and OgpNome column
                // aliases.
                var ogps = _databaseSmart.QueryDynamic<QuadroLateralGrupoRaw>(sqlGrupos.ToString(), parGrupos).ToList();
                if (!ogps.Any())
                {
                    dto.Itens.Add(new DTOQuadroLateralItem());
                    continue;
                }

                // Each group becomes one item that holds the group and its procedures, which costs
                // one more query per group.
                foreach (var ogp in ogps)
                {
                    var dtoItem = new DTOQuadroLateralItem();
                    dtoItem.pexGrupos.Add(new DTOQuadroLateralGrupo
                    {
                        OgpCod = ogp.OgpCod,
                        OgpNome = ogp.OgpNome
                    });

                    var itensRaw = await BuscarProcedimentosQuadroLateralAsync(odontoCod, ogp.OgpCod, tipo, isDente);

                    // NomeDente already carries the "Dente " prefix and any related teeth added by
                    // BuscarProcedimentosQuadroLateralAsync.
                    dtoItem.pexProcedimentos = itensRaw.Select(item => new DTOQuadroLateralProcedimentoItem
                    {
                        NomeProcedimento = item.NomeProcedimento,
                        NomeDente = item.NomeDente,
                        NomeGrupo = item.NomeGrupo,
                        ObservacaoPlano = item.ObservacaoPlano,
                        StatusProcedimento = item.StatusProcedimento
                    }).ToList();

                    dto.Itens.Add(dtoItem);
                    resultado.Total++;
                }
            }

            return resultado;
        }

        /// <summary>
        /// Lists distinct procedures of the chart's plans in one group, with the section filter
        /// applied by tipo and isDente. For tooth sections each row also gets DentesRelacionados,
        /// the distinct names of arch-2 teeth in the same chart and group that carry the same
        /// procedure code and type. FOR XML PATH joins those names as ", a, b" and STUFF removes
        /// the first two characters, which gives "a, b".
        /// </summary>
        public async Task<List<DTOQuadroLateralItem>> BuscarProcedimentosQuadroLateralAsync(int odontoCod, int ogpCod, int tipo, bool isDente)
        {
            var param = new DynamicParameters();
            param.Add("@odontoCod", odontoCod);
            param.Add("@ogpCod", ogpCod);

            var sql = new StringBuilder();
            sql.Append(@"
                            SELECT DISTINCT
                            smk.smk_nome AS NomeProcedimento,
                            ogp.ogp_descr AS NomeGrupo,
                            odonto_plano.observacao AS ObservacaoPlano,
                            odonto_plano.plano_status AS StatusProcedimento");

            if (isDente)
            {
                sql.Append(@",
                                dente.dente_nome AS NomeDente,
                                (
                                    SELECT STUFF((
                                        SELECT DISTINCT ', ' + dente_f.dente_nome
                                        FROM
                                            odonto_plano AS odonto_plano_f
                                            INNER JOIN odonto_dente AS odonto_dente_f ON odonto_plano_f.dente_cod = odonto_dente_f.dente_cod and odonto_plano_f.odonto_cod = odonto_dente_f.odontograma_cod
                                            INNER JOIN dente AS dente_f ON odonto_dente_f.dente_cod = dente_f.dente_cod
                                            INNER JOIN smk AS smk_f ON odonto_plano_f.smk_cod = smk_f.smk_cod AND odonto_plano_f.smk_tipo = smk_f.smk_tipo
                                        WHERE
                                            dente_f.dente_arcada = 2
                                            AND odonto_plano_f.odonto_cod = @odontoCod
                                            AND odonto_plano_f.ogp_cod = @ogpCod
                                            AND smk_f.smk_cod = smk.smk_cod
                                            AND smk_f.smk_tipo = smk.smk_tipo
                                        FOR XML PATH(''), TYPE).value('.', 'NVARCHAR(MAX)'), 1, 2, '')
                                ) AS DentesRelacionados");
                sql.Append(@"
                                FROM
                                    odonto_plano
                                    INNER JOIN odonto_dente ON odonto_plano.dente_cod = odonto_dente.dente_cod and odonto_plano.odonto_cod = odonto_dente.odontograma_cod
                                    INNER JOIN dente ON odonto_dente.dente_cod = dente.dente_cod");
            }
            else
            {
                sql.Append(@"
                                FROM
                                    odonto_plano
                                    INNER JOIN odonto_arcada ON odonto_plano.odonto_arcada_cod = odonto_arcada.odonto_arcada_cod
                                    INNER JOIN dente_arcada ON odonto_arcada.arcada_cod = dente_arcada.arcada_cod");
            }

            sql.Append(@"
                            INNER JOIN ogp ON odonto_plano.ogp_cod = ogp.ogp_id
                            INNER JOIN smk ON odonto_plano.smk_cod = smk.smk_cod AND odonto_plano.smk_tipo = smk.smk_tipo
                            WHERE
                                odonto_plano.odonto_cod = @odontoCod
                                AND ogp.ogp_id = @ogpCod");

            if (isDente)
            {
                // Keeps arch-1 tooth plans only when the same procedure is also planned for some
                // arch-2 tooth of the chart; no @tipoParam is needed in this branch.
                if (tipo == 0)
                {
                    sql.Append(@"
                                    AND dente.dente_arcada = 1
                                    AND EXISTS (
                                        SELECT 1 FROM odonto_plano AS f_odonto_plano
                                            INNER JOIN odonto AS f_odonto ON f_odonto_plano.odonto_cod = f_odonto.odonto_cod
                                            INNER JOIN odonto_dente AS f_odonto_dente ON f_odonto_plano.dente_cod = f_odonto_dente.dente_cod and f_odonto_plano.odonto_cod = f_odonto_dente.odontograma_cod
                                            INNER JOIN dente AS f_dente ON f_odonto_dente.dente_cod = f_dente.dente_cod
                                        WHERE
                                            f_odonto.odonto_cod = @odontoCod
                                            AND f_dente.dente_arcada = 2
                                            AND odonto_plano.smk_cod = f_odonto_plano.smk_cod
                                            AND odonto_plano.smk_tipo = f_odonto_plano.smk_tipo
                                    )");
                }
                else if (tipo == 1 || tipo == 2)
                {
                    sql.Append(" AND dente.dente_arcada = @tipoParam");
                    param.Add("@tipoParam", tipo);
                }
            }
            else
            {
                // For arch sections, tipo 0 adds no filter, so it covers all arch-linked plans of
                // the chart.
                if (tipo != 0)
                {
                    sql.Append(" AND dente_arcada.arcada_cod = @tipoParam");
                    param.Add("@tipoParam", tipo);
                }
            }

            // Executa a query com a string construída dinamicamente
            var listRaw = _databaseSmart.QueryDynamic<object>(sql.ToString(), param).ToList();

            // Rows are read as dynamic, with properties named by the SQL aliases. Example:
            // NomeDente "11" with DentesRelacionados "31, 32" gives "Dente 11, 31, 32".
            return listRaw.Select((dynamic item) =>
            {
                var dto = new DTOQuadroLateralItem();
                dto.NomeProcedimento = item.NomeProcedimento;
                dto.NomeGrupo = item.NomeGrupo;
                dto.ObservacaoPlano = item.ObservacaoPlano;
                dto.StatusProcedimento = item.StatusProcedimento;

                if (isDente)
                {
                    dto.NomeDente = "Dente " + item.NomeDente;
                    string dentesRelacionados = item.DentesRelacionados;
                    // The subquery gives no names when no arch-2 tooth matches, and then only the
                    // tooth's own name is shown.
                    if (!string.IsNullOrEmpty(dentesRelacionados))
                    {
                        dto.NomeDente += ", " + dentesRelacionados;
                    }
                }

                return dto;
            }).ToList();
        }
        /// <summary>
        /// Dentes já registrados no odontograma, pelo código do dente.
        /// </summary>
        private async Task<Dictionary<int, OdontoDente>> BuscarDenteArcadas(int odontoCod)
        {
            // ToDictionaryAsync throws on a repeated key, so the chart must hold at most one row
            // per tooth code.
            return await _context.OdontoDentes.AsNoTracking()
                .Where(od => od.OdontogramaCod == odontoCod)
                .ToDictionaryAsync(od => od.DenteCod);
        }

        /// <summary>
        /// Copies the four root fields the search DTO exposes.
        /// </summary>
        private static DTOOdontoRaizBusca ConstruirDTORaizBusca(OdontoRaiz raiz)
        {
            return new DTOOdontoRaizBusca
            {
                OdontoRaizCod = raiz.OdontoRaizCod,
                DenteRaizCod = raiz.DenteRaizCod,
                SituacaoCod = raiz.SituacaoCod,
                Obs = raiz.Obs
            };
        }

        /// <summary>
        /// Situação gravada para a arcada do odontograma; sem registro, fica vazia.
        /// </summary>
        private async Task PreencheOdontogramaSinais(DTOOdontoArcada dto)
        {
            // BuscarArcadasAsync calls this once for each cell it builds.
            dto.odontoArcadaSituacao = await _context.OdontoArcadas.AsNoTracking()
                .Where(a => a.OdontoArcadaCod == dto.OdontoArcadaCod)
                .Select(a => a.ArcadaSituacao)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Runs one query per DTO; when no row matches the DTO's key, including the key 0 used for
        /// a missing hemiarch, the situation is the default value.
        /// </summary>
        private async Task PreencheOdontogramaSinais(DTOOdontoHemiarco dto)
        {
            dto.odontoHemiarcoSituacao = await _context.OdontoHemiarcos.AsNoTracking()
                .Where(h => h.OdontoHemiarcoCod == dto.OdontoHemiarcoCod)
                .Select(h => h.HemiarcoSituacao)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Runs one query per DTO; when no row matches the DTO's key, including the key 0 used for
        /// a missing sextant, the situation is the default value.
        /// </summary>
        private async Task PreencheOdontogramaSinais(DTOOdontoSextante dto)
        {
            dto.odontoSextanteSituacao = await _context.OdontoSextantes.AsNoTracking()
                .Where(s => s.OdontoSextanteCod == dto.OdontoSextanteCod)
                .Select(s => s.SextanteSituacao)
                .FirstOrDefaultAsync();
        }
    }
}
