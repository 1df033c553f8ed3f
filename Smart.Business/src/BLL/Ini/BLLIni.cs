/*
 * Reads and writes three kinds of configuration: ini entries keyed by section and parameter, the
 * number of validity days per sector, and menu shortcuts per group. Ini reads go through the
 * inherited _ini object, and ini writes go through the inherited _smartDbIniContext. The validity
 * and shortcut methods each create and dispose their own SmartDbContext from the injected factory.
 * Shortcuts are read with raw SQL through _databaseSmart and replaced as a whole group on save.
 * The batch methods loop over the single-item methods, so each item is validated and saved on its
 * own.
 */
using Dapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.IdentityModel.Tokens;
using Smart.Business.Constantes;
using Smart.Business.DTO.Configuracoes;
using Smart.Business.DTO.Import;
using Smart.Business.DTO.Model;
using Smart.Business.DTO.Recepcao;
using Smart.Business.Extensao;
using Smart.Business.Service;
using Smart.Business.UTIL;
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Extensao;
using Smart.Database.Interface;
using Smart.Database.Models;
using Smart.Database.Service;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Smart.Business.BLL.Ini
{
    public class BLLIni : BLL
    {
        /// <summary>
        /// Factory for short-lived contexts; each method that uses it creates and disposes its own
        /// context, so no change tracking is shared between calls.
        /// </summary>
        protected readonly IDbContextFactory<SmartDbContext> _smartDbContext;

        public BLLIni(IDbContextFactory<SmartDbContext> smartDbContext,
            InfoBancoService infoBancoService,
            DatabaseSmart databaseSmart,
            SmartDbContextFactory dbFactory,
            IServiceProvider serviceProvider,
            RTF rtf,
            IRequestContext iRequestContext,
            Microsoft.Extensions.Caching.Memory.IMemoryCache memoryCache,
            SmartDbIniContext smartDbIniContext,
            SmartDbServiceContext smartDbServiceContext,
            SmartDbAudContext smartDbAudContext) : base(smartDbAudContext, smartDbServiceContext, smartDbIniContext, infoBancoService, databaseSmart, serviceProvider, dbFactory, rtf, iRequestContext, memoryCache)
        {
            _smartDbContext = smartDbContext;
        }

        /// <summary>
        /// Throws SmartWarningException when sessao or parametro is empty; otherwise the value is
        /// read through _ini with valorDefault as the fallback.
        /// </summary>
        public DTOIni Buscar(DTOIni dtoIni)
        {
            if (string.IsNullOrEmpty(dtoIni.sessao))
            {
                throw new SmartWarningException("Sessão não informada.");
            }
            if (string.IsNullOrEmpty(dtoIni.parametro))
            {
                throw new SmartWarningException("Parametro não informado.");
            }
            // Only sessao, parametro and the read value are set; descr and valorDefault are not
            // copied into the result.
            return new DTOIni()
            {
                sessao = dtoIni.sessao,
                parametro = dtoIni.parametro,
                valor = _ini.GetIni(dtoIni.sessao, dtoIni.parametro, dtoIni.valorDefault)
            };
        }

        /// <summary>
        /// Fução que salva informações das configurações gerais.
        /// </summary>
        /// <param name="dtoIni">Classe com todos os dados necessários parasalvar os dados.</param>
        /// <exception cref="SmartWarningException"></exception>
        public bool SetarIni(DTOIni dtoIni)
        {
            // Becomes true when a row with this parameter and section already exists, which
            // selects Update instead of Add further down.
            bool alterando = false;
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
            // IniCod is matched against parametro and IniIngCod against sessao.
            var smartIni = _smartDbIniContext.Inis.Where(x => x.IniCod == dtoIni.parametro && x.IniIngCod == dtoIni.sessao).GetFirst();
            if (smartIni == null)
            {
                smartIni = new Database.Models.Ini();
            }
            else
            {
                alterando = true;
            }
            // All five fields are overwritten; valor and valorDefault are not validated, so they
            // are stored exactly as given.
            smartIni.IniValor = dtoIni.valor;
            smartIni.IniPadrao = dtoIni.valorDefault;
            smartIni.IniIngCod = dtoIni.sessao;
            smartIni.IniCod = dtoIni.parametro;
            smartIni.IniDescr = dtoIni.descr;

            if (alterando)
            {
                _smartDbIniContext.Update(smartIni);
            }
            else
            {
                _smartDbIniContext.Add(smartIni);
            }

            // Each call commits on its own, so every item passed to the array overload is
            // committed separately.
            _smartDbIniContext.SaveChanges();
            return true;
        }


        /// <summary>
        /// The single-item overload either returns true or throws, so an exception on one item
        /// leaves the items before it already saved.
        /// </summary>
        public bool SetarIni(DTOIni[] dtoIni)
        {
            foreach (var d in dtoIni)
            {
                if (!this.SetarIni(d))
                {
                    return false;
                }
            }
            return true;
        }


        public List<DTOStrVal> ObterConfigValidadeOrcamento(string strCod)
        {
            using SmartDbContext smartDbContext = _smartDbContext.CreateDbContext();
            List<DTOStrVal> retorno = new List<DTOStrVal>();

            // Left join of sectors (Strs) to validity rows (StrVals) on StrCod, so a sector with
            // no validity row still yields a row, with strVal null.
            var strVals = smartDbContext.Strs.GroupJoin(
                smartDbContext.StrVals,
                str => str.StrCod,
                strVal => strVal.StrCod,
                (str, strValsGroup) => new { str, strValsGroup })  // Coleta o Grupo de SetorSaude  
            .SelectMany( //Força o Join ser Left Join, se nao retorno somente com a tabela strValsGroup. DefaultIfEmpty = seta como NULL caso não tenha join (ou seja nao tenha valor em strVal).
                x => x.strValsGroup.DefaultIfEmpty(),
                (x, strVal) => new { strVal, x.str.StrNome, x.str.StrCod }
            );

            // Coleta por setor específico
            if (!strCod.IsNullOrEmpty())
            {
                strVals = strVals.Where(x => x.strVal.StrCod == strCod);
            }

            strVals.ToList();

            // Enumerating the query here is what runs it against the database.
            foreach (var item in strVals)
            {
                DTOStrVal dtoStrVal = new DTOStrVal();
                dtoStrVal.StrCod = item.StrCod;
                dtoStrVal.StrNome = item.StrNome;
                // A sector without a validity row is reported with 0 days rather than being left
                // out.
                if (item.strVal == null)
                {
                    dtoStrVal.NumDiasVal = 0;
                }
                else
                {
                    dtoStrVal.NumDiasVal = item.strVal.NumDiasVal;
                }

                retorno.Add(dtoStrVal);
            }
            return retorno;
        }

        /// <summary>
        /// Upserts one validity row per sector code. Each item is saved immediately, so for the
        /// input [A, empty code], A is committed and the method then throws on the second item.
        /// </summary>
        public bool SetarValidadeOrcamento(List<DTOStrVal> listStrVal)
        {
            using SmartDbContext smartDbContext = _smartDbContext.CreateDbContext();

            foreach (var item in listStrVal)
            {
                if (item.StrCod.IsNullOrEmpty())
                {
                    throw new SmartWarningException("É necessário informar o codigo do setor.");
                }
                // The existing row for the code is updated; if there is none, a new row is added
                // with the given day count.
                StrVal strVal = smartDbContext.StrVals.Where(x => x.StrCod == item.StrCod).FirstOrDefault();
                if (strVal == null)
                {
                    strVal = new StrVal();
                    strVal.StrCod = item.StrCod;
                    strVal.NumDiasVal = item.NumDiasVal;
                    smartDbContext.Add(strVal);
                }
                else
                {
                    strVal.NumDiasVal = item.NumDiasVal;
                    smartDbContext.Update(strVal);
                }
                smartDbContext.SaveChanges();
            }
            return true;
        }

        /// <summary>
        /// Busca os ini de acordo com a lista.
        /// </summary>
        /// <param name="dtoIni">Lista de informações com sessão e parametro parametros para busca.</param>
        public List<DTOIni> BuscarIniLote(List<DTOIni> dtoIni)
        {
            // Calls Buscar for each entry, so one entry missing its section or parameter throws
            // and no list is returned.
            var retorno = new List<DTOIni>();
            foreach (var item in dtoIni)
            {
                retorno.Add(Buscar(item));
            }
            return retorno;

        }

        public List<DTOAtalhoMenu> BuscarAtalhosMenu(string grpCod) //grpcod pode ser vazio/null, buscando qual grupo do user logado retrona os atalhos
        {
            using (SmartDbContext context = _smartDbContext.CreateDbContext())
            {
                // Joins shortcuts to smk on both code and type, and to grp on the group code,
                // filtered by a single group code.
                string query = @"SELECT
                                grp.grp_cod as GrpCod,
                                grp.grp_descr as GrpDescr,
                                smk.smk_cod as SmkCod,
                                smk.smk_tipo as SmkTipo,
                                smk.smk_rot as SmkRot
                            FROM atl_grp_smk AS atl
                            INNER JOIN smk ON
                                atl.smk_cod = smk.smk_cod AND
                                atl.smk_tipo = smk.smk_tipo
                            INNER JOIN grp ON
                                atl.grp_cod = grp.grp_cod
                            WHERE grp.grp_cod = @grpCodParam";

                DynamicParameters parameters = new DynamicParameters();
                var param = "";
                // An explicit group code takes precedence. Otherwise the group of the user whose
                // login equals claim.Usuario is used, and if no such user exists the parameter is
                // null.
                if (!string.IsNullOrEmpty(grpCod))
                {
                    param = grpCod;
                }
                else
                {
                    var session = context.Usrs.Where(u => u.UsrLogin == claim.Usuario).FirstOrDefault();
                    param = session?.UsrGrp;
                }
                parameters.Add("@grpCodParam", param);
                var queryResults = _databaseSmart.QueryDynamic<dynamic>(query, parameters);
                var atlList = queryResults.Select(item => new DTOAtalhoMenu
                {
                    GrpCod = item.GrpCod,
                    GrpDescr = item.GrpDescr,
                    SmkCod = item.SmkCod,
                    SmkTipo = item.SmkTipo,
                    SmkRot = item.SmkRot,
                }).ToList();

                return atlList;
            }
        }

        public List<DTOAtalhoMenu> SalvarAtalhosMenu(List<DTOAtalhoMenu> atalhos)
        {
            using (SmartDbContext context = _smartDbContext.CreateDbContext())
            {
                var grpCod = "";
                // Requires every entry to carry the same GrpCod as the first; for example, groups
                // G1, G1, G2 throw at index 2 before anything is removed.
                for (int i = 0; i < atalhos.Count; i++)
                {
                    if (i > 0 && atalhos[i].GrpCod != grpCod)
                    {
                        throw new SmartWarningException("Só é permitido salvar dados de um mesmo grupo simultaneamente");
                    }
                    grpCod = atalhos[i].GrpCod;
                }

                // An empty list has no atalhos[0] to take the group from, so nothing is saved and
                // the empty list is returned; it cannot be used to clear a group.
                if (atalhos.Count == 0)
                {
                    return atalhos;
                }
                // Saving replaces the group: all of its existing shortcuts are loaded here for
                // removal, and the given list is then added in their place.
                var oldData = context.AtlGrpSmks.Where(a => a.GrpCod == atalhos[0].GrpCod).ToList();

                context.RemoveRange(oldData);

                foreach (var item in atalhos)
                {
                    if (item != null)
                    {
                        // Each DTO is mapped onto an AtlGrpSmk entity before being added to the
                        // context.
                        var newData = item.Map<DTOAtalhoMenu, AtlGrpSmk>();
                        context.Add(newData);
                    }
                }

                // A single SaveChanges commits the removals and the inserts together.
                context.SaveChanges();

                // The input list is returned as given, not reloaded from the database.
                return atalhos;
            }
        }
    }

}
