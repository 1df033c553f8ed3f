/*
 * Pairs permanent and deciduous teeth of an odontogram through their FDI codes, and saves a batch
 * of tooth history entries along with their face situations. BuscarDenteEquivalente maps FDI codes
 * in both directions and drives both lookups. GravarHistoricoDentes adds one OdontoDente per item,
 * with codes taken from a table counter, and adds face rows only for filled situations whose face
 * exists on the tooth definition. All of these rows are written in a single SaveChanges call. Each
 * method opens and disposes its own context.
 */
using System.Data;
using Dapper;
using Smart.Database.Context;
using System;
using System.Collections.Generic;
using System.Linq;
using Smart.Business.BLL.FusoHorarioMod;
using Smart.Business.BLL.OdontogramaMod;
using Smart.Business.DTO.OdontogramaMod;
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;
using Smart.Utility;

namespace Smart.Business.BLL.OdontogramaMod
{
    public partial class BLLOdontograma: BLL
    {
        /// <summary>
        /// Finds the non-deciduous tooth record in this odontogram that pairs with the given FDI
        /// code. For example, 53 maps to 13, and the query then looks for a record whose tooth has
        /// FDI 13 and DenteDeciduo "N". It returns null when nothing matches, which includes codes
        /// outside the table, since those map to 0.
        /// </summary>
        private DTOOdontoDenteBusca buscaDentePermanenteRelativo(int odontogramacod, int denteFdi)
        {
            using var db = _smartDbOdontoContext.CreateDbContext();
            int denteRelativoFDI = BuscarDenteEquivalente(denteFdi);
            //serve o inverso do método
            var query = db.OdontoDentes.Join(db.Dentes, odontodente => odontodente.DenteCod, dente => dente.DenteSu,
                                (odontodente, dente) => new { odontodente, dente }).Where(h => h.dente.DenteFdi == denteRelativoFDI
                && h.odontodente.OdontogramaCod == odontogramacod && h.dente.DenteDeciduo == "N");
            // No ordering is applied, so if several records match, which one is returned is not
            // fixed.
            var result = query.Select(h => new { h.odontodente, h.dente }).FirstOrDefault();
            if (result == null)
            {
                return null;
            }
            var retorno = new DTOOdontoDenteBusca();
            retorno.DenteSu = result.dente.DenteSu;
            retorno.DenteFdi = result.dente.DenteFdi;
            retorno.DentePalmer = result.dente.DentePalmer;
            // Only "S" becomes true; any other stored value becomes false.
            retorno.DenteDeciduo = result.dente.DenteDeciduo == "S";
            retorno.Ausente = result.odontodente.Ausente;



            return retorno;
        }

        /// <summary>
        /// Inserts one tooth record per history item, plus one face row per non-empty face
        /// situation. It returns the same list it was given, with OdontoDenteCod filled in on each
        /// item.
        /// </summary>
        public object GravarHistoricoDentes(int odontogramaCod, List<DTOOdontoDenteBusca> historicos)
        {
            using var db = _smartDbOdontoContext.CreateDbContext();
            // One timestamp, taken from the unit's clock, is shared by every row of the batch.
            DateTime dataagora = _fusoHorario.ObterHoraUnidade();

            foreach (var item in historicos)
            {
                // The code comes from the counter before saving, so the item and its face rows can
                // use it before SaveChanges runs.
                var dente = new OdontoDente()
                {
                    OdontoDenteCod = _contadorTabela.ObterContador("ODD", 0),
                    OdontogramaCod = odontogramaCod,
                    DenteCod = item.DenteSu,
                    SituacaoDenteCod = item.OdontoDenteSituacaoDenteCod,
                    DthrReg = dataagora,
                    Ausente = item.Ausente
                };

                db.OdontoDentes.Add(dente);
                // atribui o código ao item da lista para uso posterior
                item.OdontoDenteCod = dente.OdontoDenteCod;

                // processa cada situação de face
                var situacoes = new[]
                {
                    (item.situacaoL, (Func<Dente, int?>)(d => d.DenteFaceLeft)),
                    (item.situacaoR, (Func<Dente, int?>)(d => d.DenteFaceRight)),
                    (item.situacaoT, (Func<Dente, int?>)(d => d.DenteFaceTop)),
                    (item.situacaoB, (Func<Dente, int?>)(d => d.DenteFaceLow)),
                    (item.situacaoC, (Func<Dente, int?>)(d => d.DenteFaceCenter)),
                    (item.situacaoF, (Func<Dente, int?>)(d => d.DenteFaceFundo))
                };
                // An item with no face situation still keeps its tooth record; only the definition
                // lookup and the face rows are skipped.
                if (situacoes.All(f => String.IsNullOrEmpty(f.Item1)))
                {
                    continue;
                }
                // obtém a definição de face do dente atual
                var denteDefinicao = db.Dentes.FirstOrDefault(d => d.DenteSu == item.DenteSu);
                // If no Dente matches DenteSu, the item's face situations are dropped without
                // notice.
                if (denteDefinicao != null)
                {
                    foreach (var (situacaoValor, faceExtractor) in situacoes)
                    {
                        if (String.IsNullOrEmpty(situacaoValor)) continue;
                        var faceCod = faceExtractor(denteDefinicao);
                        // A face that the tooth definition does not have is skipped. For example,
                        // a null DenteFaceFundo causes situacaoF to be ignored.
                        if (faceCod == null) continue;
                        var denteFace = new OdontoDenteFace()
                        {
                            OdontoDenteFaceCod = _contadorTabela.ObterContador("ODF", 0),
                            OdontoDenteCod = dente.OdontoDenteCod,
                            FaceCod = faceCod.Value,
                            FaceSituacaoCod = situacaoValor
                        };
                        db.OdontoDenteFaces.Add(denteFace);
                    }
                }
            }

