/*
 * Builds a nested object graph. DTONovaReceitaMevo is the root and owns one Medico, Paciente,
 * RegistroProntuarioEletronico, Estabelecimento and Contato, each created with new(), so none of
 * them is null right after construction. The Endereco class is shared by Paciente, Responsavel and
 * Estabelecimento. DocumentoProntuario reuses three of the root's member types but has no Medico
 * or Paciente. Most leaf values are strings, so dates and numbers arrive already written as text.
 */
namespace Smart.Business.DTO.Prescricao;

public class DTONovaReceitaMevo
{
    public string Token { get; set; }
    public string LaunchStage { get; set; }
    public bool CertificadoDigitalObrigatorio { get; set; }
    public bool Emitir { get; set; }
    /// <summary>
    /// ExibirCertificadoLocal is the only bool here with an initializer, so it is true unless a
    /// caller sets it to false. The other bools start as false.
    /// </summary>
    public bool ExibirCertificadoLocal { get; set; } = true;
    public bool TemBeneficio { get; set; }
    public string SubParceiro { get; set; }
    public string ReferenciaExterna { get; set; }

    /// <summary>
    /// Collections and child objects start empty rather than null, so code can add to CID10 or set
    /// Medico.Nome straight away.
    /// </summary>
    public List<string> CID10 { get; set; } = new();

    public Medico Medico { get; set; } = new();
    public Paciente Paciente { get; set; } = new();
    public RegistroProntuarioEletronico RegistroProntuarioEletronico { get; set; } = new();
    public Estabelecimento Estabelecimento { get; set; } = new();
    public Contato Contato { get; set; } = new();
}

public class Medico
{
    public string Nome { get; set; }
    public string Documento { get; set; }
    public string Sexo { get; set; }
    public string Email { get; set; }
    public string ReferenciaExterna { get; set; }

    public List<string> Especialidades { get; set; } = new();

    public RegistroProfissional RegistroProfissional { get; set; } = new();
    /// <summary>
    /// Medico.Endereco is a plain string that defaults to empty. It is not the Endereco class used
    /// by Paciente and Estabelecimento.
    /// </summary>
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
    /// <summary>
    /// Peso and Altura are strings, so any numeric formatting, including the decimal separator, is
    /// fixed by whoever fills them.
    /// </summary>
    public string Peso { get; set; }
    public string Altura { get; set; }
    public string Sexo { get; set; }
    public string Nome { get; set; }
    public string Documento { get; set; }
    public string ReferenciaExterna { get; set; }
    public string TelefoneCelular { get; set; }
    public string Email { get; set; }

    public List<string> Alergias { get; set; } = new();
    public List<Responsavel> Responsaveis { get; set; } = new();
    public Endereco Endereco { get; set; } = new();
}



public class Responsavel
{
    /// <summary>
    /// Every string in Responsavel defaults to empty, so a new instance never has null text fields,
    /// unlike Paciente and Medico.
    /// </summary>
    public string GrauParentesco { get; set; } = "";
    public string Nome { get; set; } = "";
    public string Documento { get; set; } = "";
    public Endereco Endereco { get; set; } = new();
    public string TelefoneCelular { get; set; } = "";
    public string Email { get; set; } = "";
    public string Sexo { get; set; } = "";
}

public class DocumentoProntuario
{
    public string ReferenciaExterna { get; set; }

    public RegistroProntuarioEletronico RegistroProntuarioEletronico { get; set; } = new();
    public Estabelecimento Estabelecimento { get; set; } = new();
    public Contato Contato { get; set; } = new();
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
    public Endereco Endereco { get; set; } = new();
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
