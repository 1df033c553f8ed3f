/*
 * Exports one stored document of an order, identified by series and number, into a folder named in
 * an INI setting, writing the document bytes and a companion XML metadata file side by side.
 * ExportarAsync reads the destination and then resolves the sample code, the patient and the
 * document row. It loads the content from an auxiliary database chosen by the document's CaxId, or
 * from the main Imgs row, or finally from the file path on disk. If any piece is missing it
 * returns silently without writing anything. Both output files share the base name "sample-count",
 * so a reader can pair them.
 */
using System.Text;
using System.Xml.Linq;
using Microsoft.EntityFrameworkCore;
using Smart.Application.Interfaces;
using Smart.Application.ServiceUtil;
using Smart.Domain.Entities;
using Ini = Smart.Application.ServiceUtil.Ini;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Integracao;

public sealed class ExportacaoPacsDocumento : IExportacaoPacsDocumento
{
    private const string IniGrupoDestino = "CONSULT";
    private const string IniChaveDestino = "ANX_WL_CS";
    private const string PrefixoAmostraAnatomia = "AN:";
    private const string EncodingXml = "ISO-8859-1";

    private readonly SmartDbContext _context;
    private readonly InfoBancoService _infoBancoService;
    private readonly Ini _ini;

    public ExportacaoPacsDocumento(
        SmartDbContext context,
        InfoBancoService infoBancoService,
        Ini ini)
    {
        _context = context;
        _infoBancoService = infoBancoService;
        _ini = ini;
    }

    public async Task ExportarAsync(
        short osmSerie,
        int osmNum,
        decimal imgCod)
    {
        var destino = await _ini.GetIni(
            IniGrupoDestino,
            IniChaveDestino,
            string.Empty);

        // An empty or blank setting turns export off, so no query runs.
        if (string.IsNullOrWhiteSpace(destino))
        {
            return;
        }

        var amostra = await ObterCodigoAmostraAsync(
            osmSerie,
            osmNum);

        if (string.IsNullOrWhiteSpace(amostra))
        {
            return;
        }

        var paciente = await ObterPacienteAsync(
            osmSerie,
            osmNum);

        var documento = await ObterDocumentoAsync(imgCod);

        if (paciente is null || documento is null)
        {
            return;
        }

        var conteudo = await ObterConteudoAsync(
            imgCod,
            documento.CaxId,
            documento.Path);

        if (conteudo is null)
        {
            return;
        }

        // The number of ImgOsm rows linked to the order becomes the file suffix. For example,
        // sample "123" with 3 linked rows and extension "pdf" gives "123-3.pdf" and "123-3.xml".
        // Running again while that count is unchanged targets the same names, and the File write
        // methods replace existing files.
        var quantidadeDocumentos = await _context.ImgOsms
            .AsNoTracking()
            .CountAsync(v => v.ImgOsmOsmSerie == osmSerie &&
                             v.ImgOsmOsmNum == osmNum);

        // A null extension yields a name ending in a dot, such as "123-3.".
        var extensao = (documento.Extensao ?? string.Empty).Trim();
        var nomeArquivo = $"{amostra}-{quantidadeDocumentos}.{extensao}";
        var caminhoArquivo = Path.Combine(
            destino.Trim(),
            nomeArquivo);

        var metadados = MontarMetadados(
            paciente,
            documento,
            amostra,
            nomeArquivo,
            extensao,
            caminhoArquivo);

        // The XML is written before the content. Latin1 matches the ISO-8859-1 encoding declared
        // in MontarMetadados.
        await File.WriteAllTextAsync(
            Path.Combine(
                destino.Trim(),
                $"{amostra}-{quantidadeDocumentos}.xml"),
            metadados,
            Encoding.Latin1);

        await File.WriteAllBytesAsync(
            caminhoArquivo,
            conteudo);
    }

    private async Task<string?> ObterCodigoAmostraAsync(
        short osmSerie,
        int osmNum)
    {
        // When several sample rows exist, the greatest code by the database's string ordering is
        // chosen.
        var codigoAmostra = await _context.Smms
            .AsNoTracking()
            .Where(s => s.SmmOsmSerie == osmSerie &&
                        s.SmmOsm == osmNum)
            .MaxAsync(s => s.SmmCodAmostra);

        if (string.IsNullOrWhiteSpace(codigoAmostra))
        {
            return null;
        }

        codigoAmostra = codigoAmostra.Trim();

        // The "AN:" prefix is removed case-insensitively after trimming, so " an:45-2 " becomes
        // "45-2".
        return codigoAmostra.StartsWith(
            PrefixoAmostraAnatomia,
            StringComparison.OrdinalIgnoreCase)
            ? codigoAmostra[PrefixoAmostraAnatomia.Length..]
            : codigoAmostra;
    }

    private Task<DadosPaciente?> ObterPacienteAsync(
        short osmSerie,
        int osmNum)
    {
        // The inner join on OsmPac = PacReg means an order without a matching patient yields null,
        // which stops the export.
        return (
            from osm in _context.Osms.AsNoTracking()
            join pac in _context.Pacs.AsNoTracking()
                on osm.OsmPac equals pac.PacReg
            where osm.OsmSerie == osmSerie &&
                  osm.OsmNum == osmNum
            select new DadosPaciente
            {
                Reg = pac.PacReg,
                Nome = pac.PacNome,
                Nascimento = pac.PacNasc,
                Sexo = pac.PacSexo
            })
            .FirstOrDefaultAsync();
    }

