/*
 * Manages a patient's document folders and file attachments, including files attached to clinical
 * records. It builds the folder tree, lists and filters files, stores uploads, returns file
 * contents as Base64, and creates, renames and logically deletes folders and files. Three fixed
 * ids act as virtual root folders: GetTreeData always returns them first, and GetImgs,
 * SalvarImagem, EditarPasta and ExcluirPasta compare against them to pick a different repository
 * query or link table. When the SMART/BD_IMG_CAX setting holds an integer, an upload commits a
 * metadata row carrying that id and then writes the bytes through a separate repository call that
 * takes it; otherwise the bytes are stored inline. Most writes follow the same order: repository
 * call, _auditoria.IniciaQuery, _unitOfWork.CommitAsync, then _auditoria.RealizaAuditoria.
 */
using Dapper;
using Smart.Application.DTO.Arquivos;
using Smart.Application.DTO.RCL;
using Smart.Application.Extensao;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Interfaces;
using Smart.Application.Mapper.Arquivos;
using Smart.Application.ServiceUtil;
using Ini = Smart.Application.ServiceUtil.Ini;
using Smart.Domain.Entities;
using System.Linq;

namespace Smart.Application.Services.Operacional
{
    public sealed class ArquivosService
    {
        /// <summary>
        /// Ids of the three virtual root folders built by CriarPastasRaizPadrao. GetImgs,
        /// SalvarImagem, EditarPasta and ExcluirPasta test for these values and take a dedicated
        /// path instead of treating them as ordinary folder ids.
        /// </summary>
        private const int PastaNaoEspecificadoId = 99999999;
        private const int PastaPreInternacaoId = 88888881;
        private const int PastaDocumentosPacienteId = 88888888;

        private readonly IArquivosRepository _repository;
        private readonly IUnitOfWork _unitOfWork;
        private readonly IRequestContext _requestContext;

        /// <summary>
        /// Supplies the new codes for uploads: counter "IMG" for loose files and "IMR" for
        /// clinical-record attachments.
        /// </summary>
        private readonly ContadorTabela _contadorTabela;
        private readonly Auditoria _auditoria;
        /// <summary>
        /// Reads configuration values. BD_IMG_CAX decides where file bytes are stored, and
        /// CONSULT/SMK_ATEST picks the error message for locked records.
        /// </summary>
        private readonly Ini _ini;
        /// <summary>
        /// Supplies the unit's current time, used for registration and alteration timestamps when
        /// the caller gives none.
        /// </summary>
        private readonly FusoHorario _fusoHorario;
        public ArquivosService(IArquivosRepository repository, IUnitOfWork unitOfWork, IRequestContext requestContext,
        ContadorTabela contadorTabela, Auditoria auditoria, Ini ini,
        FusoHorario fusoHorario)
        {
            _repository = repository;
            _unitOfWork = unitOfWork;
            _requestContext = requestContext;

            _contadorTabela = contadorTabela;
            _auditoria = auditoria;
            _ini = ini;
            _fusoHorario = fusoHorario;
        }

        /// <summary>
        /// Builds the folder tree for a patient. The three virtual roots come first, and any loaded
        /// folder with no parent of either kind is appended after them in query order. Folders hang
        /// either from a virtual root, through FdlPaiIdInternal, or from a real folder, through
        /// FdlPaiId.
        /// </summary>
        public async Task<List<TreeNode>> GetTreeData(int? pacReg)
        {
            var fdls = await _repository.BuscarFdlsPorPacRegAsync(pacReg);

            // Indexes every loaded folder by id so parents can be found in one lookup.
            // ToDictionary throws if the query returns the same FdlId twice. IdPai falls back to 0
            // when the folder has no real parent.
            var nodes = fdls.ToDictionary(
                n => n.FdlId,
                n => new TreeNode
                {
                    Id = n.FdlId,
                    IdPai = n.FdlPaiId ?? 0,
                    Name = n.FdlNome
                });

            // A fresh list on every call, so appending parentless folders below does not leak into
            // later calls.
            var rootNodes = CriarPastasRaizPadrao();
            foreach (var rootNode in rootNodes.ToList())
            {
                // If a loaded folder already uses a root's id, the loaded node stays in the
                // dictionary, and that node is the one that receives the root's children on the
                // next lines.
                if (!nodes.ContainsKey(rootNode.Id))
                {
                    nodes[rootNode.Id] = rootNode;
                }

                // Attaches folders whose internal parent is this virtual root. The node already
                // built from the query is reused, so each folder appears under the root as a
                // single instance.
                foreach (var child in fdls.Where(x => x.FdlPaiIdInternal == rootNode.Id).ToList())
                {
                    if (!nodes.ContainsKey(child.FdlId))
                    {
                        nodes[child.FdlId] = new TreeNode
                        {
                            Id = child.FdlId,
                            Name = child.FdlNome,
                            Children = new List<TreeNode>()
                        };
                    }

                    nodes[rootNode.Id].Children!.Add(nodes[child.FdlId]);
                }
            }

            // Second pass over the real hierarchy. Folders that have FdlPaiIdInternal set were
            // already placed in the loop above and are not attached again here.
            foreach (var node in fdls)
            {
                if (!node.FdlPaiId.HasValue && !node.FdlPaiIdInternal.HasValue)
                {
                    rootNodes.Add(nodes[node.FdlId]);
                    continue;
                }

                // A folder whose FdlPaiId points to a folder missing from the query result is left
                // out of the tree altogether.
                if (node.FdlPaiId.HasValue && !node.FdlPaiIdInternal.HasValue && nodes.ContainsKey(node.FdlPaiId.Value))
                {
                    nodes[node.FdlPaiId.Value].Children!.Add(nodes[node.FdlId]);
                }
            }

            return rootNodes;
        }

