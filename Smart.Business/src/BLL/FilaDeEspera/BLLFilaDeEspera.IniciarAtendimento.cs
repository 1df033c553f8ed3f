/*
 * Moves a waiting-queue ticket to its next state inside one transaction on the queue database,
 * keyed by patient record and arrival time, and returns either a success object or an object with
 * Status, Erro and Mensagem. IniciarAtendimento picks its branch from the incoming FleStatus: "A"
 * brings an absent patient back as "P", "R" marks a return and closes the linked hospital record
 * in the RCL database, and "F" finishes the visit and stores elapsed and service times. Every save
 * is bracketed by _auditoria.IniciaQuery and RealizaAuditoria, and all times come from
 * _fusoHorario.ObterHoraUnidade rather than the machine clock. DefinirPeriodoFila and EncerrarTAM
 * share the same RCL context factory and unit clock.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using Microsoft.EntityFrameworkCore;
using Smart.Business.DTO.Agendas;
using Smart.Business.DTO.FilaDeEspera;
using Smart.Business.DTO.FilaDeEspera.Totem;
using Smart.Business.Service;
using Smart.Database.Context;
using Smart.Database.Models;
using Smart.Database.Service;
using TorvaVio.Smart.Business.Infraestrutura;
using System.ComponentModel.DataAnnotations;

namespace Smart.Business.BLL.FilaDeEspera
{
    public partial class BLLFilaDeEspera : BLL
    {
        /// <summary>
        /// Leaves _smartDbRclContext null, so IniciarAtendimento and EncerrarTAM need the
        /// constructor that takes the factory.
        /// </summary>
        public BLLFilaDeEspera()
        {
        }


        public class ResultadoPrefixo
        {
            public string Prefixo { get; set; }
            public int PsvTotem { get; set; }
        }

        public class ResultadoFila
        {
            public int pacReg { get; set; }
            public DateTime? dthrChegada { get; set; }
        }

        /// <summary>
        /// Each call that touches the RCL database creates its own context from this factory
        /// instead of holding one open.
        /// </summary>
        public BLLFilaDeEspera(IDbContextFactory<SmartDbRclContext> smartDbRclContext)
        {
            _smartDbRclContext = smartDbRclContext;
        }



        private readonly IDbContextFactory<SmartDbRclContext> _smartDbRclContext;
        /// <summary>
        /// Returns the time window a queue covers, read from the ATENDE/TIPO_FILA setting, which
        /// defaults to "DIA" when absent.
        /// </summary>
        private (DateTime inicio, DateTime fim) DefinirPeriodoFila(string strCod)
        {
            string Tipo_Fila = _ini.GetIni("ATENDE", "TIPO_FILA", "DIA"); // Buscando a configuração TIPO_FILA criada para o período das filas

            DateTime dtAgora = _fusoHorario.ObterHoraUnidade();

            // A missing, empty or unrecognised setting such as "DIA" keeps this whole-day window,
            // midnight to 23:59:59 of the unit's date.
            DateTime dthrIni = dtAgora.Date; // Começa à meia noite.
            DateTime dthrFim = dthrIni.Add(new TimeSpan(23, 59, 59)); // Termina no fim do dia

            if (!string.IsNullOrEmpty(Tipo_Fila))
            {
                // A number followed by S or H gives a window centred on now: "30S" spans 30
                // seconds either side, "2H" spans 10:00 to 14:00 when it is 12:00. A non-numeric
                // prefix falls through to the next check.
                if (Tipo_Fila.EndsWith("S", StringComparison.OrdinalIgnoreCase)
                    && int.TryParse(Tipo_Fila.Substring(0, Tipo_Fila.Length - 1), out int segundos))
                {
                    dthrIni = dtAgora.AddSeconds(segundos * -1);
                    dthrFim = dtAgora.AddSeconds(segundos);
                }
                else if (Tipo_Fila.EndsWith("H", StringComparison.OrdinalIgnoreCase)
                    && int.TryParse(Tipo_Fila.Substring(0, Tipo_Fila.Length - 1), out int horas))
                {
                    dthrIni = dtAgora.AddHours(horas * -1);
                    dthrFim = dtAgora.AddHours(horas);
                }
                else if (Tipo_Fila.Equals("TURNO", StringComparison.OrdinalIgnoreCase))
                {
                    // Definir o horário base do dia
                    TimeSpan horarioLimite = TimeSpan.Parse("12:00:00");

                    // Verificar se o horário atual ainda não chegou ao limite (manhã)
                    if (dtAgora.TimeOfDay.TotalSeconds < horarioLimite.TotalSeconds)
                    {
                        // Before noon the morning shift is used, from 00:00:00 to 11:59:59; at
                        // noon or later the afternoon shift, from 12:00:00 to 23:59:59.
                        dthrIni = dtAgora.Date;
                        dthrFim = dtAgora.Date.Add(new TimeSpan(11, 59, 59));
                    }
                    else
                    {
                        dthrIni = dtAgora.Date.Add(new TimeSpan(12, 0, 0));
                        dthrFim = dtAgora.Date.Add(new TimeSpan(23, 59, 59));
                    }
                }

            }

            return (dthrIni, dthrFim);
        }

        /// <summary>
        /// Inicia atendimento de um paciente da fila de espera
        /// </summary>
        /// <param name="_fila">Informações da senha</param>
        /// <returns>Informações para encaminhamento do paciente ou erro caso ocorra alguma inconsistência</returns>
        public async Task<object> IniciarAtendimento(DTOFilaDeEsperaListaFila _fila)
        {

            // Queue changes are made through this context and its transaction; RCL changes go
            // through a separate context and are saved on their own.
            using (var context = new SmartDbFilaDeEsperaContext())
            {

                await using var transaction = await context.Database.BeginTransactionAsync();
                {
                    try
                    {
                        // This local context shadows the factory field for the rest of the try
                        // block.
                        var _smartDbRclContext = this._smartDbRclContext.CreateDbContext();

                        //busca o usuário que esta atendendo

                        var usr = await context.Usrs
                            .FirstOrDefaultAsync(x => x.UsrLogin == context.VSmartUsuarios
                                .Where(x => x.UsernameOrigem == claim.Usuario)
                                .Select(x => x.UsernameDestino).FirstOrDefault());


                        // The attendant is resolved by mapping claim.Usuario through
                        // VSmartUsuarios to a destination login; when no mapping or user exists,
                        // usr stays null and the ticket keeps its current FleUsrCod.
                        var psvTotem = await context.PsvAlocacaos
                            .Where(x => x.PsvTcod == _fila.FleMflRetorno && x.StrCod == _fila.FleStrRetorno)
                            .Select(x => x.PsvTcod)
                            .FirstOrDefaultAsync();

                        //paciente ausente

                        if (_fila.FleStatus == "A")
                        {


                            // Altera a senha para em atendimento
                            var fila = await context.Fle
                            .FirstOrDefaultAsync(x => x.FlePacReg == _fila.PacReg
                            && x.FleDthrChegada == _fila.FleDthrChegada);

                            // Status 503 tells the caller the absent patient's ticket could not be
                            // found.
                            if (fila == null)
                            {
                                return new
                                {
                                    Status = 503,
                                    Erro = "2.66. Método IniciarAtendimento =>AtenderPaciente",
                                    Mensagem = "O paciente ainda não retornou para o atendimento."
                                };
                            }

                            // The ticket goes back to "P", its return fields are cleared, and its
                            // arrival time is reset to now, so later lookups by arrival time must
                            // use the new value.
                            fila.FleStatus = "P";
                            fila.FleUsrCod = usr?.UsrCod ?? fila.FleUsrCod;
                            fila.FleJust = "";
                            fila.FlePsvTcodCh = psvTotem;
                            fila.FleMflRetorno = null;
                            fila.FleStrRetorno = null;
                            fila.FleDthrChegada = _fusoHorario.ObterHoraUnidade();
                            _auditoria.IniciaQuery();
                            await context.SaveChangesAsync();
                            _auditoria.RealizaAuditoria();
                        }
                        else if (_fila.FleStatus == "R") // apenas para retornos 
                        {
                            var fle = await context.Fle.FirstOrDefaultAsync(x => x.FlePacReg == _fila.PacReg
                                                            && x.FleDthrChegada == _fila.FleDthrChegada);

                            if (fle == null)
                            {
                                return new
                                {
                                    Status = 501,
                                    Erro = "2.7. Método IniciarAtendimento",
                                    Mensagem = "Paciente não foi encontrado.",
                                    StackTrace = ""
                                };
                            }
                            
                            // The appointment is linked to the ticket by patient and arrival time;
                            // from it the service order and then the hospital record are found.
                            var agm = await context.Agms.FirstOrDefaultAsync(x => x.AgmPac == fle.FlePacReg
                                && x.AgmFleDthrChegada == fle.FleDthrChegada);


                            fle.FleStatus = "R";

                            if (agm != null)
                            {

                                Osm osm = await _smartDbRclContext.Osms.FirstOrDefaultAsync(x => x.OsmSerie == agm.AgmOsmSerie && x.OsmNum == agm.AgmOsmNum);

                                if (osm != null)
                                {
                                    Hsp hsp = await _smartDbRclContext.Hsps.FirstOrDefaultAsync(x => x.HspNum == osm.OsmHspNum && x.HspPac == fle.FlePacReg);

                                    if (hsp != null)
                                    {

                                        // One timestamp is used for both discharge fields so they
                                        // match exactly.
                                        DateTime agora = _fusoHorario.ObterHoraUnidade();

                                        hsp.HspDthra = agora;
                                        hsp.HspStat = "E";
                                        hsp.HspUsrAlta = claim.Usuario;
                                        hsp.HspDthraAtual = agora;
                                        _auditoria.IniciaQuery();
                                        // Saved through the RCL context, which the queue
                                        // transaction does not cover, so a later rollback leaves
                                        // this change in place.
                                        await _smartDbRclContext.SaveChangesAsync();
                                        _auditoria.RealizaAuditoria();
                                    }
                                }
                            }

                        }

                        else if (_fila.FleStatus == "F")
                        {

                            // The elapsed time is measured over today's arrivals only, from
                            // 00:00:00 to 23:59:59.
                            var currentTime = _fusoHorario.ObterHoraUnidade();
                            var comDataCurrenTime = currentTime.Date;
                            var comparacaoDataIni = comDataCurrenTime;
                            var comparacaoDataFim = comDataCurrenTime.Add(new TimeSpan(23, 59, 59));

                            var fila = await context.Fle
                            .FirstOrDefaultAsync(x => x.FlePacReg == _fila.PacReg
                            && x.FleDthrChegada == _fila.FleDthrChegada);

                            if (fila == null)
                            {
                                return new
                                {
                                    Status = 501,
                                    Erro = "2.7. Método IniciarAtendimento",
                                    Mensagem = "Paciente não foi encontrado.",
                                    StackTrace = ""
                                };
                            }

                            // The aggregate query always returns one row; with no call time,
                            // COALESCE turns the null into "00:00:00".
                            string comando =
                          $@"SELECT COALESCE(SEC_TO_TIME(TIMESTAMPDIFF(SECOND, MAX(FLE_DTHR_CHAMADA), CURRENT_TIMESTAMP)), '00:00:00') TEMPO_DECORRIDO 
FROM FLE WHERE FLE_DTHR_CHEGADA >='{comparacaoDataIni.ToString("yyyy-MM-dd HH:mm:ss")}' 
AND FLE_DTHR_CHEGADA <='{comparacaoDataFim.ToString("yyyy-MM-dd HH:mm:ss")}' AND FLE_PAC_REG= '{_fila.PacReg}'";

                            var result = await _oracle.ConsultarLista<DTOTempoDecorrido>(comando);


                            int diferenca = 0;

                            // The text is HH:MM:SS, so minutes are at index 3 and seconds at 6;
                            // only these two fields are read. "00:02:15" gives 2 × 60 + 15 = 135
                            // seconds.
                            string aux = (result[0].TempoDecorrido.Substring(3, 2));
                            string aux2 = (result[0].TempoDecorrido.Substring(6, 2));

                            if (int.TryParse(aux, out int minutos))
                                diferenca = minutos * 60;


                            if (int.TryParse(aux2, out int segundos))
                                diferenca += segundos;


                            int? tempoAtendimento = null;

                            // Calcular "TempoAtendimento" / tempo de espera
                            var dthrChamada = await context.Fle
                                .Where(x => x.FlePacReg == _fila.PacReg &&
                                x.FleDthrChegada == _fila.FleDthrChegada).Select(x => x.FleDthrChamada).FirstOrDefaultAsync();

                            // Stays null when the ticket was never called, so no service time is
                            // stored.
                            if (dthrChamada != null)
                            {
                                DateTime dthrAtendimento = _fusoHorario.ObterHoraUnidade();


                                // Seconds are rounded up: a gap of 12.3 s gives 13.
                                tempoAtendimento = Convert.ToInt32(Math.Ceiling((dthrAtendimento - dthrChamada.Value).TotalSeconds));
                            }

                            fila.FleDthrSaidaServico = _fusoHorario.ObterHoraUnidade();
                            fila.FleSegTempoDecorrido = diferenca;
                            fila.FleStatus = "F";
                            fila.FleUsrCod = usr?.UsrCod ?? fila.FleUsrCod;
                            fila.FlePsvTcodCh = psvTotem;
                            fila.FleTempoAtendimento = tempoAtendimento;
                            _auditoria.IniciaQuery();
                            await context.SaveChangesAsync();
                            _auditoria.RealizaAuditoria();
                        }


                        // Reached for any FleStatus, including values matching no branch, which
                        // commit without changes.
                        await transaction.CommitAsync();

                        return new
                        {
                            Regra = 0,
                            ProcedimentoCobertura = _fila.FleProcedimento == "S" ? true : false
                        };



                    }
                    catch (Exception e)
                    {
                        // Any exception in a branch is rolled back and reported as Status 500 with
                        // the exception message in StackTrace.
                        await transaction.RollbackAsync();
                        return new
                        {
                            Status = 500,
                            Erro = "2.8. Método IniciarAtendimento",
                            Mensagem = "Aconteceu algo no Sistema RCL. Tente novamente",
                            StackTrace = e.Message
                        };
                    }
                }

            }
        }

        /// <summary>
        /// Closes the appointment and its hospital record for a ticket. The AgmStat change is only
        /// tracked on the caller's context, which must save it; this method saves only the RCL
        /// context.
        /// </summary>
        private async Task EncerrarTAM(SmartDbFilaDeEsperaContext context, Fle fle)
        {
            var _contexto = _smartDbRclContext.CreateDbContext();

            try
            {
                Agm agm = await context.Agms.FirstOrDefaultAsync(x => x.AgmPac == fle.FlePacReg &&
                                x.AgmFleDthrChegada == fle.FleDthrChegada);

                if (agm != null)
                {
                    agm.AgmStat = "E";

                    Osm osm = await _contexto.Osms.FirstOrDefaultAsync(x => x.OsmSerie == agm.AgmOsmSerie && x.OsmNum == agm.AgmOsmNum);

                    if (osm != null)
                    {
                        // The hospital record must match both the order's number and the ticket's
                        // patient, otherwise nothing is changed.
                        Hsp hsp = await _contexto.Hsps.FirstOrDefaultAsync(x => x.HspNum == osm.OsmHspNum && x.HspPac == fle.FlePacReg);

                        if (hsp != null)
                        {
                            hsp.HspStat = "E";

                            hsp.HspDthra = _fusoHorario.ObterHoraUnidade();
                            hsp.HspUsrAlta = claim.Usuario;
                            hsp.HspDthraAtual = _fusoHorario.ObterHoraUnidade();
                            _auditoria.IniciaQuery();
                            await _contexto.SaveChangesAsync();
                            _auditoria.RealizaAuditoria();

                        }
                    }
                }
            }
            finally
            {
                // The RCL context created here is disposed even when a query or save throws, and
                // the exception still reaches the caller.
                if (_contexto != null)
                    await _contexto.DisposeAsync();
            }
        }

    }
}
