/*
 * Shared base for business classes. The constructor stores the injected database contexts and
 * services and builds helper objects over those contexts. It then copies the request's claim into
 * the RTF, Ini and Auditoria helpers whenever they lack a user. With a claim present, the time
 * zone helper is set from the decoded request Str; without one it gets "999". SyncFusion is built
 * after RTF has its claim, and MsgCorreio receives the claim field, which stays null when the
 * request has none. VerificaIdadeExame checks a patient's age against a service's age limits and
 * builds or extends a warning message.
 */
using Smart.Business.UTIL;
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Interface;
using Smart.Database.Models;
using System;
using System.Linq;
using Smart.Business.DTO.Smk;
using Smart.Business.Service;
using Smart.Database.Service;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.IdentityModel.Tokens;
using Smart.Business.Extensions;

namespace Smart.Business.BLL
{
    public class BLL
    {

        protected ConexaoBanco _conexaobanco;

        /// <summary>
        /// Set from the request claim in the constructor; it remains null when the request carries
        /// no claim.
        /// </summary>
        public ClaimsSmart claim;
        protected RTF _rtf;
        protected SyncFusion _syncFusion;
        protected SmartDbServiceContext _smartDbServiceContext;
        protected SmartDbIniContext _smartDbIniContext;
        protected FusoHorario _fusoHorario;
        protected Tempo _tempo;
        protected Auditoria _auditoria;
        protected MsgCorreio _msgCorreio;
        protected ContadorTabela _contadorTabela;
        protected Ini _ini;
        protected readonly IServiceProvider _serviceProvider;
        protected readonly DatabaseSmart _databaseSmart;
        protected readonly SmartDbContextFactory _dbFactory;
        protected readonly InfoBancoService _infoBancoService;
        protected IRequestContext _requestContext;
        protected readonly IMemoryCache _memoryCache;
        private readonly SmartDbAudContext _smartDbAudContext;


        /// <summary>
        /// The three text parts make up the warning. The final part also serves as the anchor where
        /// VerificaIdadeExame inserts further service lines into a message passed back in.
        /// </summary>
        private string _textoVerificaIdadeExameParteInicial = "Itens incompatíveis com a idade do paciente,\n";
        private string _textoVerificaIdadeExameParteCentral = "Os seguintes serviços não atendem à faixa etária permitida:\n\n";
        private string _textoVerificaIdadeExameParteFinal = "Por favor, revise os serviços selecionados de acordo com a idade do paciente";

        public BLL(SmartDbAudContext smartDbAudContext, SmartDbServiceContext smartDbServiceContext, SmartDbIniContext smartDbIniContext, InfoBancoService infoBancoService, DatabaseSmart databaseSmart, IServiceProvider serviceProvider, SmartDbContextFactory dbFactory, RTF rtf, IRequestContext requestContext, IMemoryCache memoryCache)
        {
            _smartDbServiceContext = smartDbServiceContext;
            _smartDbAudContext = smartDbAudContext;
            _memoryCache = memoryCache;
            _requestContext = requestContext;
            _infoBancoService = infoBancoService;
            _serviceProvider = serviceProvider;
            _databaseSmart = databaseSmart;
            _dbFactory = dbFactory;
            _smartDbIniContext = smartDbIniContext;
            _rtf = rtf;
            _conexaobanco =  null;

            _tempo = new Tempo();
            _contadorTabela = new ContadorTabela(_smartDbServiceContext);
            _auditoria = new Auditoria(_smartDbAudContext, _smartDbServiceContext, _memoryCache);
            _ini = new Ini(_smartDbIniContext, _requestContext.ClaimSmart);

            // Created before the claim check so that both branches can call SetUtc on it.
            _fusoHorario = new FusoHorario(_smartDbServiceContext, _memoryCache);
            if (_requestContext is not null && _requestContext.ClaimSmart is not null)
            {
                claim = _requestContext.ClaimSmart;
                
                string str = _requestContext.Str.TryDecode();
                _fusoHorario.SetUtc(str);

                // An existing claim with a user is kept; only a missing claim or one with an empty
                // Usuario is replaced.
                if (_rtf._claim is null || _rtf._claim.Usuario.IsNullOrEmpty())
                {
                    _rtf.SetClaim(_requestContext.ClaimSmart);
                }

                if (_ini._claimsSmart is null || _ini._claimsSmart.Usuario.IsNullOrEmpty())
                {
                    _ini._claimsSmart = _requestContext.ClaimSmart;
                }

                if (_auditoria._claimsSmart is null || _auditoria._claimsSmart.Usuario.IsNullOrEmpty())
                {
                    _auditoria._claimsSmart = _requestContext.ClaimSmart;
                }
            }
            else
            {
                _fusoHorario.SetUtc("999");
            }
            // Built after the block above so RTF already holds the request claim when it is handed
            // over.
            _syncFusion = new SyncFusion(_rtf);

            // Receives the claim field, so it gets null when the request had no claim.
            _msgCorreio = new MsgCorreio(_memoryCache, _smartDbServiceContext, claim, _contadorTabela);

        }

