namespace Smart.Application.Interfaces
{
    /// <summary>
    /// Asynchronously exports the document with the given image code for a series and number pair.
    /// </summary>
    public interface IExportacaoPacsDocumento
    {
        Task ExportarAsync(short osmSerie, int osmNum, decimal imgCod);
    }
}
