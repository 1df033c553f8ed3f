/*
 * Expands one prescription item into child prescription rows. Items of type "Q", "E" or "C" expand
 * from scheme items; for "C" those come from the history returned by
 * BuscarHistoricoQuimioterapiaPmcAsync. Items of type "P" expand from a medication list. Each
 * child copies patient, visit, author and doctor from the parent and takes the next number from
 * the pscNum counter, which the caller passes in and gets back. It points PscNumPai at the parent,
 * or at an earlier linked item, and gets its text from the caller's delegates for medicines or
 * from ObterTextoItemNaoMedicamentoAsync otherwise. It is then handed to the repository with
 * AdicionarPsc.
 */
using Smart.Application.DTO.Prescricao;
using Smart.Application.Extensao;
using Smart.Domain.Entities;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.ServiceUtil;
using Ini = Smart.Application.ServiceUtil.Ini;

namespace Smart.Application.Services.Clinico.Prescricao
{
    public sealed class PrescricaoExpansaoService
    {
        private readonly IPrescricaoRepository _prescricaoRepository;
        private readonly Ini _ini;

        public PrescricaoExpansaoService(IPrescricaoRepository prescricaoRepository, Ini ini)
        {
            _prescricaoRepository = prescricaoRepository;
            _ini = ini;
        }