        /// <summary>
        /// Lists the files of one folder. The three virtual ids each have their own query: two are
        /// keyed by pacReg and one by psvCod. Any other id is treated as a real folder id and
        /// queried together with psvCod.
        /// </summary>
        public async Task<List<DTOArquivos>> GetImgs(int? Id, int? pacReg, int? psvCod)
        {
            List<DTOArquivos> lista;

            if (Id == PastaDocumentosPacienteId)
                lista = await _repository.BuscarImgsPorId88888888Async(pacReg);
            else if (Id == PastaPreInternacaoId)
                lista = await _repository.BuscarImgsPorId88888881Async(pacReg);
            else if (Id == PastaNaoEspecificadoId)
                lista = await _repository.BuscarImgsPorId99999999Async(psvCod);
            else
                lista = await _repository.BuscarImgsPorFdlIdAsync(Id, psvCod);

            // Normalised login of the caller, compared against the file's registration login with
            // the same trim-and-uppercase rule.
            var usuario = _requestContext.ClaimSmart.Usuario?.Trim().ToUpper();

            // Filtra: ImgIndPessoal == "S" só aparece se for do usuário logado
            lista = lista.Where(x =>
                (x.ImgIndPessoal ?? "N") == "N" ||
                (x.ImgIndPessoal == "S" &&
                 (x.ImgUsrLoginReg ?? "").Trim().ToUpper() == usuario)
            ).ToList();
            return lista;
        }

        /// <summary>
        /// Lists the files attached to one clinical record, looked up by its four-part key. Only
        /// metadata is copied: the bytes are fetched separately by GetImgRclBase64.
        /// </summary>
        public async Task<List<DTOArquivos>> BuscarAnexosRegistroClinico(DTORegistroClinico rcl)
        {
            var registros = await _repository.BuscarImgRclsPorRclAsync(rcl.RclPac, rcl.RclTpcod, rcl.RclCod, rcl.RclDthr);
            var ret = new List<DTOArquivos>();

            foreach (var registroArr in registros)
            {
                // The attachment index becomes ImgCod. ImgRclObs1 fills both the name and the
                // document-type name, and type and status are left empty because these rows have
                // neither.
                var retaux = new DTOArquivos
                {
                    ImgCod = registroArr.ImgRclInd,
                    ImgNome = registroArr.ImgRclObs1,
                    ImgTipoDoc = "",
                    ImgTipoDocNome = registroArr.ImgRclObs1,
                    ImgStatusDoc = "",
                    ImgExtensao = registroArr.ImgRclExtensao,
                    ImgDthrReg = registroArr.ImgRclDthrReg,
                    ImgObs = registroArr.ImgRclObs2,
                    ImgRclImpressao = registroArr.ImgRclImpressao
                };
                ret.Add(retaux);
            }

            return ret;
        }

        /// <summary>
        /// Creates a top-level folder at level 0 when FdlId is empty; otherwise it renames the
        /// existing folder with that id.
        /// </summary>
        public async Task<DTOPasta> CriarPasta(DTOPasta pasta)
        {
            // New id: the maximum plus one, unless the repository reports 1 and no folder with id
            // 1 exists, in which case 1 itself is used. Example: a maximum of 41 gives 42, and a
            // reported 1 with no row 1 gives 1.
            var ret = await _repository.ObterMaxFdlIdAsync();
            if (ret != 1 || await _repository.BuscarFdlPorIdAsync(1) is not null) ret++;

            if (!pasta.FdlId.HasValue)
            {
                var fdl = FdlDTODTOPasta.ToEntity(pasta);
                fdl.FdlId = ret;
                fdl.FdlNivel = 0;
                fdl.FdlPacReg = pasta.FdlPacReg;

                await _repository.AdicionarFdlAsync(fdl);
                await _auditoria.IniciaQuery();
                await _unitOfWork.CommitAsync();
                await _auditoria.RealizaAuditoria();

                return FdlDTODTOPasta.ToDto(fdl);
            }
            else
            {
                var fdl = await _repository.BuscarFdlPorIdAsync(pasta.FdlId.Value);
                fdl.FdlNome = pasta.FdlNome;

                await _repository.AtualizarFdlAsync(fdl);
                await _auditoria.IniciaQuery();
                await _unitOfWork.CommitAsync();
                await _auditoria.RealizaAuditoria();

                return FdlDTODTOPasta.ToDto(fdl);
            }
        }

