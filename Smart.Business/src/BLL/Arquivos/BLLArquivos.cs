/*
 * Business logic for patient attachments and the folders that hold them. Each method opens its own
 * context from the injected arquivos factory and disposes it before returning. GetTreeData builds
 * a folder tree under three fixed root ids (99999999, 88888881, 88888888). SalvarImagem and
 * EditarPasta branch on those same ids to decide how a new image or folder is linked. When the
 * SMART/BD_IMG_CAX ini value is set, saves write metadata to the main database and the bytes to a
 * SmartDbCaxContext opened from the matching Caxes row, and GetBase64 and GetImgRclBase64 read
 * them back from whichever store holds them. Every save on the main context is bracketed by
 * _auditoria.IniciaQuery before and _auditoria.RealizaAuditoria after.
 */
using Azure.Core;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Smart.Business.DTO.Arquivos;
using Smart.Business.DTO.RCL;
using Smart.Business.Extensao;
using Smart.Business.Service;
using Smart.Business.UTIL;
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Interface;
using Smart.Database.Models;
using Smart.Database.Models.Joins;
using Smart.Database.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Smart.Business.BLL.Arquivos
{
    /// <summary>
    /// Derives from BLL. Mapper, _auditoria, _ini, _contadorTabela, _fusoHorario, _infoBancoService
    /// and claim are used here but not declared in this class, so they come from the base.
    /// </summary>
    public class BLLArquivos : BLL
    {
        /*injection*/
        private readonly IDbContextFactory<SmartDbArquivosContext> _smartDbArquivosContext;

        /// <summary>
        /// Hands every dependency except the arquivos context factory to the BLL base constructor.
        /// The factory is kept so that each method can create and dispose a short-lived context of
        /// its own.
        /// </summary>
        public BLLArquivos(
            IDbContextFactory<SmartDbArquivosContext> arquivosContextFactory,
            RTF rtf,
            IServiceProvider serviceProvider,
            DatabaseSmart databaseSmart,
            SmartDbContextFactory dbFactory,
            InfoBancoService infoBancoService,
            IRequestContext iRequestContext,
            IMemoryCache memoryCache,
            SmartDbIniContext smartDbIniContext,
            SmartDbServiceContext smartDbServiceContext,
            SmartDbAudContext smartDbAudContext
        ) : base(smartDbAudContext, smartDbServiceContext, smartDbIniContext, infoBancoService, databaseSmart, serviceProvider, dbFactory, rtf, iRequestContext, memoryCache)
        {
            // Stored as the factory, not as a context instance, so no context is shared between
            // calls.
            _smartDbArquivosContext = arquivosContextFactory;
        }

        #region Arquivos

        #region Tela Árvore

        /// <summary>
        /// Returns the folder tree for one patient. The result is a list of root nodes whose
        /// Children lists nest to any depth, each folder appearing once under its parent. The three
        /// fixed roots always come first, even when the patient has no folders.
        /// </summary>
        public async Task<List<TreeNode>> GetTreeData(int? pacReg)
        {
            using (var _contexto = _smartDbArquivosContext.CreateDbContext())
            {
                // Loads only folders of type IMG that are not logically deleted and that belong to
                // pacReg. Every later lookup works on this in-memory list.
                var fdls = await _contexto.Fdls
                    .Where(x => x.FdlTipo == "IMG"
                    && x.FdlDelLogica == "N"
                    && x.FdlPacReg == pacReg)
                    .ToListAsync();

                // One node per loaded folder, keyed by FdlId. IdPai falls back to 0 when FdlPaiId
                // is null. ToDictionary throws if two loaded rows share an FdlId.
                Dictionary<int, TreeNode> nodeLookup = fdls.ToDictionary(n => n.FdlId, n => new TreeNode()
                {
                    Id = n.FdlId,
                    IdPai = n.FdlPaiId.GetValueOrDefault(),
                    Name = n.FdlNome,
                    Children = new List<TreeNode>()
                });

                // root is the returned list. It starts with the three fixed folders in this order,
                // and top-level user folders are appended after them in the second pass.
                List<TreeNode> root = new List<TreeNode>();

                //Lista de pastas de sistema/especiais
                root.Add(new TreeNode
                {
                    Id = 99999999,
                    Name = "[Não-Especificado]",
                    Children = new List<TreeNode>()
                });
                // These ids are the values passed as fdlId or pasta.FdlId to SalvarImagem,
                // EditarPasta and ExcluirPasta.
                root.Add(new TreeNode
                {
                    Id = 88888881,
                    Name = "Documentos da Pré-Internação",
                    Children = new List<TreeNode>()
                });
                root.Add(new TreeNode
                {
                    Id = 88888888,
                    Name = "Documentos do Paciente",
                    Children = new List<TreeNode>()
                });

                // Novo: aloca os arquivos dentro da pasta especial(versão nova)
                foreach (var node in root.ToList())
                {
                    // Registers the fixed folder in the lookup so that children can be attached to
                    // it by id. If a loaded row already uses that id, the existing entry is kept.
                    if (!nodeLookup.ContainsKey(node.Id))
                    {
                        nodeLookup[node.Id] = node; // caso não exista na lista nodeLookup, adiciona com valores do node
                    }
                    // Folders created under a fixed root carry its id in FdlPaiIdInternal, not in
                    // FdlPaiId, because the fixed roots are not Fdl rows.
                    var imgFdl = fdls.Where(x => x.FdlPaiIdInternal == node.Id).ToList();

                    foreach (var f in imgFdl) // add os arquivos/imagens dentro dessas pastas(versão nova de anexos)
                    {
                        if (!nodeLookup.ContainsKey(f.FdlId))
                        {
                            nodeLookup[f.FdlId] = new TreeNode
                            {
                                Id = f.FdlId,
                                Name = f.FdlNome,
                                Children = new List<TreeNode>()
                            };
                        }

                        // Attaches the folder under the fixed root. For example, a row with FdlId
                        // 42 and FdlPaiIdInternal 88888888 ends up under "Documentos do Paciente".
                        // Because nodes are shared references, any later children of 42 appear
                        // there too.
                        nodeLookup[node.Id].Children.Add(nodeLookup[f.FdlId]);
                    }
                }

                // Second pass places the other folders. A row with neither parent field becomes a
                // top-level entry after the fixed folders. A row with only FdlPaiId goes under
                // that parent, but only if the parent was loaded. A row with FdlPaiIdInternal set
                // was already placed in the first pass and is skipped here.
                foreach (var n in fdls)
                {
                    if (n.FdlPaiId == null && n.FdlPaiIdInternal == null)
                    {
                        // Nó raiz, adiciona diretamente à lista root
                        root.Add(nodeLookup[n.FdlId]);
                    }
                    else if (n.FdlPaiId != null && n.FdlPaiIdInternal == null) // Arquivo criado noutro momento / pastas
                    {
                        // Nó filho, adiciona ao seu nó pai
                        if (nodeLookup.ContainsKey((int)n.FdlPaiId))
                            nodeLookup[(int)n.FdlPaiId].Children.Add(nodeLookup[n.FdlId]);
                    }
                }

                // Deeper levels hang off these root entries through the shared Children lists
                // filled from nodeLookup.
                return root;
            }
        }

        #endregion

        /// <summary>
        /// Lists the ImgRcl attachments of one clinical record, matched on RclPac, RclCod, RclTpcod
        /// and RclDthr together. Only metadata is copied into the DTOs; ImgBase64 is left unset.
        /// </summary>
        public async Task<List<DTOArquivos>> BuscarAnexosRegistroClinico(DTORegistroClinico rcl)
        {
            using (var _contexto = _smartDbArquivosContext.CreateDbContext())
            {

                // Read-only query, so change tracking is turned off.
                List<ImgRcl> imgs = await _contexto.ImgRcls.AsNoTracking()
                    .Where(i => i.ImgRclRclPac == rcl.RclPac
                        && i.ImgRclRclCod == rcl.RclCod
                        && i.ImgRclRclTpcod == rcl.RclTpcod
                        && i.ImgRclRclDthr == rcl.RclDthr).ToListAsync();

                List<DTOArquivos> list_DTOArquivos = new List<DTOArquivos>();
                foreach (var img in imgs)
                {
                    // ImgRclObs1 is used both as the name and as the document type name, and the
                    // type and status codes are set to empty strings. The decimal cast fills
                    // ImgCod from ImgRclInd, which ExcluirAnexoRcl and GetImgRclBase64 later use
                    // to find the row again.
                    DTOArquivos imagem = new DTOArquivos
                    {
                        ImgCod = (decimal)img.ImgRclInd,
                        ImgNome = img.ImgRclObs1,
                        ImgTipoDoc = "",
                        ImgTipoDocNome = img.ImgRclObs1,
                        ImgStatusDoc = "",
                        ImgExtensao = img.ImgRclExtensao,
                        ImgDthrReg = img.ImgRclDthrReg,
                        ImgObs = img.ImgRclObs2,
                    };

                    list_DTOArquivos.Add(imagem);
                }

                return list_DTOArquivos;

            }


        }
      
        /// <summary>
        /// Creates a folder when pasta.FdlId is null, otherwise renames the folder with that id.
        /// Either way it returns the saved entity mapped back to DTOPasta.
        /// </summary>
        public async Task<DTOPasta> CriarPasta(DTOPasta pasta)
        {
            using (var _contexto = _smartDbArquivosContext.CreateDbContext())
            {

                // The id is computed here as max + 1, or 1 when the table is empty. For example,
                // with a highest FdlId of 41 the new folder gets 42. The second AnyAsync check
                // keeps the empty-table case at 1 instead of 2.
                int maxFdlId = await _contexto.Fdls.AnyAsync() ? await _contexto.Fdls.MaxAsync(fdl => fdl.FdlId) : 1;

                if (await _contexto.Fdls.AnyAsync())
                    maxFdlId += 1;

                if (pasta.FdlId == null)
                {
                    // All other columns come from the mapper. The folder gets level 0, and since
                    // no parent field is set here, GetTreeData shows it at top level provided the
                    // mapped FdlTipo is IMG and FdlDelLogica is N.
                    var folderMap = Mapper.Map<DTOPasta, Fdl>(pasta);
                    folderMap.FdlId = maxFdlId;
                    folderMap.FdlNivel = 0;
                    folderMap.FdlPacReg = pasta.FdlPacReg;

                    _contexto.Fdls.Add(folderMap);
                    // IniciaQuery before SaveChangesAsync and RealizaAuditoria after it. The same
                    // pairing wraps each main-context save in this class.
                    _auditoria.IniciaQuery();

                    await _contexto.SaveChangesAsync();

                    _auditoria.RealizaAuditoria();

                    return Mapper.Map<Fdl, DTOPasta>(folderMap);
                }



                // Rename path: only FdlNome changes. Parent, level and owner stay as stored.
                var folder = await _contexto.Fdls.Where(x => x.FdlId == pasta.FdlId).FirstOrDefaultAsync();
                folder.FdlNome = pasta.FdlNome;

                // Update marks the whole entity as modified, so every mapped column is written
                // back.
                _contexto.Update(folder);
                _auditoria.IniciaQuery();

                await _contexto.SaveChangesAsync();

                _auditoria.RealizaAuditoria();

                return Mapper.Map<Fdl, DTOPasta>(folder);

            }
        }

        /// <summary>
        /// Adds a base64 file to an existing clinical record. Returns the same DTO with ImgCod set
        /// to the new index and ImgBase64 cleared. Throws SmartErrorException when no Rcl matches
        /// all four key fields of the registro.
        /// </summary>
        public async Task<DTOArquivos> SalvarImagemRcl(DTORegistroClinico registro, DTOArquivos arquivo)
        {
            using (var _contexto = _smartDbArquivosContext.CreateDbContext())
            {
                Rcl rcl = await _contexto.Rcls.Where(x => x.RclPac == registro.RclPac
                    && x.RclTpcod == registro.RclTpcod && x.RclCod == registro.RclCod
                    && x.RclDthr == registro.RclDthr).FirstOrDefaultAsync();

                if (rcl == null)
                    throw new SmartErrorException("Registro clinico não encontrado.");
                // Decoding happens before any write, so invalid base64 throws FormatException with
                // nothing saved.
                Byte[] anx = Convert.FromBase64String(arquivo.ImgBase64);
                // An empty BD_IMG_CAX value keeps the bytes in the main database. A non-empty
                // value must parse as an integer cax id, otherwise the method throws.
                string cax = _ini.GetIni("SMART", "BD_IMG_CAX", "");
                // The IMR counter supplies ImgRclInd. The same value is used for both the main row
                // and the cax copy, which is how GetImgRclBase64 finds the copy.
                int cntimg = _contadorTabela.ObterContador("IMR", 0);
                if (!string.IsNullOrEmpty(cax))
                {
                    int caxInt;

                    if (int.TryParse(cax, out caxInt))
                    {
                        // Connection details for the cax database are built from the Caxes row
                        // with that id and the current database type.
                        var cax_obj = await _contexto.Caxes.Where(x => x.CaxId == caxInt).FirstOrDefaultAsync();
                        var conexaobanco = new ConexaoBanco(cax_obj, _infoBancoService._tipoBanco);
                        var _smartCax = new SmartDbCaxContext(conexaobanco);

                        // Main-database row: it carries the record key and metadata plus
                        // ImgRclCaxId but no ImgRclImg, so GetImgRclBase64 reads the bytes from
                        // the cax database. ImgRclDthrReg falls back to the unit's current time
                        // when the DTO has none. An extension longer than three characters is
                        // stored as an empty string.
                        ImgRcl imgRcl = new ImgRcl()
                        {
                            ImgRclInd = cntimg,
                            ImgRclRclPac = rcl.RclPac,
                            ImgRclRclTpcod = rcl.RclTpcod,
                            ImgRclRclCod = rcl.RclCod,
                            ImgRclRclDthr = rcl.RclDthr,
                            ImgRclDthrReg = arquivo.ImgDthrReg == null ? _fusoHorario.ObterHoraUnidade() : arquivo.ImgDthrReg.GetValueOrDefault(),
                            ImgRclObs1 = arquivo.ImgNome,
                            ImgRclCaxId = caxInt,
                            ImgRclExtensao = (arquivo.ImgExtensao.Length > 3 ? "" : arquivo.ImgExtensao),
                            ImgRclLoginUsrReg = claim.Usuario,
                            ImgRclImpressao = "S"
                        };
                        // Saved first, so the index stored in the main database exists before the
                        // bytes are written elsewhere.
                        _contexto.Add(imgRcl);

                        _auditoria.IniciaQuery();

                        await _contexto.SaveChangesAsync();

                        _auditoria.RealizaAuditoria();

                        // The caller gets the new index back without the payload it sent.
                        arquivo.ImgCod = (decimal)imgRcl.ImgRclInd;
                        arquivo.ImgBase64 = "";

                        //Salva o arquivo no cax

                        ImgRcl img = new ImgRcl()
                        {
                            ImgRclInd = cntimg,
                            ImgRclRclPac = rcl.RclPac,
                            ImgRclRclTpcod = rcl.RclTpcod,
                            ImgRclRclCod = rcl.RclCod,
                            ImgRclRclDthr = rcl.RclDthr,
                            ImgRclDthrReg = arquivo.ImgDthrReg == null ? _fusoHorario.ObterHoraUnidade() : arquivo.ImgDthrReg.GetValueOrDefault(),
                            ImgRclObs1 = arquivo.ImgNome,
                            ImgRclImg = anx,
                            ImgRclExtensao = (arquivo.ImgExtensao.Length > 3 ? "" : arquivo.ImgExtensao),
                            ImgRclLoginUsrReg = claim.Usuario,
                            ImgRclImpressao = "S"
                        };

                        //Salva o banco auxiliar
                        _smartCax.Add(img);

                        // This cax save is wrapped by the audit calls, like the main-context
                        // saves.
                        _auditoria.IniciaQuery();

                        await _smartCax.SaveChangesAsync();

                        _auditoria.RealizaAuditoria();

                        // The main row and the cax copy are saved by separate SaveChangesAsync
                        // calls on separate contexts, so a failure here leaves the main row
                        // already saved.
                        return arquivo;

                    }
                    else
                    {
                        // Reached when BD_IMG_CAX is set but is not an integer. Nothing has been
                        // saved at this point.
                        throw new SmartErrorException("Valor de 'cax_id' inválido. Favor verificar configuração de banco auxiliar");
                    }
                }
                else
                {
                    // No cax configured: a single row holds both the metadata and the bytes in
                    // ImgRclImg, and ImgRclCaxId is left unset.
                    ImgRcl imgRcl = new ImgRcl()
                    {
                        ImgRclInd = cntimg,
                        ImgRclRclPac = rcl.RclPac,
                        ImgRclRclTpcod = rcl.RclTpcod,
                        ImgRclRclCod = rcl.RclCod,
                        ImgRclRclDthr = rcl.RclDthr,
                        ImgRclDthrReg = arquivo.ImgDthrReg == null ? _fusoHorario.ObterHoraUnidade() : arquivo.ImgDthrReg.GetValueOrDefault(),
                        ImgRclObs1 = arquivo.ImgNome,
                        ImgRclImg = anx,
                        ImgRclExtensao = (arquivo.ImgExtensao.Length > 3 ? "" : arquivo.ImgExtensao),
                        ImgRclLoginUsrReg = claim.Usuario,
                        ImgRclImpressao = "S"
                    };
                    _contexto.Add(imgRcl);

                    _auditoria.IniciaQuery();

                    await _contexto.SaveChangesAsync();

                    _auditoria.RealizaAuditoria();

                    arquivo.ImgCod = (decimal)imgRcl.ImgRclInd;
                    arquivo.ImgBase64 = "";

                }


                return arquivo;
            }
        }
        /// <summary>
        /// Updates or creates an Img attachment. A positive Anexo.ImgCod only updates type, status
        /// and notes. Otherwise a new Img is stored and linked according to fdlId: 88888888 adds an
        /// ImgPac row for pacReg and hspNum, 88888881 an ImgCap row, 99999999 an ImgPsv row, and
        /// any other id an FdiImg row for that folder plus an ImgPsv row. Returns the main-database
        /// entity mapped to DTOArquivos.
        /// </summary>
        public async Task<DTOArquivos> SalvarImagem(DTOArquivos Anexo, int fdlId, int pacReg, int hspNum)
        {
            using (var _contexto = _smartDbArquivosContext.CreateDbContext())
            {
                if (Anexo.ImgCod > 0)
                {
                    // Update path: only ImgTipoDoc, ImgStatusDoc and ImgObs change. Bytes, name
                    // and link rows are left as stored, and no base64 is decoded.
                    Img imagem = await _contexto.Imgs.Where(x => x.ImgCod == Anexo.ImgCod).FirstOrDefaultAsync();

                    imagem.ImgTipoDoc = Anexo.ImgTipoDoc;
                    imagem.ImgStatusDoc = Anexo.ImgStatusDocCod;
                    imagem.ImgObs = Anexo.ImgObs;

                    _contexto.Update(imagem);
                    _auditoria.IniciaQuery();
                    await _contexto.SaveChangesAsync();
                    _auditoria.RealizaAuditoria();

                    return Mapper.Map<Img, DTOArquivos>(imagem);
                }

                // The IMG counter gives the ImgCod shared by the main row, its cax copy and the
                // link row written afterwards.
                var cntimg = (decimal)_contadorTabela.ObterContador("IMG", 0);

                // Invalid base64 throws FormatException here, before any new row is written.
                Byte[] anx = Convert.FromBase64String(Anexo.ImgBase64);
                string cax = _ini.GetIni("SMART", "BD_IMG_CAX", "");

                //Anexo para cadastros de paciente 
                if (fdlId == 88888888)   //CADASTRO
                {
                    // The mapper builds the entity from the DTO. The assignments below then
                    // overwrite the fields that must have fixed or copied values.
                    var img = Mapper.Map<DTOArquivos, Img>(Anexo);

                    if (!string.IsNullOrEmpty(cax)) //Altera o id e salva o arquivo no banco auxiliar.
                    {

                        int caxInt;

                        if (int.TryParse(cax, out caxInt))
                        {

                            var cax_obj = await _contexto.Caxes.Where(x => x.CaxId == caxInt).FirstOrDefaultAsync();
                            ConexaoBanco banco = new ConexaoBanco(cax_obj, _infoBancoService._tipoBanco);
                            SmartDbCaxContext _smartCax = new SmartDbCaxContext(banco);

                            // The main row gets ImgCaxId, which GetBase64 checks to decide that
                            // the bytes must be read from the cax database.
                            img.ImgCod = cntimg;
                            img.ImgNome = Anexo.ImgNome;
                            img.ImgIndPessoal = "N";
                            img.ImgDelLogica = "N";
                            img.ImgIndPath = "N";
                            img.ImgTipoDoc = Anexo.ImgTipoDoc;
                            img.ImgStatusDoc = Anexo.ImgStatusDocCod;
                            img.ImgObs = Anexo.ImgObs;
                            img.ImgCaxId = caxInt;

                            _contexto.Imgs.Add(img);


                            _auditoria.IniciaQuery();

                            // The main row is committed before the cax copy is written. These are
                            // separate contexts, so a failed cax save leaves this row in place.
                            await _contexto.SaveChangesAsync();

                            _auditoria.RealizaAuditoria();


                            // The cax copy is a second entity mapped from the same DTO. It has the
                            // same ImgCod and carries the decoded bytes, with ImgCaxId not set.
                            var img_cax = Mapper.Map<DTOArquivos, Img>(Anexo);

                            img_cax.ImgImagem = anx;
                            img_cax.ImgCod = cntimg;
                            img_cax.ImgNome = Anexo.ImgNome;
                            img_cax.ImgIndPessoal = "N";
                            img_cax.ImgDelLogica = "N";
                            img_cax.ImgIndPath = "N";
                            img_cax.ImgTipoDoc = Anexo.ImgTipoDoc;
                            img_cax.ImgStatusDoc = Anexo.ImgStatusDocCod;
                            img_cax.ImgObs = Anexo.ImgObs;

                            _smartCax.Imgs.Add(img_cax);
                            // This cax save is not wrapped by the audit calls.
                            await _smartCax.SaveChangesAsync();

                        }
                        else
                        {
                            // In this branch an invalid cax value raises ArgumentException, while
                            // the other branches raise SmartErrorException with the same message.
                            throw new ArgumentException("Valor de 'cax_id' inválido. Favor verificar configuração de banco auxiliar");
                        }
                    }
                    else
                    {
                        // Without a cax database, the bytes are stored in ImgImagem on the main
                        // row and ImgCaxId is not set.
                        img.ImgCod = cntimg;
                        img.ImgNome = Anexo.ImgNome;
                        img.ImgImagem = anx;
                        img.ImgIndPessoal = "N";
                        img.ImgDelLogica = "N";
                        img.ImgIndPath = "N";
                        img.ImgTipoDoc = Anexo.ImgTipoDoc;
                        img.ImgStatusDoc = Anexo.ImgStatusDocCod;
                        img.ImgObs = Anexo.ImgObs;

                        _contexto.Imgs.Add(img);

                        _auditoria.IniciaQuery();

                        await _contexto.SaveChangesAsync();

                        _auditoria.RealizaAuditoria();
                    }


                    // Links the new image to pacReg and hspNum, with ImgPacCthNum 0 and
                    // ImgPacIndRecep N. ExcluirPasta counts these rows when asked to delete
                    // 88888888.
                    ImgPac imgPac = new ImgPac();
                    imgPac.ImgPacPacReg = pacReg;
                    imgPac.ImgPacHspNum = hspNum;
                    imgPac.ImgPacCthNum = 0;
                    imgPac.ImgPacImgCod = cntimg;
                    imgPac.ImgPacIndRecep = "N";

                    _contexto.Add(imgPac);

                    _auditoria.IniciaQuery();

                    await _contexto.SaveChangesAsync();

                    _auditoria.RealizaAuditoria();


                    // Returns the main-database entity; its ImgImagem is only filled when no cax
                    // database is configured.
                    return Mapper.Map<Img, DTOArquivos>(img);

                }

                //Anexo para Pré Internação
                if (fdlId == 88888881) // PreInternacao
                {
                    // Pre-internação branch. Storage is the same as the branch above; only the
                    // link row written afterwards differs.
                    var img = Mapper.Map<DTOArquivos, Img>(Anexo);

                    if (!string.IsNullOrEmpty(cax))
                    {
                        int caxInt;

                        if (int.TryParse(cax, out caxInt))
                        {

                            var cax_obj = await _contexto.Caxes.Where(x => x.CaxId == caxInt).FirstOrDefaultAsync(); ;
                            ConexaoBanco banco = new ConexaoBanco(cax_obj, _infoBancoService._tipoBanco);
                            SmartDbCaxContext _smartCax = new SmartDbCaxContext(banco);

                            img.ImgCod = cntimg;
                            img.ImgNome = Anexo.ImgNome;
                            img.ImgIndPessoal = "N";
                            img.ImgDelLogica = "N";
                            img.ImgIndPath = "N";
                            img.ImgTipoDoc = Anexo.ImgTipoDoc;
                            img.ImgStatusDoc = Anexo.ImgStatusDocCod;
                            img.ImgObs = Anexo.ImgObs;
                            img.ImgCaxId = caxInt;

                            _contexto.Imgs.Add(img);


                            _auditoria.IniciaQuery();

                            await _contexto.SaveChangesAsync();

                            _auditoria.RealizaAuditoria();


                            Img img_cax = Mapper.Map<DTOArquivos, Img>(Anexo);

                            img_cax.ImgImagem = anx;
                            img_cax.ImgCod = cntimg;
                            img_cax.ImgNome = Anexo.ImgNome;
                            img_cax.ImgIndPessoal = "N";
                            img_cax.ImgDelLogica = "N";
                            img_cax.ImgIndPath = "N";
                            img_cax.ImgTipoDoc = Anexo.ImgTipoDoc;
                            img_cax.ImgStatusDoc = Anexo.ImgStatusDocCod;
                            img_cax.ImgObs = Anexo.ImgObs;

                            _smartCax.Imgs.Add(img_cax);
                            await _smartCax.SaveChangesAsync();

                        }
                        else
                        {
                            throw new SmartErrorException("Valor de 'cax_id' inválido. Favor verificar configuração de banco auxiliar");
                        }

                    }
                    else
                    {
                        img.ImgCod = cntimg;
                        img.ImgNome = Anexo.ImgNome;
                        img.ImgImagem = anx;
                        img.ImgIndPessoal = "N";
                        img.ImgDelLogica = "N";
                        img.ImgIndPath = "N";
                        img.ImgTipoDoc = Anexo.ImgTipoDoc;
                        img.ImgStatusDoc = Anexo.ImgStatusDocCod;
                        img.ImgObs = Anexo.ImgObs;

                        _contexto.Imgs.Add(img);

                        _auditoria.IniciaQuery();

                        await _contexto.SaveChangesAsync();

                        _auditoria.RealizaAuditoria();
                    }


                    // ImgCap link for pacReg, with ImgCapCapNum fixed at 0 and no hspNum.
                    ImgCap imgPac = new ImgCap();
                    imgPac.ImgCapPacReg = pacReg;
                    imgPac.ImgCapImgCod = cntimg;
                    imgPac.ImgCapCapNum = 0;

                    _contexto.Add(imgPac);

                    _auditoria.IniciaQuery();

                    await _contexto.SaveChangesAsync();

                    _auditoria.RealizaAuditoria();

                    return Mapper.Map<Img, DTOArquivos>(img);

                }

                //Anexo para dentro das pastas
                if (fdlId == 99999999) //version drive
                {
                    // Branch for the [Não-Especificado] root. Storage is the same, and the only
                    // link is an ImgPsv row with no FdiImg row.
                    var img = Mapper.Map<DTOArquivos, Img>(Anexo);

                    if (!string.IsNullOrEmpty(cax))
                    {
                        int caxInt;

                        if (int.TryParse(cax, out caxInt))
                        {

                            var cax_obj = await _contexto.Caxes.Where(x => x.CaxId == caxInt).FirstOrDefaultAsync(); ;
                            ConexaoBanco banco = new ConexaoBanco(cax_obj, _infoBancoService._tipoBanco);
                            SmartDbCaxContext _smartCax = new SmartDbCaxContext(banco);

                            img.ImgCod = cntimg;
                            img.ImgNome = Anexo.ImgNome;
                            img.ImgIndPessoal = "N";
                            img.ImgDelLogica = "N";
                            img.ImgIndPath = "N";
                            img.ImgTipoDoc = Anexo.ImgTipoDoc;
                            img.ImgStatusDoc = Anexo.ImgStatusDocCod;
                            img.ImgObs = Anexo.ImgObs;
                            img.ImgCaxId = caxInt;

                            _contexto.Imgs.Add(img);


                            _auditoria.IniciaQuery();

                            await _contexto.SaveChangesAsync();

                            _auditoria.RealizaAuditoria();

                            Img img_cax = Mapper.Map<DTOArquivos, Img>(Anexo);

                            img_cax.ImgImagem = anx;
                            img_cax.ImgCod = cntimg;
                            img_cax.ImgNome = Anexo.ImgNome;
                            img_cax.ImgIndPessoal = "N";
                            img_cax.ImgDelLogica = "N";
                            img_cax.ImgIndPath = "N";
                            img_cax.ImgTipoDoc = Anexo.ImgTipoDoc;
                            img_cax.ImgStatusDoc = Anexo.ImgStatusDocCod;
                            img_cax.ImgObs = Anexo.ImgObs;

                            _smartCax.Imgs.Add(img_cax);
                            await _smartCax.SaveChangesAsync();

                        }
                        else
                        {
                            throw new SmartErrorException("Valor de 'cax_id' inválido. Favor verificar configuração de banco auxiliar");
                        }


                    }
                    else
                    {
                        img.ImgCod = cntimg;
                        img.ImgNome = Anexo.ImgNome;
                        img.ImgImagem = anx;
                        img.ImgIndPessoal = "N";
                        img.ImgDelLogica = "N";
                        img.ImgIndPath = "N";
                        img.ImgTipoDoc = Anexo.ImgTipoDoc;
                        img.ImgStatusDoc = Anexo.ImgStatusDocCod;
                        img.ImgObs = Anexo.ImgObs;

                        _contexto.Imgs.Add(img);

                        _auditoria.IniciaQuery();

                        await _contexto.SaveChangesAsync();

                        _auditoria.RealizaAuditoria();
                    }


                    // ImgPsv link with code 0. ExcluirPasta's check for 99999999 counts
                    // ImgPsv-linked images that have no matching FdiImg row, which is the shape
                    // this branch produces.
                    var psv = new ImgPsv();
                    psv.ImgPsvPsvCod = 0;
                    psv.ImgPsvImgCod = cntimg;

                    _contexto.Add(psv);

                    _auditoria.IniciaQuery();

                    await _contexto.SaveChangesAsync();

                    _auditoria.RealizaAuditoria();

                    return Mapper.Map<Img, DTOArquivos>(img);
                }

                // Any other fdlId is taken as a user folder id and the image is stored the same
                // way.
                var img1 = Mapper.Map<DTOArquivos, Img>(Anexo);

                if (!string.IsNullOrEmpty(cax))
                {
                    int caxInt;

                    if (int.TryParse(cax, out caxInt))
                    {

                        var cax_obj = await _contexto.Caxes.Where(x => x.CaxId == caxInt).FirstOrDefaultAsync(); ;
                        ConexaoBanco banco = new ConexaoBanco(cax_obj, _infoBancoService._tipoBanco);
                        SmartDbCaxContext _smartCax = new SmartDbCaxContext(banco);

                        img1.ImgCod = cntimg;
                        img1.ImgNome = Anexo.ImgNome;
                        img1.ImgIndPessoal = "N";
                        img1.ImgDelLogica = "N";
                        img1.ImgIndPath = "N";
                        img1.ImgTipoDoc = Anexo.ImgTipoDoc;
                        img1.ImgStatusDoc = Anexo.ImgStatusDocCod;
                        img1.ImgObs = Anexo.ImgObs;
                        img1.ImgCaxId = caxInt;

                        _contexto.Imgs.Add(img1);


                        _auditoria.IniciaQuery();

                        await _contexto.SaveChangesAsync();

                        _auditoria.RealizaAuditoria();

                        Img img_cax = Mapper.Map<DTOArquivos, Img>(Anexo);

                        img_cax.ImgImagem = anx;
                        img_cax.ImgCod = cntimg;
                        img_cax.ImgNome = Anexo.ImgNome;
                        img_cax.ImgIndPessoal = "N";
                        img_cax.ImgDelLogica = "N";
                        img_cax.ImgIndPath = "N";
                        img_cax.ImgTipoDoc = Anexo.ImgTipoDoc;
                        img_cax.ImgStatusDoc = Anexo.ImgStatusDocCod;
                        img_cax.ImgObs = Anexo.ImgObs;

                        _smartCax.Imgs.Add(img_cax);
                        await _smartCax.SaveChangesAsync();

                    }
                    else
                    {
                        throw new SmartErrorException("Valor de 'cax_id' inválido. Favor verificar configuração de banco auxiliar");
                    }


                }
                else
                {
                    img1.ImgCod = cntimg;
                    img1.ImgNome = Anexo.ImgNome;
                    img1.ImgImagem = anx;
                    img1.ImgIndPessoal = "N";
                    img1.ImgDelLogica = "N";
                    img1.ImgIndPath = "N";
                    img1.ImgTipoDoc = Anexo.ImgTipoDoc;
                    img1.ImgStatusDoc = Anexo.ImgStatusDocCod;
                    img1.ImgObs = Anexo.ImgObs;

                    _contexto.Imgs.Add(img1);

                    _auditoria.IniciaQuery();

                    await _contexto.SaveChangesAsync();

                    _auditoria.RealizaAuditoria();
                }


                // FdiImg ties the image to folder fdlId with FdiImgPsvCod 0. ExcluirPasta counts
                // these rows to refuse deleting a folder that still has files.
                var fdi = new FdiImg();
                fdi.FdiImgFdlId = (int)fdlId;
                fdi.FdiImgImgCod = cntimg;
                fdi.FdiImgPsvCod = 0;

                _contexto.Add(fdi);

                _auditoria.IniciaQuery();

                await _contexto.SaveChangesAsync();

                _auditoria.RealizaAuditoria();


                // An ImgPsv row with code 0 is also added. The FdiImg row written above is what
                // excludes these images from the 99999999 count in ExcluirPasta.
                var psv1 = new ImgPsv();
                psv1.ImgPsvPsvCod = 0;
                psv1.ImgPsvImgCod = cntimg;

                _contexto.Add(psv1);

                _auditoria.IniciaQuery();

                await _contexto.SaveChangesAsync();

                _auditoria.RealizaAuditoria();


                return Mapper.Map<Img, DTOArquivos>(img1);

            }

            }

        public async Task<Boolean> ExcluirAnexo(DTOArquivos anexo)
        {
            using (var _contexto = _smartDbArquivosContext.CreateDbContext())
            {

                var imagem = await _contexto.Imgs.Where(x => x.ImgCod == anexo.ImgCod).FirstOrDefaultAsync();

                imagem.ImgDelLogica = "S";
                imagem.ImgStatusDoc = "I";
                imagem.ImgDthrAlter = _fusoHorario.ObterHoraUnidade();

                _contexto.Update(imagem);

                _auditoria.IniciaQuery();

                await _contexto.SaveChangesAsync();

                _auditoria.RealizaAuditoria();

                return true;

            }
        }
        /// <summary>
        /// Physically removes the ImgRcl row whose ImgRclInd equals anexo.ImgCod from the main
        /// database. A missing row returns true without saving. A copy in a cax database is not
        /// touched here.
        /// </summary>
        public async Task<Boolean> ExcluirAnexoRcl(DTOArquivos anexo)
        {
            using (var _contexto = _smartDbArquivosContext.CreateDbContext())
            {
                var imgRcl = await _contexto.ImgRcls.Where(x => x.ImgRclInd == anexo.ImgCod).FirstOrDefaultAsync();

                if (imgRcl == null)
                {
                    return true;
                }

                _contexto.Remove(imgRcl);

                _auditoria.IniciaQuery();

                await _contexto.SaveChangesAsync();

                _auditoria.RealizaAuditoria();

                return true;
            }
        }
        /// <summary>
        /// With editPasta true, renames the folder with pasta.FdlId. Otherwise pasta.FdlId is the
        /// parent of a new IMG folder named pasta.FdlNome for pasta.FdlPacReg. Under a fixed root
        /// the link goes in FdlPaiIdInternal; under a user folder it goes in FdlPaiId. Returns true
        /// when it completes.
        /// </summary>
        public async Task<Boolean> EditarPasta(DTOPasta pasta, Boolean editPasta)
        {
            using (var _contexto = _smartDbArquivosContext.CreateDbContext())
            {
                if (editPasta)
                {
                    // Rename path: only FdlNome is changed.
                    var folderMap = await _contexto.Fdls.Where(x => x.FdlId == pasta.FdlId).FirstOrDefaultAsync();
                    folderMap.FdlNome = pasta.FdlNome;

                    _contexto.Update(folderMap);

                    _auditoria.IniciaQuery();

                    await _contexto.SaveChangesAsync();

                    _auditoria.RealizaAuditoria();

                    return true;
                }



                // Same id rule as CriarPasta: highest FdlId + 1, or 1 for an empty table.
                int maxFdlId = await _contexto.Fdls.AnyAsync() ? await _contexto.Fdls.MaxAsync(fdl => fdl.FdlId) : 1;

                if (await _contexto.Fdls.AnyAsync())
                    maxFdlId += 1;

                // The fixed root ids have no Fdl row, so the parent id goes into FdlPaiIdInternal,
                // and GetTreeData's first pass places the folder under that root. Level is set to
                // 2.
                if (pasta.FdlId == 99999999 || pasta.FdlId == 88888881
                || pasta.FdlId == 88888888) //Version anterior
                {

                    var folderMap = new Fdl();
                    folderMap.FdlId = maxFdlId;
                    folderMap.FdlNome = pasta.FdlNome;
                    folderMap.FdlPaiIdInternal = pasta.FdlId;
                    folderMap.FdlNivel = 2;
                    folderMap.FdlTipo = "IMG";
                    folderMap.FdlDelLogica = "N";
                    folderMap.FdlPacReg = pasta.FdlPacReg;

                    _contexto.Fdls.Add(folderMap);
                    _auditoria.IniciaQuery();

                    await _contexto.SaveChangesAsync();

                    _auditoria.RealizaAuditoria();

                    return true;
                }



                // The parent is loaded only to read its FdlNivel.
                var folderPai = await _contexto.Fdls.Where(x => x.FdlId == pasta.FdlId).FirstOrDefaultAsync();

                int nivel = 0;

                // A parent at level 0 gives the new child level 2.
                if (folderPai.FdlNivel == 0)
                {
                    nivel = 2;
                }
                else
                {
                    nivel++;
                }


                var folderMap1 = new Fdl();
                folderMap1.FdlId = maxFdlId;
                folderMap1.FdlNome = pasta.FdlNome;
                // FdlPaiId set with FdlPaiIdInternal left null is the combination that
                // GetTreeData's second pass nests under the parent.
                folderMap1.FdlPaiId = pasta.FdlId;
                folderMap1.FdlNivel = nivel;
                folderMap1.FdlTipo = "IMG";
                folderMap1.FdlDelLogica = "N";
                folderMap1.FdlPacReg = pasta.FdlPacReg;

                _contexto.Fdls.Add(folderMap1);
                _auditoria.IniciaQuery();

                await _contexto.SaveChangesAsync();

                _auditoria.RealizaAuditoria();

                return true;
            }
        }
        /// <summary>
        /// Returns the image's metadata with ImgBase64 filled in. Returns null when imgCod is null
        /// or when no image with that code is still active. The bytes come from the cax database
        /// when ImgCaxId is positive, otherwise from ImgImagem on the main row.
        /// </summary>
        public async Task<DTOArquivos> GetBase64(int? imgCod)
        {
            using (var _contexto = _smartDbArquivosContext.CreateDbContext())
            {
                if (imgCod != null)
                {
                    // Projects only the needed columns. ImgImagem is selected here even when the
                    // bytes actually live in the cax database.
                    var img = await _contexto.Imgs.AsNoTracking()
                    .Where(i => i.ImgCod == imgCod && i.ImgDelLogica != "S")
                    .Select(i => new
                    {
                        i.ImgCod,
                        i.ImgNome,
                        i.ImgExtensao,
                        i.ImgCaxId,
                        i.ImgTipoDoc,
                        i.ImgImagem,
                    })
                    .FirstOrDefaultAsync();

                    DTOArquivos res;

                    if (img != null)
                    {
                        res = new DTOArquivos
                        {
                            ImgCod = img.ImgCod,
                            ImgNome = img.ImgNome,
                            ImgExtensao = img.ImgExtensao,
                            ImgCaxId = img.ImgCaxId,
                            ImgTipoDoc = img.ImgTipoDoc,
                        };

                        // A positive ImgCaxId marks an image saved through the cax path of
                        // SalvarImagem, whose main row has no bytes.
                        if (img.ImgCaxId > 0)
                        {
                            var cax = await _contexto.Caxes.AsNoTracking().Where(x => x.CaxId == img.ImgCaxId).FirstOrDefaultAsync();

                            // If the Caxes row or the cax copy is missing, the DTO is returned
                            // without ImgBase64 instead of throwing.
                            if (cax != null)
                            {
                                // Criação da conexão ao banco de dados 
                                ConexaoBanco conexaobanco = new ConexaoBanco(cax, _infoBancoService._tipoBanco);
                                SmartDbCaxContext _smartCax = new SmartDbCaxContext(conexaobanco);

                                // The copy is matched by the same ImgCod and must also not be
                                // flagged deleted.
                                var img_cax = await _smartCax.Imgs.AsNoTracking()
                                    .Where(i => i.ImgCod == imgCod && i.ImgDelLogica != "S")
                                    .Select(i => i.ImgImagem)
                                    .FirstOrDefaultAsync();

                                if (img_cax != null)
                                {
                                    res.ImgBase64 = Convert.ToBase64String(img_cax);
                                }
                            }
                        }
                        else
                        {
                            // A main row without bytes leaves ImgBase64 unset.
                            if (img.ImgImagem != null)
                            {
                                res.ImgBase64 = Convert.ToBase64String(img.ImgImagem);
                            }
                        }
                        return res;
                    }
                }

                return null;

            }
        }
        /// <summary>
        /// Reads one ImgRcl attachment by ImgRclInd and returns its index, name (ImgRclObs1),
        /// extension and base64 content. The bytes are read from the cax database when ImgRclCaxId
        /// is positive. Unlike GetBase64, it loads whole entities, wrapped in an anonymous object,
        /// rather than selected columns.
        /// </summary>
        public async Task<DTOArquivos> GetImgRclBase64(int? imgCod)
        {
            using (var _contexto = _smartDbArquivosContext.CreateDbContext())
            {
                var imgRcl = await _contexto.ImgRcls.Where(x => x.ImgRclInd == imgCod).Select(img => new
                {
                    img
                }).FirstOrDefaultAsync();

                var res = new DTOArquivos();
                // If the cax copy is not found, res comes back with every field at its default.
                if (imgRcl.img.ImgRclCaxId > 0)
                {
                    var cax = await _contexto.Caxes.Where(x => x.CaxId == imgRcl.img.ImgRclCaxId).FirstOrDefaultAsync();

                    // Criação da conexão ao banco de dados 
                    ConexaoBanco conexaobanco = new ConexaoBanco(cax, _infoBancoService._tipoBanco);
                    SmartDbCaxContext _smartCax = new SmartDbCaxContext(conexaobanco);

                    var img = await _smartCax.ImgRcls.Where(x => x.ImgRclInd == imgCod).Select(img => new
                    {
                        img
                    }).FirstOrDefaultAsync();

                    if (img != null)
                    {
                        res.ImgBase64 = Convert.ToBase64String(img.img.ImgRclImg);

                        res.ImgCod = (decimal)img.img.ImgRclInd;
                        res.ImgNome = img.img.ImgRclObs1;
                        res.ImgExtensao = img.img.ImgRclExtensao;
                    }
                }
                else
                {
                    // Main-database case: ImgRclImg holds the bytes written by the no-cax path of
                    // SalvarImagemRcl.
                    res.ImgCod = (decimal)imgRcl.img.ImgRclInd;
                    res.ImgBase64 = Convert.ToBase64String(imgRcl.img.ImgRclImg);
                    res.ImgNome = imgRcl.img.ImgRclObs1;
                    res.ImgExtensao = imgRcl.img.ImgRclExtensao;
                }

                return res;
            }
        }
        /// <summary>
        /// Logically deletes a folder by setting its FdlDelLogica to S, after two checks. It throws
        /// SmartWarningException if the folder has active subfolders, or if it still holds active
        /// images. What counts as holding an image depends on the folder id, with pacReg, psvCod
        /// and hspNum used to narrow the check. Returns true when the flag is saved.
        /// </summary>
        public async Task<Boolean> ExcluirPasta(DTOPasta pasta, int? pacReg, int? psvCod, int? hspNum)
        {
            using (var _contexto = _smartDbArquivosContext.CreateDbContext())
            {

                // Only children linked through FdlPaiId are found here. Folders under a fixed root
                // carry FdlPaiIdInternal instead.
                var folder = await _contexto.Fdls.Where(x => x.FdlPaiId == pasta.FdlId && (x.FdlDelLogica != "S")).FirstOrDefaultAsync();

                if (folder != null)
                {
                    throw new SmartWarningException("A pasta não pode ser excluída enquanto possuir subpastas.");
                }

                if (pasta.FdlId == 99999999)
                {

                    // For 99999999: counts active images that have an ImgPsv row for psvCod and no
                    // FdiImg row for the same image with psv code 0 or psvCod. These are the
                    // images SalvarImagem files under this root.
                    var imgSemPacs = await _contexto.Imgs
                        .Join(_contexto.ImgPsvs, img => img.ImgCod, ImgPsv => ImgPsv.ImgPsvImgCod, (img, ImgPsv) => new { img, ImgPsv })
                        .Where(x => x.img.ImgDelLogica == "N" &&  (int)x.ImgPsv.ImgPsvPsvCod == psvCod &&
                        !_contexto.FdiImgs.Any(fdiImg => (fdiImg.FdiImgPsvCod == 0 || fdiImg.FdiImgPsvCod == x.ImgPsv.ImgPsvPsvCod) &&
                                            fdiImg.FdiImgImgCod == x.img.ImgCod))
                        .Select(h => h.img)
                        .CountAsync();

                    if (imgSemPacs > 0)
                        throw new SmartWarningException("A pasta não pode ser excluída enquanto possuir arquivos.");
                }
                else if (pasta.FdlId == 88888888)
                {

                    // For 88888888: counts active images linked by ImgPac to this pacReg and
                    // hspNum, as written by SalvarImagem's 88888888 branch.
                    var imgSemPacs = await _contexto.Imgs
                        .Join(_contexto.ImgPacs, img => img.ImgCod, ImgPac => ImgPac.ImgPacImgCod, (img, ImgPac) => new { img, ImgPac })
                        .Where(x => x.img.ImgDelLogica == "N" && (int)x.ImgPac.ImgPacPacReg == pacReg && (int)x.ImgPac.ImgPacHspNum == hspNum)
                        .Select(h => h.ImgPac)
                        .CountAsync();

                    if (imgSemPacs > 0)
                        throw new SmartWarningException("A pasta não pode ser excluída enquanto possuir arquivos.");
                }
                else
                {
                    // Any other id: counts active images whose FdiImg row points at this folder
                    // with psv code 0 or psvCod.
                    var imgSemPac = await _contexto.Imgs
                        .Join(_contexto.FdiImgs, img => img.ImgCod, fdiImg => fdiImg.FdiImgImgCod, (img, fdiImg) => new { img, fdiImg })
                        .Where(x => x.img.ImgDelLogica == "N" &&
                                (((int)x.fdiImg.FdiImgPsvCod == 0 || (int)x.fdiImg.FdiImgPsvCod == psvCod ) &&
                                (int)x.fdiImg.FdiImgFdlId == pasta.FdlId))  // filtro principal
                        .Select(h => h.fdiImg)
                        .CountAsync();

                    if (imgSemPac > 0)
                        throw new SmartWarningException("A pasta não pode ser excluída enquanto possuir arquivos.");
                }

                // Only the folder row is flagged. Images and link rows are left unchanged, and
                // GetTreeData stops listing the folder.
                var fdl = await _contexto.Fdls.Where(x => x.FdlId == pasta.FdlId).FirstOrDefaultAsync();

                fdl.FdlDelLogica = "S";

                _contexto.Fdls.Update(fdl);

                _auditoria.IniciaQuery();

                await _contexto.SaveChangesAsync();

                _auditoria.RealizaAuditoria();

                return true;

             }
            }
        /// <summary>
        /// Returns every document type not logically deleted, each mapped to DTOTipodoc, in the
        /// order the query returns them.
        /// </summary>
        public async Task<List<DTOTipodoc>> BuscaTipoDoc()
        {
            using (var _contexto = _smartDbArquivosContext.CreateDbContext())
            {

                var tdps = await _contexto.Tdps.Where(p => p.TdpDelLogica != "S").ToListAsync();

                var lista = new List<DTOTipodoc>();

                foreach (var item in tdps)
                {
                    lista.Add(Mapper.Map<Tdp, DTOTipodoc>(item));
                }

                return lista;
            }
        }

            #endregion  
        }

    #region Inner_Class
    /// <summary>
    /// Node of the tree returned by GetTreeData. The same instance can be referenced from the
    /// lookup and from its parent's Children, so changes through one are seen through the other.
    /// </summary>
    public class TreeNode
    {
        /// <summary>
        /// FdlId of the folder, or one of the fixed root ids.
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Copied from FdlPaiId, 0 when it is null. FdlPaiIdInternal is not copied here, so nodes
        /// under fixed roots also show 0.
        /// </summary>
        public int IdPai { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Filled by GetTreeData; the nodes it creates start with an empty list, never null.
        /// </summary>
        public List<TreeNode> Children { get; set; }
        public string? Documents { get; set; }
    }

    #endregion
}