        /// <summary>
        /// Returns the last number used together with the children created, in creation order. When
        /// the type does not match, it returns pscNum unchanged and an empty list.
        /// </summary>
        public async Task<(int PscNum, List<Psc> ItensInseridos)> TratarEsquemasQuimioterapiasAsync(
            Psc psc,
            DateTime dtApm,
            int pscNum,
            Func<Psc, Bul, Task<string>> obterPscTxtMedicamentoAsync,
            Func<Psc, Bul, Task<string>> obterPscTxtMedicamentoExpandidoAsync,
            List<DTOEsqItemPersonalizado>? esqItensPersonalizados = null)
        {
            if (psc.PscTip != "Q" && psc.PscTip != "E" && psc.PscTip != "C")
            {
                return (pscNum, new List<Psc>());
            }

            IEnumerable<Esq> itensEsquema;
            if (psc.PscTip == "C")
            {
                // Para aditivos do tipo "C", buscar o histórico de quimioterapia (PMC) do paciente
                // e mapear os itens para Esq usando os dados do histórico
                var historicoQuimioterapia = await _prescricaoRepository.BuscarHistoricoQuimioterapiaPmcAsync(psc.PscPac, psc.PscHsp);

                // The numbers start at 1 and follow the order of the history. ToList runs the
                // projection once, so num++ is not applied again if itensEsquema is enumerated a
                // second time.
                short num = 1;
                itensEsquema = historicoQuimioterapia
                    .Select(hist => new Esq
                    {
                        EsqCod = hist.PscCod,
                        EsqTipo = hist.PscTip,
                        EsqNum = num++,
                        EsqAsc = 0,
                        EsqDose = hist.PscDose,
                        EsqVia = hist.PscVia,
                        EsqUnid = hist.PscUnid,
                        EsqQtd = hist.PscQtd,
                        EsqIncluir = "S", // Todos os itens do histórico de quimioterapia devem ser incluídos
                    })
                    .ToList();
            }
            else
            {
                itensEsquema = await _prescricaoRepository.BuscarEsquemaItensAsync(psc.PscTip!, psc.PscAdp);
            }

            bool temMedicamentoNaFila = false;
            List<Psc> itensInseridos = new();
            var ehEsquemaQ = psc.PscTip == "Q";
            // Personalized items are looked up by EsqNum. ToDictionary throws if two personalized
            // items share the same EsqNum.
            var personalizadosPorNum = esqItensPersonalizados?.ToDictionary(i => i.EsqNum) ?? new Dictionary<short, DTOEsqItemPersonalizado>();
            // When a personalized list is given, it alone decides which scheme numbers are used,
            // and EsqIncluir is ignored. An empty list therefore expands nothing. With no list,
            // only items whose EsqIncluir is "S" are used.
            var numerosIncluidos = esqItensPersonalizados?.Select(i => i.EsqNum).ToHashSet();

            foreach (var esq in itensEsquema)
            {
                if (esq.EsqCod == null)
                    continue;

                if (numerosIncluidos != null)
                {
                    if (!numerosIncluidos.Contains(esq.EsqNum))
                        continue;
                }
                else if (esq.EsqIncluir != "S")
                {
                    continue;
                }

                // When there is no personalized entry, personalizado stays null and every ?? below
                // falls back to the scheme's own value.
                personalizadosPorNum.TryGetValue(esq.EsqNum, out var personalizado);

                if (esq.EsqTipo == "M")
                {
                    temMedicamentoNaFila = true;
                }

                // The counter grows once per included item. For example, pscNum 5 with three
                // included items gives children numbered 6, 7 and 8 and returns 8.
                pscNum += 1;

                // Type "M" items carry their code in PscCod, and all other types carry it in
                // PscAdp. Personalized values override the scheme only where they are non-null,
                // and PscJustifLanc comes only from the personalized entry.
                var pscExpandida = new Psc
                {
                    PscPac = psc.PscPac,
                    PscHsp = psc.PscHsp,
                    PscApm = psc.PscApm,
                    PscNum = (short)pscNum,
                    PscAsc = 0,
                    PscTip = esq.EsqTipo,
                    PscCod = esq.EsqTipo == "M" ? esq.EsqCod : null,
                    PscAdp = esq.EsqTipo != "M" ? esq.EsqCod : null,
                    PscDose = personalizado?.EsqDose ?? esq.EsqDose,
                    PscUnid = personalizado?.EsqUnid ?? esq.EsqUnid,
                    PscUso = personalizado?.EsqUso ?? esq.EsqUso,
                    PscVia = personalizado?.EsqVia ?? esq.EsqVia,
                    PscModo = personalizado?.EsqBmoCod ?? esq.EsqBmoCod,
                    PscJustifLanc = personalizado?.EsqJustifLanc,
                    PscQtd = personalizado?.EsqQtd ?? esq.EsqQtd,
                    PscUnidqt = personalizado?.EsqUnidqt ?? esq.EsqUnidqt,
                    PscCalendario = esq.EsqCalendario,
                    PscBulDiluente = esq.EsqBulDiluente,
                    PscDiluenteQt = esq.EsqDiluenteQt,
                    PscNumPai = psc.PscNum,
                    PscOrdem = esq.EsqOrdem,
                    PscDescr = esq.EsqDescr,
                    PscObs = esq.EsqTipo == "M" ? esq.EsqTxt : null,
                    PscDhini = dtApm,
                    PscDhat = dtApm,
                    PscMed = psc.PscMed,
                    PscStat = "A",
                    PscAdmUsrLogin = psc.PscAdmUsrLogin
                };

                var ehDiluenteVinculado = false;

                // Linking is skipped for "Q" schemes. The partner must already be among the items
                // inserted in this call, so it has to come earlier in the scheme order.
                // LastOrDefault picks the most recent match when the code repeats.
                if (!ehEsquemaQ && !string.IsNullOrWhiteSpace(esq.EsqBulDiluente))
                {
                    var diluente = itensInseridos.LastOrDefault(x => x.PscCod == esq.EsqBulDiluente);
                    if (diluente != null)
                    {
                        ehDiluenteVinculado = true;
                        // The item becomes a child of that earlier item rather than of the
                        // original parent, and its dose, unit and other fields are reshaped by
                        // AplicarTransformacaoDiluente.
                        pscExpandida.PscNumPai = diluente.PscNum;
                        AplicarTransformacaoDiluente(pscExpandida, diluente);
                    }
                }

                // A type "M" item whose code is blank falls to the non-medicine text path below.
                if (esq.EsqTipo == "M" && !string.IsNullOrWhiteSpace(esq.EsqCod))
                {
                    var bul = await _prescricaoRepository.BuscarBulPorMedAsync(esq.EsqCod);
                    // When no Bul is found, the child keeps a null PscTxt and PscTxtResumido.
                    if (bul != null)
                    {
                        string pscTexto;
                        // The expanded-text delegate is used only for "E" schemes and only for
                        // items not linked to an earlier item. Linked items and "Q" or "C" schemes
                        // use the standard delegate.
                        if (psc.PscTip == "E" && !ehDiluenteVinculado)
                        {
                            pscTexto = await obterPscTxtMedicamentoExpandidoAsync(pscExpandida, bul);
                        }
                        else
                        {
                            pscTexto = await obterPscTxtMedicamentoAsync(pscExpandida, bul);
                        }

                        pscExpandida.PscTxt = pscTexto;
                        pscExpandida.PscTxtResumido = pscTexto;
                    }
                }
                else
                {
                    pscExpandida.PscTxt = await ObterTextoItemNaoMedicamentoAsync(pscExpandida, esq.EsqTxt, esq.EsqDescr);
                    pscExpandida.PscTxtResumido = pscExpandida.PscTxt;
                }

                await RegistrarApcSapFarmaciaAsync(pscExpandida);
                _prescricaoRepository.AdicionarPsc(pscExpandida);
                itensInseridos.Add(pscExpandida);
            }

            // The queue forwarding runs once after the loop. It needs an "E" scheme that produced
            // at least one type "M" item.
            if (temMedicamentoNaFila && psc.PscTip == "E")
            {
                var idFila = await _ini.GetIni("ASSIST", "FILA_PSC", "0");
                // The INI value defaults to "0". A non-numeric value or one of zero or less skips
                // the forwarding.
                if (int.TryParse(idFila, out var filaId) && filaId > 0)
                {
                    await _prescricaoRepository.EncaminharFilaOncologiaAsync(psc.PscPac, filaId, dtApm, psc.PscAdmUsrLogin);
                }
            }

            return (pscNum, itensInseridos);
        }

