/*
 * Adds and removes the logged-in provider's Mais Usados marks. Each call validates and trims the
 * key, resolves the provider code through PrescricaoMaisUsadosConsultaService, and looks up an
 * existing mark before writing. The change is placed between _auditoria.IniciaQuery and
 * RealizaAuditoria, with the commit between them. Calls that have nothing to change return before
 * IniciaQuery, so they touch neither the audit nor the unit of work.
 */
using Smart.Application.DTO.Prescricao;
using Smart.Application.Extensao;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.ServiceUtil;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Clinico.Prescricao
{
    /// <summary>
    /// Comandos dos Mais Usados: marcar e desmarcar nota-rápida/atalho de frequência do prestador logado.
    /// Cada ação provisiona a própria unidade de trabalho (IniciaQuery + RealizaAuditoria).
    /// </summary>
    public sealed class PrescricaoMaisUsadosComandoService
    {
        private readonly IPrescricaoRepository _prescricaoRepository;
        private readonly IUnitOfWork _unitOfWork;
        private readonly Auditoria _auditoria;
        private readonly PrescricaoMaisUsadosConsultaService _consultaService;

        public PrescricaoMaisUsadosComandoService(
            IPrescricaoRepository prescricaoRepository,
            IUnitOfWork unitOfWork,
            Auditoria auditoria,
            PrescricaoMaisUsadosConsultaService consultaService)
        {
            _prescricaoRepository = prescricaoRepository;
            _unitOfWork = unitOfWork;
            _auditoria = auditoria;
            _consultaService = consultaService;
        }

        public async Task MarcarAsync(DTOMaisUsadoChave chave)
        {
            ValidarChave(chave, out var tipo, out var codigo);

            // The provider is resolved after the key check, so an invalid key fails before any
            // lookup.
            var psvCod = await ObterPrestadorParaEscritaAsync();

            // Marcar repetidamente o mesmo item não gera duplicidade.
            var existente = await _prescricaoRepository.BuscarMaisUsadoAsync(psvCod, tipo, codigo);
            if (existente != null)
                return;

            await _auditoria.IniciaQuery();

            // New marks get order 100, and ListarAsync sorts marks by MmuOrdem and then by name.
            await _prescricaoRepository.AdicionarMaisUsadoAsync(new Mmu
            {
                MmuPsvCod = psvCod,
                MmuTip = tipo,
                MmuCod = codigo,
                MmuOrdem = 100
            });

            await _unitOfWork.CommitAsync();
            await _auditoria.RealizaAuditoria();
        }

        public async Task<bool> DesmarcarAsync(DTOMaisUsadoChave chave)
        {
            ValidarChave(chave, out var tipo, out var codigo);

            var psvCod = await ObterPrestadorParaEscritaAsync();

            var marcacao = await _prescricaoRepository.BuscarMaisUsadoAsync(psvCod, tipo, codigo);
            // Returns false when there is no mark to remove, and true after a removal has been
            // committed.
            if (marcacao == null)
                return false;

            await _auditoria.IniciaQuery();

            _prescricaoRepository.RemoverMaisUsado(marcacao);
            await _unitOfWork.CommitAsync();

            await _auditoria.RealizaAuditoria();
            return true;
        }

        private async Task<int> ObterPrestadorParaEscritaAsync()
        {
            var psvCod = await _consultaService.ObterPsvCodLogadoAsync();
            // ObterPsvCodLogadoAsync returns 0 when the login has no provider; a missing login
            // makes it throw instead.
            if (psvCod <= 0)
                throw new SmartWarningException("Usuário sem prestador associado: não é possível manter a lista de Mais Usados.");

            return psvCod;
        }

        private static void ValidarChave(DTOMaisUsadoChave chave, out string tipo, out string codigo)
        {
            // A null key or null members become empty strings, and both parts are trimmed before
            // the checks. For example, " M " is stored as "M".
            tipo = chave?.Tipo?.Trim() ?? string.Empty;
            codigo = chave?.Codigo?.Trim() ?? string.Empty;

            if (tipo.Length == 0 || codigo.Length == 0)
                throw new SmartWarningException("Informe o tipo e o código do item.");

            // Medicação extra é texto digitado na hora, sem código catalogado: nunca vira Mais Usado.
            if (tipo == "X")
                throw new SmartWarningException("Medicação extra não pode ser marcada como Mais Usado.");
        }
    }
}
