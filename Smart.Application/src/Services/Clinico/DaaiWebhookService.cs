/*
 * Handles a DAAI webhook body by reading data.id as a transcription id and loading the matching
 * clinical record. It stores the whole raw body on that record, marks it unprocessed, and commits.
 * A missing or empty id, or an unknown transcription, throws SmartWarningException.
 */
using System;
using System.Text.Json;
using System.Threading.Tasks;
using Smart.Application.Extensao;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Clinico
{
    public sealed class DaaiWebhookService
    {
        private readonly IRegistroClinicoRepository _registroClinicoRepository;
        private readonly IUnitOfWork _unitOfWork;

        public DaaiWebhookService(
            IRegistroClinicoRepository registroClinicoRepository,
            IUnitOfWork unitOfWork)
        {
            _registroClinicoRepository = registroClinicoRepository;
            _unitOfWork = unitOfWork;
        }

        public async Task ProcessarWebhookAsync(string body)
        {
            using JsonDocument doc = JsonDocument.Parse(body);

            // TryGetProperty expects objects, so a root or data that is not a JSON object throws
            // rather than reaching this message.
            if (!doc.RootElement.TryGetProperty("data", out JsonElement data) ||
                !data.TryGetProperty("id", out JsonElement idElement))
            {
                throw new SmartWarningException("Webhook DAAI inválido: campo data.id não encontrado no JSON.");
            }

            // GetString throws if id is a number or another non-string value.
            string? consultationId = idElement.GetString();
            if (string.IsNullOrEmpty(consultationId))
            {
                throw new SmartWarningException("Webhook DAAI inválido: data.id vazio.");
            }

            Rda? rda = await _registroClinicoRepository.BuscarRdaPorTranscrIdAsync(consultationId);
            if (rda == null)
            {
                throw new SmartWarningException("Transcrição não encontrada para data.id: " + consultationId);
            }

            // The whole body is kept, not just the id, and the flag is reset to "N" even for an
            // already processed record, so a repeated webhook replaces the earlier report.
            rda.RdaReport = body;
            rda.RdaReportProcessado = "N";

            await _registroClinicoRepository.AtualizarRdaAsync(rda);
            await _unitOfWork.CommitAsync();
        }
    }
}
