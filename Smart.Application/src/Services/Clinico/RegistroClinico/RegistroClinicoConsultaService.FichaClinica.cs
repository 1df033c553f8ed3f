/*
 * Builds the date window for listing clinical-record entries, checks whether the logged-in
 * provider's type may open a given record type, returns the patient's last RTF report, and finds
 * out whether a checklist is required and filled. It also detects a record that already exists for
 * the provider, either still open with an OS today or closed within a configured lock window.
 * Every method reads its switches through _ini under a module section and takes the current time
 * from _fusoHorario. Patient and hospitalization data come from _registroClinicoRepository, and
 * the logged-in user comes from _requestContext.
 */
using Smart.Application.DTO.RegistroClinico;

namespace Smart.Application.Services.Clinico.RegistroClinico
{
    public sealed partial class RegistroClinicoConsultaService
    {
        /// <summary>
        /// Every window ends at 23:59:59 of the unit's current day. Only the start moves: from the
        /// T_BUSCARCL day count of the upper-cased module, from the hospitalization record when
        /// hspNum is positive, or back 30 days.
        /// </summary>
        public async Task<DTOFichaClinicaFiltro> ObterFiltroFichaClinicaAsync(
            int pacReg, short hspNum, string modulo, string tipoFicha)
        {
            var filtro = new DTOFichaClinicaFiltro();
            // The unit's local time, not server time, anchors all ranges, so an entry from late
            // today still falls inside DtFim.
            var dtAgora = await _fusoHorario.ObterHoraUnidade();

            string diasHoraAnaterior = await _ini.GetIni(modulo.ToUpper(), "T_BUSCARCL", "0");
            // A missing or non-numeric T_BUSCARCL value becomes 0, which selects the fallback
            // branches below.
            int iDiasHoraAnaterior = int.TryParse(diasHoraAnaterior, out int r) ? r : 0;

            string sQuebraPorHsp = await _ini.GetIni(modulo.ToUpper(), "FC_QBR_HSP", "N");
            filtro.QuebraPorHsp = sQuebraPorHsp == "S";
            filtro.HspNum = hspNum;

            if (hspNum > 0)
            {
                var queryHsp = await _registroClinicoRepository.BuscarHspPorPacienteAsync(pacReg, hspNum);
                if (queryHsp != null && queryHsp.HspStat == "A" && queryHsp.HspTratInt == "I")
                {
                    // .Days truncates, so 10 days and 23 hours gives 10 and still takes the branch
                    // that starts at the hospitalization date.
                    var dt = (dtAgora - queryHsp.HspDthre).Days;
                    if (dt > 10 && iDiasHoraAnaterior > 0)
                    {
                        int dias = iDiasHoraAnaterior;
                        // Records of type "O" are capped at 15 days: a configured 40 gives a start
                        // 15 days back at midnight.
                        if (tipoFicha == "O" && dias > 15) dias = 15;
                        filtro.DtIni = dtAgora.AddDays(-dias).Date;
                        filtro.DtFim = dtAgora.Date.AddDays(1).AddSeconds(-1);
                    }
                    else if (dt > 10 && iDiasHoraAnaterior == 0)
                    {
                        // When the record is more than 10 days old and no day count is configured,
                        // only yesterday and today are covered.
                        filtro.DtIni = dtAgora.AddDays(-1).Date;
                        filtro.DtFim = dtAgora.Date.AddDays(1).AddSeconds(-1);
                    }
                    else
                    {
                        // Recent records of no more than 10 days start the window at the
                        // hospitalization date itself.
                        filtro.DtIni = queryHsp.HspDthre.Date;
                        filtro.DtFim = dtAgora.Date.AddDays(1).AddSeconds(-1);
                    }
                }
                else if (queryHsp != null && queryHsp.HspTratInt == "I" && iDiasHoraAnaterior > 0)
                {
                    // Reached when HspTratInt is "I" but HspStat is not "A", and a day count is
                    // configured.
                    filtro.DtIni = dtAgora.AddDays(-iDiasHoraAnaterior).Date;
                    filtro.DtFim = dtAgora.Date.AddDays(1).AddSeconds(-1);
                }
                else
                {
                    // When no hospitalization row is found, the window falls back to 30 days
                    // before now.
                    filtro.DtIni = queryHsp?.HspDthre.Date ?? dtAgora.AddDays(-30).Date;
                    filtro.DtFim = dtAgora.Date.AddDays(1).AddSeconds(-1);
                }
            }
            else
            {
                // No hospitalization number: the configured day count is used, or 30 days when it
                // is 0.
                if (iDiasHoraAnaterior > 0)
                {
                    filtro.DtIni = dtAgora.AddDays(-iDiasHoraAnaterior).Date;
                    filtro.DtFim = dtAgora.Date.AddDays(1).AddSeconds(-1);
                }
                else
                {
                    filtro.DtIni = dtAgora.AddDays(-30).Date;
                    filtro.DtFim = dtAgora.Date.AddDays(1).AddSeconds(-1);
                }
            }

            return filtro;
        }

        /// <summary>
        /// A user with no provider row is refused before the FC_VAL_TP switch is read. When the
        /// switch is "N", every type is allowed. Otherwise each record code needs one provider
        /// type, and unknown record codes pass.
        /// </summary>
        public async Task<bool> ValidarAcessoPorTipoProfissionalAsync(int psvCod, string tipoFicha)
        {
            var psv = await _registroClinicoRepository.BuscarPrestadorPorUsuarioAsync(_requestContext.ClaimSmart.Usuario);
            if (psv == null) return false;

            var psvTipo = psv.PsvTipo?.Trim();
            string ckValTp = await _ini.GetIni("CONSULT", "FC_VAL_TP", "N");

            if (ckValTp == "N") return true;

            return tipoFicha switch
            {
                "S" => psvTipo == "M",
                "F" => psvTipo == "E",
                "C" => psvTipo == "N",
                "T" => psvTipo == "F",
                _ => true
            };
        }