        /// <summary>
        /// Attaches an uploaded file to an existing clinical record. The record must exist and must
        /// accept attachments (ValidarPermissaoAnexoRclAsync throws otherwise). The same DTO is
        /// returned with its new code set and its Base64 cleared.
        /// </summary>
        public async Task<DTOArquivos> SalvarImagemRcl(DTORegistroClinico registro, DTOArquivos arquivo)
        {
            var rcl = await _repository.BuscarRclPorChaveAsync(
                registro.RclPac,
                registro.RclTpcod,
                registro.RclCod,
                registro.RclDthr);

            if (rcl is null)
                throw new SmartErrorException("Registro clinico não encontrado.");

            await ValidarPermissaoAnexoRclAsync(rcl);

            // Throws FormatException if ImgBase64 is not valid Base64. This happens before the
            // counter is taken.
            var anx = Convert.FromBase64String(arquivo.ImgBase64);
            var cax = await _ini.GetIni("SMART", "BD_IMG_CAX", "");
            // Takes the next "IMR" number. If the configuration check below then throws, this
            // number has already been consumed.
            var cntimg = await _contadorTabela.ObterContador("IMR", 0);


            if (!string.IsNullOrEmpty(cax))
            {
                // A BD_IMG_CAX value that is set but not an integer is rejected with an error
                // rather than falling back to inline storage.
                if (int.TryParse(cax, out var caxInt))
                {
                    // Metadata row without bytes, carrying the store id in ImgRclCaxId so that
                    // GetImgRclBase64 knows where to read the bytes later.
                    var ImgRcl = new ImgRcl
                    {
                        ImgRclInd = cntimg,
                        ImgRclRclPac = rcl.RclPac,
                        ImgRclRclTpcod = rcl.RclTpcod,
                        ImgRclRclCod = rcl.RclCod,
                        ImgRclRclDthr = rcl.RclDthr,
                        ImgRclDthrReg = arquivo.ImgDthrReg ?? await _fusoHorario.ObterHoraUnidade(),
                        ImgRclObs1 = arquivo.ImgNome,
                        ImgRclCaxId = caxInt,
                        ImgRclExtensao = ObterExtensaoValidaParaColuna(arquivo.ImgExtensao),
                        ImgRclLoginUsrReg = _requestContext.ClaimSmart.Usuario,
                        ImgRclImpressao = "S",
                    };

                    // The metadata row is committed on its own before the bytes are written, so a
                    // failure in the later write leaves a committed row with no bytes behind it.
                    await _repository.AdicionarImgRclAsync(ImgRcl);
                    await _auditoria.IniciaQuery();
                    await _unitOfWork.CommitAsync();
                    await _auditoria.RealizaAuditoria();

                    arquivo.ImgCod = ImgRcl.ImgRclInd;
                    arquivo.ImgBase64 = "";
                    arquivo.ImgRclImpressao = ImgRcl.ImgRclImpressao;


                    //Gravando no caxambu
                    var ImgRclauxiliar = new ImgRcl
                    {
                        ImgRclInd = cntimg,
                        ImgRclRclPac = rcl.RclPac,
                        ImgRclRclTpcod = rcl.RclTpcod,
                        ImgRclRclCod = rcl.RclCod,
                        ImgRclRclDthr = rcl.RclDthr,
                        ImgRclDthrReg = arquivo.ImgDthrReg ?? await _fusoHorario.ObterHoraUnidade(),
                        ImgRclObs1 = arquivo.ImgNome,
                        ImgRclImg = anx,
                        ImgRclExtensao = ObterExtensaoValidaParaColuna(arquivo.ImgExtensao),
                        ImgRclLoginUsrReg = _requestContext.ClaimSmart.Usuario,
                        ImgRclImpressao = "S",
                    };

                    // This write is not followed by a CommitAsync or an audit call in this method.
                    await _repository.AdicionarImgRclEmCaxAsync(ImgRclauxiliar, caxInt);
                    return arquivo;
                }
                else
                {
                    throw new SmartErrorException("Valor de 'cax_id' inválido. Favor verificar configuração de banco auxiliar");
                }
            }
            else
            {
                // No separate store is configured, so one row holds both the metadata and the
                // bytes, and ImgRclCaxId stays unset.
                var ImgRclauxiliar = new ImgRcl
                {
                    ImgRclInd = cntimg,
                    ImgRclRclPac = rcl.RclPac,
                    ImgRclRclTpcod = rcl.RclTpcod,
                    ImgRclRclCod = rcl.RclCod,
                    ImgRclRclDthr = rcl.RclDthr,
                    ImgRclDthrReg = arquivo.ImgDthrReg ?? await _fusoHorario.ObterHoraUnidade(),
                    ImgRclObs1 = arquivo.ImgNome,
                    ImgRclImg = anx,
                    ImgRclExtensao = ObterExtensaoValidaParaColuna(arquivo.ImgExtensao),
                    ImgRclLoginUsrReg = _requestContext.ClaimSmart.Usuario,
                    ImgRclImpressao = "S",
                };

                await _repository.AdicionarImgRclAsync(ImgRclauxiliar);
                await _auditoria.IniciaQuery();
                await _unitOfWork.CommitAsync();
                await _auditoria.RealizaAuditoria();

                arquivo.ImgCod = ImgRclauxiliar.ImgRclInd;
                arquivo.ImgBase64 = "";
                arquivo.ImgRclImpressao = ImgRclauxiliar.ImgRclImpressao;
                return arquivo;
            }
        }

        /// <summary>
        /// Keeps the extension only when it is 1 to 4 characters long; anything else becomes an
        /// empty string rather than being cut. Example: "pdf" is kept, while ".jpeg" (5 characters)
        /// and null both give "".
        /// </summary>
        private static string ObterExtensaoValidaParaColuna(string? extensao)
        {
            if (!string.IsNullOrEmpty(extensao) && extensao.Length <= 4)
            {
                return extensao;
            }

            return "";
        }

        /// <summary>
        /// Returns silently when the record accepts attachments and throws a SmartWarningException
        /// in every other case. The only thing that changes is the message.
        /// </summary>
        private async Task ValidarPermissaoAnexoRclAsync(Rcl rcl)
        {
            if (PermiteAnexoRcl(rcl))
                return;

            // "N" is the default, and it switches off the certificate-specific message.
            var atestado = await _ini.GetIni("CONSULT", "SMK_ATEST", "N");
            // A record counts as a certificate when its code, trimmed and compared
            // case-insensitively, equals the configured code. Example: the setting "atest" matches
            // RclCod " ATEST ".
            var eAtestado = atestado != "N" && !string.IsNullOrWhiteSpace(rcl.RclCod) &&
                            string.Equals(rcl.RclCod.Trim(), atestado.Trim(), StringComparison.OrdinalIgnoreCase);

            // RclStat is compared untrimmed here, unlike in PermiteAnexoRcl. Any other locked
            // status falls through to the generic message.
            if (eAtestado && (rcl.RclStat == "L" || rcl.RclStat == "I"))
                throw new SmartWarningException("Não é possível anexar documentos em atestado liberado ou impresso.");

            throw new SmartWarningException("Não é possível anexar documentos em registros liberados ou impressos.");
        }

        /// <summary>
        /// A record accepts attachments when its trimmed status is "A" or "X", or when
        /// RclIndProvisorio is "S". Example: status "L " that is not provisional is refused.
        /// </summary>
        private static bool PermiteAnexoRcl(Rcl rcl)
        {
            var stat = rcl.RclStat?.Trim();

            if (stat == "A" || stat == "X")
                return true;

            if (rcl.RclIndProvisorio == "S")
                return true;

            return false;
        }

