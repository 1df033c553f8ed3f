/*
 * Builds report (laudo) content for a clinical record (Rcl) kept in the RCL database. MontaLaudo
 * reloads the record by its four-part key (date/time, patient, code, type), reads the matching Smk
 * row and picks a builder from its SmkLd code. TrataLaudoProntuario fills a DTORegistroClinico
 * with RTF and SFDT text. It takes that text from the stored RTF, or else fills the default Ldf
 * template from ObterLaudoDefault with patient, provider and generic data and the record's Rcd
 * values from BuscarRcds. Each method opens its own short-lived context from an injected factory
 * and disposes it before returning.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Smart.Business.DTO.RCL;
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Interface;
using Smart.Database.Models;
using Smart.Database.Service;
using System.Runtime.CompilerServices;

namespace Smart.Business.BLL.Laudos
{
    public partial class BLLLaudo : BLL
    {
        //inicializamos o contexto
        private readonly IDbContextFactory<SmartDbRclContext> _smartDbRclContext;
        private readonly IDbContextFactory<SmartDbDescritorContext> _smartDbDescritorContext;

        /// <summary>
        /// Keeps the two context factories so each method can create its own context, and hands the
        /// remaining shared services to the BLL base constructor.
        /// </summary>
        public BLLLaudo(
            IDbContextFactory<SmartDbRclContext> smartDbRclContext,
            IDbContextFactory<SmartDbDescritorContext> smartDbDescritorContext,
            Service.RTF rtf,
            IServiceProvider serviceProvider,
            DatabaseSmart databaseSmart,
            SmartDbContextFactory dbFactory,
            InfoBancoService infoBancoService,
            IRequestContext iRequestContext,
            IMemoryCache memoryCache,
            SmartDbIniContext smartDbIniContext,
            SmartDbServiceContext smartDbServiceContext,
            SmartDbAudContext smartDbAudContext)
            : base(smartDbAudContext, smartDbServiceContext, smartDbIniContext, infoBancoService, databaseSmart, serviceProvider, dbFactory, rtf, iRequestContext, memoryCache)
        {
            _smartDbRclContext = smartDbRclContext;
            _smartDbDescritorContext = smartDbDescritorContext;
        }

        public void MontaLaudo(Rcl registroClinico)
        {
            using (SmartDbRclContext contextoRcl = _smartDbRclContext.CreateDbContext())
            {
                // The four fields together identify one record; FirstOrDefault yields null when no
                // row matches.
                var rcl = contextoRcl.Rcls.Where(r => r.RclDthr == registroClinico.RclDthr &&
                                                      r.RclPac == registroClinico.RclPac &&
                                                      r.RclCod == registroClinico.RclCod &&
                                                      r.RclTpcod == registroClinico.RclTpcod).FirstOrDefault();

                var smk = contextoRcl.Smks.Where(s => s.SmkCod == rcl.RclCod && s.SmkTipo == rcl.RclTpcod).FirstOrDefault();
                // Any layout code not listed here, including 15 and 16, falls through to the
                // generic builder, which also receives the Smk row.
                switch (smk.SmkLd)
                {
                    case "01": MontaLaudoSimples(rcl); break; //laudo textual
                    case "03": MontaLaudoDiversos(rcl); break; //laudo textual
                    case "04": MontaLaudoHemograma(rcl); break; //hemograma
                    case "05": MontaLaudoSumarioUrina(rcl); break; //EAS
                    case "06": MontaLaudoParasitorioFezes(rcl); break; //EPF
                    case "07": MontaLaudoCulturaAntibiograma(rcl); break; //cultura e antibiograma
                    case "13": MontaLaudoCulturaCombinado(rcl); break;
                    case "99": MontaLaudoTextoLivre(rcl); break; //laudo textual
                    default: MontaLaudosGenerico(rcl, smk); break; //modelo padrao
                };
            }

        }


        private string MontaLaudosGenerico(Rcl rcl, Smk smk)
        {
            using (SmartDbDescritorContext contextoDicDsc = _smartDbDescritorContext.CreateDbContext())
            {
                Ldf? layoutPadrao = null;
                // Only layout codes 15 and 16 load a predefined Ldf layout keyed by the Smk code;
                // for every other code layoutPadrao stays null.
                if (smk.SmkLd == "15" || smk.SmkLd == "16")
                {
                    layoutPadrao = contextoDicDsc.Ldfs.Where(l => l.LdfSmk == smk.SmkCod).FirstOrDefault();
                }

                // Pairs each dictionary entry (Dic) of type S for this record's code with its
                // descriptor (Dsc), ordered by DicN1, DicN2, DicN3 and then the descriptor code.
                var query = from dic in contextoDicDsc.Dics
                            join dsc in contextoDicDsc.Dscs on dic.DicDsc equals dsc.DscCod
                            where dic.DicTpsmk == "S" && dic.DicSmk == rcl.RclCod
                            orderby dic.DicN1, dic.DicN2, dic.DicN3, dic.DicDsc
                            select new { dic, dsc };

                foreach (var item in query)
                {
                }
            }
            return "";

        }

        /// <summary>
        /// rcl is passed by ref and its text fields are overwritten in place; it is left unchanged
        /// when the stored text is not RTF and no default template exists for its code.
        /// </summary>
        public void TrataLaudoProntuario(ref DTORegistroClinico rcl)
        {
            using (SmartDbRclContext contextoRcl = _smartDbRclContext.CreateDbContext())
            {
                // A ref parameter cannot be captured inside a lambda, so the query below reads
                // this local copy of the reference instead.
                var registroClinico = rcl;
                var rclBanco = contextoRcl.Rcls.FirstOrDefault(r => r.RclCod == registroClinico.RclCod && r.RclDthr == registroClinico.RclDthr
                                                               && r.RclPac == registroClinico.RclPac &&
             r.RclTpcod == registroClinico.RclTpcod);

                // Stored text counts as a finished report only when it begins with the literal
                // {\rtf header under ordinal comparison; null or any other text falls back to the
                // template.
                if (rclBanco.RclLaudoRtf != null && rclBanco.RclLaudoRtf.StartsWith("{\\rtf", StringComparison.Ordinal))
                {
                    rcl.RclLaudoRtf = rclBanco.RclLaudoRtf;
                    rcl.RtfText = rclBanco.RclLaudoRtf;
                    rcl.SfdtText = _syncFusion.ConvertRtfToSfdt(rclBanco.RclLaudoRtf);


                }
                else
                {
                    // The template is looked up by the record code, the same value MontaLaudo
                    // matches against SmkCod.
                    var ldfLaudoDefault = ObterLaudoDefault(rcl.RclCod);
                    if (ldfLaudoDefault is not null)
                    {
                        // Order matters: patient, provider and generic placeholders are filled
                        // first, then per-record values. Each call returns new text that is
                        // written back into the Ldf entity, whose context is already disposed, so
                        // the stored template row is not changed.
                        ldfLaudoDefault.LdfTxt = _rtf.CarregaDadosPacienteNoRtf(ldfLaudoDefault.LdfTxt, rcl.RclPac);
                        ldfLaudoDefault.LdfTxt = _rtf.CarregaDadosPrestadorNoRtf(ldfLaudoDefault.LdfTxt, rclBanco.RclUsrLogin, 0, false);
                        ldfLaudoDefault.LdfTxt = _rtf.CarregaDadosGenericosNoRtf(ldfLaudoDefault.LdfTxt);

                        // Field names are listed after the patient, provider and generic fill but
                        // before record values are substituted, so they still include fields that
                        // the loop below replaces.
                        var listaCampos = _rtf.ListarCampos(ldfLaudoDefault.LdfTxt);
                        var listaRcds = BuscarRcds(rclBanco);
                        foreach (var item in listaRcds)
                        {
                            ldfLaudoDefault.LdfTxt = _rtf.SubstituirValor(ldfLaudoDefault.LdfTxt, item.Key, item.Value);
                        }

                        // Fields ending in C line up with BuscarRcds keys whose attribute type is
                        // C, e.g. @123#05C. Each such field with no matching record key is passed
                        // to SubstituirValorVazio with an empty value.
                        var itemConvenio = listaCampos.Where(x => x.EndsWith('C'));
                        if (itemConvenio.Count() > 0)
                        {
                            foreach (var itemCampo in itemConvenio)
                            {
                                bool existe = false;
                                foreach (var itemRcd in listaRcds)
                                {
                                    if (itemCampo == itemRcd.Key)
                                    {
                                        existe = true;
                                    }
                                }
                                if (existe == false)
                                {
                                    ldfLaudoDefault.LdfTxt = _rtf.SubstituirValorVazio(ldfLaudoDefault.LdfTxt, itemCampo, "");
                                }
                            }
                        }
                        // The same filled text goes into both RTF properties and is also converted
                        // to SFDT.
                        rcl.RclLaudoRtf = ldfLaudoDefault.LdfTxt;
                        rcl.RtfText = ldfLaudoDefault.LdfTxt;
                        rcl.SfdtText = _syncFusion.ConvertRtfToSfdt(ldfLaudoDefault.LdfTxt);
                    }
                }
            }
        }


        private Dictionary<string, string> BuscarRcds(Rcl rcl)
        {
            using (SmartDbRclContext contextoRcl = _smartDbRclContext.CreateDbContext())
            {
                var rcds = contextoRcl.Rcds.Where(x => x.RcdRclPac == rcl.RclPac &&
                                      x.RcdRclDthr == rcl.RclDthr &&
                                      x.RcdRclCod == rcl.RclCod &&
                                      x.RcdRclTpcod == rcl.RclTpcod).AsNoTracking().ToList();

                var resultado = new Dictionary<string, string>();
                foreach (var item in rcds)
                {
                    // One Atr query runs per Rcd row, matched on descriptor code and attribute
                    // number.
                    var atr = contextoRcl.Atrs.Where(a => a.AtrDsc == item.RcdDscCod && a.AtrNum == item.RcdAtrNum).FirstOrDefault();
                    string chave = "@" + item.RcdDscCod.ToString() + "#" + item.RcdAtrNum.ToString("D2") + atr?.AtrTipo;
                    string valor = item.RcdValor;
                    // Dictionary.Add throws ArgumentException if two rows produce the same key.
                    resultado.Add(chave, valor);
                }
                return resultado;
            }
        }

        /// <summary>
        /// Returns the first Ldf whose LdfSmk equals the given code, or null when there is none;
        /// the entity outlives its disposed context, so later edits to it are not tracked.
        /// </summary>
        public Ldf? ObterLaudoDefault(string smk)
        {
            using (SmartDbRclContext contextoRcl = _smartDbRclContext.CreateDbContext())
            {
                return contextoRcl.Ldfs.Where(l => l.LdfSmk == smk).FirstOrDefault();
            }

        }


    }
}
