/*
 * Reads and writes image and folder records across the main SmartDbContext and auxiliary per-Cax
 * databases. The image-list methods join Imgs to a link table, split the rows by whether ImgCaxId
 * is set, and map rows without a Cax straight into DTOArquivos. For each row with a Cax, they look
 * up the Cax, open a short-lived SmartDbCaxContext, and keep the row only if the image is still
 * present and not deleted there. Add, Update and Remove calls on the main context only stage
 * changes, and nothing here calls SaveChangesAsync on it. The EmCax methods, by contrast, save at
 * once in their own context.
 */
using Smart.Application.DTO.Arquivos;
using Smart.Application.Extensao;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Mapper;
using Smart.Domain.Entities;
using Smart.Domain.Enums;
using Smart.Infrastructure.Persistence.Context;
using Microsoft.EntityFrameworkCore;

namespace Smart.Infrastructure.Persistence.Repositories
{
    /// <summary>
    /// Every query against the main database goes through the single injected context, so entities
    /// returned by tracked lookups and entities staged by the Add/Update methods share one change
    /// tracker.
    /// </summary>
    public class ArquivosRepository : IArquivosRepository
    {
        /// <summary>
        /// Main database context; Fdl, Img, ImgRcl and Cax lookups run here, and staged changes
        /// wait here until the owner of the context saves.
        /// </summary>
        private readonly SmartDbContext _context;
        /// <summary>
        /// Only its _tipoBanco value is read, and it is passed with a Cax row to ConexaoBanco
        /// whenever an auxiliary context is opened.
        /// </summary>
        private readonly InfoBancoService _infoBancoService;

        /// <summary>
        /// Both dependencies are stored as given; nothing is queried until a method runs.
        /// </summary>
        public ArquivosRepository(SmartDbContext context, InfoBancoService infoBancoService)
        {
            _context = context;
            _infoBancoService = infoBancoService;
        }

        /// <summary>
        /// Returns untracked Fdl rows of type "IMG" whose FdlDelLogica is "N" and whose FdlPacReg
        /// equals pacReg; an empty list comes back when none match.
        /// </summary>
        public async Task<List<Fdl>> BuscarFdlsPorPacRegAsync(int? pacReg) =>
            await _context.Fdls.AsNoTracking()
                .Where(x => x.FdlTipo == "IMG" && x.FdlDelLogica == "N" && x.FdlPacReg == pacReg)
                .ToListAsync();

