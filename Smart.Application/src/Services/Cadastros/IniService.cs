/*
 * Reads and writes configuration entries keyed by section and parameter, and also keeps the
 * per-sector count of days a budget stays valid and the menu shortcuts of a user group. Reads of
 * single entries go through _ini. Every write goes through _repository and is persisted by
 * _unitOfWork.CommitAsync, which each write method calls itself. The batch methods reuse the
 * single-item methods in order, so the first invalid item throws and stops the loop.
 */
using Smart.Application.DTO.Configuracoes;
using Smart.Application.DTO.Recepcao;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Mapper.Configuracoes;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Cadastros
{
    public sealed class IniService
    {
        private readonly IIniRepository _repository;
        private readonly IUnitOfWork _unitOfWork;
        private readonly IRequestContext _requestContext;
        /// <summary>
        /// Used only by BuscarAsync to read values; all writes go through _repository instead.
        /// </summary>
        private readonly IIni _ini;
        public IniService(IIniRepository repository, IUnitOfWork unitOfWork, IRequestContext requestContext, IIni ini)
        {
            _repository = repository;
            _unitOfWork = unitOfWork;
            _requestContext = requestContext;
            _ini = ini;
        }

        /// <summary>
        /// Both section and parameter must be non-empty, otherwise a SmartWarningException is
        /// thrown before any lookup.
        /// </summary>
        public async Task<DTOIni> BuscarAsync(DTOIni dtoIni)
        {

            if (string.IsNullOrEmpty(dtoIni.sessao))
            {
                throw new SmartWarningException("Sessão não informada.");
            }

            if (string.IsNullOrEmpty(dtoIni.parametro))
            {
                throw new SmartWarningException("Parametro não informado.");
            }

            // The returned DTO is a new object holding only section, parameter and the looked-up
            // value; descr and valorDefault from the input are not copied back.
            DTOIni ini = new DTOIni
            {
                sessao = dtoIni.sessao,
                parametro = dtoIni.parametro,

            };

            // valorDefault is passed through to GetIni along with the key.
            ini.valor = await _ini.GetIni(dtoIni.sessao, dtoIni.parametro,dtoIni.valorDefault);
            return ini;
        }

        /// <summary>
        /// Upserts one entry: section, parameter and description must be non-empty, while valor and
        /// valorDefault are stored as given, even when null.
        /// </summary>
        public async Task<bool> SetarIniAsync(DTOIni dtoIni)
        {
            bool bExisteRegistro = false;

            if (string.IsNullOrEmpty(dtoIni.sessao))
            {
                throw new SmartWarningException("Sessão não informada.");
            }

            if (string.IsNullOrEmpty(dtoIni.parametro))
            {
                throw new SmartWarningException("Parametro não informado.");
            }

            if (string.IsNullOrEmpty(dtoIni.descr))
            {
                throw new SmartWarningException("Descrição não informada.");
            }

            // The repository takes the parameter first and the section second. A null result means
            // a new entity is created and added, otherwise the loaded one is updated.
            Ini ini = await _repository.BuscarIniPorChaveAsync(dtoIni.parametro, dtoIni.sessao);
            if (ini == null)
            {
                ini = new();
            }
            else
            {
                bExisteRegistro = true;
            }

            // Every field is overwritten on both paths, so an update replaces the stored default
            // and description as well as the value.
            ini.IniValor = dtoIni.valor;
            ini.IniPadrao = dtoIni.valorDefault;
            ini.IniIngCod = dtoIni.sessao;
            ini.IniCod = dtoIni.parametro;
            ini.IniDescr = dtoIni.descr;

            if (bExisteRegistro)
            {
                await _repository.AtualizarIniAsync(ini);
            }
            else
            {
                await _repository.AdicionarIniAsync(ini);
            }
            // Each call commits on its own, so the array overload commits item by item.
            await _unitOfWork.CommitAsync();

            return true;
        }

        /// <summary>
        /// Items are saved one at a time with separate commits, so if item 3 fails validation,
        /// items 1 and 2 stay saved.
        /// </summary>
        public async Task<bool> SetarIniAsync(DTOIni[] dtoIni)
        {
            foreach (var item in dtoIni)
            {
                if (!await SetarIniAsync(item))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds one entry per sector that the repository returns, pairing the sector with its
        /// optional validity record.
        /// </summary>
        public async Task<List<DTOStrVal>> ObterConfigValidadeOrcamentoAsync(string strCod)
        {
            var resultados = new List<DTOStrVal>();
            var lista = await _repository.BuscarStrsComStrValAsync(strCod);

            foreach (var Item in lista)
            {
                // A sector without a validity record (Item2 null) is reported with 0 days instead
                // of being left out.
                var str = new DTOStrVal
                {
                    StrCod = Item.Item1.StrCod,
                    StrNome = Item.Item1.StrNome,
                    NumDiasVal = Item.Item2 == null ? 0 : Item.Item2.NumDiasVal
                };

                resultados.Add(str);
            }
            return resultados;
        }

        /// <summary>
        /// Upserts the validity days per sector, keyed by StrCod, which must be non-empty.
        /// </summary>
        public async Task<bool> SetarValidadeOrcamentoAsync(List<DTOStrVal> listStrVal)
        {
            foreach (var item in listStrVal)
            {
                if (string.IsNullOrEmpty(item.StrCod))
                    throw new SmartWarningException("É necessário informar o codigo do setor.");

                var strVal = await _repository.BuscarStrValPorCodAsync(item.StrCod);
                if (strVal == null)
                {
                    strVal = new StrVal
                    {
                        StrCod = item.StrCod,
                        NumDiasVal = item.NumDiasVal
                    };
                    await _repository.AdicionarStrValAsync(strVal);
                }
                else
                {
                    strVal.NumDiasVal = item.NumDiasVal;
                    await _repository.AtualizarStrValAsync(strVal);
                }

                // The commit sits inside the loop, so an empty StrCod in a later item throws after
                // earlier items were already committed.
                await _unitOfWork.CommitAsync();
            }

            return true;
        }

        /// <summary>
        /// Each item goes through BuscarAsync in order, so one item without section or parameter
        /// throws and no partial list is returned.
        /// </summary>
        public async Task<List<DTOIni>> BuscarIniLoteAsync(List<DTOIni> dtoIni)
        {
            List<DTOIni> results = new();
            foreach (var item in dtoIni)
            {
                results.Add(await BuscarAsync(item));
            }
            return results;
        }

        /// <summary>
        /// An empty grpCod falls back to the group of the logged-in user, looked up by the login in
        /// the request claims; if no user is found, grp is null and null is what gets queried.
        /// </summary>
        public async Task<List<DTOAtalhoMenu>> BuscarAtalhosMenuAsync(string grpCod)
        {
            string grp;
            if (!string.IsNullOrEmpty(grpCod))
                grp = grpCod;
            else
            {
                var usr = await _repository.BuscarUsrPorLoginAsync(_requestContext.ClaimSmart.Usuario);
                grp = usr?.UsrGrp;
            }

            var result = await _repository.BuscarAtalhosMenuAsync(grp);
            // Items are read as dynamic, so the property names are resolved only at runtime and a
            // missing one fails when the list is built.
            return result.Select((dynamic item) => new DTOAtalhoMenu()
            {
                GrpCod = item.GrpCod,
                GrpDescr = item.GrpDescr,
                SmkCod = item.SmkCod,
                SmkTipo = item.SmkTipo,
                SmkRot = item.SmkRot,
            }).ToList();
        }

        public async Task<List<DTOAtalhoMenu>> SalvarAtalhosMenuAsync(List<DTOAtalhoMenu> atalhos)
        {
            string grpCod = "";
            for (int i = 0; i < atalhos.Count; i++)
            {
                // Every item must share the first item's GrpCod: for groups "A","A","B" the check
                // throws at index 2, before anything is removed.
                if ((i > 0) && (atalhos[i].GrpCod != grpCod))
                {
                    throw new SmartWarningException("Só é permitido salvar dados de um mesmo grupo simultaneamente");
                }
                grpCod = atalhos[i].GrpCod;
            }

            // An empty list has no atalhos[0] to take the group from, so nothing is saved and the
            // empty list is returned.
            if (atalhos.Count == 0)
            {
                return atalhos;
            }
            // Saving replaces the group's shortcuts: all stored rows of that group are removed,
            // then the given items are added.
            var lista = await _repository.BuscarAtlGrpSmkPorGrpCodAsync(atalhos[0].GrpCod);
            await _repository.RemoverAtlGrpSmkRangeAsync(lista);

            foreach (var item in atalhos)
            {
                if (item != null)
                {
                    AtlGrpSmk atlGrpSmk = AtalhoMenuDTOAtalhoMenu.ToEntity(item);
                    await _repository.AdicionarAtlGrpSmkAsync(atlGrpSmk);
                }
            }

            // A single commit covers both the removal and the additions; null items in the list
            // are skipped when adding.
            await _unitOfWork.CommitAsync();

            return atalhos;

        }

    }
}
