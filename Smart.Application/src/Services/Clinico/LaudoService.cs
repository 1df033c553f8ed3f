using Smart.Application.DTO.RCL;
using Smart.Application.Interfaces;
using Smart.Util;
using System.Threading.Tasks;
using System;
using Smart.Application.UTIL.Syncfusion;
using Smart.LaudoGen.Contracts;
using Smart.LaudoGen.Contracts.Models;

namespace Smart.Application.Services.Clinico;

    public class LaudoService : ILaudoService
    {
        private readonly ILaudoProcessorService _laudoProcessorService;
        private readonly SyncFusion _syncFusion;

        // Construtor com DI do ILaudoProcessorService para Conversao
        public LaudoService(ILaudoProcessorService laudoProcessorService, SyncFusion syncFusion)
        {
            _laudoProcessorService = laudoProcessorService ?? throw new ArgumentNullException(nameof(laudoProcessorService));
            _syncFusion = syncFusion ?? throw new ArgumentNullException(nameof(syncFusion));
        }

        public async Task<DTORegistroClinico> TrataLaudoProntuario(DTORegistroClinico rcl)
        {
            if (rcl == null) throw new ArgumentNullException(nameof(rcl));

            // Laudos importados de PDF: o conteúdo armazenado não é RTF. Apenas sinaliza para o front.
            if (Smart.Domain.Domains.RegistroClinico.MarcadorLaudoRtf.EhPdfImportado(rcl.RclLaudoRtf))
            {
                rcl.LaudoImportadoPdf = true;
                return rcl;
            }

            // Verifica se já existe um RCL com conteúdo RTF válido (independente da Status/Situacao)
            if (RtfUtil.EhRtfValido(rcl.RclLaudoRtf))
            {
                rcl.RtfText = rcl.RclLaudoRtf;
                rcl.SfdtText = _syncFusion.ConverteRtfPbToSyncfusion(rcl.RclLaudoRtf);
                return rcl;
            }

            // Fluxo principal: usa ILaudoProcessorService para converter RTF do padrão principal em Laudo (Syncfusion RTF)
            var contexto = new LaudoContexto
            {
                RclPac = rcl.RclPac,
                RclTpcod = rcl.RclTpcod,
                RclCod = rcl.RclCod,
                RclDthr = rcl.RclDthr
            };

            // The processor builds the report from the SmkLd model using the record's patient,
            // type, code and timestamp.
            var resultado = await _laudoProcessorService.ProcessarLaudo(rcl.SmkLd, contexto);

            if (resultado.Sucesso && !string.IsNullOrEmpty(resultado.RtfFinal))
            {
                // On success the generated RTF replaces the stored report content, and it is also
                // converted to SFDT for the editor.
                rcl.RclLaudoRtf = resultado.RtfFinal;
                rcl.RtfText = resultado.RtfFinal;
                rcl.SfdtText = _syncFusion.ConverteRtfPbToSyncfusion(resultado.RtfFinal);
            }
            else
            {
                // fallback: converte o texto do registro em RTF (se ainda não for) e gera o SFDT
                if (!string.IsNullOrEmpty(rcl.RclTxt))
                {
                    // Plain text is wrapped as RTF first because the SFDT conversion expects RTF
                    // input.
                    string rtfFallback = RtfUtil.EhRtf(rcl.RclTxt) ? rcl.RclTxt : RtfUtil.ConverterTextoParaRtf(rcl.RclTxt);
                    rcl.RclLaudoRtf = rtfFallback;
                    rcl.RtfText = rtfFallback;
                    rcl.SfdtText = _syncFusion.ConverteRtfPbToSyncfusion(rtfFallback);
                }
            }

            return rcl;
        }
    }
