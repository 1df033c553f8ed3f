using Smart.Application.DTO.Arquivos;
using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories;

public interface IArquivosRepository
{
	Task<List<Fdl>> BuscarFdlsPorPacRegAsync(int? pacReg);
	/// <summary>
	/// Images stored under the fixed FDL_ID 88888888 for a patient; the count variant below also
	/// filters by HSP_NUM.
	/// </summary>
	Task<List<DTOArquivos>> BuscarImgsPorId88888888Async(int? pacReg);
	/// <summary>
	/// Same lookup under the fixed FDL_ID 88888881, keyed by patient only.
	/// </summary>
	Task<List<DTOArquivos>> BuscarImgsPorId88888881Async(int? pacReg);
	/// <summary>
	/// Images under the fixed FDL_ID 99999999 are keyed by PSV_COD rather than by patient.
	/// </summary>
	Task<List<DTOArquivos>> BuscarImgsPorId99999999Async(int? psvCod);
	Task<List<DTOArquivos>> BuscarImgsPorFdlIdAsync(int? fdlId, int? psvCod);
	/// <summary>
	/// An RCL row is identified by the four-part key pac + tpcod + cod + dthr; every part must
	/// match.
	/// </summary>
	Task<List<ImgRcl>> BuscarImgRclsPorRclAsync(int rclPac, string rclTpcod, string rclCod, DateTime rclDthr);
	Task<Rcl?> BuscarRclPorChaveAsync(int rclPac, string rclTpcod, string rclCod, DateTime rclDthr);

	/// <summary>
	/// Highest FDL id in use, presumably read before building the next id; concurrent writers could
	/// read the same value.
	/// </summary>
	Task<int> ObterMaxFdlIdAsync();
	Task<Fdl?> BuscarFdlPorIdAsync(int fdlId);
	Task AdicionarFdlAsync(Fdl fdl);
	Task AtualizarFdlAsync(Fdl fdl);

	/// <summary>
	/// IMG_COD is decimal here, while IMG_RCL ids are int.
	/// </summary>
	Task<Img?> BuscarImgPorCodAsync(decimal imgCod);
	Task AtualizarImgAsync(Img img);

	Task<Cax?> BuscarCaxPorIdAsync(int caxId);

	Task AdicionarImgRclAsync(ImgRcl imgRcl);
	/// <summary>
	/// Writes the image into the store reached through the CAX_ID connection instead of the default
	/// one.
	/// </summary>
	Task AdicionarImgRclEmCaxAsync(ImgRcl imgRcl, int caxId);
	Task AdicionarImgAsync(Img img);
	Task AdicionarImgEmCaxAsync(Img img, int caxId);
	Task AdicionarImgPacAsync(ImgPac imgPac);
	Task AdicionarImgCapAsync(ImgCap imgCap);
	Task AdicionarImgPsvAsync(ImgPsv imgPsv);
	Task AdicionarFdiImgAsync(FdiImg fdiImg);

	/// <summary>
	/// Busca imagem VB ou Angular salva em VB/legacy (gravadas via
	/// AdicionarImgRclAsync) e devolve os metadados <b>e o binário</b>
	/// pra conversão em base64 na camada de serviço.
	/// </summary>
	Task<(decimal ImgCod, string ImgNome, string ImgExtensao, int? ImgCaxId, string ImgTipoDoc, byte[]? ImgImagem)?> BuscarImgParaBase64Async(decimal imgCod);

	/// <summary>
	/// Lê o conteúdo (IMG_IMAGEM) de uma imagem que vive em VBWALL/CAX.
	/// Usa a chave de conexão CAX_ID (mesma usada em <c>BuscarCaxPorIdAsync</c>).
	/// Retorna null se não encontrar — chamador decide o fallback.
	/// </summary>
	Task<byte[]?> BuscarImgImagemEmCaxAsync(decimal imgCod, int caxId);

	/// <summary>
	/// Variante de <c>BuscarImgParaBase64Async</c> para a tabela
	/// <c>IMG_RCL</c> (identidade inteira). Retorna metadados + binário.
	/// </summary>
	Task<(int ImgRclInd, string ImgRclObs1, string ImgRclExtensao, byte[]? ImgRclImg, int? ImgRclCaxId)?> BuscarImgRclParaBase64Async(int imgCod);

	/// <inheritdoc cref="BuscarImgImagemEmCaxAsync"/>
	Task<(int ImgRclInd, string ImgRclObs1, string ImgRclExtensao, byte[]? ImgRclImg)?> BuscarImgRclEmCaxParaBase64Async(int imgCod, int caxId);
	/// <summary>
	/// Null when the RCL has no imported-report indicator.
	/// </summary>
	Task<int?> BuscarIndLaudoImportadoAsync(int rclPac, string rclTpcod, string rclCod, DateTime rclDthr);

	/// <summary>
	/// A null parent id is accepted; the result is null when no folder matches.
	/// </summary>
	Task<Fdl?> BuscarFdlPorPaiIdAsync(int? fdlPaiId);

	/// <summary>Conta imgs em IMG_PSV por <c>FDL_ID=99999999</c> + <c>PSV_COD</c> (Angular).</summary>
	Task<int> ContarImgsPorFdlId99999999Async(int? psvCod);

	/// <summary>Conta imgs em IMG_PAC por <c>FDL_ID=88888888</c> + PAC_REG + HSP_NUM (Angular).</summary>
	Task<int> ContarImgsPorFdlId88888888Async(int? pacReg, int? hspNum);

	/// <summary>Conta imgs em IMG_PSV por FDL_ID + PSV_COD + USUARIO_LOGIN (Angular do /dfp/fdl/prestador).</summary>
	Task<int> ContarImgsPorFdlIdAsync(int? fdlId, int? psvCod, string usuario);

	/// <summary>Tracking-aware fetch + soft delete (DEL_IND='S') — Angular confirmarDelete usa fdl.delInd='S'.</summary>
	Task AtualizarFdlDelLogicaAsync(Fdl fdl);
	/// <summary>
	/// Active TDP rows only.
	/// </summary>
	Task<List<Tdp>> BuscarTdpsAtivosAsync();

	Task<ImgRcl?> BuscarImgRclPorIndAsync(int imgRclInd);
	/// <summary>
	/// Physical removal, unlike the soft delete used for FDL.
	/// </summary>
	Task RemoverImgRclAsync(ImgRcl imgRcl);
	Task AtualizarImgRclAsync(ImgRcl imgRcl);
}
