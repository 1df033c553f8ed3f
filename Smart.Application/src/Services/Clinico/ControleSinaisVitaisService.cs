/*
 * Serves as the application-layer entry point for a patient's vital-signs charting, fluid balance,
 * invasive procedures and weight history. Nearly every read is passed straight to a repository.
 * Writes follow one pattern: build or load a tracked entity, change it through a repository call,
 * then call `_unitOfWork.CommitAsync`, whose affected-row count often becomes the returned success
 * flag. The logged-in user from `_requestContext.ClaimSmart.Usuario` is stamped on new records.
 * For deletions, that user must match the record's creator. A deletion is also refused once more
 * hours have passed than the `CONSULT`/`TRAVACSVBH` setting allows. A separate routine turns
 * configured attribute metadata into grid-column descriptions with validation, colour, formula and
 * dropdown settings.
 */
using Smart.Application.ServiceUtil;
using Ini = Smart.Application.ServiceUtil.Ini;
using Smart.Application.UTIL.Syncfusion;
using MapperCtl = Smart.Application.Mapper.ControleSinaisVitais.CtlDTOControleSinaisVitais;
using MapperPeso = Smart.Application.Mapper.ControlePeso.HpeDTOControlePeso;



using System.Text.Json;

using Smart.Application.Interfaces.Repositories;

using Syncfusion.Pdf;
using Smart.Application.Extensao;
using Smart.Application.DTO.ControleSinaisVitais;
using Smart.Domain.Entities;
using Smart.Application.DTO.ControleSinaisVitais.Peso;
using Smart.Application.DTO.Bulario;
using Smart.Application.DTO.Impressao;
using Smart.Application.DTO.BalancoHidrico;
using Smart.Application.DTO.Setor;
using Smart.Application.Interfaces;
using System.Linq;

namespace Smart.Application.Services.Clinico
{
    /// <summary>
    /// Holds no state of its own beyond the injected collaborators, so each call works only on what
    /// its arguments and the repositories give it. Fluid-balance and invasive-procedure data share
    /// `_balancoHidricoRepository` with the vital-signs insert, update and delete paths.
    /// </summary>
    public sealed class ControleSinaisVitaisService
    {
        private readonly IUnitOfWork _unitOfWork;
        private readonly IControleSinaisVitaisRepository _controleSinaisVitaisRepository;
        private readonly IControlePesoRepository _controlePesoRepository;
        private readonly IBalancoHidricoRepository _balancoHidricoRepository;
        private readonly ISmkRepository _smkRepository;
        private readonly IRequestContext _requestContext;
        /// <summary>
        /// Reads configuration values; here it supplies the hour limit used by the three delete
        /// methods.
        /// </summary>
        private readonly Ini _ini;
        private readonly SyncFusion _syncFusion;

        public ControleSinaisVitaisService(IUnitOfWork unitOfWork, IControleSinaisVitaisRepository controleSinaisVitais, IBalancoHidricoRepository balancoHidricoRepository, IControlePesoRepository controlePeso, ISmkRepository smkRepository, IRequestContext requestContext, Ini ini, SyncFusion syncFusion)
        {
            _unitOfWork = unitOfWork;
            _controleSinaisVitaisRepository = controleSinaisVitais;
            _balancoHidricoRepository = balancoHidricoRepository;
            _controlePesoRepository = controlePeso;
            _smkRepository = smkRepository;
            _requestContext = requestContext;
            _ini = ini;
            _syncFusion = syncFusion;
        }

        /// <summary>
        /// Converts the caller's HTML to a PDF through the Syncfusion helper in portrait
        /// orientation and returns the base64 text tagged as a "BHD" record, so the client can tell
        /// which printout it received.
        /// </summary>
        public DTOImpressaoResponse GerarPdfBalancoHidrico(string html)
        {
            var pdfBase64 = _syncFusion.ConvertHtmlToPdf(html, 0, 0, PdfPageOrientation.Portrait);

            var response = new DTOImpressaoResponse
            {
                tipoRegistro = "BHD",
                base64 = pdfBase64
            };
            return response;
        }



        /// <summary>
        /// Busca as posições das alturas a partir da tabela POA
        /// </summary>
        public async Task<List<DTOPosAltRes>> ListarPosicaoAlturaAsync()
        {
            return await _controleSinaisVitaisRepository.ListarPosicaoAlturaAsync();
        }

        // Busca os sinais vitais (Repository)
        public async Task<List<DTOControleSinaisVitais>> BuscarSinaisVitais(DTOControleSinaisVitais dtoCtl)
        {
            return await _controleSinaisVitaisRepository.BuscarSinaisVitais(dtoCtl);
        }

        /// <summary>
        /// Returns the vital-signs history for one patient registration and one hospitalisation
        /// number.
        /// </summary>
        public async Task<List<DTOControleSinaisVitaisHistorico>> BuscarSinaisVitaisHistorico(int a_nPacReg, int a_nHspNum)
        {
            return await _controleSinaisVitaisRepository.BuscarHistoricoSinaisVitais(a_nPacReg, a_nHspNum);
        }

        /// <summary>
        /// Returns fluid-balance table rows for the patient and hospitalisation within the
        /// `dtIni`–`dtFin` window; the boundary handling is left to the repository.
        /// </summary>
        public async Task<List<DTOBalancoHidricoTabela>> BuscarBalancoHidricoTabela(
            int a_nPacReg,
            int a_nHspNum,
            DateTime dtIni,
            DateTime dtFin)
        {
            return await _balancoHidricoRepository
                .BuscarBalancoHidricoTabela(a_nPacReg, a_nHspNum, dtIni, dtFin);
        }
        public async Task<List<DTOBalancoHidricoRegistro>> BuscarBalancoHidricoRegistro(
            int a_nPacReg,
            int a_nHspNum)
        {
            return await _balancoHidricoRepository.BuscarBalancoHidricoRegistro(a_nPacReg, a_nHspNum);
        }