        /// <summary>
        /// Saves a file. A positive ImgCod updates the metadata of an existing file. Otherwise a
        /// new file is created and linked according to fdlId: virtual roots use their own link
        /// tables, and real folders get an FdiImg link plus an ImgPsv link.
        /// </summary>
        public async Task<DTOArquivos> SalvarImagem(DTOArquivos Anexo, int fdlId, int pacReg, int hspNum)
        {
            if (Anexo.ImgCod > 0)
            {
                var img = await _repository.BuscarImgPorCodAsync(Anexo.ImgCod);
                // A personal file belonging to another login gets the same "not found" message as
                // a missing one, so its existence is not revealed. Only type, status, notes and
                // the personal flag are changed; the bytes stay as they are.
                if (!VisivelParaUsuario(img.ImgIndPessoal, img.ImgUsrLoginReg))
                    throw new SmartWarningException("Arquivo não encontrado.");
                img.ImgTipoDoc = Anexo.ImgTipoDoc;
                img.ImgStatusDoc = Anexo.ImgStatusDocCod;
                img.ImgObs = Anexo.ImgObs;
                img.ImgIndPessoal = Anexo.ImgIndPessoal;
                await _repository.AtualizarImgAsync(img);
                await _auditoria.IniciaQuery();
                await _unitOfWork.CommitAsync();
                await _auditoria.RealizaAuditoria();

                return ImgDTODTOArquivos.ToDto(img);
            }

            // Takes the next "IMG" number and converts it to decimal, which is the type of the
            // image code that every row and link below uses.
            var cnt = await _contadorTabela.ObterContador("IMG", 0);
            var imcod = (decimal)cnt;
            var anx = Convert.FromBase64String(Anexo.ImgBase64);
            var cax = await _ini.GetIni("SMART", "BD_IMG_CAX", "");

            // Patient-documents root: the image is stored first, then linked to the patient and
            // admission (pacReg, hspNum) through ImgPac.
            if (fdlId == PastaDocumentosPacienteId)
            {
                if (!string.IsNullOrEmpty(cax))
                {
                    if (int.TryParse(cax, out var caxInt))
                    {
                        var img = ImgDTODTOArquivos.ToEntity(Anexo);
                        img.ImgCod = imcod;
                        img.ImgNome = Anexo.ImgNome;
                        // Set to "N" here, but overwritten a few lines below with the caller's
                        // ImgIndPessoal, so the stored flag is the caller's value.
                        img.ImgIndPessoal = "N";
                        img.ImgDelLogica = "N";
                        img.ImgIndPath = "N";
                        img.ImgTipoDoc = Anexo.ImgTipoDoc;
                        img.ImgStatusDoc = Anexo.ImgStatusDocCod;
                        img.ImgObs = Anexo.ImgObs;
                        img.ImgCaxId = caxInt;
                        img.ImgUsrLoginReg = _requestContext.ClaimSmart.Usuario;
                        img.ImgIndPessoal = Anexo.ImgIndPessoal;
                        await _repository.AdicionarImgAsync(img);
                        await _auditoria.IniciaQuery();
                        await _unitOfWork.CommitAsync();
                        await _auditoria.RealizaAuditoria();

                        // Bytes-only copy with the same code, sent to the store named by caxInt
                        // after the metadata row is committed. This write has no commit of its own
                        // here.
                        var imgAux = ImgDTODTOArquivos.ToEntity(Anexo);
                        imgAux.ImgImagem = anx;
                        imgAux.ImgCod = imcod;
                        imgAux.ImgNome = Anexo.ImgNome;
                        imgAux.ImgIndPessoal = "N";
                        imgAux.ImgDelLogica = "N";
                        imgAux.ImgIndPath = "N";
                        imgAux.ImgTipoDoc = Anexo.ImgTipoDoc;
                        imgAux.ImgStatusDoc = Anexo.ImgStatusDocCod;
                        imgAux.ImgObs = Anexo.ImgObs;
                        imgAux.ImgUsrLoginReg = _requestContext.ClaimSmart.Usuario;
                        imgAux.ImgIndPessoal = Anexo.ImgIndPessoal;
                        await _repository.AdicionarImgEmCaxAsync(imgAux, caxInt);
                    }
                    else
                    {
                        // On this branch an invalid setting raises ArgumentException; the other
                        // branches raise SmartErrorException.
                        throw new ArgumentException("Valor de 'cax_id' inválido. Favor verificar configuração de banco auxiliar");
                    }
                }
                else
                {
                    var img = ImgDTODTOArquivos.ToEntity(Anexo);
                    img.ImgCod = imcod;
                    img.ImgNome = Anexo.ImgNome;
                    img.ImgImagem = anx;
                    img.ImgIndPessoal = "N";
                    img.ImgDelLogica = "N";
                    img.ImgIndPath = "N";
                    img.ImgTipoDoc = Anexo.ImgTipoDoc;
                    img.ImgStatusDoc = Anexo.ImgStatusDocCod;
                    img.ImgObs = Anexo.ImgObs;
                    img.ImgUsrLoginReg = _requestContext.ClaimSmart.Usuario;
                    img.ImgIndPessoal = Anexo.ImgIndPessoal;
                    await _repository.AdicionarImgAsync(img);
                    await _auditoria.IniciaQuery();
                    await _unitOfWork.CommitAsync();
                    await _auditoria.RealizaAuditoria();
                }

                // The link is committed separately from the image row. If this step fails, the
                // image stays stored without its patient link.
                var imgPac = new ImgPac
                {
                    ImgPacPacReg = pacReg,
                    ImgPacHspNum = hspNum,
                    ImgPacCthNum = 0,
                    ImgPacImgCod = imcod,
                    ImgPacIndRecep = "N"
                };
                await _repository.AdicionarImgPacAsync(imgPac);
                await _auditoria.IniciaQuery();
                await _unitOfWork.CommitAsync();
                await _auditoria.RealizaAuditoria();

                // Re-reads the stored row so the caller receives what the repository holds, not
                // the input DTO.
                return ImgDTODTOArquivos.ToDto(await _repository.BuscarImgPorCodAsync(imcod));
            }

            // Pre-admission root: same storage steps, but the link goes to ImgCap with pacReg and
            // a fixed number of 0.
            if (fdlId == PastaPreInternacaoId)
            {
                if (!string.IsNullOrEmpty(cax))
                {
                    if (int.TryParse(cax, out var caxInt))
                    {
                        var img = ImgDTODTOArquivos.ToEntity(Anexo);
                        img.ImgCod = imcod;
                        img.ImgNome = Anexo.ImgNome;
                        img.ImgIndPessoal = "N";
                        img.ImgDelLogica = "N";
                        img.ImgIndPath = "N";
                        img.ImgTipoDoc = Anexo.ImgTipoDoc;
                        img.ImgStatusDoc = Anexo.ImgStatusDocCod;
                        img.ImgObs = Anexo.ImgObs;
                        img.ImgCaxId = caxInt;
                        img.ImgUsrLoginReg = _requestContext.ClaimSmart.Usuario;
                        img.ImgIndPessoal = Anexo.ImgIndPessoal;
                        await _repository.AdicionarImgAsync(img);
                        await _auditoria.IniciaQuery();
                        await _unitOfWork.CommitAsync();
                        await _auditoria.RealizaAuditoria();

                        var imgAux = ImgDTODTOArquivos.ToEntity(Anexo);
                        imgAux.ImgImagem = anx;
                        imgAux.ImgCod = imcod;
                        imgAux.ImgNome = Anexo.ImgNome;
                        imgAux.ImgIndPessoal = "N";
                        imgAux.ImgDelLogica = "N";
                        imgAux.ImgIndPath = "N";
                        imgAux.ImgTipoDoc = Anexo.ImgTipoDoc;
                        imgAux.ImgStatusDoc = Anexo.ImgStatusDocCod;
                        imgAux.ImgObs = Anexo.ImgObs;
                        imgAux.ImgUsrLoginReg = _requestContext.ClaimSmart.Usuario;
                        imgAux.ImgIndPessoal = Anexo.ImgIndPessoal;
                        await _repository.AdicionarImgEmCaxAsync(imgAux, caxInt);
                    }
                    else
                    {
                        throw new SmartErrorException("Valor de 'cax_id' inválido. Favor verificar configuração de banco auxiliar");
                    }
                }
                else
                {
                    var img = ImgDTODTOArquivos.ToEntity(Anexo);
                    img.ImgCod = imcod;
                    img.ImgNome = Anexo.ImgNome;
                    img.ImgImagem = anx;
                    img.ImgIndPessoal = "N";
                    img.ImgDelLogica = "N";
                    img.ImgIndPath = "N";
                    img.ImgTipoDoc = Anexo.ImgTipoDoc;
                    img.ImgStatusDoc = Anexo.ImgStatusDocCod;
                    img.ImgObs = Anexo.ImgObs;
                    img.ImgUsrLoginReg = _requestContext.ClaimSmart.Usuario;
                    img.ImgIndPessoal = Anexo.ImgIndPessoal;
                    await _repository.AdicionarImgAsync(img);
                    await _auditoria.IniciaQuery();
                    await _unitOfWork.CommitAsync();
                    await _auditoria.RealizaAuditoria();
                }

                var cap = new ImgCap
                {
                    ImgCapPacReg = pacReg,
                    ImgCapImgCod = imcod,
                    ImgCapCapNum = 0
                };
                await _repository.AdicionarImgCapAsync(cap);
                await _auditoria.IniciaQuery();
                await _unitOfWork.CommitAsync();
                await _auditoria.RealizaAuditoria();

                return ImgDTODTOArquivos.ToDto(await _repository.BuscarImgPorCodAsync(imcod));
            }

            // Unspecified root: same storage steps, linked only through ImgPsv with a psv code of
            // 0.
            if (fdlId == PastaNaoEspecificadoId)
            {
                if (!string.IsNullOrEmpty(cax))
                {
                    if (int.TryParse(cax, out var caxInt))
                    {
                        var img = ImgDTODTOArquivos.ToEntity(Anexo);
                        img.ImgCod = imcod;
                        img.ImgNome = Anexo.ImgNome;
                        img.ImgIndPessoal = "N";
                        img.ImgDelLogica = "N";
                        img.ImgIndPath = "N";
                        img.ImgTipoDoc = Anexo.ImgTipoDoc;
                        img.ImgStatusDoc = Anexo.ImgStatusDocCod;
                        img.ImgObs = Anexo.ImgObs;
                        img.ImgCaxId = caxInt;
                        img.ImgUsrLoginReg = _requestContext.ClaimSmart.Usuario;
                        img.ImgIndPessoal = Anexo.ImgIndPessoal;
                        await _repository.AdicionarImgAsync(img);
                        await _auditoria.IniciaQuery();
                        await _unitOfWork.CommitAsync();
                        await _auditoria.RealizaAuditoria();

                        var imgAux = ImgDTODTOArquivos.ToEntity(Anexo);
                        imgAux.ImgImagem = anx;
                        imgAux.ImgCod = imcod;
                        imgAux.ImgNome = Anexo.ImgNome;
                        imgAux.ImgIndPessoal = "N";
                        imgAux.ImgDelLogica = "N";
                        imgAux.ImgIndPath = "N";
                        imgAux.ImgTipoDoc = Anexo.ImgTipoDoc;
                        imgAux.ImgStatusDoc = Anexo.ImgStatusDocCod;
                        imgAux.ImgObs = Anexo.ImgObs;
                        imgAux.ImgUsrLoginReg = _requestContext.ClaimSmart.Usuario;
                        imgAux.ImgIndPessoal = Anexo.ImgIndPessoal;
                        await _repository.AdicionarImgEmCaxAsync(imgAux, caxInt);
                    }
                    else
                    {
                        throw new SmartErrorException("Valor de 'cax_id' inválido. Favor verificar configuração de banco auxiliar");
                    }
                }
                else
                {
                    var img = ImgDTODTOArquivos.ToEntity(Anexo);
                    img.ImgCod = imcod;
                    img.ImgNome = Anexo.ImgNome;
                    img.ImgImagem = anx;
                    img.ImgIndPessoal = "N";
                    img.ImgDelLogica = "N";
                    img.ImgIndPath = "N";
                    img.ImgTipoDoc = Anexo.ImgTipoDoc;
                    img.ImgStatusDoc = Anexo.ImgStatusDocCod;
                    img.ImgObs = Anexo.ImgObs;
                    img.ImgUsrLoginReg = _requestContext.ClaimSmart.Usuario;
                    img.ImgIndPessoal = Anexo.ImgIndPessoal;
                    await _repository.AdicionarImgAsync(img);
                    await _auditoria.IniciaQuery();
                    await _unitOfWork.CommitAsync();
                    await _auditoria.RealizaAuditoria();
                }

                var psvAnt = new ImgPsv
                {
                    ImgPsvPsvCod = 0,
                    ImgPsvImgCod = imcod
                };
                await _repository.AdicionarImgPsvAsync(psvAnt);
                await _auditoria.IniciaQuery();
                await _unitOfWork.CommitAsync();
                await _auditoria.RealizaAuditoria();

                return ImgDTODTOArquivos.ToDto(await _repository.BuscarImgPorCodAsync(imcod));
            }

            // Any other fdlId is treated as a real folder. The entity is built once and then
            // completed according to the storage mode.
            var imgFinal = ImgDTODTOArquivos.ToEntity(Anexo);
            if (!string.IsNullOrEmpty(cax))
            {
                if (int.TryParse(cax, out var caxInt))
                {
                    imgFinal.ImgCod = imcod;
                    imgFinal.ImgNome = Anexo.ImgNome;
                    imgFinal.ImgIndPessoal = "N";
                    imgFinal.ImgDelLogica = "N";
                    imgFinal.ImgIndPath = "N";
                    imgFinal.ImgTipoDoc = Anexo.ImgTipoDoc;
                    imgFinal.ImgStatusDoc = Anexo.ImgStatusDocCod;
                    imgFinal.ImgObs = Anexo.ImgObs;
                    imgFinal.ImgCaxId = caxInt;
                    imgFinal.ImgUsrLoginReg = _requestContext.ClaimSmart.Usuario;
                    imgFinal.ImgIndPessoal = Anexo.ImgIndPessoal;
                    await _repository.AdicionarImgAsync(imgFinal);
                    await _auditoria.IniciaQuery();
                    await _unitOfWork.CommitAsync();
                    await _auditoria.RealizaAuditoria();

                    var imgAux = ImgDTODTOArquivos.ToEntity(Anexo);
                    imgAux.ImgImagem = anx;
                    imgAux.ImgCod = imcod;
                    imgAux.ImgNome = Anexo.ImgNome;
                    imgAux.ImgIndPessoal = "N";
                    imgAux.ImgDelLogica = "N";
                    imgAux.ImgIndPath = "N";
                    imgAux.ImgTipoDoc = Anexo.ImgTipoDoc;
                    imgAux.ImgStatusDoc = Anexo.ImgStatusDocCod;
                    imgAux.ImgObs = Anexo.ImgObs;
                    imgAux.ImgIndPessoal = Anexo.ImgIndPessoal;
                    await _repository.AdicionarImgEmCaxAsync(imgAux, caxInt);
                }
                else
                {
                    throw new SmartErrorException("Valor de 'cax_id' inválido. Favor verificar configuração de banco auxiliar");
                }
            }
            else
            {
                imgFinal.ImgCod = imcod;
                imgFinal.ImgNome = Anexo.ImgNome;
                imgFinal.ImgImagem = anx;
                imgFinal.ImgIndPessoal = "N";
                imgFinal.ImgDelLogica = "N";
                imgFinal.ImgIndPath = "N";
                imgFinal.ImgTipoDoc = Anexo.ImgTipoDoc;
                imgFinal.ImgStatusDoc = Anexo.ImgStatusDocCod;
                imgFinal.ImgObs = Anexo.ImgObs;
                imgFinal.ImgUsrLoginReg = _requestContext.ClaimSmart.Usuario;
                imgFinal.ImgIndPessoal = Anexo.ImgIndPessoal;
                await _repository.AdicionarImgAsync(imgFinal);
                await _auditoria.IniciaQuery();
                await _unitOfWork.CommitAsync();
                await _auditoria.RealizaAuditoria();
            }

            // Links the new image to its folder. The three commits (image, folder link, psv link)
            // are independent, so an error midway leaves the earlier ones in place.
            var fdiImg = new FdiImg
            {
                FdiImgFdlId = fdlId,
                FdiImgImgCod = imcod,
                FdiImgPsvCod = 0
            };
            await _repository.AdicionarFdiImgAsync(fdiImg);
            await _auditoria.IniciaQuery();
            await _unitOfWork.CommitAsync();
            await _auditoria.RealizaAuditoria();

            var psv = new ImgPsv
            {
                ImgPsvPsvCod = 0,
                ImgPsvImgCod = imcod
            };
            await _repository.AdicionarImgPsvAsync(psv);
            await _auditoria.IniciaQuery();
            await _unitOfWork.CommitAsync();
            await _auditoria.RealizaAuditoria();

            return ImgDTODTOArquivos.ToDto(await _repository.BuscarImgPorCodAsync(imcod));
        }

