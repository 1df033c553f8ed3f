/*
 * Flips one clinical record's lock flag between "S" and "N". The record is found by its four-part
 * key and joined to its matching Smk row, and the flip happens only when that row's SmkLd is "15"
 * or "03". The caller must be the record's physician, found by matching the Usr login to a Psv
 * code, or the login stored as the record's automatic-release user. Anyone else gets a warning
 * exception and nothing changes.
 */
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using Smart.Business.DTO.OrdemDeServico;
using Smart.Business.DTO.POP;
using Smart.Business.Extensao;
using Smart.Database.Context;
using Smart.Database.Models;
using static Dapper.SqlMapper;
using Smart.Business.DTO.GXmlApi;
using Smart.Business.DTO.GXmlApi.oDadosRcl;
using Syncfusion.DocIORenderer;
using Smart.Business.DTO.Ordem.Execucao;
using Syncfusion.EJ2.DocumentEditor;
using Syncfusion.HtmlConverter;
using Syncfusion.Pdf;
using Smart.Handler;
using Smart.Business.DTO.RegistroClinico;
using Smart.Business.DTO.ListaEspera;
using Smart.Business.DTO.RCL;
using Smart.Business.DTO.Paciente;

namespace Smart.Business.BLL.RegistroClinico
{
    public partial class BLLRegistroClinico : BLL.BLL
    {
        public async Task<bool> bloqueioLaudo(DTORclPkRequest request)
        {
            // Each call opens its own context and disposes it on exit, so the change is saved
            // before the method returns.
            using (var db = _smartDbRclContext.CreateDbContext()) 
            {
                var registro = (from rcl in db.Rcls
                    join smk in db.Smks
                        on rcl.RclCod equals smk.SmkCod
                    where( 
                        rcl.RclTpcod == smk.SmkTipo
                        && rcl.RclPac == request.rclPac
                        && rcl.RclCod == request.rclCod
                        && rcl.RclTpcod == request.rclTpCod
                        && rcl.RclDthr == request.rclDthr
                    )
                    select new 
                    {  
                        rcl,
                        smk
                    }).FirstOrDefault();
                
                // Verificar se eh OS de Exame ou Consulta
                if (registro.smk.SmkLd == "15" || registro.smk.SmkLd == "03")
                {
                    // Finds the Psv code for the logged-in login. If the login has no linked Psv
                    // this gives null, so only the automatic-release check can pass.
                    var medicoLogado = (from psv in db.Psvs
                                        join usr in db.Usrs
                                            on psv.PsvCod equals usr.UsrPsv
                                        where usr.UsrLogin == claim.Usuario
                                        select psv).FirstOrDefault();

                    if (registro.rcl.RclMed != medicoLogado?.PsvCod && registro.rcl.RclUsrLoginLibAuto != claim.Usuario)
                    {
                        throw new SmartWarningException("Apenas o médico responsável pelo laudo pode bloquear/desbloquear o mesmo.");    
                    }
                    
                    // Any value other than "S", including null, becomes "S". For example, "S"
                    // gives "N" and "N" gives "S".
                    registro.rcl.RclBloqueio = registro.rcl.RclBloqueio == "S" ? "N" : "S";
                    
                    db.Rcls.Update(registro.rcl);
                    db.SaveChanges();
                }

                // Also returns true when SmkLd matches neither code and nothing was changed.
                return true;
            }
        }
    }
}
