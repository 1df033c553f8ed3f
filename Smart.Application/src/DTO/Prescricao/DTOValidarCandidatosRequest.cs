using System;
using System.Collections.Generic;
using Smart.Util;

namespace Smart.Application.DTO.Prescricao;

public class DTOValidarCandidatosRequest
{
    public int PacReg { get; set; }
    public int HspNum { get; set; }
    /// <summary>
    /// Null na 1ª criação de APM; preenchido nos acréscimos subsequentes
    /// (então o motor agrega SPSC_APM = ApmNum ao SP1400 do paciente).
    /// </summary>
    public short? ApmNum { get; set; }
    public List<DTOCandidatoPsc> Itens { get; set; } = new();
}

/// <summary>
/// Item candidato — combinação mínima do que será gravado em
/// SMARTPAC.PSC_SMART. O backend preenche Prescritor/DataHora/Analista
/// na UnitOfWork. PscCod null + PscTip null representam o "marcador
/// administrativo" que toda APM real carrega ao ser criada.
/// </summary>
public class DTOCandidatoPsc
{
    public string? PscCod { get; set; }
    public string? PscTip { get; set; }
    public string? PscDose { get; set; }
    public string? PscUnid { get; set; }
    public string? PscVia { get; set; }
    public string? PscUso { get; set; }
    public short? PscApm { get; set; }
    /// <summary>
    /// Quando true, o motor antagônico precisa rodar com itens vivos do
    /// paciente como contexto, mas por invariante I3 NÃO pode gravar
    /// PEND_MED para esse candidato (já está prescrito). Testes marcam
    /// orquestração e cálculos de MG como candidatos de contexto.
    /// </summary>
    public bool SomenteContexto { get; set; }

    // ─── Campos para identificar o candidato na resposta ────────────────
    // Opcionais. Quando preenchidos, o motor popula DTOPendenciaValidacao
    // com a identificação do item PS, permitindo ao front destacar a linha
    // problemática em um grid de múltiplos candidatos (inserir, copiar,
    // repetir). Se não preenchidos, o comportamento é idêntico ao original:
    // DTOPendenciaValidacao sai com Chave/Medicamento vazios.
    public string Chave { get; set; } = string.Empty;
    public string Medicamento { get; set; } = string.Empty;
}

public class DTOPendenciaValidacao
{
    public TipoValidacaoPrescricao Tipo { get; set; }
    public string Chave { get; set; } = string.Empty;
    public string Medicamento { get; set; } = string.Empty;
    public string Mensagem { get; set; } = string.Empty;
}

public class DTOInteracaoImd
{
    public string PatNomeOrig { get; set; } = string.Empty;
    public string PatNomeInteracao { get; set; } = string.Empty;
    public string BulNomeInteracao { get; set; } = string.Empty;
    public string Tipo { get; set; } = string.Empty;      // "DuplicidadeDDI" | "DuplicidadeTIS" | "Interacao"
    public string Obs { get; set; } = string.Empty;
    public string GrauRisco { get; set; } = string.Empty; // C / B / A
    public string AcaoRisco { get; set; } = string.Empty; // E (exibir) | B (bloqueia)
    public string Severidade { get; set; }
    public string BulMedPrev { get; set; }
    public string BulMedUso { get; set; }
    public string[] Interacoes { get; set; }
    public int? Codigo { get; set; }
    public string TextoPrioritario { get; set; }
    public string TextoParaCoParticip { get; set; }
    public string CorVermelha { get; set; }
    public string Observacao { get; set; }
}

public class DTONovaReceitaMevo
{
    public string Token { get; set; }
    public string LaunchStage { get; set; }
    public bool CertificadoDigitalObrigatorio { get; set; }
    public bool ExibirCertificadoLocal { get; set; } = true;
    public bool Emitir { get; set; }

    public bool TemBeneficio { get; set; }

    public string? SubParceiro { get; set; }
    public string? ReferenciaExterna { get; set; }
    public List<string> CID10 { get; set; } = new List<string>();

    public Medico Medico { get; set; } = new Medico();
    public Paciente Paciente { get; set; } = new Paciente();
    public RegistroProntuarioEletronico RegistroProntuarioEletronico { get; set; } = new RegistroProntuarioEletronico();
    public Estabelecimento Estabelecimento { get; set; } = new Estabelecimento();
    public Contato Contato { get; set; } = new Contato();
}

