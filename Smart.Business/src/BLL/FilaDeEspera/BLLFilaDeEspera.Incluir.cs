/*
 * Adds a patient to a doctor's waiting queue inside one database transaction. It rejects an active
 * entry that matches on patient, doctor and arrival time, and optionally a repeated ticket within
 * the period. It then picks the queue position, either at the end or in place of a chosen entry,
 * shifting later entries down. Finally it fills in user, timestamp and default values, maps the
 * DTO to an entity, and saves with auditing. Any exception rolls back and is rethrown.
 */
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Smart.Business.DTO.FilaDeEspera;
using Smart.Business.Entidades;
using Smart.Business.Interface.FilaDeEspera;
using Smart.Business.UTIL;

namespace Smart.Business.BLL.FilaDeEspera
{
    public partial class BLLFilaDeEspera : BLL
    {
        public async Task Incluir(DTOFilaDeEsperaListaFila fila)
        {
            // A new context per call keeps this transaction apart from other work.
            using var _contextoComTransacao = await _smartDbFilaDeEsperaContext.CreateDbContextAsync();
            await using var transaction = await _contextoComTransacao.Database.BeginTransactionAsync();

            try
            {
                // Only entries with status A, E or P block a new inclusion.
                if (await _contextoComTransacao.Fles.FirstOrDefaultAsync(f => f.FlePacReg == fila.FlePacReg && f.FlePsvCod == fila.FlePsvCod &&
                                                                                     f.FleDthrChegada == fila.FleDthrChegada &&
                                                                                     (new[] { "A", "E", "P" }).Contains(f.FleStatus)) != null)
                    throw new Extensao.SmartWarningException("Este paciente já foi incluído na fila desse médico.");

                var agora = _fusoHorario.ObterHoraUnidade();

                // Item1 and Item2 act as an inclusive lower and upper bound on arrival time in the
                // queries below.
                var periodo = DefinirPeriodoFila(fila.FleStrCod);

                // The ticket check is skipped when transferring, when the WEB/TOT_ST_DEF setting
                // is "S", or when no ticket is given.
                if (!fila.transferir && _ini.GetIni("WEB", "TOT_ST_DEF", "N") != "S" && !string.IsNullOrEmpty(fila.FleBip))
                {
                    var senhaDuplicada = await _contextoComTransacao.Fles.AnyAsync(f => f.FleStrCod == fila.FleStrCod && f.FleDthrChegada >= periodo.Item1 && f.FleDthrChegada <= periodo.Item2 && f.FleBip == fila.FleBip);

                    if (senhaDuplicada)
                        throw new Extensao.SmartWarningException("Já existe um paciente com essa senha.");
                }

                if (fila.tipoOrdem == "A" && fila.antesDe == null)
                    throw new Extensao.SmartWarningException("Você precisa selecionar a posição na qual o paciente será incluso na fila.");

                if (fila.tipoOrdem == "F")
                {
                    // On an empty queue Max returns null, so the new order is 1; with a current
                    // maximum of 7 it becomes 8.
                    var maiorOrdem = await _contextoComTransacao.Fles.Where(f => f.FlePsvCod == fila.FlePsvCod && f.FleDthrChegada >= periodo.Item1 && f.FleDthrChegada <= periodo.Item2).Select(f => f.FleOrdem).MaxAsync();
                    fila.NovaOrdem = maiorOrdem.GetValueOrDefault() + 1;
                }
                else
                {
                    // The new entry takes the chosen entry's order, and every entry at or above it
                    // moves up by one: inserting at 3 turns 3 and 4 into 4 and 5.
                    fila.NovaOrdem = fila.antesDe.FleOrdem;

                    var ordensSuperiores = await _contextoComTransacao.Fles.Where(f => f.FleStrCod == fila.FleStrCod && f.FlePsvCod == fila.FlePsvCod && f.FleDthrChegada >= periodo.Item1 && f.FleDthrChegada <= periodo.Item2 && f.FleOrdem >= fila.NovaOrdem).ToListAsync();
                    // The shifted rows are tracked, so the same SaveChanges call saves them
                    // together with the new row.
                    foreach (var ordem in ordensSuperiores)
                        ordem.FleOrdem++;
                }


                fila.FleOrdem = fila.NovaOrdem;
                fila.FleUsrLogin = claim.Usuario;
                fila.FleDthrReg = agora;

                if (string.IsNullOrEmpty(fila.FlePreferencial))
                    fila.FlePreferencial = "N";

                var novaFila = Mapper.Map<DTOFilaDeEspera, Smart.Database.Models.Fle>(fila);

                await _contextoComTransacao.AddAsync(novaFila);

                // The audit calls bracket the save.
                _auditoria.IniciaQuery();
                await _contextoComTransacao.SaveChangesAsync();
                _auditoria.RealizaAuditoria();

                await transaction.CommitAsync();
            }
            catch (Exception)
            {
                // Warnings are rolled back and rethrown too.
                await transaction.RollbackAsync();
                throw;
            }
        }
    }
}