        /// <summary>
        /// Lists non-deleted images linked to a patient record through ImgPacs, with Caminho built
        /// as the prefix "7777" plus ImgCod, so ImgCod 42 gives "777742"; apart from that prefix
        /// and the projection type it matches BuscarImgsPorId88888881Async.
        /// </summary>
        public async Task<List<DTOArquivos>> BuscarImgsPorId88888888Async(int? pacReg)
        {
            // The projection fixes ImgTipo to "IMG" and ImgPrioridade to 0 so every row has the
            // same shape as the other list methods; ordering is by ImgCod descending.
            var query = await (from img in _context.Imgs
                               join imgPac in _context.ImgPacs on img.ImgCod equals imgPac.ImgPacImgCod
                               where img.ImgDelLogica == "N"
                               && imgPac.ImgPacPacReg == pacReg
                               orderby img.ImgCod descending
                               select new
                               {
                                   img.ImgCod,
                                   img.ImgNome,
                                   ImgTipo = "IMG",
                                   img.ImgDthrReg,
                                   img.ImgUsrLoginReg,
                                   img.ImgDelLogica,
                                   img.ImgExtensao,
                                   img.ImgCaxId,
                                   img.ImgTipoDoc,
                                   ImgPrioridade = (short)0
                               }).ToListAsync();

            // The split keeps the descending order inside each group, but the final list puts all
            // rows without a Cax first and appends Cax rows after them, so global order is not by
            // ImgCod.
            var imgsNaCaxId = query.Where(x => x.ImgCaxId != null).ToList();
            var imgsSemCaxId = query.Where(x => x.ImgCaxId == null).ToList();

            // The (int) cast of the decimal ImgCod drops any fraction and throws OverflowException
            // outside the int range; Trim throws if ImgNome or ImgExtensao is null.
            var dto =
                imgsSemCaxId
                    .Select(d => new DTOArquivos
                    {
                        id = (int)d.ImgCod,
                        Nome = d.ImgNome,
                        Local = ArquivoLocal.Imagem,
                        Apelido = $"Sem Apelido [{d.ImgCod}]",
                        Caminho = "7777" + d.ImgCod.ToString(),
                        nomeOriginal = d.ImgNome.Trim(),
                        imgTipo = d.ImgTipo,
                        caxId = d.ImgCaxId,
                        ImgExtensao = d.ImgExtensao.Trim(),
                        DataModificacao = d.ImgDthrReg,
                        UsuarioModificacao = d.ImgUsrLoginReg,
                        ImgDelLogica = d.ImgDelLogica,
                        ImgTipoDoc = d.ImgTipoDoc,
                        Prioridade = d.ImgPrioridade
                    })
                    .ToList();

            // One Cax lookup and one auxiliary query run per row, sequentially, so cost grows with
            // the number of Cax-stored images.
            foreach (var item in imgsNaCaxId)
            {
                // The lookup is untracked, and a missing Cax makes the image silently disappear
                // from the result rather than raising an error.
                var caxBanco = await BuscarCaxPorIdAsync(item.ImgCaxId.Value);
                if (caxBanco == null) continue;
                // The connection is built from the Cax row and the database type held by
                // InfoBancoService, and the using declaration disposes the context at the end of
                // each loop iteration.
                var conexaoCax = new ConexaoBanco(caxBanco, _infoBancoService._tipoBanco);
                using var context = new SmartDbCaxContext(conexaoCax);
                // The auxiliary check accepts any ImgDelLogica other than "S", and the fetched row
                // is used only as an existence test; the DTO below is filled from the
                // main-database row.
                var img = await context.Imgs.AsNoTracking().FirstOrDefaultAsync(i => i.ImgCod == item.ImgCod && i.ImgDelLogica != "S");
                // An image present in the main database but absent or deleted in its Cax is
                // skipped.
                if (img == null) continue;

                // The same field mapping as for images without a Cax, so both groups produce
                // identical DTO shapes.
                dto.Add(new DTOArquivos
                {
                    id = (int)item.ImgCod,
                    Nome = item.ImgNome,
                    Local = ArquivoLocal.Imagem,
                    Apelido = $"Sem Apelido [{item.ImgCod}]",
                    Caminho = "7777" + item.ImgCod.ToString(),
                    nomeOriginal = item.ImgNome.Trim(),
                    imgTipo = item.ImgTipo,
                    caxId = item.ImgCaxId,
                    ImgExtensao = item.ImgExtensao.Trim(),
                    DataModificacao = item.ImgDthrReg,
                    UsuarioModificacao = item.ImgUsrLoginReg,
                    ImgDelLogica = item.ImgDelLogica,
                    ImgTipoDoc = item.ImgTipoDoc,
                    Prioridade = item.ImgPrioridade
                });
            }

            return dto;
        }

        /// <summary>
        /// Same patient-linked image listing as BuscarImgsPorId88888888Async, but projected into
        /// ImgReti and with Caminho prefixed by "6666", so ImgCod 42 gives "666642".
        /// </summary>
        public async Task<List<DTOArquivos>> BuscarImgsPorId88888881Async(int? pacReg)
        {
            // ImgReti names the date and user fields ImgDthr and ImgUsuario, which the mappings
            // below read instead of ImgDthrReg and ImgUsrLoginReg.
            var query = await (from IMG in _context.Imgs
                               join ImgPac in _context.ImgPacs on IMG.ImgCod equals ImgPac.ImgPacImgCod
                               where IMG.ImgDelLogica == "N"
                               && ImgPac.ImgPacPacReg == pacReg
                               orderby IMG.ImgCod descending
                               select new ImgReti
                               {
                                   ImgCod = IMG.ImgCod,
                                   ImgNome = IMG.ImgNome,
                                   ImgTipo = "IMG",
                                   ImgDthr = IMG.ImgDthrReg,
                                   ImgUsuario = IMG.ImgUsrLoginReg,
                                   ImgDelLogica = IMG.ImgDelLogica,
                                   ImgExtensao = IMG.ImgExtensao,
                                   ImgCaxId = IMG.ImgCaxId,
                                   ImgTipoDoc = IMG.ImgTipoDoc,
                                   ImgPrioridade = 0
                               })
                               .ToListAsync();

            // Rows are partitioned in memory after the database query; the Cax rows are appended
            // after the others, as in the other list methods.
            var imgsNaCaxId = query.Where(x => x.ImgCaxId != null).ToList();
            var imgsSemCaxId = query.Where(x => x.ImgCaxId == null).ToList();

            // Caminho is built by interpolation, giving the same string form as concatenating
            // "6666" with ImgCod.ToString().
            var dto = imgsSemCaxId.Select(img => new DTOArquivos
            {
                id = (int)img.ImgCod,
                Nome = img.ImgNome,
                Local = ArquivoLocal.Imagem,
                Apelido = $"Sem Apelido [{img.ImgCod}]",
                Caminho = $"6666{img.ImgCod}",
                nomeOriginal = img.ImgNome.Trim(),
                imgTipo = img.ImgTipo,
                caxId = img.ImgCaxId,
                ImgExtensao = img.ImgExtensao.Trim(),
                DataModificacao = img.ImgDthr,
                UsuarioModificacao = img.ImgUsuario,
                ImgDelLogica = img.ImgDelLogica,
                ImgTipoDoc = img.ImgTipoDoc,
                Prioridade = img.ImgPrioridade,
            }).ToList();

            // For each Cax-stored row, the Cax is resolved, an auxiliary context is opened, and
            // the row is kept only if the image exists there with ImgDelLogica other than "S".
            foreach (var item in imgsNaCaxId)
            {
                var caxBanco = await BuscarCaxPorIdAsync(item.ImgCaxId.Value);
                if (caxBanco == null) continue;
                var conexaoCax = new ConexaoBanco(caxBanco, _infoBancoService._tipoBanco);
                using var context = new SmartDbCaxContext(conexaoCax);
                var img = await context.Imgs.AsNoTracking().FirstOrDefaultAsync(i => i.ImgCod == item.ImgCod && i.ImgDelLogica != "S");
                if (img == null) continue;
                // The DTO comes from the main-database row; the auxiliary query result is not
                // copied into it.
                dto.Add(new DTOArquivos
                {
                    id = (int)item.ImgCod,
                    Nome = item.ImgNome,
                    Local = ArquivoLocal.Imagem,
                    Apelido = $"Sem Apelido [{item.ImgCod}]",
                    Caminho = $"6666{item.ImgCod}",
                    nomeOriginal = item.ImgNome.Trim(),
                    imgTipo = item.ImgTipo,
                    caxId = item.ImgCaxId,
                    ImgExtensao = item.ImgExtensao.Trim(),
                    DataModificacao = item.ImgDthr,
                    UsuarioModificacao = item.ImgUsuario,
                    ImgDelLogica = item.ImgDelLogica,
                    ImgTipoDoc = item.ImgTipoDoc,
                    Prioridade = item.ImgPrioridade
                });
            }


            return dto;
        }

