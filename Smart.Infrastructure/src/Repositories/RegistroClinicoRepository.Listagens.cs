using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.FilaDeEspera;
using Smart.Application.DTO.RCL;
using Smart.Application.DTO.RegistroClinico;
using Smart.Application.Mapper.RegistroClinico;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.Repositories
{
    /// <summary>
    /// Listings of clinical records: searches, the patient's history, the pickers of services for a
    /// new record and the group of an appointment.
    /// </summary>
    public partial class RegistroClinicoRepository
    {
        /// <summary>
        /// Form kinds (SmkLd) offered in the "most used" list.
        /// </summary>
        private static readonly string[] LdsRegistroClinico = { "03", "15", "16", "18", "90" };

        /// <summary>
        /// Records joined to their service (code and type), each filter applied only when set: a
        /// zero patient, a null type or code, DateTime.MinValue and a series of zero or less mean
        /// "no filter". The date must match exactly. SmkLd and the confidentiality flag come from
        /// the service.
        /// </summary>
        public async Task<List<DTORegistroClinico>> BuscarRegistrosClinicosAsync(DTORegistroClinico filtro)
        {
            var consulta = from rcl in _context.Rcls.AsNoTracking()
                           join smk in _context.Smks.AsNoTracking()
                               on new { Cod = rcl.RclCod, Tipo = rcl.RclTpcod } equals new { Cod = smk.SmkCod, Tipo = smk.SmkTipo }
                           select new { rcl, smk.SmkLd, smk.SmkIndSigiloso };

            if (filtro.RclPac > 0)
                consulta = consulta.Where(r => r.rcl.RclPac == filtro.RclPac);
            if (filtro.RclTpcod != null)
                consulta = consulta.Where(r => r.rcl.RclTpcod == filtro.RclTpcod);
            if (filtro.RclCod != null)
                consulta = consulta.Where(r => r.rcl.RclCod == filtro.RclCod);
            if (filtro.RclDthr != DateTime.MinValue)
                consulta = consulta.Where(r => r.rcl.RclDthr == filtro.RclDthr);
            if (filtro.RclOsmSerie > 0)
                consulta = consulta.Where(r => r.rcl.RclOsmSerie == filtro.RclOsmSerie);
            if (filtro.RclOsm != null)
                consulta = consulta.Where(r => r.rcl.RclOsm == filtro.RclOsm);
            if (filtro.RclSmm != null)
                consulta = consulta.Where(r => r.rcl.RclSmm == filtro.RclSmm);

            var registros = await consulta.ToListAsync();

            return registros.Select(item =>
            {
                var dto = RclDTORegistroClinico.ToDto(item.rcl);
                dto.SmkLd = item.SmkLd;
                dto.RclIndSigiloso = item.SmkIndSigiloso;
                dto.RclWavId = item.rcl.RclWavId;
                dto.RclDtColeta = item.rcl.RclDtColeta;
                dto.RclConclusao = item.rcl.RclConclusao;
                dto.RclCcihStrCod = item.rcl.RclCcihStrCod;
                dto.RclIndLab = item.rcl.RclIndLab;
                dto.RclObsAmostra = item.rcl.RclObsAmostra;
                return dto;
            }).ToList();
        }

        /// <summary>
        /// Every service, code and name, with no filter or ordering.
        /// </summary>
        public async Task<List<DTOTipoServico>> ObterServicoAsync()
        {
            return await _context.Smks
                .AsNoTracking()
                .Select(smk => new DTOTipoServico
                {
                    Codigo = smk.SmkCod,
                    Nome = smk.SmkNome
                })
                .ToListAsync();
        }

        public async Task<List<DTOTipoClassificacao>> ObterClassificacaoAsync()
        {
            return await _context.Ctfs
                .AsNoTracking()
                .Select(ctf => new DTOTipoClassificacao
                {
                    Codigo = ctf.CtfCod,
                    Nome = ctf.CtfNome
                })
                .ToListAsync();
        }

        /// <summary>
        /// At most ten services, most used first, counted over the records that are neither
        /// cancelled ("C") nor open ("A") and whose form kind is one of LdsRegistroClinico. A null
        /// or non-positive patient or provider leaves that filter off.
        /// </summary>
        public async Task<List<DTORegistrosMaisUsados>> BuscarRegistrosMaisUsadosAsync(int? pacReg, int? psvCod)
        {
            var retorno = await (from rcl in _context.Rcls
                                 join smk in _context.Smks on rcl.RclCod equals smk.SmkCod
                                 where smk.SmkTipo == rcl.RclTpcod
                                    && rcl.RclStat != "C"
                                    && rcl.RclStat != "A"
                                    && LdsRegistroClinico.Contains(smk.SmkLd)
                                    && (pacReg == null || pacReg <= 0 || rcl.RclPac == pacReg)
                                    && (psvCod == null || psvCod <= 0 || rcl.RclMed == psvCod)
                                 group smk by new { smk.SmkRot, smk.SmkNome, smk.SmkCod, smk.SmkTipo, smk.SmkIndSigiloso } into g
                                 orderby g.Count() descending
                                 select g.Key)
                                 .AsNoTracking()
                                 .Take(10)
                                 .ToListAsync();

            return retorno.Select(x => new DTORegistrosMaisUsados
            {
                SmkRot = x.SmkRot,
                SmkNome = x.SmkNome,
                SmkCod = x.SmkCod,
                SmkTipo = x.SmkTipo,
                SmkIndSigiloso = x.SmkIndSigiloso
            }).ToList();
        }

        /// <summary>
        /// At most ten of the user's favourite services that are not inactive (SmkStatus "S").
        /// For audio transcription ("S") only free-text reports (SmkLd "03") are kept, and that
        /// filter runs before the limit.
        /// </summary>
        public async Task<List<DTORegistrosFavoritos>> BuscarRegistrosFavoritosAsync(string usrLogin, string registroTranscricaoAudio)
        {
            var query = from smk in _context.Smks
                        join smkFav in _context.SmkFavs on smk.SmkCod equals smkFav.SmkFavSmkCod
                        where smk.SmkTipo == smkFav.SmkFavSmkTipo
                           && smkFav.SmkFavUsrLogin == usrLogin
                           && (smk.SmkStatus == null || smk.SmkStatus != "S")
                        select smk;

            if (registroTranscricaoAudio == "S")
                query = query.Where(x => x.SmkLd == "03");

            return await query
                .AsNoTracking()
                .Take(10)
                .Select(smk => new DTORegistrosFavoritos
                {
                    SmkRot = smk.SmkRot,
                    SmkNome = smk.SmkNome,
                    SmkCod = smk.SmkCod,
                    SmkTipo = smk.SmkTipo,
                    SmkLd = smk.SmkLd,
                    SmkIndSigiloso = smk.SmkIndSigiloso
                })
                .ToListAsync();
        }

        /// <summary>
        /// Services a new record can be made of: active services of the type (when given) whose
        /// name contains smkNome, with a form kind of LdsRegistroClinico ("03" only for audio
        /// transcription). A provider whose PsvIndViewForaHab is "N" sees only the services he is
        /// qualified for, as in the listings of records. Ordered by name, at most 50.
        /// </summary>
        public async Task<List<DTORegistrosNovo>> BuscarRegistrosNovoSmkAsync(int psvCod, string tipoSmk, string smkNome, string registroTranscricaoAudio)
        {
            var query = _context.Smks.AsNoTracking()
                .Where(smk => (smk.SmkStatus == null || smk.SmkStatus != "S") && LdsRegistroClinico.Contains(smk.SmkLd));

            if (!string.IsNullOrWhiteSpace(tipoSmk))
                query = query.Where(smk => smk.SmkTipo == tipoSmk);

            if (!string.IsNullOrWhiteSpace(smkNome))
            {
                var nome = smkNome.Trim().ToUpper();
                query = query.Where(smk => smk.SmkNome.ToUpper().Contains(nome));
            }

            if (registroTranscricaoAudio == "S")
                query = query.Where(smk => smk.SmkLd == "03");

            if (psvCod > 0)
            {
                var psv = await _context.Psvs.AsNoTracking().FirstOrDefaultAsync(p => p.PsvCod == psvCod);
                if (psv?.PsvIndViewForaHab?.Trim() == "N")
                    query = query.Where(smk => _context.Habs.Any(h => h.HabMed == psvCod && h.HabTpctf == smk.SmkTipo && h.HabCtf == smk.SmkCtf));
            }

            return await query
                .OrderBy(smk => smk.SmkNome)
                .Take(50)
                .Select(smk => new DTORegistrosNovo
                {
                    SmkRot = smk.SmkRot,
                    SmkNome = smk.SmkNome,
                    SmkCod = smk.SmkCod,
                    SmkTipo = smk.SmkTipo,
                    SmkLd = smk.SmkLd,
                    SmkIndSigiloso = smk.SmkIndSigiloso
                })
                .ToListAsync();
        }

        /// <summary>
        /// The patient's records of the configured form (anamnesis or health history), cancelled
        /// ones left out, newest first. An empty code or type leaves that side of the form key
        /// open; the dates bound the day range and are optional (the end day is inclusive).
        /// </summary>
        public async Task<List<DTOHistoricoRegistroClinico>> ObterHistoricoAsync(string tipo, int pacReg, DateTime? dataInicio, DateTime? dataFim, string rclCod, string rclTpCod)
        {
            var query = BaseHistorico(pacReg, dataInicio, dataFim);

            if (!string.IsNullOrEmpty(rclCod))
                query = query.Where(x => x.Rcl.RclCod == rclCod);
            if (!string.IsNullOrEmpty(rclTpCod))
                query = query.Where(x => x.Rcl.RclTpcod == rclTpCod);

            var itens = await query.OrderByDescending(x => x.Rcl.RclDthr).ToListAsync();
            return itens.Select(ParaHistorico).ToList();
        }

        /// <summary>
        /// All of the patient's records that are not cancelled, newest first, one page at a time.
        /// page is 1-based; Total counts every record of the range and TotalPages rounds up.
        /// </summary>
        public async Task<DTOHistoricoRegistroClinicoPaginado> ObterHistoricoPacientePaginadoAsync(int pacReg, int page, int pageSize, DateTime? dtIni, DateTime? dtFin)
        {
            var query = BaseHistorico(pacReg, dtIni, dtFin);

            var total = await query.CountAsync();
            var itens = await query
                .OrderByDescending(x => x.Rcl.RclDthr)
                .Skip((page - 1) * pageSize)
                .Take(pageSize)
                .ToListAsync();

            return new DTOHistoricoRegistroClinicoPaginado
            {
                Total = total,
                Page = page,
                PageSize = pageSize,
                TotalPages = pageSize > 0 ? (int)Math.Ceiling(total / (double)pageSize) : 0,
                Items = itens.Select(ParaHistorico).ToList()
            };
        }

        private sealed class LinhaHistorico
        {
            public Rcl Rcl { get; set; }
            public string? SmkNome { get; set; }
            public string? SmkLd { get; set; }
            public string? SmkIndSigiloso { get; set; }
            public string? PsvNome { get; set; }
            public string? CtfNome { get; set; }
        }

        private IQueryable<LinhaHistorico> BaseHistorico(int pacReg, DateTime? dtIni, DateTime? dtFin)
        {
            var query = from rcl in _context.Rcls.AsNoTracking()
                        join smk in _context.Smks on new { Cod = rcl.RclCod, Tipo = rcl.RclTpcod } equals new { Cod = smk.SmkCod, Tipo = smk.SmkTipo } into smkJoin
                        from smk in smkJoin.DefaultIfEmpty()
                        join psv in _context.Psvs on rcl.RclMed equals psv.PsvCod into psvJoin
                        from psv in psvJoin.DefaultIfEmpty()
                        join ctf in _context.Ctfs on new { Cod = smk.SmkCtf, Tipo = smk.SmkTipo } equals new { Cod = ctf.CtfCod, Tipo = ctf.CtfTipo } into ctfJoin
                        from ctf in ctfJoin.DefaultIfEmpty()
                        where rcl.RclPac == pacReg && rcl.RclStat != "C"
                        select new LinhaHistorico
                        {
                            Rcl = rcl,
                            SmkNome = smk.SmkNome,
                            SmkLd = smk.SmkLd,
                            SmkIndSigiloso = smk.SmkIndSigiloso,
                            PsvNome = psv.PsvNome,
                            CtfNome = ctf.CtfNome
                        };

            if (dtIni.HasValue)
                query = query.Where(x => x.Rcl.RclDthr >= dtIni.Value.Date);
            if (dtFin.HasValue)
                query = query.Where(x => x.Rcl.RclDthr < dtFin.Value.Date.AddDays(1));

            return query;
        }

        private static DTOHistoricoRegistroClinico ParaHistorico(LinhaHistorico x) => new DTOHistoricoRegistroClinico
        {
            RclTpCod = x.Rcl.RclTpcod,
            RclDtHr = x.Rcl.RclDthr,
            RclCod = x.Rcl.RclCod,
            NomePrestador = x.PsvNome?.Trim(),
            NomeServico = x.SmkNome?.Trim(),
            Status = x.Rcl.RclStat,
            NumeroAtendimento = x.Rcl.RclOsm ?? 0,
            NomeGrupo = x.CtfNome?.Trim(),
            PacReg = x.Rcl.RclPac,
            RclMed = x.Rcl.RclMed,
            RclBloqueio = x.Rcl.RclBloqueio,
            RclSigiloso = x.SmkIndSigiloso,
            SmkLd = x.SmkLd,
            RclCdgSerie = x.Rcl.RclCdgSerie,
            RclCdgNum = x.Rcl.RclCdgNum
        };

        public async Task<bool> VerificaAnexoRclAsync(DTORclPkRequest dtoRcl)
        {
            return await _context.ImgRcls.AnyAsync(x =>
                x.ImgRclRclPac == dtoRcl.rclPac &&
                x.ImgRclRclTpcod == dtoRcl.rclTpCod &&
                x.ImgRclRclDthr == dtoRcl.rclDthr &&
                x.ImgRclRclCod == dtoRcl.rclCod);
        }

        /// <summary>
        /// Attachments of the record are its ImgRcl rows.
        /// </summary>
        public async Task<int> ContarAnexosRclAsync(int rclPac, string rclTpcod, string rclCod, DateTime rclDthr)
        {
            return await _context.ImgRcls.CountAsync(x =>
                x.ImgRclRclPac == rclPac &&
                x.ImgRclRclTpcod == rclTpcod &&
                x.ImgRclRclCod == rclCod &&
                x.ImgRclRclDthr == rclDthr);
        }

        /// <summary>
        /// Documents of the order are its ImgOsm images that are not deleted; a personal image
        /// (ImgIndPessoal "S") counts only for the user who registered it.
        /// </summary>
        public async Task<int> ContarDocumentosOsAsync(short osmSerie, int osmNum, string login)
        {
            return await (from io in _context.ImgOsms
                          join img in _context.Imgs on io.ImgOsmImgCod equals img.ImgCod
                          where io.ImgOsmOsmSerie == osmSerie && io.ImgOsmOsmNum == osmNum
                             && (img.ImgDelLogica == null || img.ImgDelLogica != "S")
                             && (img.ImgIndPessoal == null || img.ImgIndPessoal != "S" || img.ImgUsrLoginReg == login)
                          select io)
                          .CountAsync();
        }

        /// <summary>
        /// The record's form text, or "" when the record or its text is missing.
        /// </summary>
        public async Task<string?> GetRclTxtLaudoFormularioAsync(int rclPac, string rclTpCod, string rclCod, DateTime rclDthr)
        {
            var rclTxt = await _context.Rcls
                .AsNoTracking()
                .Where(x => x.RclPac == rclPac && x.RclTpcod == rclTpCod && x.RclCod == rclCod && x.RclDthr == rclDthr)
                .Select(x => x.RclTxt)
                .FirstOrDefaultAsync();
            return rclTxt ?? "";
        }

        /// <summary>
        /// Text of the patient's newest record of the same form with text, leaving out statuses C,
        /// R, N and P. Without one: "" when no date was given, else the text of the record at that
        /// date.
        /// </summary>
        public async Task<string?> GetRclTxtLaudoFormularioUltimoAsync(int rclPac, string rclTpCod, string rclCod, DateTime rclDthr)
        {
            var ultimoTxt = await _context.Rcls
                .AsNoTracking()
                .Where(x => x.RclPac == rclPac && x.RclStat != "C" && x.RclStat != "R" && x.RclStat != "N" && x.RclStat != "P"
                         && x.RclTpcod == rclTpCod && x.RclCod == rclCod && x.RclTxt != null)
                .OrderByDescending(x => x.RclDthr)
                .Select(x => x.RclTxt)
                .FirstOrDefaultAsync();

            if (!string.IsNullOrEmpty(ultimoTxt))
                return ultimoTxt;
            if (rclDthr == DateTime.MinValue)
                return "";
            return await GetRclTxtLaudoFormularioAsync(rclPac, rclTpCod, rclCod, rclDthr);
        }

        /// <summary>
        /// Attributes of the form's descriptors (Dic) that are integrated with DAAI
        /// (AtrApiIntegr "DAAI") and name a path of the DAAI report (AtrApiDePara, trimmed).
        /// </summary>
        public async Task<List<(int dscCod, short atrNum, string dscDes, string? atrTipo)>> BuscarAtrDaaiFormularioAsync(string smkTipo, string smkCod)
        {
            var atributos = await (from dic in _context.Dics
                                   join atr in _context.Atrs on dic.DicDsc equals atr.AtrDsc
                                   where dic.DicTpsmk == smkTipo && dic.DicSmk == smkCod
                                      && atr.AtrApiIntegr == "DAAI"
                                      && atr.AtrApiDePara != null && atr.AtrApiDePara.Trim() != ""
                                   select new { atr.AtrDsc, atr.AtrNum, atr.AtrApiDePara, atr.AtrTipo })
                                   .AsNoTracking()
                                   .Distinct()
                                   .ToListAsync();

            return atributos
                .OrderBy(a => a.AtrDsc).ThenBy(a => a.AtrNum)
                .Select(a => (a.AtrDsc, a.AtrNum, a.AtrApiDePara.Trim(), a.AtrTipo))
                .ToList();
        }

        /// <summary>
        /// Of the given (type, code) pairs, those whose form has at least one DAAI attribute (the
        /// same rule as BuscarAtrDaaiFormularioAsync). Pairs are trimmed, with null as "".
        /// </summary>
        public async Task<HashSet<(string smkTipo, string smkCod)>> BuscarSmksComAtrDaaiAsync(IEnumerable<(string smkTipo, string smkCod)> smks)
        {
            var pares = smks
                .Select(s => (Tipo: s.smkTipo?.Trim() ?? "", Cod: s.smkCod?.Trim() ?? ""))
                .Distinct()
                .ToList();
            var resultado = new HashSet<(string smkTipo, string smkCod)>();
            if (pares.Count == 0)
                return resultado;

            var codigos = pares.Select(p => p.Cod).Distinct().ToList();
            var comDaai = await (from dic in _context.Dics
                                 join atr in _context.Atrs on dic.DicDsc equals atr.AtrDsc
                                 where codigos.Contains(dic.DicSmk)
                                    && atr.AtrApiIntegr == "DAAI"
                                    && atr.AtrApiDePara != null && atr.AtrApiDePara.Trim() != ""
                                 select new { dic.DicTpsmk, dic.DicSmk })
                                 .AsNoTracking()
                                 .Distinct()
                                 .ToListAsync();

            foreach (var item in comDaai)
            {
                var par = (item.DicTpsmk?.Trim() ?? "", item.DicSmk?.Trim() ?? "");
                if (pares.Contains(par))
                    resultado.Add(par);
            }
            return resultado;
        }

        private sealed class LinhaRclSmkPsv
        {
            public Rcl Rcl { get; set; }
            public string SmkNome { get; set; }
            public string? SmkLd { get; set; }
            public string? PsvTrat { get; set; }
            public string? PsvNome { get; set; }
            public string? SmkIndSigiloso { get; set; }
            public int PsvCod { get; set; }
            public string? PsvTipo { get; set; }
            public string? SmkCtf { get; set; }
            public string? SmkCod { get; set; }
            public string? RdaTranscrId { get; set; }
        }

        /// <summary>
        /// The patient's records (RETLAUDO left out) with their service and provider, and the
        /// transcription id of the record's Rda when one exists.
        /// </summary>
        private IQueryable<LinhaRclSmkPsv> BaseRclsComSmkEPsv(IQueryable<Rcl> rcls)
        {
            return from rcl in rcls
                   join smk in _context.Smks on new { Cod = rcl.RclCod, Tipo = rcl.RclTpcod } equals new { Cod = smk.SmkCod, Tipo = smk.SmkTipo }
                   join psv in _context.Psvs on rcl.RclMed equals psv.PsvCod
                   select new LinhaRclSmkPsv
                   {
                       Rcl = rcl,
                       SmkNome = smk.SmkNome,
                       SmkLd = smk.SmkLd,
                       PsvTrat = psv.PsvTrat,
                       PsvNome = psv.PsvNome,
                       SmkIndSigiloso = smk.SmkIndSigiloso,
                       PsvCod = psv.PsvCod,
                       PsvTipo = psv.PsvTipo,
                       SmkCtf = smk.SmkCtf,
                       SmkCod = smk.SmkCod,
                       RdaTranscrId = _context.Rdas
                           .Where(r => r.RdaRclPac == rcl.RclPac && r.RdaRclTpcod == rcl.RclTpcod
                                    && r.RdaRclCod == rcl.RclCod && r.RdaRclDthr == rcl.RclDthr)
                           .Select(r => r.RdaTranscrId)
                           .FirstOrDefault()
                   };
        }

        /// <summary>
        /// Shapes a row for the listing: SmkRot carries the service name, NomeRotinaSmkRot the
        /// routine name kept in RclObsAmostra, Sigilo the confidentiality flag, PrestadorTipoCod the
        /// provider code, PrestadorEspecialidade his type, PrestadorClassificacao the service's
        /// classification and Menu the transcription id. The caller shows PrestadorNome + " " +
        /// PsvCarreira, so PrestadorNome takes the title (PsvTrat) and PsvCarreira the name, giving
        /// "Dr. Nome".
        /// </summary>
        private static (Rcl Rcl, string SmkRot, string? SmkLd, string? PsvCarreira, string? PrestadorNome, string? NomeRotinaSmkRot, string? Sigilo, int PrestadorTipoCod, string? PrestadorEspecialidade, string? PrestadorClassificacao, string? SmkCod, string? Menu)
            ParaLinhaListagem(LinhaRclSmkPsv x)
            => (x.Rcl, x.SmkNome, x.SmkLd, x.PsvNome, x.PsvTrat, x.Rcl.RclObsAmostra, x.SmkIndSigiloso, x.PsvCod, x.PsvTipo, x.SmkCtf, x.SmkCod, x.RdaTranscrId);

        /// <summary>
        /// Records of the patient, optionally of one code, between the two optional instants.
        /// </summary>
        public async Task<List<(Rcl Rcl, string SmkRot, string? SmkLd, string? PsvCarreira, string? PrestadorNome, string? NomeRotinaSmkRot, string? Sigilo, int PrestadorTipoCod, string? PrestadorEspecialidade, string? PrestadorClassificacao, string? SmkCod, string? Menu)>>
            BuscarRclsComSmkEPsvAsync(int pacReg, string rclCod, DateTime? dthrInicio, DateTime? dthrFim)
        {
            var rcls = _context.Rcls.AsNoTracking().Where(x => x.RclPac == pacReg && x.RclCod != "RETLAUDO");
            if (!string.IsNullOrEmpty(rclCod))
                rcls = rcls.Where(x => x.RclCod == rclCod);
            if (dthrInicio != null)
                rcls = rcls.Where(x => x.RclDthr >= dthrInicio.Value);
            if (dthrFim != null)
                rcls = rcls.Where(x => x.RclDthr <= dthrFim.Value);

            var linhas = await BaseRclsComSmkEPsv(rcls).OrderByDescending(x => x.Rcl.RclDthr).ToListAsync();
            return linhas.Select(ParaLinhaListagem).ToList();
        }

        /// <summary>
        /// Only the newest record of each service (type and code) of the patient, with the
        /// provider, specialty, classification and service filters applied in the query; a null or
        /// empty filter list leaves that filter off.
        /// </summary>
        public async Task<List<(Rcl Rcl, string SmkRot, string? SmkLd, string? PsvCarreira, string? PrestadorNome, string? NomeRotinaSmkRot, string? Sigilo, int PrestadorTipoCod, string? PrestadorEspecialidade, string? PrestadorClassificacao, string? SmkCod, string? Menu)>>
            BuscarUltimosRclsComSmkEPsvAsync(int pacReg, string rclCod,
                                             List<int>? tipoPrestador,
                                             List<string>? tipoEspecialidade,
                                             List<string>? tipoClassificacao,
                                             List<string>? tipoServico)
        {
            var rcls = _context.Rcls.AsNoTracking()
                .Where(x => x.RclPac == pacReg && x.RclCod != "RETLAUDO"
                         && x.RclDthr == _context.Rcls
                             .Where(r => r.RclPac == x.RclPac && r.RclTpcod == x.RclTpcod && r.RclCod == x.RclCod)
                             .Max(r => r.RclDthr));
            if (!string.IsNullOrEmpty(rclCod))
                rcls = rcls.Where(x => x.RclCod == rclCod);

            var query = BaseRclsComSmkEPsv(rcls);
            if (tipoPrestador is { Count: > 0 })
                query = query.Where(x => tipoPrestador.Contains(x.PsvCod));
            if (tipoEspecialidade is { Count: > 0 })
                query = query.Where(x => x.PsvTipo != null && tipoEspecialidade.Contains(x.PsvTipo.Trim()));
            if (tipoClassificacao is { Count: > 0 })
                query = query.Where(x => x.SmkCtf != null && tipoClassificacao.Contains(x.SmkCtf.Trim()));
            if (tipoServico is { Count: > 0 })
                query = query.Where(x => x.SmkCod != null && tipoServico.Contains(x.SmkCod.Trim()));

            var linhas = await query.OrderByDescending(x => x.Rcl.RclDthr).ToListAsync();
            return linhas.Select(ParaLinhaListagem).ToList();
        }

        /// <summary>
        /// Whether the record's order comes from a group appointment (an Agm of the order and
        /// service with a group time).
        /// </summary>
        public async Task<bool> VerificarGrupoAgendamentoAsync(short? osmSerie, int? osmNum, string rclCod, string rclTpcod)
        {
            if (osmSerie == null || osmNum == null)
                return false;

            return await _context.Agms.AnyAsync(a => a.AgmOsmSerie == osmSerie && a.AgmOsmNum == osmNum
                                                  && a.AgmSmk == rclCod && a.AgmTpsmk == rclTpcod
                                                  && a.AgmDthrGrupo != null);
        }

        /// <summary>
        /// The other patients of the record's group appointment: the appointments of the same
        /// provider, service and group time as the one of the record's order, each with the record
        /// of the same service on its own order (Data is that record's time; Selecionado tells
        /// whether one exists) and the group description of the provider's qualification.
        /// Cancelled appointments are left out. Empty when the record's order has no group
        /// appointment.
        /// </summary>
        public async Task<List<DTOFilaDeEsperaGrupo>> BuscarFilaDeEsperaGrupoAsync(DTORegistrosPaciente registroClinico)
        {
            var agmOrigem = await _context.Agms
                .AsNoTracking()
                .Where(a => a.AgmOsmSerie == registroClinico.RclOsmSerie && a.AgmOsmNum == registroClinico.RclOsm
                         && a.AgmSmk == registroClinico.RclCod && a.AgmTpsmk == registroClinico.RclTpcod
                         && a.AgmDthrGrupo != null)
                .FirstOrDefaultAsync();
            if (agmOrigem == null)
                return new List<DTOFilaDeEsperaGrupo>();

            var linhas = await (from agm in _context.Agms
                                join pac in _context.Pacs on agm.AgmPac equals pac.PacReg
                                join psv in _context.Psvs on agm.AgmMed equals psv.PsvCod into psvJoin
                                from psv in psvJoin.DefaultIfEmpty()
                                join smk in _context.Smks on new { Cod = agm.AgmSmk, Tipo = agm.AgmTpsmk } equals new { Cod = smk.SmkCod, Tipo = smk.SmkTipo } into smkJoin
                                from smk in smkJoin.DefaultIfEmpty()
                                where agm.AgmDthrGrupo == agmOrigem.AgmDthrGrupo
                                   && agm.AgmMed == agmOrigem.AgmMed
                                   && agm.AgmSmk == agmOrigem.AgmSmk && agm.AgmTpsmk == agmOrigem.AgmTpsmk
                                   && agm.AgmPac != registroClinico.PacReg
                                   && agm.AgmCancDthr == null
                                select new
                                {
                                    Agm = agm,
                                    pac.PacNome,
                                    pac.PacNasc,
                                    PsvNome = psv.PsvNome,
                                    SmkNome = smk.SmkNome,
                                    HabDescrGrupo = _context.Habs
                                        .Where(h => h.HabMed == agm.AgmMed && h.HabTpctf == smk.SmkTipo && h.HabCtf == smk.SmkCtf)
                                        .Select(h => h.HabDescrGrupo)
                                        .FirstOrDefault(),
                                    RclDthr = _context.Rcls
                                        .Where(r => r.RclPac == agm.AgmPac && r.RclOsmSerie == agm.AgmOsmSerie && r.RclOsm == agm.AgmOsmNum
                                                 && r.RclCod == agm.AgmSmk && r.RclTpcod == agm.AgmTpsmk)
                                        .OrderByDescending(r => r.RclDthr)
                                        .Select(r => (DateTime?)r.RclDthr)
                                        .FirstOrDefault()
                                })
                                .AsNoTracking()
                                .OrderBy(x => x.PacNome)
                                .ToListAsync();

            return linhas.Select(x => new DTOFilaDeEsperaGrupo
            {
                HabGrupo = x.HabDescrGrupo?.Trim(),
                Medico = x.Agm.AgmMed,
                Local = int.TryParse(x.Agm.AgmLoc, out var local) ? local : 0,
                DataGrupo = x.Agm.AgmDthrGrupo,
                MedicoNome = x.PsvNome?.Trim(),
                PacienteAgm = x.Agm.AgmPac,
                Paciente = x.Agm.AgmPac,
                NomePaciente = x.PacNome?.Trim(),
                Serie = x.Agm.AgmOsmSerie,
                Numero = x.Agm.AgmOsmNum,
                PreRoom = x.Agm.AgmFleDthrChegada,
                TpCod = x.Agm.AgmTpsmk,
                Cod = x.Agm.AgmSmk,
                Data = x.RclDthr ?? DateTime.MinValue,
                Nascimento = x.PacNasc,
                SmkNome = x.SmkNome?.Trim(),
                Teleconsulta = x.Agm.AgmIndTeleconsulta,
                Selecionado = x.RclDthr != null,
                Todos = false
            }).ToList();
        }
    }
}