        // Métodos para serem usados por todos os projetos que consomem esse

        public FusoHorario GetFusoHorario()
        {
            return _fusoHorario;
        }
        /// <summary>
        /// Returns retornoVerifIdadeExame unchanged when the service is not found or the age fits.
        /// Otherwise it returns a fresh warning, or, if retornoVerifIdadeExame already holds one,
        /// that text with the new service line inserted before the closing sentence. Calling it
        /// once per service therefore accumulates a single message.
        /// </summary>
        public string VerificaIdadeExame(int pacReg, string smkCod, string smkTipo, short? hspNum, string retornoVerifIdadeExame = "")
        {
            // The code reads 999 as no upper limit, so a service with minimum 0 and maximum 999 is
            // never checked in years.
            int apm = 999;
            bool isVerificar = true;
            string resultValidator = " - Faixa etária permitida: ";
            string textoIdadeInformada = "Idade informada: ";
            var pac = _smartDbServiceContext.Pacs.Where(x => x.PacReg == pacReg).FirstOrDefault();
            // A missing birth date is replaced by 1900-01-01, which gives a large age in years.
            int idade = Idade.CalcularIdade((DateTime)(pac.PacNasc ?? Convert.ToDateTime("1900-01-01")));

            // Although written as a left join, the where clause compares with c.CtfCod, so only
            // services with a matching Ctf row come back, and only the first match is used.
            var smks = (from smk in _smartDbServiceContext.Smks
                        join ctf in _smartDbServiceContext.Ctfs on new { a = smk.SmkCtf, b = smk.SmkTipo } equals new { a = ctf.CtfCod, b = ctf.CtfTipo } into joinedCtf
                        from c in joinedCtf.DefaultIfEmpty()
                        where smk.SmkCtf == c.CtfCod && smk.SmkCod == smkCod && smk.SmkTipo == smkTipo
                        select new
                        {
                            SmkCod = smk.SmkCod,
                            SmkTipo = smk.SmkTipo,
                            SmkIdadeMin = smk.SmkIdadeMin,
                            SmkIdadeMax = smk.SmkIdadeMax,
                            SmkIdadeMinDias = smk.SmkIdadeMinDias,
                            SmkIdadeMaxDias = smk.SmkIdadeMaxDias,
                            SmkNome = smk.SmkNome,
                        }).AsNoTracking().FirstOrDefault();

            // Example: SmkIdadeMin 18, SmkIdadeMax 999 and age 10 fail the range and produce "a
            // partir de 18 ano(s)".
            if (smks != null && (smks.SmkIdadeMin != 0 || smks.SmkIdadeMax != apm) &&
                ((idade < smks.SmkIdadeMin || idade > smks.SmkIdadeMax)))
            {
                //verifica idade informação 
                if (isVerificar)
                {
                    // A null hspNum makes this comparison false, so no stay lookup is made.
                    if (hspNum > 0)
                    {
                        var hsp = _smartDbServiceContext.Hsps.Where(x => x.HspNum == hspNum && x.HspPac == pacReg).AsNoTracking().FirstOrDefault();
                        if (hsp != null)
                        {
                            int codHsp = Convert.ToInt32(hsp.HspSusCritGestor);
                            // When the stay's HspSusCritGestor falls in one of these four ranges,
                            // the year check produces no message for this service.
                            if ((codHsp >= 8 && codHsp <= 11) || (codHsp >= 16 && codHsp <= 19) || (codHsp >= 40 && codHsp <= 43) || (codHsp >= 48 && codHsp <= 51))
                            {
                                isVerificar = false;
                            }
                        }
                    }
                }
                // If the check is skipped here, execution still reaches the day check below, which
                // can still report a patient aged 0 by days.
                if (isVerificar)
                {
                    textoIdadeInformada += $"{idade} ano(s).\n\n";
                    // Picks the wording: only a minimum, only a maximum, or both bounds. For
                    // example, minimum 0 and maximum 12 gives "até 12 ano(s)".
                    if (smks.SmkIdadeMin != 0 && smks.SmkIdadeMax == apm)
                    {
                        resultValidator += $"a partir de {smks.SmkIdadeMin} ano(s)";
                    }
                    else if (smks.SmkIdadeMin == 0 && smks.SmkIdadeMax != apm)
                    {
                        resultValidator += $"até {smks.SmkIdadeMax} ano(s)";
                    }
                    else
                    {
                        resultValidator += $"{smks.SmkIdadeMin} a {smks.SmkIdadeMax} ano(s)";
                    }

                    string displayValidator = $"Serviço {smks.SmkCod.Trim()} | {smks.SmkNome.Trim()} " + resultValidator + "\n\n";
                    // An incoming message gets this service line inserted just before its closing
                    // sentence instead of a second full warning.
                    if (!string.IsNullOrEmpty(retornoVerifIdadeExame))
                    {
                        return retornoVerifIdadeExame.Replace(_textoVerificaIdadeExameParteFinal, displayValidator + _textoVerificaIdadeExameParteFinal);
                    }

                    return (_textoVerificaIdadeExameParteInicial + textoIdadeInformada + _textoVerificaIdadeExameParteCentral + displayValidator + _textoVerificaIdadeExameParteFinal).ToString();
                }
            }

            /* Caso a idade do paciente está com valor 0, vamos fazer a verificação novamente por dias
             * O trecho baixo vai verificar a idade do paciente em dias */
            if (smks != null && idade == 0)
            {
                // Age in days since birth, measured against the local date; a patient born 10 days
                // ago gives 10.
                int idadeEmDias = (DateTime.Now.Date - pac.PacNasc.Value).Days;
                textoIdadeInformada += $"{idadeEmDias} dia(s).\n\n";

                // Example: 10 days against SmkIdadeMinDias 30 returns "a partir de 30 dia(s)".
                if (idadeEmDias < smks.SmkIdadeMinDias)
                {
                    resultValidator += $"a partir de {smks.SmkIdadeMinDias} dia(s)";
                    string displayValidatorMinDias = $"Serviço {smks.SmkCod.Trim()} | {smks.SmkNome.Trim()} " + resultValidator + "\n\n";
                    if (!string.IsNullOrEmpty(retornoVerifIdadeExame))
                    {
                        return retornoVerifIdadeExame.Replace(_textoVerificaIdadeExameParteFinal, displayValidatorMinDias + _textoVerificaIdadeExameParteFinal);
                    }

                    return (_textoVerificaIdadeExameParteInicial + textoIdadeInformada + _textoVerificaIdadeExameParteCentral + displayValidatorMinDias + _textoVerificaIdadeExameParteFinal).ToString();
                }
                else if (idadeEmDias > smks.SmkIdadeMaxDias)
                {
                    // Exceeding SmkIdadeMaxDias is reported only when the year limits are the
                    // default 0 and 999; otherwise this branch returns nothing itself.
                    if (smks.SmkIdadeMin == 0 && smks.SmkIdadeMax == apm)
                    {
                        resultValidator += $"até {smks.SmkIdadeMaxDias} dia(s)";
                        string displayValidatorMaxDias = $"Serviço {smks.SmkCod.Trim()} | {smks.SmkNome.Trim()} " + resultValidator + "\n\n";
                        if (!string.IsNullOrEmpty(retornoVerifIdadeExame))
                        {
                            return retornoVerifIdadeExame.Replace(_textoVerificaIdadeExameParteFinal, displayValidatorMaxDias + _textoVerificaIdadeExameParteFinal);
                        }

                        return (_textoVerificaIdadeExameParteInicial + textoIdadeInformada + _textoVerificaIdadeExameParteCentral + displayValidatorMaxDias + _textoVerificaIdadeExameParteFinal).ToString();
                    }
                }
            }

            // Reached when no rule fired, so the incoming message, possibly empty, is passed back
            // as is.
            return retornoVerifIdadeExame;
        }

    }
}