public class Medico
{
    public string Nome { get; set; }
    public string Documento { get; set; }
    public string Sexo { get; set; }
    public string Email { get; set; }
    public string ReferenciaExterna { get; set; }
    public List<string> Especialidades { get; set; } = new List<string>();
    public RegistroProfissional RegistroProfissional { get; set; } = new RegistroProfissional();
    public string Endereco { get; set; } = "";
}

public class RegistroProfissional
{
    public string Numero { get; set; }
    public string Conselho { get; set; }
    public string UF { get; set; }
}

public class Paciente
{
    public string Nascimento { get; set; }
    public string NomeMae { get; set; }
    public List<string> Alergias { get; set; } = new List<string>();
    public string Peso { get; set; }
    public string Altura { get; set; }
    public string Sexo { get; set; }
    public string Nome { get; set; }
    public string Documento { get; set; }
    public string ReferenciaExterna { get; set; }
    public string TelefoneCelular { get; set; }
    public string Email { get; set; }
    public Endereco Endereco { get; set; } = new Endereco();
    public List<Responsavel> Responsaveis { get; set; } = new List<Responsavel>();
}

public class Responsavel
{
    public string GrauParentesco { get; set; } = "";
    public string Nome { get; set; } = "";
    public string Documento { get; set; } = "";
    public Endereco Endereco { get; set; } = new Endereco();
    public string TelefoneCelular { get; set; } = "";
    public string Email { get; set; } = "";
    public string Sexo { get; set; } = "";
}

public class DocumentoProntuario
{
    public string ReferenciaExterna { get; set; }
    public RegistroProntuarioEletronico RegistroProntuarioEletronico { get; set; } = new RegistroProntuarioEletronico();
    public Estabelecimento Estabelecimento { get; set; } = new Estabelecimento();
    public Contato Contato { get; set; } = new Contato();
}

public class RegistroProntuarioEletronico
{
    public string ReferenciaExterna { get; set; }
    public string TipoConsulta { get; set; }
    public string TipoDoenca { get; set; }
    public string TipoAtendimento { get; set; }
}

public class Estabelecimento
{
    public string Nome { get; set; }
    public string Logo { get; set; }
    public Endereco Endereco { get; set; } = new Endereco();
}

public class Endereco
{
    public string Endereco1 { get; set; }
    public string Endereco2 { get; set; }
    public string Bairro { get; set; }
    public string Cidade { get; set; }
    public string Estado { get; set; }
    public string CodigoPostal { get; set; }
}

public class Contato
{
    public string TelefoneComercial { get; set; }
}

public class DTOReceitaMevoGravar
{
    public int idPrescricao { get; set; }
    public bool docCertDigital { get; set; }
    public string referenciaInterna { get; set; }
    public string pdfBase64 { get; set; }
    public string urlModal { get; set; }
    public int pacReg { get; set; }
    public int psvCod { get; set; }
    public int hspNum { get; set; }

    public string tipoDocumento { get; set; }
    public List<medicamentoMevo> medicamentos { get; set; }
    public List<atestadoMevo> atestados { get; set; }
}

public class medicamentoMevo
{
    public int idPrescricaoMedicamento { get; set; }
    public string nome { get; set; }
    public string label { get; set; }
    public string posologia { get; set; }
    public string comentario { get; set; }
    public int quantidade { get; set; }
    public int? embalagem { get; set; } //caixa, ap., fco.
    public string usoContinuo { get; set; }
    public string viaAdministracao { get; set; }
    public string concentracao { get; set; }
    public string unidade { get; set; }// 1, 2, 5, 10, 20, 50
}

public class atestadoMevo
{
    public int idPrescricaoAtestado { get; set; }

    public string tipo { get; set; }
    public string texto { get; set; }
    public string textoCompleto { get; set; }

    public DateTime dataAtestado { get; set; }
    public DateTime dataInicio { get; set; }
    public DateTime dataTermino { get; set; }
    public bool declaracaoComparecimento { get; set; }
    public bool campoLivre { get; set; }
}