        public async Task<List<DTOBalancoSinaisBh>> BuscarBalancoHidricoSinaisBh(int pac_reg, int hsp_num,
            DateTime dtIni, DateTime dtFin)
        {
            return await _balancoHidricoRepository
                .BuscarBalancoHidricoSinaisBh(pac_reg, hsp_num, dtIni, dtFin);
        }
        public async Task<List<DateTime>> BuscarDatasBalancoAsync(int pac, int hsp)
        {
            return await _balancoHidricoRepository.BuscarDatasBalancoAsync(pac, hsp);
        }

        /// <summary>
        /// Creates a new fluid-balance entry. When the DTO has no timestamp, the entry is dated at
        /// the current time. Either way, `BhdDthrReg` always records the moment of saving, and
        /// `DeletarBalancoHidrico` uses that stamp for its hour limit. The current user is recorded
        /// as the author, which later gates deletion.
        /// </summary>
        public async Task<bool> GravarBalancoHidrico(DTOBalancoHidricoRegistro dto)
        {

            var entity = new Bhd
            {
                BhdPac = dto.Pac,
                BhdHsp = dto.Hsp,
                BhdLiq = dto.Liq,
                BhdTipo = dto.Tipo,
                BhdIn = dto.In,
                BhdOut = dto.Out,
                BhdTot = dto.Tot,
                BhdTdia = dto.Tdia,
                BhdObs = dto.Obs,
                BhdDthr = dto.Dthr ?? DateTime.Now,
                BhdDthrReg = DateTime.Now,
                BhdUsrLogin = _requestContext.ClaimSmart.Usuario,
                BhdDelLogica = "N",
                BhdInAlfanum = dto.InAlfaNum,
                BhdOutAlfanum = dto.OutAlfaNum,
            };

            await _balancoHidricoRepository.GravarBalancoHidrico(entity);
            // Success means exactly one affected row; any other count, including zero, is reported
            // as false.
            return await _unitOfWork.CommitAsync() == 1;

        }
        /// <summary>
        /// Updates an existing entry found by patient, hospitalisation, liquid and timestamp.
        /// `dto.Dthr` must be set: `.Value` on a null nullable throws `InvalidOperationException`
        /// before any lookup. The author, deletion flag and registration time are left untouched.
        /// </summary>
        public async Task<bool> AtualizarBalancoHidrico(DTOBalancoHidricoRegistro dto)
        {
            var entity = await _balancoHidricoRepository.BuscarPorChave(
                dto.Pac, dto.Hsp, dto.Liq, dto.Dthr.Value);

            // A missing record yields false rather than an exception, so callers must check the
            // result.
            if (entity == null)
                return false;

            entity.BhdLiq = dto.Liq;
            entity.BhdTipo = dto.Tipo;
            entity.BhdIn = dto.In;
            entity.BhdOut = dto.Out;
            entity.BhdTot = dto.Tot;
            entity.BhdTdia = dto.Tdia;
            entity.BhdObs = dto.Obs;
            entity.BhdInAlfanum = dto.InAlfaNum;
            entity.BhdOutAlfanum = dto.OutAlfaNum;

            await _balancoHidricoRepository.AtualizarBalancoHidrico(entity);
            return await _unitOfWork.CommitAsync() == 1;
        }



        /// <summary>
        /// Deletes a fluid-balance entry after three checks run in order. First, the entry must
        /// exist. Second, it must not already be logically deleted. Third, the caller must be the
        /// author, compared after trimming both logins. The hour limit is then checked against the
        /// saved time.
        /// </summary>
        public async Task<bool> DeletarBalancoHidrico(int pac, int hsp, string liq, DateTime? dthr)
        {


            // When no timestamp is given, the lookup uses the current time as the key value.
            var registro = await _balancoHidricoRepository.BuscarPorChave(pac, hsp, liq, dthr ?? DateTime.Now);
            if (registro == null)
                return false;

            if (registro.BhdDelLogica == "S")
                throw new SmartErrorException("Registro já excluído.");

            // Trimming both sides lets logins stored with padding still match the claim value; if
            // both are null the check passes.
            if (registro.BhdUsrLogin?.Trim() != _requestContext.ClaimSmart.Usuario?.Trim())
                throw new SmartErrorException("A exclusão só pode ser realizada pelo usuário que criou o registro.");

            // Trava de horas — mesma lógica do delete de CSV
            int horasAposSalvar = int.TryParse(await _ini.GetIni("CONSULT", "TRAVACSVBH", "0"), out var h) ? h : 0;
            // A setting of 0, or a value that `int.TryParse` rejects, turns the time limit off.
            // Example: with a limit of 24 and a record saved 30 hours ago, 30 > 24 and the delete
            // is refused. At 24 hours exactly it is still allowed, because the comparison is
            // strictly greater.
            if (horasAposSalvar > 0)
            {
                // `BhdDthrReg` is the save time; the entry's own timestamp is used only when that
                // is missing.
                var dthrReferencia = registro.BhdDthrReg ?? registro.BhdDthr;
                if ((DateTime.Now - dthrReferencia).TotalHours > horasAposSalvar)
                    throw new SmartErrorException(
                        $"O registro não pode ser excluído após {horasAposSalvar}h de sua realização.");
            }

            // If the repository reports nothing deleted, the commit is skipped and false is
            // returned.
            if (!await _balancoHidricoRepository.DeletarBalancoHidrico(pac, hsp, liq, dthr))
                return false;

            return await _unitOfWork.CommitAsync() == 1;
        }