        /// <summary>
        /// Works like the scheme path for type "P" items, but with no personalization and no
        /// linking to earlier items, and it returns only the last number used. The number grows
        /// only for list items with a code and with LmedIncluir equal to "S".
        /// </summary>
        public async Task<int> TratarListaMedicacoesProcedimentoAsync(
            Psc psc,
            DateTime dtApm,
            int pscNum,
            Func<Psc, Bul, Task<string>> obterPscTxtMedicamentoAsync)
        {
            if (psc.PscTip != "P")
            {
                return pscNum;
            }

            var itensLista = await _prescricaoRepository.BuscarLmedItensAsync(psc.PscTip!, psc.PscAdp);

            foreach (var lmed in itensLista)
            {
                if (lmed.LmedCod == null || lmed.LmedIncluir != "S")
                    continue;

                pscNum += 1;

                var pscExpandida = new Psc
                {
                    PscPac = psc.PscPac,
                    PscHsp = psc.PscHsp,
                    PscApm = psc.PscApm,
                    PscNum = (short)pscNum,
                    PscAsc = 0,
                    PscTip = lmed.LmedTipo,
                    PscCod = lmed.LmedTipo == "M" ? lmed.LmedCod : null,
                    PscAdp = lmed.LmedTipo != "M" ? lmed.LmedCod : null,
                    PscDose = lmed.LmedDose,
                    PscUnid = lmed.LmedUnid,
                    PscUso = lmed.LmedUso,
                    PscVia = lmed.LmedVia,
                    PscModo = lmed.LmedBmoCod,
                    PscQtd = lmed.LmedQtd,
                    PscUnidqt = lmed.LmedUnidqt,
                    PscCalendario = lmed.LmedCalendario,
                    PscBulDiluente = lmed.LmedBulDiluente,
                    PscDiluenteQt = lmed.LmedDiluenteQt,
                    PscNumPai = psc.PscNum,
                    PscOrdem = lmed.LmedOrdem,
                    PscDescr = lmed.LmedDescr,
                    PscObs = lmed.LmedTipo == "M" ? lmed.LmedTxt : null,
                    PscDhini = dtApm,
                    PscDhat = dtApm,
                    PscMed = psc.PscMed,
                    PscStat = "A",
                    PscAdmUsrLogin = psc.PscAdmUsrLogin
                };

                if (lmed.LmedTipo == "M" && !string.IsNullOrWhiteSpace(lmed.LmedCod))
                {
                    var bul = await _prescricaoRepository.BuscarBulPorMedAsync(lmed.LmedCod);
                    if (bul != null)
                    {
                        var pscTexto = await obterPscTxtMedicamentoAsync(pscExpandida, bul);

                        pscExpandida.PscTxt = pscTexto;
                        pscExpandida.PscTxtResumido = pscTexto;
                    }
                }
                else
                {
                    pscExpandida.PscTxt = await ObterTextoItemNaoMedicamentoAsync(pscExpandida, lmed.LmedTxt, lmed.LmedDescr);
                    pscExpandida.PscTxtResumido = pscExpandida.PscTxt;
                }

                await RegistrarApcSapFarmaciaAsync(pscExpandida);
                _prescricaoRepository.AdicionarPsc(pscExpandida);
            }

            return pscNum;
        }