        /// <summary>
        /// Lists the images of a service (psvCod) together with every non-deleted FdiImg image whose
        /// FdiImgPsvCod is 0 or equals psvCod; 0 works as a link to all services.
        /// </summary>
        public async Task<List<DTOArquivos>> BuscarImgsPorId99999999Async(int? psvCod)
        {
            // The first branch takes images linked through ImgPsvs with priority 0, and the Concat
            // branch takes FdiImg links with priority 1; Concat keeps duplicates, so an image
            // reached both ways appears twice, once per priority.
            var query = await (from img in _context.Imgs
                               join IMGPSV in _context.ImgPsvs on img.ImgCod equals IMGPSV.ImgPsvImgCod
                               where img.ImgDelLogica == "N"
                               && IMGPSV.ImgPsvPsvCod == psvCod
                               orderby img.ImgCod descending
                               select new
                               {
                                   img.ImgCod,
                                   img.ImgNome,
                                   ImgTipo = "PSV",
                                   img.ImgDthrReg,
                                   img.ImgUsrLoginReg,
                                   img.ImgDelLogica,
                                   img.ImgExtensao,
                                   img.ImgCaxId,
                                   img.ImgTipoDoc,
                                   ImgPrioridade = (short)0
                               })
                              .Concat(
                               _context.FdiImgs
                               .Where(x => x.FdiImgPsvCod == 0 || x.FdiImgPsvCod == psvCod)
                               .Join(_context.Imgs.Where(img => img.ImgDelLogica == "N"), x => x.FdiImgImgCod, img => img.ImgCod, (x, img) => new
                               {
                                   img.ImgCod,
                                   img.ImgNome,
                                   ImgTipo = "PSV",
                                   img.ImgDthrReg,
                                   img.ImgUsrLoginReg,
                                   img.ImgDelLogica,
                                   img.ImgExtensao,
                                   img.ImgCaxId,
                                   img.ImgTipoDoc,
                                   ImgPrioridade = (short)1
                               })
                           )
                           .OrderBy(v => v.ImgPrioridade == 1 ? 0 : 1)
                           .ThenByDescending(v => v.ImgCod)
                           .ToListAsync();

            // After the OrderBy, priority-1 rows come before priority-0 rows, each by ImgCod
            // descending, and that order survives only within each of the two groups split here.
            var imgsNaCaxId = query.Where(x => x.ImgCaxId != null).ToList();
            var imgsSemCaxId = query.Where(x => x.ImgCaxId == null).ToList();

            // int.Parse of the decimal's string gives the same id as a cast for whole codes; a
            // fractional code such as 12.5 would make the parse throw FormatException.
            var dto = imgsSemCaxId.Select(img => new DTOArquivos
            {
                id = int.Parse(img.ImgCod.ToString()),
                Nome = img.ImgNome,
                Local = ArquivoLocal.Imagem,
                Apelido = $"Sem Apelido [{img.ImgCod}]",
                Caminho = $"9999{img.ImgCod}",
                nomeOriginal = img.ImgNome.Trim(),
                imgTipo = img.ImgTipo,
                caxId = img.ImgCaxId,
                ImgExtensao = img.ImgExtensao.Trim(),
                DataModificacao = img.ImgDthrReg,
                UsuarioModificacao = img.ImgUsrLoginReg,
                ImgDelLogica = img.ImgDelLogica,
                ImgTipoDoc = img.ImgTipoDoc,
                Prioridade = img.ImgPrioridade
            }).ToList();

            // The nullable ImgCaxId is cast directly, which is safe here only because this group
            // was filtered to non-null values.
            foreach (var item in imgsNaCaxId)
            {
                var caxBanco = await BuscarCaxPorIdAsync((int)item.ImgCaxId);
                if (caxBanco == null) continue;
                var conexaoCax = new ConexaoBanco(caxBanco, _infoBancoService._tipoBanco);
                using var context = new SmartDbCaxContext(conexaoCax);
                var img = await context.Imgs.AsNoTracking().FirstOrDefaultAsync(i => i.ImgCod == item.ImgCod && i.ImgDelLogica != "S");
                if (img == null) continue;
                // Caminho uses the "9999" prefix, so ImgCod 42 becomes "999942"; the other fields
                // repeat the mapping used for images without a Cax.
                dto.Add(new DTOArquivos
                {
                    id = int.Parse(item.ImgCod.ToString()),
                    Nome = item.ImgNome,
                    Local = ArquivoLocal.Imagem,
                    Apelido = $"Sem Apelido [{item.ImgCod}]",
                    Caminho = $"9999{item.ImgCod}",
                    nomeOriginal = item.ImgNome.Trim(),
                    imgTipo = item.ImgTipo,
                    caxId = item.ImgCaxId,
                    ImgExtensao = item.ImgExtensao.Trim(),
                    DataModificacao = item.ImgDthrReg,
                    UsuarioModificacao = item.ImgUsrLoginReg,
                    ImgDelLogica = item.ImgDelLogica,
                    ImgTipoDoc = item.ImgTipoDoc,
                    Prioridade = item.ImgPrioridade
                });
            }

            return dto;
        }