        #region RN BALANCO HÍDRICO FECHAMENTO
        /// <summary>
        /// Records a closing of the fluid balance. The closing holds the intake and output of the
        /// reference day plus a running total over every earlier day. Type "P" is a partial closing
        /// up to `dtFech`. Any other type closes everything as of the current time.
        /// </summary>
        public async Task<bool> FecharBalancoAsync(
            int pac,
            short hsp,
            DateTime? dtFech,
            string tipoFech,
            string usuario)
        {
            var registros =
                await _balancoHidricoRepository
                    .ObterRegistrosParaFechamento(pac, hsp);

            // Filtro para fechamento parcial
            if (tipoFech == "P")
            {
                // When `dtFech` is null for a partial closing, this filter removes every record.
                // The method then returns false below, before `dtFech!.Value` could throw.
                registros = registros
                    .Where(x =>
                        dtFech.HasValue
                        && x.BhdDthr <= dtFech.Value)
                    .ToList();
            }

            if (!registros.Any())
                return false;

            // Para o fechamento parcial deve considerar apenas os registros do dia a partir da meia noite até a data do fechamento
            // Se não for fechamento parcial usar a data atual
            var dataFechamento = tipoFech == "P"
                ? dtFech!.Value
                : DateTime.Now;

            // Only the calendar date of the closing time is used for splitting. Records dated
            // after that day fall into neither list, so they are left out of the sums.
            var dataReferencia = dataFechamento.Date;

            // Registros do dia
            var registrosDia = registros
                .Where(x =>
                    x.BhdDthr.Date == dataReferencia)
                .ToList();

            // Registros finalizados
            var registrosFinalizados = registros
                .Where(x =>
                    x.BhdDthr.Date < dataReferencia)
                .ToList();

            // Missing intake or output values count as 0 in the sums.
            var bhInDia =
                registrosDia.Sum(x => x.BhdIn ?? 0);

            var bhOutDia =
                registrosDia.Sum(x => x.BhdOut ?? 0);

            // Worked example: earlier days hold intake 500 and output 300, and the reference day
            // holds intake 200 and output 100. The closing stores In 200, Out 100 and Tot (500 −
            // 300) + 200 − 100 = 300.
            var bhTotAcum =
                registrosFinalizados.Sum(x =>
                    (x.BhdIn ?? 0)
                    - (x.BhdOut ?? 0))
                + bhInDia
                - bhOutDia;

            var fechamento =
                new BhdFech
                {
                    BhdFechPac = pac,
                    BhdFechHsp = hsp,
                    BhdFechTipo = tipoFech,

                    BhdFechIn = bhInDia,
                    BhdFechOut = bhOutDia,
                    BhdFechTot = bhTotAcum,

                    BhdFechUsrFech = usuario,
                    BhdFechDthrFech = dataFechamento
                };

            await _balancoHidricoRepository
                .InserirAsync(fechamento);

            // Unlike the other writes, any positive affected-row count counts as success here.
            return await _unitOfWork.CommitAsync() > 0;
        }
        #endregion
        #region RN BALANCO HÍDRICO REABERTURA
        /// <summary>
        /// Reopens a closing by stamping cancellation fields on it instead of deleting it. The
        /// return value is the raw affected-row count from the commit.
        /// </summary>
        public async Task<int> ReabrirBalancoAsync(int pac, int hsp, DateTime? dataFech, string usuario, string observacao)
        {
            // The reason is required, so this check comes before any database access.
            if (string.IsNullOrWhiteSpace(observacao))
            {
                throw new SmartErrorException("Para realizar a reabertura do fechamento, deve ser informado o motivo!");
            }

            // Closings must be reopened from the newest backwards. If an active closing exists
            // after `dataFech`, the request is rejected before the target is loaded.
            if (await _balancoHidricoRepository.ExisteFechamentoPosteriorAtivo(pac, hsp, dataFech))
            {
                throw new SmartErrorException("Existe um fechamento com data posterior a esse. Para realizar a reabertura desse fechamento, é necessário reabrir todos os fechamentos posteriores a esse!");
            }

            var fechamento = await _balancoHidricoRepository.ObterFechamento(pac, hsp, dataFech);
            if (fechamento == null)
            {
                throw new SmartErrorException("Falha ao buscar ultimo fechamento!");
            }

            // preenche campos de reabertura
            fechamento.BhdFechUsrCanFech = usuario;
            // The reopening user, time and reason mark the closing as cancelled.
            // `ExisteFechamentoPosteriorAtivo` presumably relies on these fields for earlier
            // closings to become reopenable, but that rule lives in the repository.
            fechamento.BhdFechDthrCanFech = DateTime.Now;
            fechamento.BhFechObsReabertura = observacao;

            _balancoHidricoRepository.Atualizar(fechamento);

            return await _unitOfWork.CommitAsync();
        }
        #endregion

        // Adicionar PIT
        public async Task<Pit> IncluirPitAsync(DTOProcInvasivo dto)
        {
            // The next per-patient, per-hospitalisation procedure number comes from the repository
            // before the insert. Two concurrent inserts could therefore read the same number;
            // uniqueness depends on the database key.
            int nNovoNum =
                await _balancoHidricoRepository.ProximoPitNumAsync(
                    dto.PitPacReg,
                    dto.PitHspNum);


            // The creator and save time stamped here are what `ExcluirAsync(DTOProcInvasivo)`
            // later checks for authorship and the hour limit.
            var entity = new Pit
            {
                PitPacReg = dto.PitPacReg,
                PitHspNum = dto.PitHspNum,
                PitNum = nNovoNum,

                PitAdpTipo = dto.PitAdpTipo,
                PitAdpCod = dto.PitAdpCod,

                PitDthr = dto.PitDthr,
                PitValor = dto.PitValor,

                PitUsrLogin = _requestContext.ClaimSmart.Usuario,
                PitDthrReg = DateTime.Now,
                PitStrCod = dto.PitStrCod,
                PitSitCod = dto.PitSitCod,
                PitLocCod = dto.PitLocCod
            };

            await _balancoHidricoRepository.AddPitAsync(entity);

            // The commit's row count is ignored; the caller receives the entity with its assigned
            // `PitNum` either way.
            await _unitOfWork.CommitAsync();

            return entity;
        }