    private Task<DadosDocumento?> ObterDocumentoAsync(decimal imgCod)
    {
        return _context.Imgs
            .AsNoTracking()
            .Where(i => i.ImgCod == imgCod)
            .Select(i => new DadosDocumento
            {
                Extensao = i.ImgExtensao,
                Registro = i.ImgDthrReg,
                Path = i.ImgPath,
                CaxId = i.ImgCaxId
            })
            .FirstOrDefaultAsync();
    }

    private async Task<byte[]?> ObterConteudoAsync(
        decimal imgCod,
        int? caxId,
        string? path)
    {
        byte[]? conteudo;

        // Only a positive CaxId routes to an auxiliary database. A null, zero or negative value
        // reads the image column of the main Imgs table.
        if (caxId.HasValue &&
            caxId.Value > 0)
        {
            conteudo = await ObterConteudoEmBancoAuxiliarAsync(
                imgCod,
                caxId.Value);
        }
        else
        {
            conteudo = await _context.Imgs
                .AsNoTracking()
                .Where(i => i.ImgCod == imgCod)
                .Select(i => i.ImgImagem)
                .FirstOrDefaultAsync();
        }

        // A null from either database falls back to the disk path. An empty array is not null, so
        // it is returned as it is.
        if (conteudo is not null)
        {
            return conteudo;
        }

        return !string.IsNullOrWhiteSpace(path) &&
               File.Exists(path)
            ? await File.ReadAllBytesAsync(path)
            : null;
    }

    private async Task<byte[]?> ObterConteudoEmBancoAuxiliarAsync(
        decimal imgCod,
        int caxId)
    {
        // The Cax row supplies the connection data for the auxiliary database. An unknown id
        // returns null, so the caller tries the disk path.
        var caix = await _context.Caxs
            .AsNoTracking()
            .FirstOrDefaultAsync(c => c.CaxId == caxId);

        if (caix is null)
        {
            return null;
        }

        var conexao = new ConexaoBanco(
            caix,
            _infoBancoService._tipoBanco);

        // A context is built for each call and disposed when the method ends, after the query has
        // been awaited.
        using var context = new SmartDbCaxContext(conexao);

        return await context.Imgs
            .AsNoTracking()
            .Where(i => i.ImgCod == imgCod)
            .Select(i => i.ImgImagem)
            .FirstOrDefaultAsync();
    }

    private static string MontarMetadados(
        DadosPaciente paciente,
        DadosDocumento documento,
        string amostra,
        string nomeArquivo,
        string extensao,
        string caminhoArquivo)
    {
        // XElement skips null content, so a missing name, sex, birth date or registration time
        // produces an empty element. Dates use compact numeric formats such as 20240131 and
        // 20240131143005.
        var metadados = new XDocument(
            new XDeclaration(
                "1.0",
                EncodingXml,
                null),
            new XElement(
                "Properties",
                new XElement(
                    "MIME_TYPE",
                    ObterMimeType(extensao)),
                new XElement(
                    "PATIENTS_SOURCE_PID",
                    paciente.Reg),
                new XElement(
                    "PATIENTS_NAME",
                    paciente.Nome?.Trim()),
                new XElement(
                    "PATIENTS_BIRTH_DATE",
                    paciente.Nascimento?.ToString("yyyyMMdd")),
                new XElement(
                    "PATIENTS_SEX",
                    paciente.Sexo?.Trim()),
                new XElement(
                    "DOCUMENT_NAME",
                    nomeArquivo),
                new XElement(
                    "DOCUMENT_COMMENT",
                    ObterComentario(amostra)),
                new XElement(
                    "DOCUMENT_DATETIME",
                    documento.Registro?.ToString("yyyyMMddHHmmss")),
                new XElement(
                    "DOCUMENT_PATH",
                    caminhoArquivo)));

        // XDocument.ToString leaves out the declaration, so it is added in front with a line
        // break.
        return metadados.Declaration + Environment.NewLine + metadados;
    }

    private static string ObterMimeType(string extensao)
    {
        // The comparison ignores case, and an unlisted extension passes through unchanged. For
        // example, "docx" stays "docx", and an empty extension gives an empty MIME_TYPE.
        return extensao.ToUpperInvariant() switch
        {
            "PDF" => "application/pdf",
            "TXT" => "text/plain",
            "JPG" => "image/jpg",
            "BMP" => "image/bmp",
            "GIF" => "image/gif",
            "PNG" => "image/png",
            "JPEG" => "image/jpeg",
            "TIFF" => "image/tiff",
            _ => extensao
        };
    }

    private static string ObterComentario(string amostra)
    {
        // Keeps the sample code up to and including its first hyphen and appends "O". For example,
        // "45-2" gives "45-O" and "45" gives just "O".
        var prefixoEnvio = amostra.IndexOf('-');

        return prefixoEnvio < 0
            ? "O"
            : string.Concat(amostra.AsSpan(0, prefixoEnvio + 1), "O");
    }

    /// <summary>
    /// Projection of the patient columns that MontarMetadados needs. Reg is not nullable, so it is
    /// always written into PATIENTS_SOURCE_PID.
    /// </summary>
    private sealed class DadosPaciente
    {
        public int Reg { get; init; }
        public string? Nome { get; init; }
        public DateTime? Nascimento { get; init; }
        public string? Sexo { get; init; }
    }

    /// <summary>
    /// Projection of the document row. CaxId selects the content source and Path is the last
    /// fallback for reading the bytes.
    /// </summary>
    private sealed class DadosDocumento
    {
        public string? Extensao { get; init; }
        public DateTime? Registro { get; init; }
        public string? Path { get; init; }
        public int? CaxId { get; init; }
    }
}
