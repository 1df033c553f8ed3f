/*
 * Reads and writes per-Str Lcs records that hold a customization JSON, stored as UTF-8 bytes, and
 * lists the active Str entries. Saving and inactivating first stage the change in the repository
 * and then call IUnitOfWork.CommitAsync. They return true only when the commit reports more than
 * zero affected rows. Each method turns any exception into a SmartErrorException built from the
 * message and stack trace.
 */
using Smart.Application.DTO.Customizacao;
using Smart.Application.DTO.Setor;
using Smart.Application.Extensao;
using Smart.Application.Interfaces.Repositories;
using System.Text;

namespace Smart.Application.Services.Cadastros
{
    public sealed class CustomizacaoService
    {
        private readonly ICustomizacaoRepository _repository;
        private readonly IUnitOfWork _unitOfWork;

        public CustomizacaoService(ICustomizacaoRepository repository, IUnitOfWork unitOfWork)
        {
            _repository = repository;
            _unitOfWork = unitOfWork;
        }

        /// <summary>
        /// Each entry has StrCod and StrNome trimmed. A null or empty repository result gives an
        /// empty list.
        /// </summary>
        public async Task<List<DTOStr>> BuscarSetoresAsync(string str)
        {
            try
            {
                var entStr = await _repository.BuscarStrsAtivosAsync(str);
                var retorno = new List<DTOStr>();

                if (entStr is not null && entStr.Count() > 0)
                {
                    foreach (var setor in entStr)
                    {
                        retorno.Add(new DTOStr
                        {
                            StrCod = setor.StrCod.Trim(),
                            StrNome = setor.StrNome.Trim()
                        });
                    }
                }

                return await Task.FromResult(retorno);
            }
            catch (Exception ex)
            {
                // The caught exception is not attached as an inner exception; only its message and
                // stack trace text pass on.
                throw new SmartErrorException(ex.Message + " - " + ex.StackTrace);
            }

        }

        /// <summary>
        /// When no Lcs is found, the DTO keeps its default Str and Dados. A record found with null
        /// JSON bytes gives Dados as "".
        /// </summary>
        public async Task<DTOCustomizacao> BuscarJsonCustomizacaoCorAsync(string str)
        {
            try
            {
                var entLcs = await _repository.BuscarLcsPorStrEAtivoAsync(str);
                var retorno = new DTOCustomizacao();

                if (entLcs is not null)
                {
                    retorno.Str = entLcs.LcsStr;
                    // Decoding with UTF-8 matches the Encoding.UTF8.GetBytes used when saving, so
                    // the text round-trips.
                    retorno.Dados = entLcs.LcsCustomizacaoJson == null
                        ? ""
                        : Encoding.UTF8.GetString(entLcs.LcsCustomizacaoJson);
                }

                return await Task.FromResult(retorno);
            }
            catch (Exception ex)
            {
                throw new SmartErrorException(ex.Message + " - " + ex.StackTrace);
            }

        }

        public async Task<bool> GravarJsonCustomizacaoCorAsync(DTOCustomizacao dtoCustomizacao)
        {
            try
            {
                // The lookup uses the trimmed Str, but a newly created record stores
                // dtoCustomizacao.Str as given, untrimmed.
                var entLcs = await _repository.BuscarLcsPorStrEAtivoComToListAsync(dtoCustomizacao.Str.Trim());

                if (entLcs is null)
                {
                    entLcs = new Domain.Entities.Lcs();
                    entLcs.LcsStr = dtoCustomizacao.Str;
                    // New records are always created active; an existing record, also one that was
                    // deactivated, gets the JSON and is active again.
                    entLcs.LcsAtivo = "S";
                    entLcs.LcsCustomizacaoJson = dtoCustomizacao.Dados == null ? null : Encoding.UTF8.GetBytes(dtoCustomizacao.Dados);
                    await _repository.AdicionarLcsAsync(entLcs);
                }
                else
                {
                    entLcs.LcsAtivo = "S";
                    // Null Dados is stored as null bytes, which BuscarJsonCustomizacaoCorAsync
                    // later returns as "".
                    entLcs.LcsCustomizacaoJson = dtoCustomizacao.Dados == null ? null : Encoding.UTF8.GetBytes(dtoCustomizacao.Dados);
                    await _repository.AtualizarLcsAsync(entLcs);
                }

                // Both branches only stage the change; CommitAsync persists it, and its count
                // decides the result. For example, one row written returns true and zero rows
                // return false.
                if ((await _unitOfWork.CommitAsync()) > 0)
                {
                    return await Task.FromResult(true);
                }
                return await Task.FromResult(false);
            }
            catch (Exception ex)
            {
                throw new SmartErrorException(ex.Message + " - " + ex.StackTrace);
            }

        }

        /// <summary>
        /// Sets LcsAtivo to "N" on the record loaded with tracking. If no record is found, nothing
        /// is committed, countReg stays 0 and the method returns false.
        /// </summary>
        public async Task<bool> InativarCustomizacaoCorAsync(string str)
        {
            try
            {
                var entLcs = await _repository.BuscarLcsPorStrEAtivoComTrackingAsync(str);
                var countReg = 0;

                if (entLcs is not null)
                {
                    entLcs.LcsAtivo = "N";
                    await _repository.AtualizarLcsAsync(entLcs);
                    countReg = await _unitOfWork.CommitAsync();
                }

                if (countReg > 0)
                {
                    return await Task.FromResult(true);
                }
                return await Task.FromResult(false);
            }
            catch (Exception ex)
            {
                throw new SmartErrorException(ex.Message + " - " + ex.StackTrace);
            }

        }
    }
}