        /// <summary>
        /// Overwrites the editable procedure fields, including the end time `PitDthrFim`, on the
        /// record keyed by patient, hospitalisation and number. The creator and registration time
        /// are not changed, so deletion rules keep referring to the original author.
        /// </summary>
        public async Task AtualizarAsync(DTOProcInvasivo dto)
        {
            var entity =
                await _balancoHidricoRepository.GetByIdPitAsync(
                    dto.PitPacReg,
                    dto.PitHspNum,
                    dto.PitNum);

            if (entity == null)
                throw new SmartErrorException("Registro não encontrado.");

            entity.PitAdpTipo = dto.PitAdpTipo;
            entity.PitAdpCod = dto.PitAdpCod;
            entity.PitDthr = dto.PitDthr;
            entity.PitValor = dto.PitValor;
            entity.PitDthrFim = dto.PitDthrFim;
            entity.PitSitCod = dto.PitSitCod;
            entity.PitStrCod = dto.PitStrCod;
            entity.PitLocCod = dto.PitLocCod;

            _balancoHidricoRepository.UpdatePit(entity);

            await _unitOfWork.CommitAsync();
        }

        // Gravar CSV
        private static void ValidarSinaisVitais(DTOControleSinaisVitais dto)
        {
            // Patient and hospitalisation numbers of 0 or below count as missing.
            if (dto.Paciente <= 0)
                throw new SmartErrorException("Paciente é obrigatório.");
            if (dto.Internacao <= 0)
                throw new SmartErrorException("Internação é obrigatória.");
            if (string.IsNullOrWhiteSpace(dto.UsuarioResponsavelRegistro))
                throw new SmartErrorException("Usuário responsável pelo registro é obrigatório.");

            if (dto.Temperatura.HasValue && (dto.Temperatura < 25 || dto.Temperatura > 45))
                throw new SmartErrorException("Temperatura deve estar entre 25 e 45 °C.");

            if (dto.FrequenciaRespiratoria.HasValue &&
                (dto.FrequenciaRespiratoria < 0 || dto.FrequenciaRespiratoria > 99))
                throw new SmartErrorException("Frequência respiratória deve estar entre 0 e 99 rpm.");

            if (dto.SatO2.HasValue && (dto.SatO2 < 0 || dto.SatO2 > 100))
                throw new SmartErrorException("SatO2 deve estar entre 0 e 100 %.");

            if (dto.TensaoArterialSistolica.HasValue &&
                (dto.TensaoArterialSistolica < 0 || dto.TensaoArterialSistolica > 300))
                throw new SmartErrorException("Pressão arterial sistólica deve estar entre 0 e 300 mmHg.");

            if (dto.TensaoArterialDiastolica.HasValue &&
                (dto.TensaoArterialDiastolica < 0 || dto.TensaoArterialDiastolica > 200))
                throw new SmartErrorException("Pressão arterial diastólica deve estar entre 0 e 200 mmHg.");

            if (dto.FrequenciaCardiaca.HasValue &&
                (dto.FrequenciaCardiaca < 0 || dto.FrequenciaCardiaca > 300))
                throw new SmartErrorException("Frequência cardíaca deve estar entre 0 e 300 bpm.");

            if (dto.PressaoArterialMedia.HasValue &&
                (dto.PressaoArterialMedia < 0 || dto.PressaoArterialMedia > 250))
                throw new SmartErrorException("PAM deve estar entre 0 e 250 mmHg.");

            if (dto.GlicemiaDigital.HasValue &&
                (dto.GlicemiaDigital < 0 || dto.GlicemiaDigital > 1000))
                throw new SmartErrorException("Glicemia deve estar entre 0 e 1000 mg/dL.");

            if (dto.Dor.HasValue && (dto.Dor < 0 || dto.Dor > 10))
                throw new SmartErrorException("Escala de dor deve estar entre 0 e 10.");

            // Peso / Altura / IMC / Circunferencias
            if (dto.Peso.HasValue && (dto.Peso < 0 || dto.Peso > 500))
                throw new SmartErrorException("Peso deve estar entre 0 e 500 kg.");

            if (dto.Altura.HasValue && (dto.Altura < 0 || dto.Altura > 3))
                throw new SmartErrorException("Altura deve estar entre 0 e 3 m.");

            if (dto.Imc.HasValue && (dto.Imc < 0 || dto.Imc > 100))
                throw new SmartErrorException("IMC deve estar entre 0 e 100.");

            // The abdominal circumference and head circumference limits are 99.999, so a value of
            // 100 is rejected.
            if (dto.CircunferenciaAbdominal.HasValue &&
                (dto.CircunferenciaAbdominal < 0 || dto.CircunferenciaAbdominal > 99.999m))
                throw new SmartErrorException("Circunferência abdominal deve estar entre 0 e 99,999 cm.");

            if (dto.PerimetroCefalico.HasValue &&
                (dto.PerimetroCefalico < 0 || dto.PerimetroCefalico > 99.999m))
                throw new SmartErrorException("Perímetro cefálico deve estar entre 0 e 99,999 cm.");
        }

