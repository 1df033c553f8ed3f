/*
 * Builds the full clinical-record list for exam requests that match a filter. For each request it
 * loads the items, and for each item it loads the matching clinical record. It then enriches the
 * record with attention flags and extra exams from the ExmInc row, an ultrasound flag and alerts
 * from the checkpoint service, an optional expiry date, and ficha entries appended to the alerts.
 * Items without a clinical record are skipped, and an item lacking its own Rcl gets one filled
 * from the record's display data. Every call is awaited one at a time, so cost grows with requests
 * times items.
 */
using Smart.Domain.Entities;
using Smart.Application.Interfaces.Services;
using System;
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Threading.Tasks;
using System.Linq;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.DTO.RCL;
using Smart.Application.DTO.PedidoExame;



namespace Smart.Infrastructure.Services
{
    public sealed partial class RegistroClinicoService : IRegistroClinicoService
    {
        public async Task<Psv?> GetPsvByUsuarioAsync(string usrLogin)
        {
            // Delegates to the clinical-record repository, which returns null when the login has
            // no Psv.
            return await _registroClinicoRepository.GetPsvByUsuarioAsync(usrLogin);
        }

        public async Task<List<DTORegistroClinico>> GetRegistroClinicoCompletoAsync(
     DTOPedidoExame filtro,
     string? token = null)
        {
            // Requests come from the exam-request service, with the caller's filter passed on
            // unchanged.
            var pedidos = await _pedidoExameService.GetPedidoExameAsync(filtro);

            var resultado = new List<DTORegistroClinico>();

            foreach (var pedido in pedidos)
            {
                var itensPedido = await GetItensByPedidoExameAsync(pedido);
                // Requests without items add nothing to the result.
                if (itensPedido is null || itensPedido.Count == 0)
                    continue;

                foreach (var itemPedido in itensPedido)
                {
                    // Keeps the first record whose RclCad equals the item's ExsCleRef, or null
                    // when there is none.
                    var regClin = (await GetRegistroClinicoAsync(itemPedido ))
                        .FirstOrDefault(r => r.Rcl.RclCad == itemPedido.Exs.ExsCleRef);

                    // A record id of 0 is treated as a missing record, and the item is skipped.
                    if (regClin is null || regClin.Rcl.RclCad == 0)
                        continue;

                    var exmincs = await _pedidoExameService.GetExmIncByExmCodQtAsync(
                        itemPedido.Exs.ExsExmCod,
                        itemPedido.Exs.ExsQt);

                    if (exmincs != null)
                    {
                        // Mesmo valor desde que exista pelo menos 1 -> ATENÇÃO
                        regClin.ExsAtencao = exmincs.ExmsubAtencao == "S" || exmincs.ExmlabAtencao == "S";
                        // When no ExmInc row exists, these fields and ExmExtra are not set here.
                        regClin.ExsAtencaoVisual = exmincs.ExlatDescre;
                        regClin.ExsDifere = exmincs.ExsubDiferenca;

                        var pacote = await _registroClinicoRepository.GetPacByPedidoAsync(pedido);
                        if(pacote != null)
                        {
                            // Extra exams are looked up only when both the ExmInc row and the
                            // request's patient are found, and the patient record is passed in.
                            regClin.ExmExtra = await _pedidoExameService.GetExmExtraAsync(exmincs.ExmIExmCod, pacote);
                        }
                    }



                    // ExameUS: teste de bit do checkpoint.
                    var arden = await _arden.ArdenVerificaCheckpoint(regClin.Rcl.RclCad);
                    // Bit 0 of the checkpoint value sets ExameUS: 5 (binary 101) gives true, while
                    // 6 (binary 110) gives false.
                    regClin.ExameUS = (arden & 0x1) != 0;

                    // alrCod null-safe (evita (int) null)
                    var rcalCod = exmincs?.ExmlabCod ?? 0;
                    // Lab code 0 is used when no ExmInc was found. The list returned here is
                    // extended further down with one entry per ficha.
                    regClin.Alertas = await _arden.BuscaAlerta(rcalCod);

                    // limpa sempre
                    regClin.ExmVenceDt = null;
                    regClin.ExmVenceDtFormatada = null;
                    regClin.MostraVenceDt = false;

                    // regra do "muito tempo" (só para fora da USG) + guarda conversão válida do cache
                    if (arden is > 0 and < 7 &&
                           int.TryParse(itemPedido.Exs.ExsExmCod.ToString(), out var exameCod) &&
                           _arden.VerificaExamesMuitoTempo(exameCod))
                    {
                        // Reached only for checkpoint values 1 to 6, an exam code whose text
                        // parses as an int, and an exam flagged by VerificaExamesMuitoTempo. The
                        // reference date is the collection time, else the record time, and
                        // MinValue marks that both are null.
                        var dataReferencia = regClin.Rcl.RclDthrColeta ?? regClin.Rcl.RclDthr ?? DateTime.MinValue;

                        if (dataReferencia != DateTime.MinValue)
                        {
                            (DateTime? VenceLocal, DateTime? VenceUtc) datasVencimento = await _arden.ProcuraVencimentoExameEspec(
                                itemPedido.Exs.ExsExmCod,
                                itemPedido.Exs.ExsQt,
                                dataReferencia);

                            // Only the local expiry is used and the UTC value is ignored. When the
                            // local expiry is absent, the cleared values above stay.
                            if (datasVencimento.VenceLocal.HasValue)
                            {
                                regClin.ExmVenceDt = datasVencimento.VenceLocal;
                                // Zero-padded day-month-year: day 5 of month 3 gives 05-03
                                // followed by the four-digit year.
                                regClin.ExmVenceDtFormatada = datasVencimento.VenceLocal.Value.ToString("dd-MM-yyyy");
                                regClin.MostraVenceDt = true;
                            }
                        }
                    }

                    if (itemPedido.Rcl == null)
                    {
                        // Filled only when the item has no Rcl, so an existing Rcl is never
                        // overwritten. Attention becomes "S" only when ExsAtencao is true and "N"
                        // otherwise, and the sample type takes TisDesc.
                        itemPedido.Rcl = new Rcl();

                        // dados de exibição
                        itemPedido.Rcl.RclMed = regClin.Rcl.RclMed;
                        itemPedido.Rcl.RclMedNome = regClin.MedNome;

                        itemPedido.Rcl.RclCli = regClin.Rcl.RclCli;
                        itemPedido.Rcl.RclCliNome = regClin.CliNome;

                        itemPedido.Rcl.RclSals = regClin.Rcl.RclSals;
                        itemPedido.Rcl.RclSalsDesc = regClin.SalDesc;

                        itemPedido.Rcl.RclMst = regClin.Rcl.RclMst;
                        itemPedido.Rcl.RclMstDesc = regClin.DescMst;

                        // Atenção / tipo amostra
                        itemPedido.Rcl.RclExaAtencao = regClin.ExsAtencao == true ? "S" : "N";
                        itemPedido.Rcl.RclExaTpAmos = regClin.TisDesc;
                    }

                    // ACRESCENTAR AS "FICHAS"
                    var locais = await _registroClinicoRepository.GetIcldetByRegClinicoAsync(itemPedido.Rcl);
                    // Fichas are loaded for the item's Rcl, which may be the one just built above.
                    foreach (var icl in locais)
                    {
                        // The date falls back from the ficha time to the item's collection time,
                        // then to MinValue. Date uses the current culture's short date format, and
                        // Time is 24-hour HH:mm.
                        DateTime dt = icl.IclDthr ?? itemPedido.Rcl.RclDthrColeta ?? DateTime.MinValue;

                        // A missing title or a missing text both default to "Informações
                        // adicionais".
                        regClin.Alertas.Add(new
                        {
                            PerId = icl.IclFicPer,
                            Title = icl.IclFicPerDesc ?? "Informações adicionais",
                            Date = dt.Date.ToShortDateString(),
                            Time = dt.ToString("HH:mm"),
                            Value = icl.IclFicPerTxt ?? "Informações adicionais",
                        });
                    }

                    // Only items that reach this point are added, in request order and then item
                    // order.
                    resultado.Add(regClin);
                }
            }

            return resultado;
        }

    }
}