        //Marca o anexo como excluido logicamente
        public async Task<bool> ExcluirAnexo(DTOArquivos anexo)
        {
            // Logical delete: the row is kept, marked as deleted with status "I", and stamped with
            // the unit time. The method returns true whenever the update completes.
            var ret = await _repository.BuscarImgPorCodAsync(anexo.ImgCod);
            ret.ImgDelLogica = "S";
            ret.ImgStatusDoc = "I";
            ret.ImgDthrAlter = await _fusoHorario.ObterHoraUnidade();

            await _repository.AtualizarImgAsync(ret);
            await _auditoria.IniciaQuery();
            await _unitOfWork.CommitAsync();
            await _auditoria.RealizaAuditoria();

            return true;
        }

        /// <summary>
        /// Physically removes a clinical-record attachment. An index that is not found counts as
        /// success, so repeated calls return true.
        /// </summary>
        public async Task<bool> ExcluirAnexoRcl(DTOArquivos anexo)
        {
            // The code is cast to int, so any fractional part is dropped before the lookup.
            var imgRcl = await _repository.BuscarImgRclPorIndAsync((int)anexo.ImgCod);
            if (imgRcl is null)
                return true;

            var rcl = await _repository.BuscarRclPorChaveAsync(
                imgRcl.ImgRclRclPac,
                imgRcl.ImgRclRclTpcod,
                imgRcl.ImgRclRclCod,
                imgRcl.ImgRclRclDthr);
            // The lock check runs only when the parent record still exists. Without it, the
            // attachment is removed with no status check.
            if (rcl is not null)
                await ValidarPermissaoAnexoRclAsync(rcl);

            await _repository.RemoverImgRclAsync(imgRcl);
            await _auditoria.IniciaQuery();
            await _unitOfWork.CommitAsync();
            await _auditoria.RealizaAuditoria();

            return true;
        }