        /// <summary>
        /// Inserts a vital-signs record. The responsible user is overwritten from the request
        /// claims before validation, so any value the client sent is ignored. The required-user
        /// check therefore tests the claim.
        /// </summary>
        public async Task InserirCtlAsync(DTOControleSinaisVitais dto)
        {
            if (dto == null)
                throw new SmartErrorException("Dados inválidos.");

            dto.UsuarioResponsavelRegistro = _requestContext.ClaimSmart.Usuario;

            ValidarSinaisVitais(dto);

            // The timestamp is defaulted only after validation and before mapping, so the entity's
            // key time is never null.
            if (dto.DataHora == null)
                dto.DataHora = DateTime.Now;

            var ctl = MapperCtl.ToEntity(dto);

            // These are set after mapping so that whatever the mapper produced, a new record
            // always starts active, owned by the caller and stamped with its save time.
            ctl.CtlUsrLogin = dto.UsuarioResponsavelRegistro;
            ctl.CtlDelLogica = "N";
            ctl.CtlDthrReg = DateTime.Now;

            await _balancoHidricoRepository.AddCtlAsync(ctl);
            await _unitOfWork.CommitAsync();
        }

        public async Task AtualizarAsync(DTOControleSinaisVitais dto)
        {
            // `DataHora` is part of the lookup key below, so it is required here even though
            // insert would default it.
            if (!dto.DataHora.HasValue)
                throw new SmartErrorException("DataHora obrigatória.");

            // Validation runs before the lookup, so an out-of-range value is reported even when
            // the record does not exist.
            ValidarSinaisVitais(dto);

            // Busca pela chave primária
            var entity = await _balancoHidricoRepository.GetByIdCtlAsync(dto.Paciente, dto.Internacao, dto.DataHora.Value);
            // Editing does not check the creator or the deletion flag; only the measurement fields
            // below are replaced, and nulls in the DTO clear the stored values.
            if (entity == null)
                throw new SmartErrorException("Registro não encontrado.");

            // Dados Vitais
            entity.CtlTemp = dto.Temperatura;              // temp
            entity.CtlPr = dto.PulsoRadial;                // pr
            entity.CtlTas = dto.TensaoArterialSistolica;
            entity.CtlTad = dto.TensaoArterialDiastolica;  // tad
            entity.CtlPam = dto.PressaoArterialMedia;
            entity.CtlResp = dto.FrequenciaRespiratoria;   // resp
            entity.CtlPvc = dto.PressaoVenosaCentral;
            entity.CtlPcp = dto.PressaoCapilarPulmonar;
            entity.CtlDc = dto.DebitoCardiaco;             // dc
            entity.CtlGlic = dto.Glicosuria;
            entity.CtlGlm = dto.GlicemiaDigital;
            entity.CtlPic = dto.PressaoIntraCraniana;
            entity.CtlSato2 = dto.SatO2;
            entity.CtlFc = dto.FrequenciaCardiaca;         // fc
            entity.CtlRc = dto.RitmoCardiaco;              // rc
            entity.CtlDor = dto.Dor;                       // dor
            entity.CtlPeso = dto.Peso;
            entity.CtlDecubito = dto.Decubito;
            // Consciousness level is stored trimmed and upper-case, and blank input becomes null,
            // matching the insert mapping. For example, " alerta " is stored as "ALERTA".
            entity.CtlNivelConsciencia = string.IsNullOrWhiteSpace(dto.NivelConsciencia)
                ? (string?)null
                : dto.NivelConsciencia.Trim().ToUpperInvariant();
            entity.CtlPni = dto.PressaoNaoInvasiva;
            entity.CtlDensUri = dto.DensidadeUrinaria;
            entity.CtlPhUri = dto.PHUrinario;
            entity.CtlAltura = dto.Altura;
            entity.CtlImc = dto.Imc;
            entity.CtlCirAbdominal = dto.CircunferenciaAbdominal;
            entity.CtlPc = dto.PerimetroCefalico;
            entity.CtlPosAltResCod = dto.PosAltResCod;

            _balancoHidricoRepository.UpdateCtl(entity);
            await _unitOfWork.CommitAsync();
        }

        /// <summary>
        /// Logically deletes a vital-signs record. The row is kept and marked "S", with the reason,
        /// time and user of the deletion. The same existence, already-deleted, author and
        /// hour-limit checks as the fluid-balance delete come first.
        /// </summary>
        public async Task ExcluirAsync(int pac, short hsp, DateTime dthr, string justificativa)
        {
            var entity = await _balancoHidricoRepository.GetByIdCtlAsync(pac, hsp, dthr);

            if (entity == null)
                throw new SmartErrorException("Registro não encontrado.");

            if (entity.CtlDelLogica == "S")
                throw new SmartErrorException("Registro já excluído.");

            if (entity.CtlUsrLogin?.Trim() != _requestContext.ClaimSmart.Usuario?.Trim())
                throw new SmartErrorException("A exclusão só pode ser realizada pelo usuário que o fez.");

            // If the setting cannot be parsed, `TryParse` leaves `h` at 0, which disables the
            // limit. The age is measured from the save time, or from the record time when no save
            // time exists.
            int.TryParse(await _ini.GetIni("CONSULT", "TRAVACSVBH", "0"), out var h);
            if (h > 0 && (DateTime.Now - (entity.CtlDthrReg ?? entity.CtlDthr)).TotalHours > h)
                throw new SmartErrorException($"O registro não pode ser excluído após {h}h.");

            // A null justification is stored as an empty string.
            entity.CtlMotivoDel = justificativa ?? "";
            entity.CtlDelLogica = "S";
            entity.CtlDelDthr = DateTime.Now;
            entity.CtlDelUsrLogin = _requestContext.ClaimSmart.Usuario;

            _balancoHidricoRepository.UpdateCtl(entity);
            await _unitOfWork.CommitAsync();
        }


