/*
 * Stops a queue entry from going ahead when it clashes with another entry in status E, using two
 * independent checks against the given context. The first looks for the same patient already in E
 * on another queue. The second looks for an E entry for the same sector and psvCod in the sector's
 * current period. Settings read through _ini decide whether each check runs and whether a clash
 * closes the earlier entry or throws a SmartWarningException.
 */
using Dapper;
using Smart.Business.DTO.FilaDeEspera;
using Smart.Database.Dao;
using Smart.Database.Models;
using Smart.Business.Extensao;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Threading.Tasks;
using Smart.Database.Context;

namespace Smart.Business.BLL.FilaDeEspera
{
    public partial class BLLFilaDeEspera : BLL
    {
        public async Task ValidarDuplicidadeFilaListaDeEsperaAsync(Pac pac, Fle fila, int psvCod, SmartDbFilaDeEsperaContext context)
        {
            // The search covers the single arrival instant, and only the first row's DthrGrupo is
            // read, in the second check.
            var lstFila = await BuscaFilaAsync(new DTOFilaDeEsperaFiltroFila
            {
                psvCod = [fila.FlePsvCod],
                setorCod = fila.FleStrCod,
                inicioPeriodo = fila.FleDthrChegada,
                fimPeriodo = fila.FleDthrChegada
            });
            if (!new String[] { "E", "P" }.Contains(fila.FleStatus) && _ini.GetIni("WEB", "FLE_MULT", "N") == "N")
            {
                // This matches any of the patient's entries from midnight of the arrival day
                // onward, with no upper bound, and skips entries whose patient register is 0.
                var doubleProfissionalPaciente = await context.Fles
                    .Join(context.Psvs, 
                          fle => fle.FlePsvCod, 
                          psv => psv.PsvCod, 
                          (fle, psv) => new { fle, psv })
                    .Where(x => x.fle.FlePacReg == pac.PacReg &&
                                x.fle.FleDthrChegada >= fila.FleDthrChegada.Date &&
                                x.fle.FlePacReg != 0 &&
                                x.fle.FleStatus == "E") 
                    .Select(x => new { x.psv.PsvApel, x.psv.PsvFilaNome }) 
                    .FirstOrDefaultAsync(); 

                if (doubleProfissionalPaciente != null)
                {
                    var nomeFila = String.IsNullOrEmpty(doubleProfissionalPaciente.PsvFilaNome)
                                   ? doubleProfissionalPaciente.PsvApel
                                   : doubleProfissionalPaciente.PsvFilaNome;

                    throw new SmartWarningException($"O paciente {pac.PacNome} já está ocupado na fila de {nomeFila}.");
                }
            }

            if (_ini.GetIni("ATENDE", "FLE_ATMULT", "N") == "N" &&
                (!lstFila[0].DthrGrupo.HasValue || !lstFila[0].DthrGrupo.HasValue))
            {
                // Unlike the patient check, this period comes from the sector and not from the
                // arrival time.
                var periodo = DefinirPeriodoFila(fila.FleStrCod);

                var atendimentoAnterior = await context.Fles
                    .Where(f => f.FleStrCod == fila.FleStrCod &&
                                f.FlePsvCod == psvCod &&
                                f.FleDthrChegada >= periodo.inicio &&
                                f.FleDthrChegada <= periodo.fim &&
                                f.FleStatus == "E")
                    .FirstOrDefaultAsync();

                if (atendimentoAnterior != null)
                {
                    // Closing the previous entry wins over the warning, and if both settings are
                    // off the new call goes ahead with nothing done.
                    if (_ini.GetIni("ATENDE", "FILA_ENCERRAR_PAC_ANTERIOR", "N") == "S")
                        await EncerrarPacienteAsync(context, atendimentoAnterior);
                    else if (_ini.GetIni("ATENDE", "FILA_ESPERA_OBRIG_ENCERRAR", "S") == "S")
                    {
                        var paciente = await context.Pacs
                            .AsNoTracking()
                            .Where(p => p.PacReg == atendimentoAnterior.FlePacReg)
                            .FirstOrDefaultAsync();

                        throw new SmartWarningException($"Para chamar outro paciente é necessário encerrar o atendimento do paciente anterior ({paciente?.PacNome}).");
                    }
                }
            }
        }
    }
}
