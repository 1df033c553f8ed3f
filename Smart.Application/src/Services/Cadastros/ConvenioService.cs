/*
 * Reads Cnv data through IConvenioRepository and maps entities to DTOConvenio with CnvDTOConvenio.
 * A Cnv can be found by code and name filters, by its own code, or from a Str code that is
 * resolved to an Emp code first. ObterConvenioEfetivoPacienteAsync takes Cnv and Pln first from an
 * Hsp record and otherwise from the Pac record. The class keeps no state beyond the repository.
 */
using Smart.Application.DTO.Convenio;
using Smart.Application.Extensao;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Mapper.Convenio;

namespace Smart.Application.Services.Cadastros
{
    public sealed class ConvenioService
    {
        private readonly IConvenioRepository _repository;

        public ConvenioService(IConvenioRepository repository)
        {
            _repository = repository;
        }

        /// <summary>
        /// Only CnvCod and CnvNome are taken from the DTO as filters; how null or empty values
        /// narrow the search is left to the repository.
        /// </summary>
        public async Task<List<DTOConvenio>> BuscarConvenioAsync(DTOConvenio cnv)
        {
            string cnvCod = cnv.CnvCod;
            string cnvNome = cnv.CnvNome;
            var listaRetorno = await _repository.BuscarCnvsComFiltrosAsync(cnvCod, cnvNome);
            return CnvDTOConvenio.ToDtoList(listaRetorno);
        }

        public async Task<DTOConvenio> BuscarConvenioUnidadeAsync(string strCod)
        {
            var entStr = await _repository.BuscarStrPorCodAsync(strCod);
            if (entStr == null)
            {
                throw new SmartWarningException("Setor informado não encontrado.");
            }

            // A Str with no StrEmpCod and no StrStrCod to follow has no way to reach an Emp, so it
            // fails with a plain Exception instead of SmartWarningException.
            if (entStr.StrEmpCod == null && string.IsNullOrEmpty(entStr.StrStrCod))
            {
                throw new Exception("O Código do setor informado não possui vinculo com nenhuma empresa.");
            }

            int empCod;
            // Only one level is followed. When StrEmpCod is null, the Str named by StrStrCod is
            // loaded and its StrEmpCod is used. For example, Str "A" with StrStrCod "B", where B
            // has StrEmpCod 7, gives empCod 7.
            if (entStr.StrEmpCod == null)
            {
                entStr = await _repository.BuscarStrPorCodAsync(entStr.StrStrCod);
                empCod = (int)entStr.StrEmpCod;
            }
            else
            {
                empCod = (int)entStr.StrEmpCod;
            }

            var entCnv = await _repository.BuscarCnvPorEmpCodAsync(empCod);

            if (entCnv == null)
            {
                throw new SmartWarningException("Convênio da empresa especificada não encontrado.");
            }

            return CnvDTOConvenio.ToDto(entCnv);
        }

        /// <summary>
        /// A missing Cnv returns an empty DTOConvenio instead of an exception, so callers must
        /// check its fields.
        /// </summary>
        public async Task<DTOConvenio> BuscarConvenioPorCodAsync(string cnvCod)
        {
            var entCnv = await _repository.BuscarCnvPorCodAsync(cnvCod);

            if (entCnv == null) 
                return new DTOConvenio();

            return CnvDTOConvenio.ToDto(entCnv);
        }

        /// <summary>
        /// A hspNum above zero selects that Hsp for pacReg. A null, zero or negative hspNum selects
        /// the repository's most recent active Hsp.
        /// </summary>
        public async Task<DTOConvenioEfetivoPaciente> ObterConvenioEfetivoPacienteAsync(int pacReg, short? hspNum)
        {
            var resultado = new DTOConvenioEfetivoPaciente();
            Domain.Entities.Hsp? hsp = null;

            if (hspNum.HasValue && hspNum.Value > 0)
            {
                hsp = await _repository.BuscarHspPorNumAsync(pacReg, hspNum.Value);
            }
            else
            {
                hsp = await _repository.BuscarHspAtivaMaisRecentePorPacienteAsync(pacReg);
            }

            // An Hsp whose HspCnv is blank counts as absent, so the Pac record is read instead.
            // Only this branch fills HspTratInt and HspNum.
            if (hsp != null && !string.IsNullOrWhiteSpace(hsp.HspCnv))
            {
                resultado.CnvCod = hsp.HspCnv;
                resultado.PlnCod = hsp.HspPlnCod;
                resultado.HspTratInt = hsp.HspTratInt;
                resultado.HspNum = hsp.HspNum;
                return resultado;
            }

            var pac = await _repository.BuscarPacPorRegAsync(pacReg);
            if (pac != null && !string.IsNullOrWhiteSpace(pac.PacCnv))
            {
                resultado.CnvCod = pac.PacCnv;
                resultado.PlnCod = pac.PacPlnCod;
            }

            // When neither source has a non-blank Cnv, the result keeps all its default values.
            return resultado;
        }
    }
}