        // Remover PIT
        public async Task ExcluirAsync(DTOProcInvasivo dto)
        {
            var entity =
                 await _balancoHidricoRepository.GetByIdPitAsync(
                     dto.PitPacReg,
                     dto.PitHspNum,
                     dto.PitNum);

            if (entity == null)
                throw new SmartErrorException("Registro não encontrado.");

            if (entity.PitUsrLogin?.Trim() != _requestContext.ClaimSmart.Usuario?.Trim())
                throw new SmartErrorException("A exclusão só pode ser feita pelo usuário que criou.");

            // Verifica trava de exclusão
            int.TryParse(await _ini.GetIni("CONSULT", "TRAVACSVBH", "0"), out var horasAposSalvar);
            // Here the age is measured only from `PitDthrReg`, the save time stamped by
            // `IncluirPitAsync`. With a limit of 12, a record saved 13 hours earlier can no longer
            // be removed.
            if (horasAposSalvar > 0)
            {
                var dthrGravado = entity.PitDthrReg;

                if ((DateTime.Now - dthrGravado).TotalHours > horasAposSalvar)
                    throw new SmartErrorException(
                        $"O registro não pode ser excluído após {horasAposSalvar}h de sua realização.");
            }

            _balancoHidricoRepository.RemoverPit(entity);

            await _unitOfWork.CommitAsync();
        }

        // Buscar procedimentos invasivos
        public async Task<List<DTOProcInvasivo>> BuscarProcInvasivo(int pac_reg, int hsp_num)
        {
            // Returns the invasive procedures recorded for one patient and hospitalisation.
            return await _balancoHidricoRepository.BuscarProcInvasivo(pac_reg, hsp_num);
        }

        // Buscar ADP CCIH
        public async Task<List<DTOAdpCcih>> BuscarAdpCcihAsync()
        {
            return await _balancoHidricoRepository.BuscarAdpCcihAsync();
        }

        // Buscar Sítios Ativos (Sit)
        public async Task<List<DTOSit>> BuscarSitiosAtivosAsync()
        {
            return await _balancoHidricoRepository.BuscarSitiosAtivosAsync();
        }

        // Buscar Setores (Str - Setor)
        public async Task<List<DTOStr>> BuscarSetoresProdutivosAsync()
        {
            return await _balancoHidricoRepository.BuscarSetoresProdutivosAsync();
        }


        // Buscar Leitos (BAU)
        public async Task<List<DTOLeito>> BuscarLeitosAsync()
        {
            return await _balancoHidricoRepository.BuscarLeitosAsync();
        }

        // Buscar Líquidos
        public async Task<List<DTOLiquido>> BuscarLiquidosAsync()
        {
            return await _balancoHidricoRepository.BuscarLiquidosAsync();
        }

        // Buscar Peso
        public async Task<List<DTOControlePeso>> BuscarPeso(int pac_reg)
        {
            return await _controlePesoRepository.BuscarSinaisVitaisPeso(pac_reg);
        }

        // Gravar Peso
        public async Task<DTOControlePeso?> GravarSinaisVitaisPeso(DTOControlePeso _peso)
        {
            var hpe = MapperPeso.ToEntity(_peso);

            // Buscando a maior chave do paciente
            var maiorChavePaciente =
                await _controlePesoRepository
                    .BuscarMaiorChavePaciente(hpe.HPesPacReg);

            hpe.HPesId = maiorChavePaciente;
            hpe.HPesId += 1;

            await _controlePesoRepository.GravarSinaisVitaisPeso(hpe);

            // The saved entry is returned as a DTO only when exactly one row was written;
            // otherwise the caller gets null.
            if (await _unitOfWork.CommitAsync() == 1)
            {
                return MapperPeso.ToDto(hpe);
            }

            return null;
        }

        // Buscar Peso por ID
        public async Task<DTOControlePeso> BuscarPesoPorId(int paciente, int id)
        {
            return await _controlePesoRepository.BuscarPesoPorId(paciente, id);
        }

        // Atualizar Peso
        public async Task<DTOControlePeso?> AtualizarSinaisVitaisPeso(DTOControlePeso _peso, int paciente, int id)
        {
            var buscado = await _controlePesoRepository.BuscarPesoPorId(paciente, id);
            if (buscado == null)
                return null;

            var hpe = MapperPeso.ToEntity(_peso);
            // The key is forced to the route values, so any patient or id in the body cannot
            // redirect the update to another row.
            hpe.HPesPacReg = paciente;
            hpe.HPesId = id;

            await _controlePesoRepository.AtualizarSinaisVitaisPeso(hpe);

            if (await _unitOfWork.CommitAsync() == 1)
            {
                return MapperPeso.ToDto(hpe);
            }

            return null;
        }

        // Deletar Peso
        public async Task<bool> DeletarSinaisVitaisPeso(int paciente, int id)
        {
            // When the repository reports nothing to delete, false is returned and no commit is
            // made.
            var resultado = await _controlePesoRepository.DeletarSinaisVitaisPeso(paciente, id);

            if (!resultado)
                return false;

            return await _unitOfWork.CommitAsync() == 1;
        }