        /// <summary>
        /// Lists non-deleted images linked to folder fdlId through ImgFdls, requiring both the
        /// image and the link row to have DelLogica "N".
        /// </summary>
        public async Task<List<DTOArquivos>> BuscarImgsPorFdlIdAsync(int? fdlId, int? psvCod)
        {
            // Ordering is by ImgNome here rather than by code, and the projection also reads
            // ImgImagem, so the image bytes are transferred for every row.
            var query = await (from img in _context.Imgs
                               join imgFdl in _context.ImgFdls on img.ImgCod equals imgFdl.ImgFdlImgCod
                               where img.ImgDelLogica == "N" && imgFdl.ImgFdlFdlId == fdlId && imgFdl.ImgFdlDelLogica == "N"
                               orderby img.ImgNome
                               select new
                               {
                                   img.ImgCod,
                                   img.ImgNome,
                                   ImgTipo = "IMG",
                                   img.ImgDthrReg,
                                   img.ImgUsrLoginReg,
                                   img.ImgDelLogica,
                                   img.ImgExtensao,
                                   img.ImgCaxId,
                                   img.ImgTipoDoc,
                                   img.ImgImagem,
                                   ImgPrioridade = (short)0
                               }).ToListAsync();

            // Same split as the other list methods: rows without a Cax keep their name order, and
            // Cax rows are appended after them.
            var imgsNaCaxId = query.Where(x => x.ImgCaxId != null).ToList();
            var imgsSemCaxId = query.Where(x => x.ImgCaxId == null).ToList();

            // Caminho uses the "4444" prefix, so ImgCod 42 becomes "444442".
            var dto = imgsSemCaxId.Select(img => new DTOArquivos
            {
                id = (int)img.ImgCod,
                Nome = img.ImgNome,
                Local = ArquivoLocal.Imagem,
                Apelido = $"Sem Apelido [{img.ImgCod}]",
                Caminho = $"4444{img.ImgCod}",
                nomeOriginal = img.ImgNome.Trim(),
                imgTipo = img.ImgTipo,
                caxId = img.ImgCaxId,
                ImgExtensao = img.ImgExtensao.Trim(),
                DataModificacao = img.ImgDthrReg,
                UsuarioModificacao = img.ImgUsrLoginReg,
                ImgDelLogica = img.ImgDelLogica,
                ImgTipoDoc = img.ImgTipoDoc,
                Prioridade = img.ImgPrioridade
            }).ToList();

            // Each Cax-stored image costs a Cax lookup plus an auxiliary query, and rows whose Cax
            // or auxiliary image is missing are dropped.
            foreach (var item in imgsNaCaxId)
            {
                var caxBanco = await BuscarCaxPorIdAsync((int)item.ImgCaxId);
                if (caxBanco == null) continue;
                var conexaoCax = new ConexaoBanco(caxBanco, _infoBancoService._tipoBanco);
                using var context = new SmartDbCaxContext(conexaoCax);
                var img = await context.Imgs.AsNoTracking().FirstOrDefaultAsync(i => i.ImgCod == item.ImgCod && i.ImgDelLogica != "S");
                if (img == null) continue;
                dto.Add(new DTOArquivos
                {
                    id = (int)item.ImgCod,
                    Nome = item.ImgNome,
                    Local = ArquivoLocal.Imagem,
                    Apelido = $"Sem Apelido [{item.ImgCod}]",
                    Caminho = $"4444{item.ImgCod}",
                    nomeOriginal = item.ImgNome.Trim(),
                    imgTipo = item.ImgTipo,
                    caxId = item.ImgCaxId,
                    ImgExtensao = item.ImgExtensao.Trim(),
                    DataModificacao = item.ImgDthrReg,
                    UsuarioModificacao = item.ImgUsrLoginReg,
                    ImgDelLogica = item.ImgDelLogica,
                    ImgTipoDoc = item.ImgTipoDoc,
                    Prioridade = item.ImgPrioridade
                });
            }
            return dto;
        }

