/*
 * Reads configuration values grouped by session and parameter code, and writes values stored for a
 * specific host. A value stored for the caller's host overrides the general one. The host comes
 * from the request context's claims through HostDaSessao, the repository does the lookups, and
 * IUnitOfWork commits the writes. GetIni tries the host row, then the general row, then the
 * caller's default; GetIniPadrao skips the host row; AtualizaIniHost updates or creates the host
 * row and then commits.
 */
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using System;
using System.Threading.Tasks;

namespace Smart.Application.ServiceUtil
{
    public class Ini : IIni
    {
        private readonly IRequestContext _requestContext;
        private readonly IIniRepository _iniRepository;
        private readonly IUnitOfWork _unitOfWork;

        public Ini(IUnitOfWork unitOfWork, IIniRepository iniRepository, IRequestContext requestContext)
        {
            _unitOfWork = unitOfWork;
            _iniRepository = iniRepository;
            _requestContext = requestContext;
        }

        /// <summary>
        /// Both codes are checked before any lookup, session first, so two empty codes report only
        /// the missing session. A host row wins only when its value is non-empty. A general row
        /// wins whenever it exists, even with a null or empty value, so valorDefault is used only
        /// when no general row is found. Example: host value "" and general value "10" give "10";
        /// host value "20" gives "20".
        /// </summary>
        public async Task<string> GetIni(string iniIngCod, string iniCod, string valorDefault)
        {
            if (_iniRepository == null)
            {
                throw new ArgumentNullException(nameof(_iniRepository));
            }
            if (string.IsNullOrEmpty(iniIngCod))
                throw new SmartWarningException("Sessão não informada.");
            else if (string.IsNullOrEmpty(iniCod))
                throw new SmartWarningException("Parametro não informado.");

            // HostDaSessao yields null when there is no request context or claim, and that null is
            // passed to the repository as is.
            IniHost? iniHost = await _iniRepository.GetObjIniHost(iniIngCod, iniCod, HostDaSessao());
            if (!string.IsNullOrEmpty(iniHost?.IniValor))
            {
                return iniHost.IniValor;
            }
            else
            {
                Smart.Domain.Entities.Ini? ini = await _iniRepository.GetObjIni(iniIngCod, iniCod);
                if (ini != null)
                {
                    return ini.IniValor;
                }
                else
                {
                    return valorDefault;
                }
            }
        }
        // Variação para quando se deseja ignorar o ini específico do host.
        public async Task<string> GetIniPadrao(string iniIngCod, string iniCod, string valorDefault)
        {
            if (_iniRepository == null)
            {
                throw new ArgumentNullException(nameof(_iniRepository));
            }
            if (string.IsNullOrEmpty(iniIngCod))
                throw new SmartWarningException("Sessão não informada.");
            else if (string.IsNullOrEmpty(iniCod))
                throw new SmartWarningException("Parametro não informado.");

            Smart.Domain.Entities.Ini? ini = await _iniRepository.GetObjIni(iniIngCod, iniCod);
            if (ini != null)
            {
                return ini.IniValor;
            }
            else
            {
                return valorDefault;
            }
        }
        public async Task AtualizaIniHost(string iniIngCod, string iniCod, string iniDescrs, string valor, string valorDefault)
        {
            if (_iniRepository == null)
            {
                throw new ArgumentNullException(nameof(_iniRepository));
            }
            if (string.IsNullOrEmpty(iniIngCod))
                throw new SmartWarningException("Sessão não informada.");
            else if (string.IsNullOrEmpty(iniCod))
                throw new SmartWarningException("Parametro não informado.");

            // When the session has no host, nothing is written and the call ends without
            // committing or reporting it.
            string host = HostDaSessao();
            if (string.IsNullOrWhiteSpace(host))
            {
                return;
            }

            IniHost? iniHost = await _iniRepository.GetObjIniHost(iniIngCod, iniCod, host);
            if (iniHost is not null)
            {
                iniHost.IniValor = valor;
                await _iniRepository.Update(iniHost);
            }
            else
            {
                // A new row stores the trimmed host along with the description and default passed
                // in; an existing row only has its value replaced.
                IniHost nv = new IniHost
                {
                    IniHostHost = host.Trim(),
                    IniIngCod = iniIngCod,
                    IniCod = iniCod,
                    IniDescr = iniDescrs,
                    IniValor = valor,
                    IniPadrao = valorDefault
                };
                await _iniRepository.AddAsync(nv);
            }

            // One commit covers either the update or the insert.
            await _unitOfWork.CommitAsync();
        }
        /// <summary>
        /// Unlike the other lookups, this overload neither validates the codes nor consults the
        /// host row; it passes straight to the repository with an empty default.
        /// </summary>
        public async Task<string?> GetIni(string iniIngCod, string iniCod)
        {
            return await _iniRepository.GetIni(iniIngCod, iniCod, "");
        }
        private string? HostDaSessao()
        {
            return _requestContext?.ClaimSmart?.Host;
        }
        public string IniIngCod { get; set; }
        public string IniCod { get; set; }
        public string? IniValor { get; set; }
        public string? IniDescr { get; set; }
        public string? IniObs { get; set; }
        public string? IniPadrao { get; set; }
        public string? IniValid { get; set; }
        public string? IniValidTipo { get; set; }
        public string? IniValorSimples { get; set; }
    }
}
