using Smart.Domain.Entities;
using Smart.Application.DTO.RegistroClinico;

namespace Smart.Application.Interfaces.Repositories;

public interface IRtfRepository
{
    // Paciente
    Task<Pac?> GetPac(int pacReg);

    // Leitos
    Task<Fle?> GetFle(int pacReg, DateTime dthrIni, DateTime dthrFim);
    /// <summary>
    /// The date pair bounds the bed or stay period that is searched.
    /// </summary>
    Task<Acp?> GetAcp(int pacReg, DateTime dthrIni, DateTime dthrFim);

    // Convênio
    Task<Cnv?> GetCnv(string pacCnv);
    Task<string?> GetCnvEmp(string pacCnv);

    // Profissão
    Task<Pro?> GetProfissao(decimal pacProCod);

    // CID principal na internação
    Task<Cid?> GetCidP(int pacReg);

    // Internação atual/histórica
    Task<Hsp?> GetHspInt(int pacReg);
    /// <summary>
    /// Returns the internment that is not open, as against GetHspInt.
    /// </summary>
    Task<Hsp?> GetHspNaoAberto(int pacReg);

    // Prestador por login
    Task<Psv?> GetPsvLogin(string usuario);

    // Imagem de assinatura do prestador
    Task<Img?> GetImg(decimal psvImgCodAssinat);

    // Atributo do PEX
    Task<Atr?> GetAtr(int descritor, int atributo);

    // Prestador
    Task<Psv?> GetPsv(int psvCod);

    // PEX (exame físico)
    Task<Pex?> GetPex(int pexPac, DateTime pexDthr);

    // Especialidades do prestador no PEX
    Task<List<DtoRtfEspecialidade>> GetEspecialidade(int pexMed);

    // CID do pex
    Task<string?> GetCid(string pexCid);

    // APM
    Task<Apm?> GetApm(int apmPac, int apmHsp, int apmNum);

    // Alergias (PDC)
    Task<Pdc?> GetPdc(int pacReg);

    // Cidade
    Task<string?> GetCidadeNome(decimal? cdeCod);

    // Locação com capitalização inteligente (lógica complexa — mantém texto pronto)
    Task<string?> GetLocacaoPac(int pacReg);

    // PDG — diagnóstico de alta
    Task<string?> GetPdg(int pacReg, int hspNum);

    // Configuração: cidade para data em cartas
    Task<string?> GetCfgCidadeCarta();

    // Configuração: empresa principal
    Task<string?> GetCfgEmpresa();

    // Setor (Cst)
    Task<string?> GetSetorNome(string strCod);

    // Contagem de exames pendentes na OS: SMMs que possuem MCR cadastrado com MCR_SOL > 0 (columa MCR_SOL > 0) e sem coleta concluída (não existe MCC vinculado a esse SMM)
    Task<int> ContarExamesPendentesOs(short osmSerie, int osmNum);

    // RTF específicos
    /// <summary>OS cabeçalho</summary>
    Task<Osm?> GetOsm(short osmSerie, int osmNum);
    /// <summary>SMM dentro de OS</summary>
    Task<Smm?> GetSmm(short osmSerie, int osmNum, int smmNum);
    /// <summary>MAX(smm_dthr_coleta) dos SMMs da OS</summary>
    Task<DateTime?> GetMaxSmmDthrColeta(short osmSerie, int osmNum);
    /// <summary>RTF_USUARIO_LIBERA — usuários que liberaram o laudo</summary>
    Task<List<DtoRtfUsuarioLibera>> GetUsuariosLibera(string? rclCod, short? osmSerie, int? osmNum, int pacReg, string rclTpcod, DateTime rclDthr);
    /// <summary>LOGOTIPO_SETORES — imagem do logotipo do setor</summary>
    Task<DtoRtfLogotipoSetor?> GetLogotipoSetor(string strCod);
    /// <summary>IMAGEM_LOGOTIPO de EMPRESA — imagem do logotipo de cabeçalho da empresa</summary>
    Task<byte[]?> GetImagemLogotipoEmpresa(int empCod);
    /// <summary>SETOR_EMPRESA — configurações do setor</summary>
    Task<DtoRtfSetorEmpresa?> GetSetorEmpresa(string strCod);
}