        /// <summary>
        /// Finds ImgRcl rows for one report key, matching the timestamp to the whole second instead
        /// of exactly.
        /// </summary>
        public async Task<List<ImgRcl>> BuscarImgRclsPorRclAsync(int rclPac, string rclTpcod, string rclCod, DateTime rclDthr)
        {
            // Rebuilding the DateTime from its parts drops milliseconds and ticks; for example,
            // 10:15:30.750 becomes 10:15:30.
            var chave = new DateTime(rclDthr.Year, rclDthr.Month, rclDthr.Day,
                 rclDthr.Hour, rclDthr.Minute, rclDthr.Second);

            // The half-open range [chave, chave + 1 s) matches any stored time from 10:15:30.000
            // up to but not including 10:15:31, so sub-second differences between stored and given
            // times do not break the match.
            return await _context.ImgRcls.AsNoTracking()
                .Where(i => i.ImgRclRclPac == rclPac
                         && i.ImgRclRclCod == rclCod
                         && i.ImgRclRclTpcod == rclTpcod
                         && i.ImgRclRclDthr >= chave
                         && i.ImgRclRclDthr < chave.AddSeconds(1))
                .ToListAsync();
        }

        /// <summary>
        /// Unlike BuscarImgRclsPorRclAsync, this compares RclDthr exactly, including fractions of a
        /// second, and returns a tracked entity, so later changes to it are saved with the context.
        /// </summary>
        public async Task<Rcl?> BuscarRclPorChaveAsync(int rclPac, string rclTpcod, string rclCod, DateTime rclDthr)
        {
            return await _context.Rcls
                .FirstOrDefaultAsync(x =>
                    x.RclPac == rclPac &&
                    x.RclTpcod == rclTpcod &&
                    x.RclCod == rclCod &&
                    x.RclDthr == rclDthr);
        }

        /// <summary>
        /// Runs two queries: AnyAsync, then MaxAsync only when rows exist, because MaxAsync on an
        /// empty set throws; with FdlIds 3 and 7 it returns 7, and with no rows it returns 1.
        /// </summary>
        public async Task<int> ObterMaxFdlIdAsync() => await _context.Fdls.AnyAsync() ? await _context.Fdls.MaxAsync(fdl => fdl.FdlId) : 1;

        /// <summary>
        /// Tracked lookup by FdlId that also returns rows marked as deleted; null when absent.
        /// </summary>
        public async Task<Fdl?> BuscarFdlPorIdAsync(int fdlId) => await
                _context.Fdls.FirstOrDefaultAsync(x => x.FdlId == fdlId);

        /// <summary>
        /// Only stages the insert on the main context; the row is written when that context is
        /// saved.
        /// </summary>
        public async Task AdicionarFdlAsync(Fdl fdl) => await _context.Fdls.AddAsync(fdl);