            // Nothing is written before this point, so the tooth rows and face rows of the whole
            // batch are saved together.
            db.SaveChanges();
            return historicos;
        }

        /// <summary>
        /// Returns the DenteCod of each deciduous record whose permanent counterpart is also
        /// recorded in this odontogram. For example, with records for 11 and 51, tooth 11 maps to
        /// 51, so the DenteCod of the 51 record is returned.
        /// </summary>
        public List<int> BuscarDentesPermanentes(int odontocod)
        {
            using var db = _smartDbOdontoContext.CreateDbContext();

            // busca todos os registros deste odontograma
            var query = db.OdontoDentes.Join(db.Dentes,
                    odontodente => odontodente.DenteCod,
                    dentes => dentes.DenteSu,
                    (odontodente, dentes) => new { odontodente, dentes })
                .Where(h => h.odontodente.OdontogramaCod == odontocod);

            // The rows are loaded once, and all pairing after this point happens in memory.
            var resultadoGeral = query
                .Select(h => new { h.odontodente.DenteCod, h.odontodente.OdontogramaCod, h.dentes.DenteFdi, h.dentes.DenteDeciduo })
                .ToList();

            var permanentes = resultadoGeral.Where(x => x.DenteDeciduo == "N").ToList();
            var decíduos = resultadoGeral.Where(x => x.DenteDeciduo == "S").ToList();

            var denteCodigosDeciduos = new List<int>();

            foreach (var permanente in permanentes)
            {
                //busca o codigo FDI equivalente ao dente permanente para procurar os dentes decíduos
                int denteEquivalenteFDI = BuscarDenteEquivalente(permanente.DenteFdi);

                // Only the first deciduous record with that FDI is taken. Two permanent records
                // sharing an FDI would add the same code twice.
                var denteRelativo = decíduos.FirstOrDefault(x => x.DenteFdi == denteEquivalenteFDI);

                if (denteRelativo != null)
                {
                    denteCodigosDeciduos.Add(denteRelativo.DenteCod);
                }
            }

            return denteCodigosDeciduos;
        }
        //Método que busca o código FDI equivalente ao dente permanente(se procurar o dente permanente precisa inverter e pegar a FDI do decíduo equivalente)
        public int BuscarDenteEquivalente(int denteFdi)
        {
            // The mapping is symmetric. Quadrants 1–4 map to quadrants 5–8, positions 1 to 5, and
            // back again; for example 24 maps to 64 and 64 maps to 24. Positions 6 to 8 and any
            // other value return 0.
            return denteFdi switch
            {
                // Permanente > Decíduo(Superior direito)
                11 => 51,
                12 => 52,
                13 => 53,
                14 => 54,
                15 => 55,

                // Permanente> Decíduo (Superior Esquerdo)
                21 => 61,
                22 => 62,
                23 => 63,
                24 => 64,
                25 => 65,

                // Permanente > Decíduo (Inferior Esquerdo)
                31 => 71,
                32 => 72,
                33 => 73,
                34 => 74,
                35 => 75,

                // Permanente > Decíduo (Inferior Direito)
                41 => 81,
                42 => 82,
                43 => 83,
                44 => 84,
                45 => 85,

                // Decíduo > Permanente (Superior Direito)
                51 => 11,
                52 => 12,
                53 => 13,
                54 => 14,
                55 => 15,

                // Decíduo > Permanente (Superior Esquerdo)
                61 => 21,
                62 => 22,
                63 => 23,
                64 => 24,
                65 => 25,

                // Decíduo > Permanente (Inferior Esquerdo)
                71 => 31,
                72 => 32,
                73 => 33,
                74 => 34,
                75 => 35,

                // Decíduo > Permanente (Inferior Direito)
                81 => 41,
                82 => 42,
                83 => 43,
                84 => 44,
                85 => 45,

                _ => 0
            };
        }
    }
}