        //Indicador de envio do anexo para a impressão
        public async Task<bool> AtualizarImpressaoImgRclAsync(int imgRclInd, string impressao)
        {
            // Returns false without writing when the index is not positive, the flag is not S or
            // N, or the row is missing. Example: " s " becomes "S", null becomes "N", and "Y" is
            // rejected.
            if (imgRclInd <= 0)
                return false;

            impressao = (impressao ?? "N").Trim().ToUpper();

            if (impressao != "S" && impressao != "N")
                return false;

            var rcl = await _repository.BuscarImgRclPorIndAsync(imgRclInd);
            if (rcl is null)
                return false;

            rcl.ImgRclImpressao = impressao;

            await _repository.AtualizarImgRclAsync(rcl);
            await _auditoria.IniciaQuery();
            await _unitOfWork.CommitAsync();
            await _auditoria.RealizaAuditoria();

            return true;
        }

        /// <summary>
        /// With editPasta set, renames the folder FdlId, which must then have a value. Otherwise
        /// creates a subfolder whose parent is FdlId, using the same new-id rule as CriarPasta.
        /// </summary>
        public async Task<bool> EditarPasta(DTOPasta pasta, bool editPasta)
        {
            if (editPasta)
            {
                var fdl = await _repository.BuscarFdlPorIdAsync(pasta.FdlId!.Value);
                fdl.FdlNome = pasta.FdlNome;

                await _repository.AtualizarFdlAsync(fdl);
                await _auditoria.IniciaQuery();
                await _unitOfWork.CommitAsync();
                await _auditoria.RealizaAuditoria();

                return true;
            }
            else
            {
                var maxFdlId = await _repository.ObterMaxFdlIdAsync();
                if (maxFdlId != 1 || await _repository.BuscarFdlPorIdAsync(1) is not null) maxFdlId += 1;

                if (pasta.FdlId != PastaNaoEspecificadoId &&
                    pasta.FdlId != PastaPreInternacaoId &&
                    pasta.FdlId != PastaDocumentosPacienteId)
                {
                    // Real parent: the child stores it in FdlPaiId. Level is 2 under a level-0
                    // folder and parent level plus one otherwise. Example: 0 gives 2, 2 gives 3, 3
                    // gives 4, so level 1 is never produced here.
                    var fdlPai = await _repository.BuscarFdlPorIdAsync(pasta.FdlId!.Value);
                    var nivel = 0;
                    if (fdlPai.FdlNivel == 0) nivel = 2; else nivel = fdlPai.FdlNivel + 1;

                    var fdl = new Fdl
                    {
                        FdlId = maxFdlId,
                        FdlNome = pasta.FdlNome,
                        FdlPaiId = pasta.FdlId,
                        FdlNivel = nivel,
                        FdlTipo = "IMG",
                        FdlDelLogica = "N",
                        FdlPacReg = pasta.FdlPacReg
                    };
                    await _repository.AdicionarFdlAsync(fdl);
                    await _auditoria.IniciaQuery();
                    await _unitOfWork.CommitAsync();
                    await _auditoria.RealizaAuditoria();

                    return true;
                }
                else
                {
                    // Virtual-root parent: the child stores it in FdlPaiIdInternal at level 2,
                    // which is how GetTreeData places it under that root.
                    var fdl = new Fdl
                    {
                        FdlId = maxFdlId,
                        FdlNome = pasta.FdlNome,
                        FdlPaiIdInternal = pasta.FdlId,
                        FdlNivel = 2,
                        FdlTipo = "IMG",
                        FdlDelLogica = "N",
                        FdlPacReg = pasta.FdlPacReg
                    };
                    await _repository.AdicionarFdlAsync(fdl);
                    await _auditoria.IniciaQuery();
                    await _unitOfWork.CommitAsync();
                    await _auditoria.RealizaAuditoria();

                    return true;
                }
            }
        }