        /// <summary>
        /// Marks the whole entity as modified on the main context without saving; the method has no
        /// await, so it completes synchronously.
        /// </summary>
        public async Task AtualizarFdlAsync(Fdl fdl) => _context.Fdls.Update(fdl);

        /// <summary>
        /// Tracked lookup by decimal ImgCod with no deletion filter, so an image marked "S" is
        /// still returned.
        /// </summary>
        public async Task<Img?> BuscarImgPorCodAsync(decimal imgCod) => await
            _context.Imgs.FirstOrDefaultAsync(x => x.ImgCod == imgCod);

        /// <summary>
        /// Staged update only; saving is left to the owner of the main context.
        /// </summary>
        public async Task AtualizarImgAsync(Img img) => _context.Imgs.Update(img);

        /// <summary>
        /// Used by every Cax-routed method to resolve the auxiliary database; untracked, so the
        /// returned Cax is only read to build a ConexaoBanco.
        /// </summary>
        public async Task<Cax?> BuscarCaxPorIdAsync(int caxId) =>
            await _context.Caxs
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.CaxId == caxId);

        /// <summary>
        /// Stages the ImgRcl insert on the main context, unlike AdicionarImgRclEmCaxAsync, which
        /// writes immediately to the auxiliary database.
        /// </summary>
        public async Task AdicionarImgRclAsync(ImgRcl imgRcl) =>
            await _context.ImgRcls.AddAsync(imgRcl);

        /// <summary>
        /// Writes an ImgRcl directly into a Cax database and commits it in that separate context,
        /// so it is persisted even if the main context is never saved.
        /// </summary>
        public async Task AdicionarImgRclEmCaxAsync(ImgRcl imgRcl, int caxId)
        {
            // Busca a CAX pelo ID
            var caxBanco = await BuscarCaxPorIdAsync(caxId);
            // A missing Cax is treated as an error here, whereas the read methods return null or
            // skip the row.
            if (caxBanco == null)
                throw new SmartErrorException("Banco auxiliar (CAX) não encontrado.");

            // Cria a conexão
            var conexaoCax = new ConexaoBanco(caxBanco, _infoBancoService._tipoBanco);

            // Usa o contexto para inserir na CAX
            using var _smartCax = new SmartDbCaxContext(conexaoCax);
            // The auxiliary context is new and empty, so the SaveChangesAsync that follows commits
            // only this one insert.
            await _smartCax.ImgRcls.AddAsync(imgRcl);
            await _smartCax.SaveChangesAsync();

        }


        /// <summary>
        /// Staged insert into the main Imgs set; compare AdicionarImgEmCaxAsync, which saves
        /// immediately in the Cax database.
        /// </summary>
        public async Task AdicionarImgAsync(Img img) => await _context.Imgs.AddAsync(img);

        /// <summary>
        /// Same flow as AdicionarImgRclEmCaxAsync for an Img: it resolves the Cax, throws
        /// SmartErrorException when the Cax is missing, and inserts and saves in a disposable
        /// auxiliary context.
        /// </summary>
        public async Task AdicionarImgEmCaxAsync(Img img, int caxId)
        {
            // Busca a CAX pelo ID
            var caxBanco = await BuscarCaxPorIdAsync(caxId);
            if (caxBanco == null)
                throw new SmartErrorException("Banco auxiliar (CAX) não encontrado.");

            // Cria a conexão
            var conexaoCax = new ConexaoBanco(caxBanco, _infoBancoService._tipoBanco);

            // Usa o contexto para inserir na CAX
            using var _smartCax = new SmartDbCaxContext(conexaoCax);
            // The save happens before the context is disposed at the end of the method; without
            // it, the insert would be discarded.
            await _smartCax.Imgs.AddAsync(img);
            await _smartCax.SaveChangesAsync();
        }

        /// <summary>
        /// Link inserts for patient, ImgCap, service and FdiImg rows are all only staged on the
        /// main context.
        /// </summary>
        public async Task AdicionarImgPacAsync(ImgPac imgPac) => await _context.ImgPacs.AddAsync(imgPac);

        public async Task AdicionarImgCapAsync(ImgCap imgCap) => await _context.ImgCaps.AddAsync(imgCap);

        public async Task AdicionarImgPsvAsync(ImgPsv imgPsv) => await _context.ImgPsvs.AddAsync(imgPsv);

        public async Task AdicionarFdiImgAsync(FdiImg fdiImg) => await _context.FdiImgs.AddAsync(fdiImg);

