/*
 * Reads sector records from the database context and maps them to reception DTOs. Sectors can be
 * filtered by code, name or free text, or picked by the sector linked to a user's login. It also
 * resolves a sector to one that carries a company code, checks a convênio flag on Ssc rows and
 * lists non-deleted reasons of one type. Through the Ini helper it reads and writes four "CONSULT"
 * print settings, with "N" used for missing values. The database queries here are no-tracking
 * reads; writes happen only through Ini in AtualizaConfiguracao.
 */
using Dapper;
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.Motivo;
using Smart.Application.DTO.Recepcao;
using Smart.Application.DTO.Usuario;
using Smart.Application.Extensao;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Mapper.Setor;
using Smart.Application.ServiceUtil;
using Ini = Smart.Application.ServiceUtil.Ini;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public partial class RecepcaoRepository : IRecepcaoRepository
    {
        private readonly SmartDbContext _context;
        private readonly Ini _ini;
        public RecepcaoRepository(SmartDbContext context, Ini ini)
        {
            _context = context;
            _ini = ini;

        }

        public async Task<List<DTORecepcao>> BuscarRecepcao(DTORecepcao str, string busca)
        {
            // The filters below are combined with AND, so an empty StrCod, empty StrNome and empty
            // busca return every Str row.
            IQueryable<Str>? query = _context.Strs.AsQueryable();

            if (!string.IsNullOrEmpty(str.StrCod))
            {
                // The DTO's StrCod is compared with the entity's StrCodorg column, not with
                // StrCod.
                query = query.Where(s => s.StrCodorg == str.StrCod);
            }

            if (!string.IsNullOrEmpty(str.StrNome))
            {
                // Lowercasing both sides makes this a case-insensitive substring match on the
                // name.
                query = query.Where(s => s.StrNome.ToLower().Contains(str.StrNome.ToLower()));
            }

            if (!string.IsNullOrEmpty(busca))
            {
                // busca is trimmed and matched, ignoring case, as a substring of either the name
                // or the code; for example " ab " matches a code "XAB1".
                query = query
                    .Where(x => x.StrNome.ToUpper().Contains(busca.Trim().ToUpper())
                                || x.StrCod.ToUpper().Contains(busca.Trim().ToUpper()));
            }

            // Rows are loaded into memory first because StrDTORecepcao.ToDto runs on materialized
            // entities.
            var result = await query.AsNoTracking().ToListAsync();
            List<DTORecepcao> listRecep = new List<DTORecepcao>();
            foreach (var item in result)
            {
                 listRecep.Add(StrDTORecepcao.ToDto(item));                      
            }
            return listRecep;
        }

        public async Task<List<DTORecepcao>> BuscarRecepcaoPorUsuario(string login)
        {
            var strSetores = await BuscarStrPorUsuario(login);

            // Only the sector names (B) are used and the codes are dropped; if the login has no
            // linked sector this list is empty, Any is false and the result is empty.
            var nomesSetores = strSetores.Select(x => x.B).ToList();
            // A row qualifies when its name contains any of the user's sector names, ignoring
            // case, and its StrIndMstr is "s" after trimming and lowercasing.
            var res = await _context.Strs.Where(x => nomesSetores.Any(n => x.StrNome.ToLower().Contains(n.ToLower())) && x.StrIndMstr.ToLower().Trim() == "s").AsNoTracking().ToListAsync();
            List<DTORecepcao> listRecep = new List<DTORecepcao>();
            foreach (var item in res)
            {
                listRecep.Add(StrDTORecepcao.ToDto(item));
            }
            return listRecep;
        }

        /// <summary>
        /// Setor do usuário (USR_STR_COD), como pares A = código e B = nome do setor.
        /// </summary>
        private async Task<List<(string A, string B)>> BuscarStrPorUsuario(string login)
        {
            // An inner join, so a user whose UsrStrCod matches no Str row yields no pairs, and
            // several matching user rows yield several pairs.
            var setores = await (from u in _context.Usrs
                                 join s in _context.Strs on u.UsrStrCod equals s.StrCod
                                 where u.UsrLogin == login
                                 select new { s.StrCod, s.StrNome }).AsNoTracking().ToListAsync();
            return setores.Select(x => (x.StrCod, x.StrNome)).ToList();
        }

        public async Task<Str> BuscarUnidadeSetor(string strCod)
        {
            // A missing code raises a warning rather than an error.
            var result = await _context.Strs.AsNoTracking().FirstOrDefaultAsync(x => x.StrCod == strCod)
                         ?? throw new SmartWarningException("O Código do setor informado não foi encontrado.");

            // A sector with neither a company code nor a parent code cannot be resolved, so it is
            // rejected as an error.
            if (!result.StrEmpCod.HasValue && result.StrStrCod == null)
                throw new SmartErrorException("O Código do setor informado não possui vinculo com nenhuma empresa.");

            // A sector with its own company code is returned as is.
            if (result.StrEmpCod.HasValue)
                return result;

            // Only one level of StrStrCod is followed, and the parent is returned even if its own
            // StrEmpCod is empty.
            var resultadoFinal = await _context.Strs.AsNoTracking().FirstOrDefaultAsync(x => x.StrCod == result.StrStrCod)
                ?? throw new SmartWarningException("Setor vinculado à empresa não encontrado.");

            return resultadoFinal;
        }
        public async Task<bool> VerificaSistemaS()
        {
            // True when any Ssc row has the flag "S", ignoring case and surrounding spaces.
            return await _context.Ssc.AsNoTracking().AnyAsync(x => x.SscIndConvenio.Trim().ToUpper() == "S");
        }

        public async Task<List<DTOMotivos>> BuscaMotivos(string motTipo)
        {
            // Logically deleted rows ("S") are excluded; for type "MCM" the code must also be
            // non-null and at most 3 characters after trimming, so "12 " is kept and "1234" is
            // dropped.
            var query = await _context.Mots
                .Where(mot => mot.MotDelLogica != "S" && mot.MotTipo == motTipo && (motTipo != "MCM" || (mot.MotCod != null && mot.MotCod.Trim().Length <= 3)))
                .Select(mot => new DTOMotivos
                {
                    MotTipo = mot.MotTipo,
                    MotCod = mot.MotCod,
                    MotDescr = mot.MotDescr,
                    MotIndObsObrig = mot.MotIndObsObrig,
                    MotDelLogica = mot.MotDelLogica
                })
                .AsNoTracking()
                .ToListAsync();

            return query;
        }
        public async Task<DTOConfigImpressao> BuscaConfiguracao(string usrLogin)
        {
            // Each key is read from the "CONSULT" section, with "N" passed as the default
            // argument.
            var pedIntExt = await _ini.GetIni("CONSULT", "PED_INT_EXT_SEPARADO", "N"); 
            var pedInt = await _ini.GetIni("CONSULT", "PED_EXAME_IMP_PED_INT", "N");
            var pedExt = await _ini.GetIni("CONSULT", "PED_EXAME_IMP_PED_EXT", "N");
            var separaTipo = await _ini.GetIni("CONSULT", "PED_EXAME_QUEBRA_TIPO", "N");

            return new DTOConfigImpressao {
               configSeparaIntExt = pedIntExt,
               configPedInt = pedInt,
               configPedExt = pedExt,
               configSeparaTipo = separaTipo,
            };
        }
        public async Task<DTOConfigImpressao> AtualizaConfiguracao(DTOConfigImpressao impressao)
        {
            // Null fields are stored as "N", and each key is saved together with a description
            // text.
            await _ini.AtualizaIniHost("CONSULT", "PED_INT_EXT_SEPARADO", "Separa pedido int e ext", impressao.configSeparaIntExt ?? "N", "N");
            await _ini.AtualizaIniHost("CONSULT", "PED_EXAME_IMP_PED_INT", "Separa pedido interno", impressao.configPedInt ?? "N", "N");
            await _ini.AtualizaIniHost("CONSULT", "PED_EXAME_IMP_PED_EXT", "Separa pedido externo", impressao.configPedExt ?? "N", "N");
            await _ini.AtualizaIniHost("CONSULT", "PED_EXAME_QUEBRA_TIPO", "Separa pedido por tipo", impressao.configSeparaTipo ?? "N", "N");

            // The values are read back after writing, so the returned DTO reflects what is stored
            // rather than the input object.
            var pedIntExt = await _ini.GetIni("CONSULT", "PED_INT_EXT_SEPARADO", "N"); 
            var pedInt = await _ini.GetIni("CONSULT", "PED_EXAME_IMP_PED_INT", "N");
            var pedExt = await _ini.GetIni("CONSULT", "PED_EXAME_IMP_PED_EXT", "N");
            var separaTipo = await _ini.GetIni("CONSULT", "PED_EXAME_QUEBRA_TIPO", "N");

            return new DTOConfigImpressao
            {
                configSeparaIntExt = pedIntExt,
                configPedInt = pedInt,
                configPedExt = pedExt,
                configSeparaTipo = separaTipo,
            };
        }
    }
}
