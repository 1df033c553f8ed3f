/*
 * Reads patient, provider, company, city, diagnosis-code and configuration data through the
 * database context, projecting several of them into DTOs, and stages prescription, document and
 * receipt entities for insertion or removal. Each read is a single query that mostly returns the
 * first match or null, and a few return null without querying when the key is null or empty.
 * Writes only change the context's tracked state. Nothing reaches the database until
 * SalvarAlteracoesAsync commits through the unit of work, so callers add or remove entities first
 * and then call it.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.Empresa;
using Smart.Application.DTO.Paciente;
using Smart.Application.DTO.Prestador;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public class ReceitaMevoRepository : IReceitaMevoRepository
    {
        private readonly SmartDbContext _context;
        /// <summary>
        /// Used only by SalvarAlteracoesAsync to persist the changes staged on _context.
        /// </summary>
        private readonly IUnitOfWork _unitOfWork;

        public ReceitaMevoRepository(SmartDbContext context, IUnitOfWork unitOfWork)
        {
            _context = context;
            _unitOfWork = unitOfWork;
        }

        #region Leitura (Queries)

        /// <summary>
        /// Returns one patient by registration number as a DTO, or null when none matches. There is
        /// no AsNoTracking, but projecting into a non-entity DTO is not tracked by EF Core anyway.
        /// </summary>
        public async Task<DTOPaciente?> BuscarPacienteParaMevoAsync(int pacReg)
        {
            return await _context.Pacs
                .Where(x => x.PacReg == pacReg)
                .Select(p => new DTOPaciente
                {
                    PacReg = p.PacReg,
                    PacCdeCod = p.PacCdeCod,
                    PacNasc = p.PacNasc,
                    PacNomeMae = p.PacNomeMae,
                    PacPeso = p.PacPeso,
                    PacAlt = p.PacAlt,
                    PacSexo = p.PacSexo,
                    PacNome = p.PacNome,
                    PacNumcpf = p.PacNumcpf,
                    PacEnd = p.PacEnd,
                    PacCompExtra = p.PacCompExtra,
                    PacComp = p.PacComp,
                    PacCep = p.PacCep,
                    PacUf = p.PacUf,
                    PacCelular = p.PacCelular,
                    PacEmail = p.PacEmail
                })
                .FirstOrDefaultAsync();
        }

        public async Task<DTOPrestador?> BuscarPrestadorParaMevoAsync(int psvCod)
        {
            return await _context.Psvs.AsNoTracking()
                .Where(x => x.PsvCod == psvCod)
                .Select(psv => new DTOPrestador
                {
                    PsvCod = psv.PsvCod,
                    PsvNome = psv.PsvNome,
                    PsvCpf = psv.PsvCpf,
                    PsvSexo = psv.PsvSexo,
                    PsvEmail = psv.PsvEmail,
                    PsvCrm = psv.PsvCrm,
                    PsvConselho = psv.PsvConselho,
                    PsvCidUf = psv.PsvCidUf,
                    PsvUf = psv.PsvUf
                })
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// A null code returns null without a database round trip. Otherwise it returns the
        /// matching city's name, or null when no city has that code.
        /// </summary>
        public async Task<string?> BuscarNomeCidadeAsync(decimal? cdeCod)
        {
            if (cdeCod == null) return null;
            return await _context.Cdes
                .Where(x => x.CdeCod == cdeCod)
                .Select(c => c.CdeNome)
                .FirstOrDefaultAsync();
        }

        public async Task<DTOEmpresa?> BuscarEmpresaAsync(int? empCod)
        {
            if (empCod == null) return null;
            return await _context.Emps.AsNoTracking()
                .Where(x => x.EmpCod == empCod)
                .Select(e => new DTOEmpresa
                {
                    EmpEndTpLog = e.EmpEndTpLog,
                    EmpCdeCod = e.EmpCdeCod,
                    EmpEnd = e.EmpEnd,
                    EmpEndNum = e.EmpEndNum,
                    EmpEndBairro = e.EmpEndBairro,
                    EmpUfeSigla = e.EmpUfeSigla,
                    EmpCep = e.EmpCep,
                    EmpRazSoc = e.EmpRazSoc,
                    EmpFone = e.EmpFone
                })
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// An empty key is treated like null and skips the query.
        /// </summary>
        public async Task<string?> BuscarTipoLogradouroAsync(string? chaveTipo)
        {
            if (string.IsNullOrEmpty(chaveTipo)) return null;
            return await _context.CepTits
                .Where(x => x.ChaveTipo == chaveTipo)
                .Select(tpLog => tpLog.NomeTipo)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Returns every diagnosis code linked to the patient. A null code becomes an empty string,
        /// so the list can hold "" entries, and a patient with no codes gives an empty list.
        /// </summary>
        public async Task<List<string>> BuscarCidPacienteAsync(int pacReg)
        {
            return await _context.PacCids
                .Where(x => x.PacReg == pacReg)
                .Select(x => x.CidCodigo ?? "")
                .ToListAsync();
        }

        /// <summary>
        /// Loads both integration parameter IDs for the given sector whatever their value, so the
        /// caller must check StrPValor itself.
        /// </summary>
        public async Task<List<StrParm>> BuscarConfigMevoSetorAsync(string setor)
        {
            return await _context.StrParms
                .Where(x => (x.StrPId == "INTEGRACAO_NEXODATA" || x.StrPId == "INTEGRACAO_NEXODATA_EXIGIR_CERT_DIGITAL") && x.StrPStrCod == setor)
                .ToListAsync();
        }

        /// <summary>
        /// Returns the enabling parameter rows whose value is "S", across all sectors.
        /// </summary>
        public async Task<List<StrParm>> BuscarIntegracaoMevoAsync()
        {
            return await _context.StrParms
                .Where(x => x.StrPId == "INTEGRACAO_NEXODATA" && x.StrPValor == "S")
                .ToListAsync();
        }

        /// <summary>
        /// Joins parameters to Stus on the sector code and keeps the user's row. The
        /// certificate-requirement parameter is returned only when it is "S" for that user's
        /// sector, and null otherwise. The result is tracked because AsNoTracking is not applied.
        /// </summary>
        public async Task<StrParm?> BuscarCertDigitalMevoUsuarioAsync(string usuario)
        {
            return await _context.StrParms
                .Join(_context.Stus,
                    strParm => strParm.StrPStrCod,
                    stu => stu.StuStrCod,
                    (strParm, stu) => new { strParm, stu })
                .Where(h => h.stu.StuUsrLogin == usuario && h.strParm.StrPValor == "S" && h.strParm.StrPId == "INTEGRACAO_NEXODATA_EXIGIR_CERT_DIGITAL")
                .Select(h => h.strParm)
                .FirstOrDefaultAsync();
        }

        public async Task<NexoPsc?> BuscarNexoPscAsync(int idPrescricao)
        {
            return await _context.NexoPscs
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.NexoPscId == idPrescricao);
        }

        /// <summary>
        /// Links the user to a provider through UsrPsv. Returns null when the login is unknown or
        /// its UsrPsv matches no provider.
        /// </summary>
        public async Task<Psv?> BuscarPrestadorPorUsuarioAsync(string usrLogin)
        {
            return await _context.Usrs
                .Join(_context.Psvs,
                    u => u.UsrPsv,
                    p => p.PsvCod,
                    (u, p) => new { u, p })
                .Where(h => h.u.UsrLogin == usrLogin)
                .Select(h => h.p)
                .AsNoTracking()
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// An empCod of 0 removes the company filter, so a mapping stored under any company may be
        /// returned. For example, empCod 5 only matches rows with DpvEmpCod 5, while 0 matches rows
        /// for 5, 7 or 0 alike.
        /// </summary>
        public async Task<string?> BuscarDeParaAsync(string dprCod, string codExterno, string intBkoCodigo, int empCod)
        {
            return await _context.Dpvs.AsNoTracking()
                .Where(x => x.DpvDprCod == dprCod &&
                            x.DpvCodExterno == codExterno &&
                            x.DpvDprIntBkoCodigo == intBkoCodigo &&
                            (x.DpvEmpCod == empCod || empCod == 0))
                .Select(x => x.DpvCodInterno)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Unlike BuscarDeParaAsync with 0, this matches only rows stored under company 0.
        /// </summary>
        public async Task<string?> BuscarDeParaEmpresaZeroAsync(string dprCod, string codExterno, string intBkoCodigo)
        {
            return await _context.Dpvs.AsNoTracking()
                .Where(x => x.DpvDprCod == dprCod &&
                            x.DpvCodExterno == codExterno &&
                            x.DpvDprIntBkoCodigo == intBkoCodigo &&
                            x.DpvEmpCod == 0)
                .Select(x => x.DpvCodInterno)
                .FirstOrDefaultAsync();
        }

        public async Task<Smk?> BuscarSmkPorCodigoAsync(string smkCod)
        {
            return await _context.Smks.AsNoTracking()
                .FirstOrDefaultAsync(x => x.SmkCod == smkCod);
        }

        #endregion

        #region Escrita (Commands e Persistência)

        /// <summary>
        /// AddAsync only marks the entity as Added. The insert happens when SalvarAlteracoesAsync
        /// commits.
        /// </summary>
        public async Task AdicionarNexoPscAsync(NexoPsc nexoPsc)
        {
            await _context.NexoPscs.AddAsync(nexoPsc);
        }

        public async Task AdicionarNexoDocAsync(NexoDoc nexoDoc)
        {
            await _context.NexoDocs.AddAsync(nexoDoc);
        }

        public async Task AdicionarNexoReceitaAsync(NexoReceita nexoReceita)
        {
            await _context.NexoReceitas.AddAsync(nexoReceita);
        }

        /// <summary>
        /// Clearing the change tracker first discards every pending, unsaved change in this
        /// context, including entities added through the Adicionar methods, so only the rows loaded
        /// here are marked for deletion. Receipts are selected by prescription ID, documents by
        /// their own ID equal to the prescription ID, and then the prescription itself. Nothing is
        /// deleted until SalvarAlteracoesAsync runs.
        /// </summary>
        public async Task RemoverNexoAsync(int idPrescricao)
        {
            _context.ChangeTracker.Clear();
            _context.NexoReceitas.RemoveRange(await _context.NexoReceitas.Where(x => x.NexoReceitaNexoPscId == idPrescricao).ToListAsync());
            _context.NexoDocs.RemoveRange(await _context.NexoDocs.Where(x => x.NexoDocId == idPrescricao).ToListAsync());
            _context.NexoPscs.RemoveRange(await _context.NexoPscs.Where(x => x.NexoPscId == idPrescricao).ToListAsync());
        }

        /// <summary>
        /// Persists everything staged by the Adicionar and Remover methods in one commit.
        /// </summary>
        public async Task SalvarAlteracoesAsync()
        {
            await _unitOfWork.CommitAsync();
        }
        #endregion
    }
}