        /// <summary>
        /// Returns a nullable tuple of the image fields needed to build a Base64 payload, or null
        /// when no row matches.
        /// </summary>
        public async Task<(decimal ImgCod, string ImgNome, string ImgExtensao, int? ImgCaxId, string ImgTipoDoc, byte[] ImgImagem)?> BuscarImgParaBase64Async(decimal imgCod)
        {
            // The filter accepts any ImgDelLogica other than "S", which is looser than the list
            // methods that require "N"; the pattern `is { } r` converts a missing row into a null
            // tuple.
            return await _context.Imgs
                .AsNoTracking()
                .Where(i => i.ImgCod == imgCod && i.ImgDelLogica != "S")
                .Select(i => new
                {
                    i.ImgCod,
                    i.ImgNome,
                    i.ImgExtensao,
                    i.ImgCaxId,
                    i.ImgTipoDoc,
                    i.ImgImagem
                })
                .FirstOrDefaultAsync() is { } r
                ? (r.ImgCod, r.ImgNome, r.ImgExtensao, r.ImgCaxId, r.ImgTipoDoc, r.ImgImagem)
                : null;
        }

        /// <summary>
        /// Reads only the image bytes from a Cax database; null comes back both when the Cax is
        /// unknown and when the image is absent or deleted there, so callers cannot tell these
        /// cases apart.
        /// </summary>
        public async Task<byte[]?> BuscarImgImagemEmCaxAsync(decimal imgCod, int caxId)
        {
            var caxBanco = await BuscarCaxPorIdAsync(caxId);
            if (caxBanco == null) return null;
            var conexao = new ConexaoBanco(caxBanco, _infoBancoService._tipoBanco);
            using var context = new SmartDbCaxContext(conexao);
            return await context.Imgs
                .AsNoTracking()
                .Where(i => i.ImgCod == imgCod && i.ImgDelLogica != "S")
                .Select(i => i.ImgImagem)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Looks up an ImgRcl by ImgRclInd in the main database with no deletion filter;
        /// ImgRclCaxId is returned so the caller can check whether the bytes live in a Cax.
        /// </summary>
        public async Task<(int ImgRclInd, string ImgRclObs1, string ImgRclExtensao, byte[] ImgRclImg, int? ImgRclCaxId)?> BuscarImgRclParaBase64Async(int imgCod)
        {
            // The projection avoids materialising a full entity, so change tracking does not apply
            // to this result.
            var resultado = await _context.ImgRcls
                .Where(img => img.ImgRclInd == imgCod)
                .Select(img => new
                {
                    img.ImgRclInd,
                    img.ImgRclObs1,
                    img.ImgRclExtensao,
                    img.ImgRclImg,
                    img.ImgRclCaxId
                })
                .FirstOrDefaultAsync();

            return resultado is null
                ? null
                : (resultado.ImgRclInd,
                   resultado.ImgRclObs1,
                   resultado.ImgRclExtensao,
                   resultado.ImgRclImg,
                   resultado.ImgRclCaxId);
        }

        /// <summary>
        /// Reads the same ImgRcl fields from a Cax database; it returns null if either the Cax or
        /// the row is missing, and its tuple has no Cax id.
        /// </summary>
        public async Task<(int ImgRclInd, string ImgRclObs1, string ImgRclExtensao, byte[] ImgRclImg)?> BuscarImgRclEmCaxParaBase64Async(int imgCod, int caxId)
        {
            var caxBanco = await BuscarCaxPorIdAsync(caxId);
            if (caxBanco == null) return null;
            var conexao = new ConexaoBanco(caxBanco, _infoBancoService._tipoBanco);
            using var context = new SmartDbCaxContext(conexao);
            var resultado = await context.ImgRcls
               .Where(img => img.ImgRclInd == imgCod)
               .Select(img => new
               {
                   img.ImgRclInd,
                   img.ImgRclObs1,
                   img.ImgRclExtensao,
                   img.ImgRclImg
               })
               .FirstOrDefaultAsync();
            return resultado is null ? null : (resultado.ImgRclInd, resultado.ImgRclObs1, resultado.ImgRclExtensao, resultado.ImgRclImg);
        }

        /// <summary>
        /// Returns the ImgRclInd of the most recently registered ImgRcl for an exact report key
        /// that is flagged "S" for both import and print, or null when none exists; the int?
        /// projection lets FirstOrDefaultAsync yield null instead of 0.
        /// </summary>
        public async Task<int?> BuscarIndLaudoImportadoAsync(int rclPac, string rclTpcod, string rclCod, DateTime rclDthr) =>
           await _context.ImgRcls.AsNoTracking()
               .Where(x => x.ImgRclRclPac == rclPac && x.ImgRclRclTpcod == rclTpcod && x.ImgRclRclCod == rclCod && x.ImgRclRclDthr == rclDthr
               && x.ImgRclLaudoImportacao == "S" && x.ImgRclImpressao == "S")
               .OrderByDescending(x => x.ImgRclDthrReg)
               .Select(x => (int?)x.ImgRclInd)
               .FirstOrDefaultAsync();

        /// <summary>
        /// Returns the first non-deleted Fdl whose parent id matches; with no ordering, the row
        /// chosen among several children is not defined by this query.
        /// </summary>
        public async Task<Fdl?> BuscarFdlPorPaiIdAsync(int? fdlPaiId) => await
            _context.Fdls.FirstOrDefaultAsync(x => x.FdlPaiId == fdlPaiId && x.FdlDelLogica != "S");

        /// <summary>
        /// Counts ImgPsv links of non-deleted images for psvCod, excluding any image also reached
        /// by an FdiImg whose service is 0 or the same psvCod.
        /// </summary>
        public async Task<int> ContarImgsPorFdlId99999999Async(int? psvCod)
        {
            // The NOT EXISTS subquery keeps images already counted through the FdiImg branch of
            // BuscarImgsPorId99999999Async from being counted here as well.
            var count = await (from img in _context.Imgs
                               join IMGPSV in _context.ImgPsvs on img.ImgCod equals IMGPSV.ImgPsvImgCod
                               where img.ImgDelLogica == "N"
                               && IMGPSV.ImgPsvPsvCod == psvCod
                               && !_context.FdiImgs.Any(x => (x.FdiImgPsvCod == 0 || x.FdiImgPsvCod == IMGPSV.ImgPsvPsvCod) && x.FdiImgImgCod == img.ImgCod)
                               select IMGPSV)
                              .CountAsync();

            return count;
        }

        /// <summary>
        /// Counts ImgPac links of non-deleted images matching both pacReg and hspNum; the query is
        /// built first and awaited on return.
        /// </summary>
        public async Task<int> ContarImgsPorFdlId88888888Async(int? pacReg, int? hspNum)
        {
            // Counting the ImgPac side means an image linked twice to the same patient and
            // hospital number counts twice.
            var count = _context.Imgs
                .Join(_context.ImgPacs,
                img => img.ImgCod,
                ImgPac => ImgPac.ImgPacImgCod,
                (img, ImgPac) => new { img, ImgPac })
                .Where(img => img.img.ImgDelLogica == "N")
                .Where(ImgPac => ImgPac.ImgPac.ImgPacPacReg == pacReg
                && ImgPac.ImgPac.ImgPacHspNum == hspNum)
                  .Select(ImgPac => ImgPac.ImgPac)
                .CountAsync();
            return await count;
        }

        /// <summary>
        /// Loads every matching image entity into memory with a synchronous ToList and counts the
        /// list in memory; only fdlId and the two DelLogica filters affect the count.
        /// </summary>
        public async Task<int> ContarImgsPorFdlIdAsync(int? fdlId, int? psvCod, string usuario)
        {
            var count = (from img in _context.Imgs
                         join imgFdl in _context.ImgFdls on img.ImgCod equals imgFdl.ImgFdlImgCod
                         where img.ImgDelLogica == "N" && imgFdl.ImgFdlFdlId == fdlId && imgFdl.ImgFdlDelLogica == "N"
                         select img)
                        .ToList();

            // Task.FromResult only wraps the count computed above; no asynchronous database work
            // happens in this method.
            return await Task.FromResult(count.Count());
        }

        /// <summary>
        /// Persists a changed FdlDelLogica by marking the whole Fdl modified; as with the other
        /// updates, nothing is saved here.
        /// </summary>
        public async Task AtualizarFdlDelLogicaAsync(Fdl fdl) => _context.Fdls.Update(fdl);

        /// <summary>
        /// Returns every Tdp whose TdpDelLogica is not "S"; the query is tracked.
        /// </summary>
        public async Task<List<Tdp>> BuscarTdpsAtivosAsync() => await _context.Tdps.Where(p => p.TdpDelLogica != "S").ToListAsync();

        /// <summary>
        /// Tracked lookup, so the result can be passed to RemoverImgRclAsync or
        /// AtualizarImgRclAsync in the same context.
        /// </summary>
        public async Task<ImgRcl?> BuscarImgRclPorIndAsync(int imgRclInd) =>
            await _context.ImgRcls
                .FirstOrDefaultAsync(x => x.ImgRclInd == imgRclInd);

        /// <summary>
        /// Marks the entity for deletion on the main context; the row is removed only when that
        /// context is saved.
        /// </summary>
        public async Task RemoverImgRclAsync(ImgRcl imgRcl) => _context.ImgRcls.Remove(imgRcl);

        /// <summary>
        /// Staged update on the main context; it does not touch any copy held in a Cax database.
        /// </summary>
        public async Task AtualizarImgRclAsync(ImgRcl imgRcl) => _context.ImgRcls.Update(imgRcl);

    }
}
