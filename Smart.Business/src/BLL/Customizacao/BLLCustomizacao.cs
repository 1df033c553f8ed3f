/*
 * Lists sectors that are not inactive, and reads, saves and deactivates per-sector customization
 * data stored as UTF-8 bytes in Lcs rows. An Lcs row belongs to a sector code and carries an
 * active flag of "S" or "N". Reads and saves only consider the active row. Saving updates that row
 * or inserts a new one, and deactivation sets the flag to "N" so the next save inserts a fresh
 * row. Each method opens its own context from one of the two factories and rethrows any exception
 * as SmartErrorException with the message and stack trace joined.
 */
using System.Text;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Smart.Business.DTO.Customizacao;
using Smart.Business.DTO.Setor;
using Smart.Business.Extensao;
using Smart.Business.Service;
using Smart.Business.UTIL;
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Interface;
using Smart.Database.Models;
using Smart.Database.Service;
using Smart.Database.SQLServer.Using;
using Smart.Database.Using;
using System.Linq;

namespace Smart.Business.BLL.Customizacao
{
    public class BLLCustomizacao : BLL
    {
        /// <summary>
        /// Factory for the context holding the Lcs customization rows.
        /// </summary>
        private readonly IDbContextFactory<SmartDbLcsContext> _lcsContextFactory;
        /// <summary>
        /// Factory for the main context, used here only to read sectors.
        /// </summary>
        private readonly IDbContextFactory<SmartDbContext> _smartDbContext;
        public BLLCustomizacao(
            IDbContextFactory<SmartDbLcsContext> lcsContextFactory,
            IDbContextFactory<SmartDbContext> smartDbContext,
            RTF rtf,
            IServiceProvider serviceProvider,
            DatabaseSmart databaseSmart,
            SmartDbContextFactory dbFactory,
            InfoBancoService infoBancoService,
            IRequestContext iRequestContext,
            IMemoryCache memoryCache,
            SmartDbIniContext smartDbIniContext,
            SmartDbServiceContext smartDbServiceContext,
            SmartDbAudContext smartDbAudContext)
            : base(smartDbAudContext, smartDbServiceContext, smartDbIniContext, infoBancoService, databaseSmart, serviceProvider, dbFactory, rtf, iRequestContext, memoryCache)
        {
            _lcsContextFactory = lcsContextFactory;
            _smartDbContext = smartDbContext;
        }

        public async Task<List<DTOStr>> BuscarSetores(string str)
        {
            try
            {
                using (var db = _smartDbContext.CreateDbContext())
                {
                    // Sectors whose trimmed status is "I" are excluded. When str is empty the code
                    // comparison is against itself and matches every sector; otherwise the trimmed
                    // code must equal str as passed, untrimmed. For example "" returns all active
                    // sectors, and "01" returns the sector whose trimmed code is "01".
                    var list = db.Strs.Where(x => x.StrStatus.Trim().Equals("I") == false && x.StrCod.Trim() == (str == "" ? x.StrCod.Trim() : str));
                    var retorno = new List<DTOStr>();
                    // Count() runs its own query, and the foreach below queries again to read the
                    // rows.
                    if (list != null && list.Count() > 0)
                    {
                        foreach (var item in list)
                        {
                            // Code and name are returned trimmed.
                            retorno.Add(new()
                            {
                                StrCod = item.StrCod.Trim(),
                                StrNome = item.StrNome.Trim(),
                            });
                        }
                    }
                    return retorno;
                }
            }
            catch (Exception ex)
            {
                // Every failure, including query errors, reaches the caller as SmartErrorException
                // with message and stack trace in its text.
                throw new SmartErrorException(ex.Message + " - " + ex.StackTrace);
            }
        }

        public async Task<DTOCustomizacao> BuscarJsonCustomizacaoCor(string str)
        {
            try
            {
                using (var db = _lcsContextFactory.CreateDbContext())
                {
                    // Only the active row for the sector is read, and inactive rows are ignored.
                    var obj = db.Lcs.Where(x => x.LcsStr.Equals(str) && x.LcsAtivo.Equals("S")).FirstOrDefault();
                    var dtoCustomizacao = new DTOCustomizacao();
                    // With no active row, a new DTO is returned without Str or Dados being set.
                    if (obj != null)
                    {
                        dtoCustomizacao.Str = obj.LcsStr;
                        // Stored null bytes are returned as an empty string rather than null.
                        dtoCustomizacao.Dados = obj.LcsCustomizacaoJson == null ? "" : Encoding.UTF8.GetString(obj.LcsCustomizacaoJson);
                    }
                    return dtoCustomizacao;
                }
            }
            catch (Exception ex)
            {
                throw new SmartErrorException(ex.Message + " - " + ex.StackTrace);
            }
        }

        public async Task<bool> GravarJsonCustomizacaoCor(DTOCustomizacao dtoCustomizacao)
        {
            try
            {
                using (var db = _lcsContextFactory.CreateDbContext())
                {
                    // The lookup trims the incoming sector code, while a newly inserted row stores
                    // the code exactly as given.
                    var obj = db.Lcs.Where(x => x.LcsStr.Equals(dtoCustomizacao.Str.Trim()) && x.LcsAtivo.Equals("S")).ToList().FirstOrDefault();
                    if (obj == null)
                    {
                        obj = new Lcs();
                        obj.LcsStr = dtoCustomizacao.Str;
                        obj.LcsAtivo = "S";
                        // A null Dados is stored as null. Any other text is stored as UTF-8 bytes,
                        // which the read method decodes back.
                        obj.LcsCustomizacaoJson = dtoCustomizacao.Dados == null ? null : Encoding.UTF8.GetBytes(dtoCustomizacao.Dados);
                        db.Lcs.Add(obj);
                    }
                    else
                    {
                        obj.LcsCustomizacaoJson = dtoCustomizacao.Dados == null ? null : Encoding.UTF8.GetBytes(dtoCustomizacao.Dados);
                        db.Lcs.Update(obj);
                    }

                    // Returns true when at least one row was written by this save.
                    if (db.SaveChanges() > 0)
                        return true;
                    else
                        return false;
                }
            }
            catch (Exception ex)
            {
                throw new SmartErrorException(ex.Message + " - " + ex.StackTrace);
            }
        }

        public async Task<bool> InativarCustomizacaoCor(string str)
        {
            try
            {
                using (var db = _lcsContextFactory.CreateDbContext())
                {
                    var obj = db.Lcs.Where(x => x.LcsStr.Equals(str) && x.LcsAtivo.Equals("S")).FirstOrDefault();
                    var gravou = 0;
                    if (obj != null)
                    {
                        // The row is kept but marked inactive. Later reads return the empty DTO,
                        // and the next save inserts a new active row.
                        obj.LcsAtivo = "N";
                        db.Lcs.Update(obj);
                        gravou = db.SaveChanges();
                    }
                    // False either when the sector had no active row or when nothing was saved.
                    if (gravou > 0)
                        return true;
                    else
                        return false;
                }
            }
            catch (Exception ex)
            {
                throw new SmartErrorException(ex.Message + " - " + ex.StackTrace);
            }
        }
    }
}