        // Buscar Abas Dinâmicas
        public async Task<string> BuscarDadosAbasDinamicasControles()
        {
            string jsonRetorno = string.Empty;

            // Buscando as abas SMKs que podem ser contidas na aba modelo do CSV
            List<DtoSmkControleSinais> buscarSmaks = await _controleSinaisVitaisRepository.BuscarAbasControleSinaisDinamicasAsync();

            // For each tab, the attribute list and the matching active service records are fetched
            // one after another, so the number of database calls grows with the number of tabs and
            // attributes.
            foreach (DtoSmkControleSinais? abas in buscarSmaks)
            {
                List<DtoAtrDicDscControleSinaisVitais>? retornoDados = await _controleSinaisVitaisRepository.AtrDicDscControleSinaisVitaisAsync(abas.SmkCod);


                List<Smk> execucao = await _smkRepository.BuscarServicosAtivosContendoAsync(abas.SmkTipo, abas.SmkCod, string.Empty, string.Empty, string.Empty);

                // The first matching service is used, or null when there is none.
                Smk? smk = execucao.Count() > 0 ? execucao.FirstOrDefault() : null;

                foreach (DtoAtrDicDscControleSinaisVitais atr in retornoDados)
                {
                    var ColunaDto = new ColunaDto();

                    string rotulo = atr.AtrRot;
                    string sAtrTipo = atr.AtrTipo;
                    int nDscCod = atr.DscCod;
                    int numeroAtributo = atr.AtrNum;
                    string sFormato = atr.AtrForm ?? string.Empty;
                    string sFormula = atr.AtrFormtab ?? string.Empty;
                    string rotuloColuna = string.IsNullOrWhiteSpace(atr.AtrCabRes) ? rotulo : atr.AtrCabRes;
                    string labelText = !string.IsNullOrEmpty(smk?.SmkAbrev)
                        ? smk!.SmkAbrev
                        : smk?.SmkRot ?? string.Empty;


                    // ---------------------------
                    // MAPEAMENTO PADRÃO
                    // ---------------------------
                    ColunaDto.Tag = rotulo;
                    ColunaDto.Tipo = sAtrTipo;
                    ColunaDto.Titulo = rotuloColuna;

                    switch (sAtrTipo)
                    {
                        // The validation rule is built only when both limits exist and the maximum
                        // is not 0; a minimum of 0 is allowed. Example: limits 35 and 42 become
                        // "valor >= 35.0 && valor <= 42.0". Invariant culture keeps a dot as the
                        // decimal separator whatever the server locale.
                        case "V": // VALIDAÇÃO / COR
                            if (atr.AtrVlAbsurdoMin != null &&
                                atr.AtrVlAbsurdoMax != null &&
                                atr.AtrVlAbsurdoMax != 0)
                            {
                                string min = atr.AtrVlAbsurdoMin.Value.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture);
                                string max = atr.AtrVlAbsurdoMax.Value.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture);

                                ColunaDto.ValidationRule =
                                    $"valor >= {min} && valor <= {max}";

                                ColunaDto.ValidationMessage =
                                    string.IsNullOrWhiteSpace(atr.AtrValidMsg)
                                    ? $"Resultado inválido ({min} a {max})."
                                    : atr.AtrValidMsg;
                            }

                            // Under the same conditions, the second pair of limits yields a colour
                            // rule that is true outside the range. Example: 36 and 38 produce
                            // "valor < 36.0 || valor > 38.0".
                            if (atr.AtrCmin != null &&
                                atr.AtrCmax != null &&
                                atr.AtrCmax != 0)
                            {
                                string min = atr.AtrCmin.Value.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture);
                                string max = atr.AtrCmax.Value.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture);

                                ColunaDto.ColorRule =
                                    $"valor < {min} || valor > {max}";
                            }

                            if (!string.IsNullOrWhiteSpace(sFormato))
                            {
                                ColunaDto.EditFormat = sFormato;
                                ColunaDto.DisplayFormat = sFormato;
                            }

                            break;

                        // Converts the stored formula into one that refers to grid columns. An
                        // outer "=(" and its last character are stripped. Each "@token;" is then
                        // replaced: SEXO becomes "#13", and a numeric token becomes a column
                        // reference. Example: with `nDscCod` 45, "=(@12;*2)" becomes "@12;*2". It
                        // then becomes "atrib_C000045_012" followed by the attribute type returned
                        // by the repository, then "*2".
                        case "F": // FÓRMULA
                            sFormula = sFormula.Trim();

                            if (sFormula.StartsWith("=("))
                                sFormula = sFormula.Substring(2, sFormula.Length - 3);

                            // `Replace` swaps every occurrence of the same token at once, so a
                            // repeated token costs one lookup. A "@" with no ";" after it ends the
                            // loop and is left in the text as is.
                            while (sFormula.Contains("@"))
                            {
                                int posAt = sFormula.IndexOf("@");
                                int posSemicolon = sFormula.IndexOf(";", posAt);

                                if (posSemicolon < 0)
                                    break;

                                string token = sFormula.Substring(posAt + 1, posSemicolon - posAt - 1);

                                if (token == "SEXO")
                                {
                                    sFormula = sFormula.Replace(
                                        "@" + token + ";",
                                        "#13"
                                    );
                                }
                                else
                                {
                                    // A token that is neither SEXO nor a whole number makes
                                    // `Convert.ToInt32` throw `FormatException`.
                                    var nAtrib = Convert.ToInt32(token);

                                    var tipoSelecionado =
                                        await _controleSinaisVitaisRepository
                                            .BuscarTipoAtributoAsync(
                                                nDscCod,
                                                nAtrib
                                            );

                                    string num =
                                        $"C{nDscCod:000000}_{nAtrib:000}{tipoSelecionado}";

                                    sFormula = sFormula.Replace(
                                        "@" + token + ";",
                                        "atrib_" + num
                                    );
                                }
                            }

                            // Formula columns are hidden, overriding the default `Visible = true`
                            // of `ColunaDto`.
                            ColunaDto.Visible = false;
                            ColunaDto.Formula = sFormula;

                            if (!string.IsNullOrWhiteSpace(sFormato))
                            {
                                ColunaDto.DisplayFormat = sFormato;
                                ColunaDto.Alignment = 1;
                            }

