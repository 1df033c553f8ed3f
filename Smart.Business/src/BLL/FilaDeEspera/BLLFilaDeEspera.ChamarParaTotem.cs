/*
 * Calls a queued patient, or a group, for a professional at a totem. It can first pick the next
 * waiting entry, then finds the queue record, validates the call, may set the responsible
 * professional, and inserts a message for sector destination "R". Every read and write here uses
 * one context and one transaction. The insert is saved between the audit start and finish calls
 * and then committed; any exception rolls back and is rethrown, and success returns an empty
 * string.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Smart.Business.BLL.Auditoria;
using Smart.Business.BLL.FusoHorario;
using Smart.Database.Context;
using Smart.Database.Models;
using Smart.Business.Extensao;
using Smart.Business.BLL.Ini;
using Smart.Business.BLL.ImpressaoPdf;
using Smart.Business.BLL.Impressoes;
using System.Linq.Expressions;

namespace Smart.Business.BLL.FilaDeEspera
{
    public partial class BLLFilaDeEspera : BLL
    {
        public async Task<string> ChamarParaTotem(
            int psvCod,
            int psvConsulCodAtual,
            DateTime dthrIni,
            DateTime dthrFim,
            DateTime dthrChegada,
            int pacReg,
            string setor,
            bool? chamarproximo,
            DateTime? dthrGrupo = null,
            string nomeGrupo = null,
            string local = null)
        {

            using (SmartDbFilaDeEsperaContext smartDbContext = await _smartDbFilaDeEsperaContext.CreateDbContextAsync())
            await using (IDbContextTransaction transaction = await smartDbContext.Database.BeginTransactionAsync())
            {
                try
                {
                    // Only an explicit true picks the next patient; false or null keeps the
                    // caller's pacReg and dthrChegada as given.
                    if (chamarproximo == true)
                    {
                        // Counts active ("A") queue entries that arrived inside the
                        // dthrIni..dthrFim window for this professional and that join to a
                        // PsvTotem row with the same code.
                        var existeMaisPacientes = await smartDbContext.PsvTotems
                                    .Join(
                                        smartDbContext.Fles,
                                        psv => psv.PsvTPsvCod,
                                        fle => fle.FlePsvCod,
                                        (psv, fle) => new { psv, fle }
                                    )
                                    .Where(joined =>
                                        joined.psv.PsvTPsvCod == psvCod &&
                                        joined.fle.FleDthrChegada >= dthrIni &&
                                        joined.fle.FleDthrChegada <= dthrFim &&
                                        joined.fle.FleStatus == "A"
                                    )
                                    .CountAsync();

                        if (existeMaisPacientes > 0)
                        {
                            // The prefix-based lookup is not passed this context; its patient
                            // replaces pacReg unconditionally.
                            var resfila = await ObterProximoPorPrefixoAsync(setor, psvCod, dthrIni, dthrFim);
                            pacReg = resfila.pacReg;
                            // If the lookup finds no arrival time, the caller's dthrChegada is
                            // kept.
                            dthrChegada = resfila.dthrChegada ?? dthrChegada; // evita null se não achar
                        }
                        else
                        {
                            (int pacReg, DateTime dthrChegada) result = await ObterProximoAsync(smartDbContext,
                                setor, psvCod, dthrIni, dthrFim, dthrChegada, pacReg);
                            // When no totem-linked active entries exist, the next entry comes from
                            // ObterProximoAsync using this same context.
                            pacReg = result.pacReg;
                            dthrChegada = result.dthrChegada;
                        }
                    }
                    // The queue entry is matched on arrival time, patient, sector and professional
                    // together, and is tracked so that a later FlePsvResp change is saved with the
                    // message.
                    var registroAtual = await smartDbContext.Fles
                    .FirstOrDefaultAsync(f => f.FleDthrChegada == dthrChegada &&
                                               f.FlePacReg == pacReg &&
                                               f.FleStrCod == setor &&
                                               f.FlePsvCod == psvCod);

                    // The SmartErrorException is caught below, so the transaction is rolled back
                    // before it propagates.
                    if (registroAtual == null)
                        throw new SmartErrorException("Registro na fila de espera não encontrado.");

                    // Patient and professional rows are only read, so they are loaded without
                    // tracking.
                    var pac = await smartDbContext.Pacs
                                              .AsNoTracking()
                                              .FirstOrDefaultAsync(p => p.PacReg == pacReg);
                    var psv = await smartDbContext.Psvs
                                              .AsNoTracking()
                                              .FirstOrDefaultAsync(p => p.PsvCod == psvCod);

                    // Validation runs before anything is changed, so a failure here leaves nothing
                    // to undo beyond the rollback.
                    await RealizarValidacoesDeChamadaAsync(smartDbContext, registroAtual, pac, psv.PsvCod, dthrIni, dthrFim);

                    // The message timestamp is the unit's local time, not the server clock.
                    var dthr = _fusoHorario.ObterHoraUnidade();
                    // Only the exact value "S" for CONSULT/FLE_A_PS_R enables this; a missing key
                    // yields "" and skips it.
                    if (_ini.GetIni("CONSULT", "FLE_A_PS_R", "") == "S")
                    {
                        // The logged-in user qualifies only with UsrEpsv "S" and a positive
                        // UsrPsv; otherwise the responsible professional is left unchanged.
                        var usuario = await smartDbContext.Usrs
                                      .AsNoTracking()
                                      .FirstOrDefaultAsync(u => u.UsrLogin == claim.Usuario &&
                                      u.UsrEpsv == "S" &&
                                      u.UsrPsv > 0);

                        if (usuario != null)
                        {
                            registroAtual.FlePsvResp = usuario.UsrPsv;
                        }
                    }

                    // Without dthrGrupo the text gets " " plus the patient name, e.g. "Entrar o
                    // paciente  NOME para o Dr(a). APEL" with a double space; with dthrGrupo it
                    // uses nomeGrupo, or "" when that is null.
                    string paciente = !dthrGrupo.HasValue ? " " + pac.PacNome : nomeGrupo ?? "";
                    string texto = "Entrar o paciente " + paciente + " para o Dr(a). " + psv.PsvApel;

                    // The message is addressed to the user who created the queue entry and points
                    // back to it through patient, arrival time, sector and professional.
                    var mensagem = new Mfl
                    {
                        MflDthr = dthr,
                        MflUsrRemetente = claim.Usuario,
                        MflDestino = "R",
                        MflStrDestino = setor,
                        MflUsrDestino = registroAtual.FleUsrLogin,
                        MflStatus = "A",
                        MflIndUrg = "N",
                        MflTexto = texto,
                        MflPacReg = pac.PacReg,
                        MflFleDthrCheg = dthrChegada,
                        MflFleStrCod = setor,
                        MflLocOrigemChamada = local,
                        MflFlePsvCod = psvCod
                    };

                    await smartDbContext.AddAsync(mensagem);

                    // The audit start and finish calls bracket SaveChangesAsync, and the commit
                    // waits until the audit step has run.
                    _auditoria.IniciaQuery();
                    await smartDbContext.SaveChangesAsync();
                    _auditoria.RealizaAuditoria();

                    await transaction.CommitAsync();

                    return "";
                }
                catch (SmartWarningException ex)
                {
                    // Both handlers roll back and rethrow with throw, keeping the original
                    // exception and stack trace for the caller.
                    await transaction.RollbackAsync();
                    throw;
                }
                catch (Exception ex)
                {
                    await transaction.RollbackAsync();
                    throw;
                }
            }
        }
    }
}