        public async Task<string?> BuscarLaudoAnteriorAsync(int pacReg, string smkCod, short hspNum)
        {
            // An empty or null stored report returns null instead of an empty string.
            var laudoRtf = await _registroClinicoRepository.BuscarUltimoLaudoRtfAsync(pacReg, smkCod, hspNum);
            if (string.IsNullOrEmpty(laudoRtf)) return null;

            var herdarHsp = await _ini.GetIni("ASSIST", "EVOLM_HSP", "N");

            return laudoRtf;
        }

        /// <summary>
        /// Returns (required, filled). Only type "O" with a positive hospitalization, a non-zero
        /// numeric QST_CHK_NT and HspClincCir "R" can make the checklist required. It counts as
        /// filled when at least one answer row exists for that questionnaire code.
        /// </summary>
        public async Task<(bool ObgChecklist, bool PreenchidoChecklist)> VerificarChecklistObrigatorioAsync(
            int pacReg, short hspNum, string tipoFicha)
        {
            if (tipoFicha != "O" || hspNum <= 0)
                return (false, false);

            var sQstChkNt = await _ini.GetIni("ASSIST", "QST_CHK_NT", "0");
            if (!decimal.TryParse(sQstChkNt, out decimal qstCod) || qstCod == 0)
                return (false, false);

            var queryHsp = await _registroClinicoRepository.BuscarHspPorPacienteAsync(pacReg, hspNum);
            if (queryHsp == null || queryHsp.HspClincCir != "R")
                return (false, false);

            var qtd = await _registroClinicoRepository.ContarApqAsync(pacReg, hspNum, qstCod);
            return (true, qtd > 0);
        }

        public async Task<DTOFichaClinicaExistente> VerificarFichaExistenteAsync(int pacReg, string tipoFicha, int psvCod)
        {
            var resultado = new DTOFichaClinicaExistente();

            var dtAgora = await _fusoHorario.ObterHoraUnidade();
            var usrLogin = _requestContext.ClaimSmart.Usuario;

            var sTravaLaudo = await _ini.GetIni("CONSULT", "TRAVALAUDO", "24");
            int horasTrava = int.TryParse(sTravaLaudo, out int th) ? th : 24;
            // TRAVALAUDO is given in hours and defaults to 24, and 0 is also treated as 24. For
            // example, 36 becomes 1 day plus 12 hours back from now.
            if (horasTrava == 0) horasTrava = 24;

            var diasTrava = horasTrava / 24;
            var horasQueSobraram = horasTrava % 24;

            var dtInicioPeriodo = dtAgora.AddDays(-diasTrava).AddHours(-horasQueSobraram);
            var dtIniConsultasHoje = dtAgora.Date;
            var dtFimConsultasHoje = dtAgora.Date.AddDays(1).AddSeconds(-1);

            var sTipoFichaResolvido = tipoFicha;
            // "[SF]" becomes "S" only when the logged-in provider's trimmed type is "M". Otherwise
            // the literal "[SF]" is passed on to the queries.
            if (tipoFicha == "[SF]")
            {
                var queryPsvMedSup = await _registroClinicoRepository.BuscarPrestadorPorUsuarioAsync(usrLogin);
                sTipoFichaResolvido = queryPsvMedSup?.PsvTipo?.Trim() == "M" ? "S" : tipoFicha;
            }

            var ckFichaToSmartOs = await _ini.GetIni("CONSULT", "FC_RCL_OS", "S");
            // An open record tied to an OS today takes priority and returns at once, so
            // FichaAbertaComOs and FichaFechadaNaJanela are never both set.
            if (ckFichaToSmartOs == "S")
            {
                var queryOs = await _registroClinicoRepository.BuscarRclAbertoComOsAsync(
                    pacReg, sTipoFichaResolvido, psvCod, dtIniConsultasHoje, dtFimConsultasHoje);

                if (queryOs != null)
                {
                    resultado.FichaAbertaComOs = true;
                    resultado.RclDthr = queryOs.RclDthr;
                    resultado.RclCod = queryOs.RclCod;
                    resultado.RclMed = queryOs.RclMed;
                    resultado.RclOsmSerie = (int?)queryOs.RclOsmSerie;
                    resultado.RclOsm = queryOs.RclOsm;
                    resultado.RclSmm = queryOs.RclSmm;
                    return resultado;
                }
            }

            // The closed-record search covers the lock window up to the end of today and is
            // limited to the logged-in user's login.
            var queryMyOs = await _registroClinicoRepository.BuscarRclFechadoNaJanelaAsync(
                pacReg, sTipoFichaResolvido, psvCod, usrLogin, dtInicioPeriodo, dtFimConsultasHoje);

            if (queryMyOs != null)
            {
                resultado.FichaFechadaNaJanela = true;
                resultado.RclDthr = queryMyOs.RclDthr;
                resultado.RclCod = queryMyOs.RclCod;
                resultado.RclMed = queryMyOs.RclMed;
                resultado.RclOsmSerie = (int?)queryMyOs.RclOsmSerie;
                resultado.RclOsm = queryMyOs.RclOsm;
                resultado.RclSmm = queryMyOs.RclSmm;
            }

            return resultado;
        }
    }
}