        /// <summary>
        /// Returns a file with its content in Base64, or null when the code is missing, the row is
        /// not found, or the file is personal to another login.
        /// </summary>
        public async Task<DTOArquivos?> GetBase64(int? imgCod)
        {
            if (!imgCod.HasValue) return null;
            if (await _repository.BuscarImgParaBase64Async(imgCod.Value) is not { } row) return null;

            var img = await _repository.BuscarImgPorCodAsync(imgCod.Value);
            // The visibility check needs a second fetch of the full row. If that fetch finds
            // nothing, the check is skipped.
            if (img is not null && !VisivelParaUsuario(img.ImgIndPessoal, img.ImgUsrLoginReg)) return null;

            var anexo = new DTOArquivos
            {
                ImgCod = row.ImgCod,
                ImgNome = row.ImgNome,
                ImgExtensao = row.ImgExtensao,
                ImgCaxId = row.ImgCaxId,
                ImgTipoDoc = row.ImgTipoDoc
            };

            // A positive store id means the bytes are fetched from that store; a null id fails the
            // comparison and the inline bytes are used instead. If neither source has bytes,
            // ImgBase64 keeps its default value.
            if (row.ImgCaxId > 0)
            {
                var imgAux = await _repository.BuscarImgImagemEmCaxAsync(imgCod.Value, row.ImgCaxId.Value);
                if (imgAux is not null)
                {
                    anexo.ImgBase64 = Convert.ToBase64String(imgAux);
                }
            }
            else if (row.ImgImagem is not null)
            {
                anexo.ImgBase64 = Convert.ToBase64String(row.ImgImagem);
            }

            return anexo;
        }

