/*
 * Serves the reception screens: it searches sectors (`Str`), resolves the sector row that carries
 * a company link, and checks whether any `Ssc` row has the convenio flag set. It also lists
 * non-deleted motives of a given type, and reads or writes four print-separation flags in the
 * `CONSULT` section through the base class's `_ini`. Each database method creates its own
 * short-lived context from the injected factory and disposes it when the method returns, so no
 * query state survives between calls.
 */
using Smart.Business.DTO.Motivo;
using Smart.Business.DTO.Recepcao;
using Smart.Business.DTO.Usuario;
using Smart.Business.Extensao;
using Smart.Business.Service;
using Smart.Business.Service.Fuso;
using Smart.Business.UTIL;
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Interface;
using Smart.Database.Models;
using Smart.Database.Service;
using Smart.FlexSheet.Business.DTO.Pedido;
using Smart.FlexSheet.Business.DTO.Solicitacao;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Smart.Business.BLL.Recepcao
{
    public class BLLRecepcao : BLL
    {
        /// <summary>
        /// Holds a factory rather than a context; each database method below creates and disposes
        /// its own context per call.
        /// </summary>
        private readonly IDbContextFactory<SmartDbRecepcaoContext> _smartDbRecepcaoContext;

        public BLLRecepcao(
            IDbContextFactory<SmartDbRecepcaoContext> recepcaoContextFactory,
            RTF rtf,
            IServiceProvider serviceProvider,
            DatabaseSmart databaseSmart,
            SmartDbContextFactory dbFactory,
            InfoBancoService infoBancoService,
            IRequestContext iRequestContext,
            IMemoryCache memoryCache,
            SmartDbIniContext smartDbIniContext,
            SmartDbServiceContext smartDbServiceContext,
            SmartDbAudContext smartDbAudContext) :
            base(
                smartDbAudContext,
                smartDbServiceContext,
                smartDbIniContext,
                infoBancoService,
                databaseSmart,
                serviceProvider,
                dbFactory,
                rtf,
                iRequestContext,
                memoryCache)
        {
            _smartDbRecepcaoContext = recepcaoContextFactory;
        }

        /// <summary>
        /// Combines every non-empty filter with AND: the code must match exactly, the name is a
        /// case-insensitive substring, and `busca` may hit either name or code. For example, an
        /// empty `StrCod` with `StrNome` "lab" and a null `busca` returns every sector whose name
        /// contains "LAB" in any case. `str` itself must not be null, because its properties are
        /// read unconditionally.
        /// </summary>
        public List<DTORecepcao> BuscarRecepcao(DTORecepcao str, string busca)
        {
            using var _contexto = _smartDbRecepcaoContext.CreateDbContext();

            // Sectors without a code are never returned; with all filters empty, every coded
            // sector comes back.
            var q = _contexto.Strs
            .Where(s => s.StrCod != null);

            if (!string.IsNullOrEmpty(str.StrCod))
                q = q.Where(s => s.StrCod == str.StrCod);
            if (!string.IsNullOrEmpty(str.StrNome))
                q = q.Where(s => s.StrNome.ToLower().Contains(str.StrNome.ToLower()));
            if (!string.IsNullOrEmpty(busca))
            {
                q = q.Where(x => x.StrNome.ToUpper().Contains(busca.Trim().ToUpper())
                || x.StrCod.ToUpper().Contains(busca.Trim().ToUpper()));
            }
            var lista = new List<DTORecepcao>();

            // Rows are only mapped to DTOs before the context is disposed, so change tracking is
            // skipped.
            foreach (var x in q.AsNoTracking().ToList())
            {
                lista.Add(Mapper.Map<Str, DTORecepcao>(x));
            }
            return lista;
        }

        public Str BuscarUnidadeSetor(string strCod)
        {
            using var _contexto = _smartDbRecepcaoContext.CreateDbContext();

            var uniSetor = _contexto.Strs
                .Where(x => x.StrCod == strCod)
                .FirstOrDefault();

            // A sector with neither a company nor a parent sector is rejected here, before any
            // parent lookup.
            if (uniSetor.StrEmpCod == null & uniSetor.StrStrCod == null)
                throw new SmartErrorException("O Código do setor informado não possui vinculo com nenhuma empresa.");

            // A sector linked directly to a company is its own unit and is returned as is.
            if (uniSetor.StrEmpCod != null)
                return uniSetor;

            // Follows the parent code one level only; the parent row is returned without checking
            // its own company link, and it is null when no row has that code.
            var uniSetor2 = _contexto.Strs
                .Where(x => x.StrCod == uniSetor.StrStrCod)
                .FirstOrDefault();

            return uniSetor2;
        }

        /// <summary>
        /// Returns true as soon as one `Ssc` row has the flag "S" after trimming and upper-casing,
        /// so a stored " s " also counts.
        /// </summary>
        public async Task<bool> VerificaSistemaS()
        {
            await using var _contexto = _smartDbRecepcaoContext.CreateDbContext();

            return await _contexto.Ssc
                .AsNoTracking()
                .AnyAsync(x => x.SscIndConvenio.Trim().ToUpper() == "S");
        }

        /// <summary>
        /// Excludes logically deleted motives and matches the type exactly. For type "MCM" only,
        /// codes must also be non-null and at most three characters after trimming: "1234" is
        /// dropped, while " 12 " is kept.
        /// </summary>
        public List<DTOMotivos> BuscaMotivos(string motTipo)
        {
            using var _contexto = _smartDbRecepcaoContext.CreateDbContext();

            var estado = _contexto.Mots
                .Where(mot => mot.MotDelLogica != "S" && mot.MotTipo == motTipo && (motTipo != "MCM" || ((mot.MotCod != null && mot.MotCod.Trim().Length <= 3))))
                .Select(mot => new DTOMotivos
                {
                    MotTipo = mot.MotTipo,
                    MotCod = mot.MotCod,
                    MotDescr = mot.MotDescr,
                    MotIndObsObrig = mot.MotIndObsObrig,
                    MotDelLogica = mot.MotDelLogica
                })
                .AsNoTracking()
                .ToList();

            return estado;
        }

        public DTOConfigImpressao BuscaConfiguracao(string usrLogin)
        {
            // Each flag falls back to "N" when the key is absent.
            var configPedExtInt = _ini.GetIni("CONSULT", "PEDEXTINTS", "N");
            var configPedInt = _ini.GetIni("CONSULT", "PEDINT", "N");
            var configPedExt = _ini.GetIni("CONSULT", "PEDEXT", "N");
            var configSeparaTipo = _ini.GetIni("CONSULT", "PEDTIPO", "N");

            var configImprimir = new DTOConfigImpressao
            {
                configSeparaIntExt = configPedExtInt,
                configPedInt = configPedInt,
                configPedExt = configPedExt,
                configSeparaTipo = configSeparaTipo
            };

            return configImprimir;
        }

        /// <summary>
        /// Writes all four flags, storing "N" for any null property, then reads them back. The
        /// returned object therefore shows what the ini now holds rather than echoing the input.
        /// </summary>
        public DTOConfigImpressao AtualizaConfiguracao(DTOConfigImpressao impressao)
        {
            _ini.AtualizaIniUsr("CONSULT", "PEDEXTINTS", "Separa pedido int e ext", impressao.configSeparaIntExt ?? "N", "N");
            _ini.AtualizaIniUsr("CONSULT", "PEDINT", "Separa pedido interno", impressao.configPedInt ?? "N", "N");
            _ini.AtualizaIniUsr("CONSULT", "PEDEXT", "Separa pedido externo", impressao.configPedExt ?? "N", "N");
            _ini.AtualizaIniUsr("CONSULT", "PEDTIPO", "Separa pedido por tipo", impressao.configSeparaTipo ?? "N", "N");

            var configPedExtInt = _ini.GetIni("CONSULT", "PEDEXTINTS", "N");
            var configPedInt = _ini.GetIni("CONSULT", "PEDINT", "N");
            var configPedExt = _ini.GetIni("CONSULT", "PEDEXT", "N");
            var configSeparaTipo = _ini.GetIni("CONSULT", "PEDTIPO", "N");

            var configRetorno = new DTOConfigImpressao
            {
                configSeparaIntExt = configPedExtInt,
                configPedInt = configPedInt,
                configPedExt = configPedExt,
                configSeparaTipo = configSeparaTipo
            };

            return configRetorno;
        }

    }
}