        // Se o texto configurado no item começar com "+", o "+" faz parte do padrão e é retirado.
        private async Task<string?> ObterTextoItemNaoMedicamentoAsync(Psc psc, string? textoConfigurado, string? descricaoConfigurada)
        {
            // The configured text wins when it is not blank; otherwise the configured description
            // is used.
            var texto = !string.IsNullOrWhiteSpace(textoConfigurado) ? textoConfigurado : descricaoConfigurada;

            // Fallback para item ainda sem snapshot preenchido: lê a tabela de Não Medicamento usando o par (código, tipo).
            if (string.IsNullOrWhiteSpace(texto) && !string.IsNullOrWhiteSpace(psc.PscAdp))
            {
                var adp = await _prescricaoRepository.BuscarAdpPorChaveAsync(psc.PscAdp, psc.PscTip);
                if (adp != null)
                {
                    // A name of at most one character (a null name counts as zero) is replaced by
                    // the extended name when that one is not blank.
                    texto = (adp.AdpNome?.Length ?? 0) <= 1 && !string.IsNullOrWhiteSpace(adp.AdpNomeExtendido)
                        ? adp.AdpNomeExtendido
                        : adp.AdpNome;
                }
            }

            // Remove quebras de linhas no início do texto antes de tratar o "+".
            texto = texto?.TrimStart('\r', '\n');

            // O texto do padrão começa com "+": a medicação é contínua e o "+" faz parte do padrão do item,
            // portanto é retirado na prescrição/aprazamento.
            if (texto?.StartsWith("+ ", StringComparison.Ordinal) == true)
            {
                // The match needs "+" followed by a space, compared ordinally, so "+Dieta" is kept
                // as is. For example, "\n+ \nDieta" becomes "Dieta".
                texto = texto[2..].TrimStart('\r', '\n');
            }

            // Blank results come back as null rather than as empty text.
            return string.IsNullOrWhiteSpace(texto)
                ? null
                : texto;
        }

        private static void AplicarTransformacaoDiluente(Psc psc, Psc pscPai)
        {
            // Uso and via are cleared when they equal the parent's, so the child keeps only values
            // that differ from the parent.
            if (pscPai.PscUso == psc.PscUso)
            {
                psc.PscUso = null;
            }

            if (pscPai.PscVia == psc.PscVia)
            {
                psc.PscVia = null;
            }

            // The dose turns into a quantity. For example, dose 100 with unit "mL" becomes PscQtd
            // 100 and PscUnidqt "mL", and the dose, unit, mode, PscAdp and PscBulDiluente are then
            // cleared.
            psc.PscQtd = psc.PscDose;
            psc.PscUnidqt = psc.PscUnid;
            psc.PscDose = null;
            psc.PscUnid = null;
            psc.PscModo = null;
            psc.PscAdp = null;
            psc.PscBulDiluente = null;

            // The "+ " prefix is added only to non-blank text that does not already start with
            // "+", so running this twice does not add a second prefix.
            if (!string.IsNullOrWhiteSpace(psc.PscTxt) && !psc.PscTxt.StartsWith("+"))
            {
                psc.PscTxt = $"+ {psc.PscTxt}";
            }
        }

        public Task RegistrarApcSapFarmaciaAsync(Psc psc)
        {
            return Task.CompletedTask;
        }
    }
}