        /// <summary>
        /// Returns a clinical-record attachment in Base64. imgCod must have a value, because .Value
        /// throws otherwise. A missing row, a missing store, or bytes missing from the store all
        /// yield an empty DTO rather than null.
        /// </summary>
        public async Task<DTOArquivos> GetImgRclBase64(int? imgCod)
        {
            var imgRclOriginal = await _repository.BuscarImgRclParaBase64Async(imgCod!.Value);

            var anexo = new DTOArquivos();

            if (imgRclOriginal == null)
                return anexo;

            if (imgRclOriginal.Value.ImgRclCaxId > 0)
            {
                // Confirms that the store id names a known store before reading the bytes from it.
                var caxBanco = await _repository.BuscarCaxPorIdAsync(imgRclOriginal!.Value.ImgRclCaxId.Value);

                if (caxBanco != null)
                {
                    var retorno = await _repository.BuscarImgRclEmCaxParaBase64Async(imgCod!.Value, imgRclOriginal.Value.ImgRclCaxId.Value);

                    if (retorno != null)
                    {
                        anexo.ImgBase64 = Convert.ToBase64String(retorno!.Value.ImgRclImg);
                        anexo.ImgCod = retorno.Value.ImgRclInd;
                        anexo.ImgNome = retorno.Value.ImgRclObs1;
                        anexo.ImgExtensao = retorno.Value.ImgRclExtensao;
                    }
                }
            }
            else
            {
                // Inline case: ImgRclImg is expected to be present, because Convert.ToBase64String
                // throws on null.
                anexo.ImgCod = imgRclOriginal!.Value.ImgRclInd;
                anexo.ImgBase64 = Convert.ToBase64String(imgRclOriginal.Value.ImgRclImg!);
                anexo.ImgNome = imgRclOriginal.Value.ImgRclObs1;
                anexo.ImgExtensao = imgRclOriginal.Value.ImgRclExtensao;
            }

            return anexo;
        }

        /// <summary>
        /// Finds the imported report attached to a clinical record and returns it in Base64, or
        /// null when there is no such attachment or its content came back empty.
        /// </summary>
        public async Task<DTOArquivos?> GetLaudoImportadoBase64(int rclPac, string rclTpcod, string rclCod, DateTime rclDthr)
        {
            var indImgRcl = await _repository.BuscarIndLaudoImportadoAsync(rclPac, rclTpcod, rclCod, rclDthr);

            if (indImgRcl == null)
                return null;

            var anexo = await GetImgRclBase64(indImgRcl);
            return string.IsNullOrEmpty(anexo?.ImgBase64) ? null : anexo;
        }

        /// <summary>
        /// Logically deletes a folder. It is refused with a warning while the folder has subfolders
        /// or files. The file count uses a different query for each virtual root.
        /// </summary>
        public async Task<bool> ExcluirPasta(DTOPasta pasta, int? pacReg, int? psvCod, int? hspNum)
        {
            var fdlPai = await _repository.BuscarFdlPorPaiIdAsync(pasta.FdlId);
            if (fdlPai != null)
            {
                throw new SmartWarningException("A pasta não pode ser excluída enquanto possuir subpastas.");
            }

            if (pasta.FdlId == PastaNaoEspecificadoId)
            {
                if (await _repository.ContarImgsPorFdlId99999999Async(psvCod) > 0)
                {
                    throw new SmartWarningException("A pasta não pode ser excluída enquanto possuir arquivos.");
                }
            }
            else if (pasta.FdlId == PastaDocumentosPacienteId)
            {
                // The patient-documents root counts its files by patient and admission, matching
                // how SalvarImagem links them.
                if (await _repository.ContarImgsPorFdlId88888888Async(pacReg, hspNum) > 0)
                {
                    throw new SmartWarningException("A pasta não pode ser excluída enquanto possuir arquivos.");
                }
            }
            else
            {
                // PastaPreInternacaoId has no branch of its own and is counted here by the generic
                // query, which also receives the caller's login.
                var usuario = _requestContext.ClaimSmart.Usuario;
                if (await _repository.ContarImgsPorFdlIdAsync(pasta.FdlId, psvCod, usuario) > 0)
                {
                    throw new SmartWarningException("A pasta não pode ser excluída enquanto possuir arquivos.");
                }
            }


            // Only the deletion flag is written, through an update dedicated to that column.
            var fdl = await _repository.BuscarFdlPorIdAsync(pasta.FdlId!.Value);
            fdl.FdlDelLogica = "S";

            await _repository.AtualizarFdlDelLogicaAsync(fdl);
            await _auditoria.IniciaQuery();
            await _unitOfWork.CommitAsync();
            await _auditoria.RealizaAuditoria();

            return true;
        }

        /// <summary>
        /// Maps each active document type returned by the repository to its DTO, keeping the query
        /// order.
        /// </summary>
        public async Task<List<DTOTipodoc>> BuscaTipoDoc()
        {
            var tdps = await _repository.BuscarTdpsAtivosAsync();
            var lista = new List<DTOTipodoc>();

            foreach (var tdp in tdps)
            {
                lista.Add(TdpDTODTOTipodoc.ToDto(tdp));
            }

            return lista;
        }

        // ImgIndPessoal == "S" só é acessível pelo usuário que registrou o arquivo
        private bool VisivelParaUsuario(string? indPessoal, string? usrLoginReg)
        {
            var usuario = _requestContext.ClaimSmart.Usuario?.Trim().ToUpper();
            return (indPessoal ?? "N") == "N" ||
                   (indPessoal == "S" && (usrLoginReg ?? "").Trim().ToUpper() == usuario);
        }

        /// <summary>
        /// Builds the three virtual roots with empty child lists, in the order GetTreeData returns
        /// them.
        /// </summary>
        private static List<TreeNode> CriarPastasRaizPadrao()
        {
            return new List<TreeNode>
            {
                new()
                {
                    Id = PastaNaoEspecificadoId,
                    Name = "[Não-Especificado]",
                    Children = new List<TreeNode>()
                },
                new()
                {
                    Id = PastaPreInternacaoId,
                    Name = "Documentos da Pré-Internação",
                    Children = new List<TreeNode>()
                },
                new()
                {
                    Id = PastaDocumentosPacienteId,
                    Name = "Documentos do Paciente",
                    Children = new List<TreeNode>()
                }
            };
        }
    }
}