                            break;

                        // Qualifier attributes become a nullable, sorted dropdown whose stored
                        // value is the qualifier label and whose shown text is its description.
                        // With no qualifiers the column falls back to a nullable free-text editor.
                        case "Q":
                            var listaQualifcadores = await _controleSinaisVitaisRepository.BuscarDTOControleSinaisVitaisQualificador(nDscCod, numeroAtributo);

                            if (listaQualifcadores.Any())
                            {
                                ColunaDto.Dropdown = new DropdownDto
                                {
                                    AllowNull = true,
                                    Sorted = true,
                                    Itens = listaQualifcadores
                                        .Select(x => new DropdownItemDto
                                        {
                                            Valor = x.QlfRot,
                                            Texto = x.QlfTxt
                                        })
                                        .ToList()
                                };
                                break;
                            }

                            ColunaDto.TextEdit = new TextEditDto
                            {
                                AllowNull = true,
                                AutoHScroll = true
                            };
                            break;

                        // A format on a "D" attribute is applied as display format and edit mask,
                        // with alignment 2.
                        case "D":
                            if (!string.IsNullOrWhiteSpace(sFormato))
                            {
                                ColunaDto.Alignment = 2;
                                ColunaDto.DisplayFormat = sFormato;
                                ColunaDto.Mask = sFormato;
                            }

                            break;

                        default:
                            break;
                    }

                    // A column gets a total only when it is numeric or a formula and its attribute
                    // is flagged "S"; the column format, when present, is reused for the total.
                    if (sAtrTipo == "V" || sAtrTipo == "F")
                    {
                        if (atr.AtrComb == "S")
                        {
                            ColunaDto.TemSomatorio = true;

                            if (!string.IsNullOrWhiteSpace(sFormato))
                                ColunaDto.FormatoSomatorio = sFormato;
                        }
                    }
                }
            }

            return jsonRetorno;
        }
        // Mapper  DTO -> Entity
        private Ctl Map(DTOControleSinaisVitais dto)
        {
            return new Ctl
            {
                CtlPac = dto.Paciente,
                CtlHsp = dto.Internacao,
                CtlDthr = dto.DataHora ?? DateTime.Now,
                CtlTemp = dto.Temperatura,
                CtlPr = dto.PulsoRadial,
                CtlTas = dto.TensaoArterialSistolica,
                CtlTad = dto.TensaoArterialDiastolica,
                CtlPam = dto.PressaoArterialMedia,
                CtlResp = dto.FrequenciaRespiratoria,
                CtlDor = dto.Dor,
                CtlPeso = dto.Peso,
                CtlDecubito = dto.Decubito,
                CtlNivelConsciencia = string.IsNullOrWhiteSpace(dto.NivelConsciencia) ? (string?)null : dto.NivelConsciencia.Trim().ToUpperInvariant(),
                CtlUsrLogin = dto.UsuarioResponsavelRegistro
            };
        }


        // DTOs

        public class DataWindowConfigDto
        {
            public int HeaderHeight { get; set; }
            public int DetailHeight { get; set; }
            public int FooterHeight { get; set; }
            public string BackgroundColor { get; set; }
            public List<ColunaDto> Columns { get; set; }
        }

        /// <summary>
        /// Holds one grid column as a property bag. Rule properties hold expression strings over a
        /// variable named `valor`. Only the properties set by `BuscarDadosAbasDinamicasControles`
        /// carry values; the others keep their defaults.
        /// </summary>
        public class ColunaDto
        {
            public string Nome { get; set; }
            public string Tipo { get; set; }
            public string Tag { get; set; }
            public string Titulo { get; set; }
            public int Width { get; set; }
            public int X { get; set; }
            public int Y { get; set; }
            public int Border { get; set; }
            public int Alignment { get; set; }
            public bool Update { get; set; }
            public int TabSequence { get; set; }
            public string ValidationRule { get; set; }
            public string ValidationMessage { get; set; }
            public string ColorRule { get; set; }
            public string BackgroundRule { get; set; }
            public string StrikeThroughRule { get; set; }
            public string EditFormat { get; set; }
            public string DisplayFormat { get; set; }
            public string Mask { get; set; }
            public string Formula { get; set; }
            public bool TemSomatorio { get; set; }
            public string FormulaSomatorio { get; set; }
            public string FormatoSomatorio { get; set; }
            public string HeaderColor { get; set; }
            /// <summary>
            /// Columns are shown unless a case turns them off, as formula columns do.
            /// </summary>
            public bool Visible { get; set; } = true;
            public FonteDto Font { get; set; }
            public FonteDto HeaderFont { get; set; }
            public DropdownDto Dropdown { get; set; }
            public TextEditDto TextEdit { get; set; }
        }

        public class FonteDto
        {
            public string Face { get; set; }
            public int Height { get; set; }
            public int Weight { get; set; }
        }

        /// <summary>
        /// Describes a dropdown editor; `Itens` holds the value/text pairs shown to the user.
        /// </summary>
        public class DropdownDto
        {
            public bool AllowNull { get; set; }
            public bool Sorted { get; set; }
            public bool AllowEdit { get; set; }
            public int Limit { get; set; }
            public List<DropdownItemDto> Itens { get; set; }
        }

        public class DropdownItemDto
        {
            public string Valor { get; set; }
            public string Texto { get; set; }
        }

        /// <summary>
        /// Describes a free-text editor: whether null is allowed, horizontal auto-scroll and a
        /// length limit.
        /// </summary>
        public class TextEditDto
        {
            public bool AllowNull { get; set; }
            public bool AutoHScroll { get; set; }
            public int Limit { get; set; }
        }





    }
}
