/*
 * Saves one tooth's state on a dental chart and returns that tooth as re-read from the database.
 * It looks up the tooth by the incoming code and creates the chart's row for it through
 * GravaDentesOdontograma when none exists. It then updates the situation and absence, saves, and
 * writes six faces through AtualizarFace. Finally it reloads the row and fills the face fields
 * from BuscaSituacaoDente.
 */
using Dapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Smart.Business.DTO;
using Smart.Business.DTO.OdontogramaMod;
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Models;
using System.Data;
using Newtonsoft.Json.Linq;

namespace Smart.Business.BLL.OdontogramaMod
{
    public partial class BLLOdontograma : BLL
    {
        public DTOOdontoDente GravarInfoDente(DTOOdontoDente odontoDente)
        {

            using SmartDbOdontoContext ctx = _smartDbOdontoContext.CreateDbContext();

            var den = ctx.Dentes.
                    Where(d => d.DenteSu == odontoDente.OdontoDenteSu).FirstOrDefault();

            // The same OdontoDenteSu value is matched against Dentes.DenteSu above and
            // OdontoDentes.DenteCod here, together with the chart code.
            var _odontoDente = ctx.OdontoDentes.Where(o => o.OdontogramaCod == odontoDente.OdontoCod && o.DenteCod == odontoDente.OdontoDenteSu).FirstOrDefault();
            if (_odontoDente == null)
            {
                var o = ctx.Odontos.Where(x => x.OdontoCod == odontoDente.OdontoCod).FirstOrDefault();
                // The chart's patient and the tooth's FDI number are passed in, and the new row is
                // re-read through this context so the edits below are tracked and saved by it.
                _odontoDente = GravaDentesOdontograma(o.OdontoPac, odontoDente.OdontoCod, den.DenteFdi);
                _odontoDente = ctx.OdontoDentes.Where(o => o.OdontoDenteCod == _odontoDente.OdontoDenteCod).FirstOrDefault();
            }

            // A null SituacaoDente keeps the stored code, whereas Ausente is overwritten on every
            // call.
            if (odontoDente.SituacaoDente != null && odontoDente.SituacaoDente != _odontoDente.SituacaoDenteCod)
            {
                _odontoDente.SituacaoDenteCod = (int)odontoDente.SituacaoDente;
            }

            _odontoDente.Ausente = odontoDente.Ausente;

            // Saved before the face updates, which receive this context and the row code.
            ctx.SaveChanges();

            AtualizarFace(ctx, _odontoDente.OdontoDenteCod, den.DenteFaceLeft, odontoDente.SituacaoL);
            AtualizarFace(ctx, _odontoDente.OdontoDenteCod, den.DenteFaceRight, odontoDente.SituacaoR);
            AtualizarFace(ctx, _odontoDente.OdontoDenteCod, den.DenteFaceTop, odontoDente.SituacaoT);
            AtualizarFace(ctx, _odontoDente.OdontoDenteCod, den.DenteFaceLow, odontoDente.SituacaoB);
            AtualizarFace(ctx, _odontoDente.OdontoDenteCod, den.DenteFaceCenter, odontoDente.SituacaoC);
            AtualizarFace(ctx, _odontoDente.OdontoDenteCod, den.DenteFaceFundo, odontoDente.SituacaoF);

            // Reloaded so the returned DTO shows stored values; a null Ausente is returned as
            // false.
            _odontoDente = ctx.OdontoDentes.Where(o => o.OdontogramaCod == odontoDente.OdontoCod && o.DenteCod == odontoDente.OdontoDenteSu).FirstOrDefault();

            odontoDente.OdontoCod = _odontoDente.OdontogramaCod;
            odontoDente.OdontoDenteSu = _odontoDente.DenteCod;
            odontoDente.Ausente = _odontoDente.Ausente.GetValueOrDefault();
            odontoDente.SituacaoDente = _odontoDente.SituacaoDenteCod;

            // When no situation is found, every face field becomes an empty string; otherwise
            // LEFTI, RIGTHI, TOPO, BAIXO, CENTRO and FUNDO fill L, R, T, B, C and F.
            dynamic situ = BuscaSituacaoDente(_odontoDente.OdontoDenteCod, _odontoDente.DenteCod);

            odontoDente.SituacaoL = situ != null ? situ.LEFTI : "";
            odontoDente.SituacaoR = situ != null ? situ.RIGTHI : "";
            odontoDente.SituacaoT = situ != null ? situ.TOPO : "";
            odontoDente.SituacaoB = situ != null ? situ.BAIXO : "";
            odontoDente.SituacaoC = situ != null ? situ.CENTRO : "";
            odontoDente.SituacaoF = situ != null ? situ.FUNDO : "";


            return odontoDente;
        }
    }
}
