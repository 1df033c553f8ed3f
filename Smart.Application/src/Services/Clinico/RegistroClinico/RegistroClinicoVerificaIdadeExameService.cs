/*
 * Checks whether a patient's age fits the age range of a service and returns a warning text when
 * it does not. The one async method loads the patient and the service through the repository and
 * compares the age in years with the service's minimum and maximum. A hospitalisation record can
 * exempt the patient. When the years pass the check but equal zero, the age in days is compared
 * instead. A previous result passed in gets the new service line inserted before the closing text,
 * so repeated calls build up one message.
 */
using Smart.Application.Interfaces.Repositories;
using Smart.Util;

namespace Smart.Application.Services.Clinico.RegistroClinico;

public sealed class RegistroClinicoVerificaIdadeExameService
{
    private readonly IRegistroClinicoRepository _registroClinicoRepository;

    /// <summary>
    /// These three parts frame the message. The final part is also the marker that chained calls
    /// search for, so editing its text stops later lines from being inserted.
    /// </summary>
    private readonly string _textoVerificaIdadeExameParteInicial = $"Itens incompatíveis com a idade do paciente,\n";
    private readonly string _textoVerificaIdadeExameParteCentral = $"Os seguintes serviços não atendem à faixa etária permitida:\n\n";
    private readonly string _textoVerificaIdadeExameParteFinal = $"Por favor, revise os serviços selecionados de acordo com a idade do paciente";

    public RegistroClinicoVerificaIdadeExameService(IRegistroClinicoRepository registroClinicoRepository)
    {
        _registroClinicoRepository = registroClinicoRepository;
    }

    public async Task<string> VerificaIdadeExameAsync(int pacReg, string smkCod, string smkTipo, short? hspNum, string retornoVerifIdadeExame = "")
    {
        // 999 means the service has no upper limit. The range check is skipped only when the
        // minimum is not above zero and the maximum equals this value.
        int apm = 999;
        bool check = true;
        string sFaixa = " - Faixa etária permitida: ";
        string sIdade = "Idade informada: ";

        // Buscar a data de nascimento do paciente
        var pac = await _registroClinicoRepository.BuscarPacientePorRegistroAsync(pacReg);
        var dataNascimento = pac?.PacNasc;

        // Calcular a idade usando a classe Idade
        int idade = Util.Idade.CalcularIdade(dataNascimento ?? Convert.ToDateTime("1900-01-01"));

        // Buscar as informações do serviço (Smk)
        var smk = await _registroClinicoRepository.BuscarSmkComCtfPorCodigoAsync(smkCod, smkTipo);

        if (smk != null)
        {
            if (smk.SmkIdadeMin > 0 || smk.SmkIdadeMax != apm)
            {
                // Verifica se a idade está fora dos limites permitidos
                if ((idade < smk.SmkIdadeMin) || (idade > smk.SmkIdadeMax))
                {
                    // check is still true here, so the exemption lookup depends only on a positive
                    // hospitalisation number.
                    if (check && hspNum != null && hspNum > 0)
                    {
                        var hsp = await _registroClinicoRepository.BuscarHspPorPacienteAsync(pacReg, hspNum);

                        if (hsp != null)
                        {
                            var hspSusCritGestor = Convert.ToInt32(hsp.HspSusCritGestor);

                            // Verifica exceções baseadas no SusCritGestor
                            if ((hspSusCritGestor >= 8 && hspSusCritGestor <= 11) ||
                                (hspSusCritGestor >= 16 && hspSusCritGestor <= 19) ||
                                (hspSusCritGestor >= 40 && hspSusCritGestor <= 43) ||
                                (hspSusCritGestor >= 48 && hspSusCritGestor <= 51))
                            {
                                // For these gestor values no message is built, and the method
                                // falls through and returns the previous text unchanged.
                                check = false;
                            }
                        }
                    }

                    if (check)
                    {
                        sIdade += $"{idade} ano(s).\n\n";

                        // Monta a mensagem de faixa etária
                        if (smk.SmkIdadeMin != 0 && smk.SmkIdadeMax == apm)
                        {
                            // Range text example: min 5 and max 999 gives "a partir de 5 ano(s)",
                            // min 0 and max 12 gives "até 12 ano(s)", and min 2 and max 10 gives
                            // "2 a 10 ano(s)".
                            sFaixa += $"a partir de {smk.SmkIdadeMin} ano(s)";
                        }
                        else if (smk.SmkIdadeMin == 0 && smk.SmkIdadeMax != apm)
                        {
                            sFaixa += $"até {smk.SmkIdadeMax} ano(s)";
                        }
                        else
                        {
                            sFaixa += $"{smk.SmkIdadeMin} a {smk.SmkIdadeMax} ano(s)";
                        }

                        var resultMessage = $"Serviço {smk.SmkCod.Trim()} | {smk.SmkNome.Trim()} {sFaixa}\n\n";

                        if (!string.IsNullOrEmpty(retornoVerifIdadeExame))
                        {
                            // Only the service line is inserted. This call's age line is dropped
                            // and the header from the first call is kept.
                            return retornoVerifIdadeExame.Replace(_textoVerificaIdadeExameParteFinal, resultMessage + _textoVerificaIdadeExameParteFinal);
                        }

                        return _textoVerificaIdadeExameParteInicial + sIdade + _textoVerificaIdadeExameParteCentral + resultMessage + _textoVerificaIdadeExameParteFinal;
                    }
                }
                else if (idade == 0)
                {
                    // The day count uses calendar dates only, so the time of day does not shift it
                    // by one.
                    var idadeDias = (DateTime.Now.Date - (pac?.PacNasc ?? DateTime.Now).Date).Days;

                    sIdade += $"{idadeDias} dia(s).\n\n";

                    // Example: 40 days old with a minimum of 60 days gives "a partir de 60
                    // dia(s)".
                    if (idadeDias < smk.SmkIdadeMinDias)
                    {
                        sFaixa += $"a partir de {smk.SmkIdadeMinDias} dia(s)";

                        var resultMessage = $"Serviço {smk.SmkCod.Trim()} | {smk.SmkNome.Trim()} {sFaixa}\n\n";

                        if (!string.IsNullOrEmpty(retornoVerifIdadeExame))
                        {
                            return retornoVerifIdadeExame.Replace(_textoVerificaIdadeExameParteFinal, resultMessage + _textoVerificaIdadeExameParteFinal);
                        }

                        return _textoVerificaIdadeExameParteInicial + sIdade + _textoVerificaIdadeExameParteCentral + resultMessage + _textoVerificaIdadeExameParteFinal;
                    }
                    else if (idadeDias > smk.SmkIdadeMaxDias && smk.SmkIdadeMax == 0)
                    {
                        sFaixa += $"até {smk.SmkIdadeMaxDias} dia(s)";

                        var resultMessage = $"Serviço {smk.SmkCod.Trim()} | {smk.SmkNome.Trim()} {sFaixa}\n\n";

                        if (!string.IsNullOrEmpty(retornoVerifIdadeExame))
                        {
                            return retornoVerifIdadeExame.Replace(_textoVerificaIdadeExameParteFinal, resultMessage + _textoVerificaIdadeExameParteFinal);
                        }

                        return _textoVerificaIdadeExameParteInicial + sIdade + _textoVerificaIdadeExameParteCentral + resultMessage + _textoVerificaIdadeExameParteFinal;
                    }
                }
            }
        }

        // Reached when the service is not found, the age fits or the patient is exempt. The input
        // comes back unchanged, which is empty by default.
        return retornoVerifIdadeExame;
    }
}
