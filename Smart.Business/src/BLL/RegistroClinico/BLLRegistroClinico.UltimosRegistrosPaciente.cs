/*
 * Builds the list of recent clinical notes for one patient as display DTOs. Two queries on the
 * service context pick the latest notes, split by whether the note's table is in a fixed list.
 * Each picked note is then read again in its own context, and its stored markup is parsed into
 * DocumentoHtml. The source row named by ObsTabela and ObsRegistro is loaded to fill TipoSOS for
 * DMED tables. A note whose processing throws is skipped, and the final list is sorted by ObsData.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Business.DTO.RegistroClinico;
using Smart.Business.UTIL;
using Smart.Database.Context;
using Syncfusion.Pdf.Drawing;
using static Smart.Business.DTO.RegistroClinico.DTORegistroClinicoDetalhado;

namespace Smart.Business.BLL.RegistroClinico
{
    public partial class BLLRegistroClinico : BLL
    {
        /// <summary>
        /// Returns up to 25 notes for one patient: the 20 latest by ObsData from tables outside
        /// listaTabSos, plus the 5 latest from tables inside it. The final list is re-sorted by
        /// ObsData, so the two groups end up interleaved.
        /// </summary>
        public async Task<List<DTORegistrosPaciente>> obterUltimosRegistrosPacienteAsync(int PacNumero)
        {
            // This list splits the two queries below, where Contains becomes a membership test on
            // ObsTabela, and it later decides which lookup branch each note takes.
            List<string> listaTabSos = new List<string>
            {
                "PACIENTE",
                "OPCOMPLEMENTAR",
                "DMEDSOS",
                "OPERSONALIZACAO",
                "OPFORMATACAO",
                "OPDESIGNER",
                "OPLAGARTA",
                "OPLEITO",
            };

            // This context serves only the two selection queries; the per-note work opens further
            // contexts from the same factory.
            using (SmartDbServiceContext _smartDbServiceContext = _dbFactory.GetDatabaseFromStore<SmartDbServiceContext>(UTIL.BancoDadoUtilitario.LocalBancoEnum.service))
            {
                // Both queries sort descending and then take the first rows, so they return the
                // latest notes.
                var registrosPaciente = _smartDbServiceContext.Observacaos.Where(
             p => p.PacNumero == PacNumero
                    && (!listaTabSos.Contains(p.ObsTabela))
             ).OrderByDescending(o => o.ObsData).Take(20).ToList();

                // Example: a patient with 30 notes in other tables and 2 in these tables gets 20 +
                // 2 = 22 rows; with none in either group the method returns an empty list.
                var registrosPacienteSOS = _smartDbServiceContext.Observacaos.Where(
                    p => p.PacNumero == PacNumero
                         && (listaTabSos.Contains(p.ObsTabela))
                    ).OrderByDescending(o => o.ObsData).Take(5).ToList();
                // Regular notes come first, then the SOS group; this order matters only for ties
                // in the final sort.
                registrosPaciente.AddRange(registrosPacienteSOS);

                // Collects one DTO for each note that is found again and built without an
                // exception.
                List<DTORegistrosPaciente> tasks = new List<DTORegistrosPaciente>();

                foreach (var item in registrosPaciente)
                {
                    // Any exception raised while handling a single note, including in the dynamic
                    // lookups below, is caught at the end of the loop body, so one failing note is
                    // dropped without stopping the rest.
                    try
                    {
                        using (SmartDbServiceContext _smartDbServiceContextTask = _dbFactory.GetDatabaseFromStore<SmartDbServiceContext>(UTIL.BancoDadoUtilitario.LocalBancoEnum.service))
                        {
                            // The note is read again by ObsNumero; if the row is no longer found,
                            // nothing is added for it.
                            var observacao = _smartDbServiceContextTask.Observacaos.FirstOrDefault(o => o.ObsNumero == item.ObsNumero);
                            if (observacao != null)
                            {
                                var registroPaciente = new DTORegistrosPaciente();
                                //Analisando dados que precisam ser removidos se estiver em formato de tripa.
                                var objetoString = observacao?.ObsXml ?? "";
                                // A null ObsXml has already been replaced by an empty string
                                // before it is parsed here.
                                var objetoXml = XamlUtil.ConvertToXmlDocument(objetoString);

                                // The XPath searches the whole document and returns the first
                                // OldData element, or null when there is none, which selects the
                                // else branch.
                                var nodeAntiga = objetoXml.DocumentNode.SelectSingleNode("//OldData");

                                if (nodeAntiga != null)
                                {
                                    //Remove todos os caracteres em forma de jogo da velha e obtém apenas o código.
                                    var objetoStringClean = nodeAntiga?.InnerText.Replace("##{\"ObsXml\":\"", "");
                                    objetoStringClean = objetoStringClean.Replace("\"}##", "");
                                    // Example: inner text ##{"ObsXml":"<p>x</p>"}## followed by a
                                    // newline becomes <p>x</p> after these three replacements, and
                                    // that string is then parsed as HTML.
                                    objetoStringClean = objetoStringClean.Replace("\n", "");
                                    //Cria um objeto em xml a partir da string.
                                    var doc = new HtmlAgilityPack.HtmlDocument();
                                    doc.LoadHtml(objetoStringClean);

                                    //Obtend o registro clinico original.
                                    registroPaciente.ObsNumero = observacao?.ObsNumero;
                                    // objetoXmlRemove is the document parsed from the unwrapped
                                    // OldData text, not the outer document, so DocumentoHtml below
                                    // shows that content.
                                    var objetoXmlRemove = doc;
                                    registroPaciente.ObsTabela = observacao?.ObsTabela;
                                    registroPaciente.ObsData = observacao?.ObsData;
                                    registroPaciente.ObsStatus = observacao?.ObsStatus;
                                    registroPaciente.ObsTipo = observacao?.ObsTipo;
                                    // ObsXml receives the unwrapped OldData text instead of the
                                    // stored ObsXml, so in this branch ObsXml and DocumentoHtml
                                    // carry the same content.
                                    registroPaciente.ObsXml = objetoStringClean;
                                    registroPaciente.ObsXmlOrigenalPrimeiraVersao = "";
                                    registroPaciente.ObsXmlOriginalRTF = observacao?.ObsXmlOriginalRTF;
                                    registroPaciente.ObsHora = observacao?.ObsHora;
                                    // TipoSOS starts empty and is set further down only for DMED
                                    // tables; ObsXmlOrigenalPrimeiraVersao stays empty in both
                                    // branches.
                                    registroPaciente.TipoSOS = "";
                                    registroPaciente.PacNumero = observacao?.PacNumero;
                                    registroPaciente.PreNumero = observacao?.PreNumero;
                                    registroPaciente.OpcNumero = observacao?.OpcNumero;
                                    registroPaciente.MedicoCpf = observacao?.MedicoCpf;
                                    registroPaciente.PacNome = observacao?.PacNome;
                                    registroPaciente.PreEvolucao = observacao?.PreEvolucao;
                                    registroPaciente.MedicoCodigo = observacao?.MedicoCodigo;
                                    registroPaciente.MedicoNome = observacao?.MedicoNome;
                                    registroPaciente.ObsMostraNoDocSeNaoAssinado = observacao?.ObsMostraNoDocSeNaoAssinado;
                                    registroPaciente.ReferenciaId = observacao?.ReferenciaId;
                                    registroPaciente.RegistroReferenciaId = observacao?.RegistroReferenciaId;
                                    registroPaciente.ObsDescEnfermeiroRegistrante = observacao?.ObsDescEnfermeiroRegistrante;
                                    registroPaciente.EnfermeiroRegistranteId = observacao?.EnfermeiroRegistranteId;
                                    registroPaciente.ObsExame = observacao?.ObsExame;
                                    registroPaciente.LateralidadeIndefinida = observacao?.LateralidadeIndefinida;
                                    registroPaciente.LateralDireiraIndefinida = observacao?.LateralDireiraIndefinida;
                                    registroPaciente.LateralidadeExame = observacao?.LateralidadeExame;

                                    //Removendo a tag do documento para não impactar o meio do documento.
                                    nodeAntiga.Remove();
                                    registroPaciente.DocumentoHtml = objetoXmlRemove.DocumentNode.InnerHtml;

                                    //Removendo informações para não serem lidas pelo Flutter.
                                    registroPaciente.PacNumero = null;
                                    // Of the fields copied above, these eight are cleared again
                                    // before return; ObsNumero, the dates, status, type,
                                    // references, nurse and exam fields stay filled.
                                    registroPaciente.PreNumero = null;
                                    registroPaciente.OpcNumero = null;
                                    registroPaciente.MedicoCpf = null;
                                    registroPaciente.PacNome = null;
                                    registroPaciente.PreEvolucao = null;
                                    registroPaciente.MedicoCodigo = null;
                                    registroPaciente.MedicoNome = null;
                                }
                                else
                                {
                                    // Without an OldData element, the stored ObsXml is parsed as
                                    // it is, and both ObsXml and DocumentoHtml come from it.
                                    var documentoPrincipal = XamlUtil.ConvertToXmlDocument(observacao?.ObsXml);
                                    registroPaciente.ObsNumero = observacao?.ObsNumero;
                                    registroPaciente.ObsTabela = observacao?.ObsTabela;
                                    registroPaciente.ObsData = observacao?.ObsData;
                                    registroPaciente.ObsStatus = observacao?.ObsStatus;
                                    registroPaciente.ObsTipo = observacao?.ObsTipo;
                                    registroPaciente.ObsXml = observacao?.ObsXml;
                                    registroPaciente.ObsXmlOrigenalPrimeiraVersao = "";
                                    registroPaciente.ObsXmlOriginalRTF = observacao?.ObsXmlOriginalRTF;
                                    registroPaciente.ObsHora = observacao?.ObsHora;
                                    registroPaciente.TipoSOS = "";
                                    registroPaciente.PacNumero = observacao?.PacNumero;
                                    registroPaciente.PreNumero = observacao?.PreNumero;
                                    registroPaciente.OpcNumero = observacao?.OpcNumero;
                                    registroPaciente.MedicoCpf = observacao?.MedicoCpf;
                                    registroPaciente.PacNome = observacao?.PacNome;
                                    registroPaciente.PreEvolucao = observacao?.PreEvolucao;
                                    registroPaciente.MedicoCodigo = observacao?.MedicoCodigo;
                                    registroPaciente.MedicoNome = observacao?.MedicoNome;
                                    registroPaciente.ObsMostraNoDocSeNaoAssinado = observacao?.ObsMostraNoDocSeNaoAssinado;
                                    registroPaciente.ReferenciaId = observacao?.ReferenciaId;
                                    registroPaciente.RegistroReferenciaId = observacao?.RegistroReferenciaId;
                                    registroPaciente.ObsDescEnfermeiroRegistrante = observacao?.ObsDescEnfermeiroRegistrante;
                                    registroPaciente.EnfermeiroRegistranteId = observacao?.EnfermeiroRegistranteId;
                                    registroPaciente.ObsExame = observacao?.ObsExame;
                                    registroPaciente.LateralidadeIndefinida = observacao?.LateralidadeIndefinida;
                                    registroPaciente.LateralDireiraIndefinida = observacao?.LateralDireiraIndefinida;
                                    registroPaciente.LateralidadeExame = observacao?.LateralidadeExame;

                                    registroPaciente.DocumentoHtml = documentoPrincipal.DocumentNode.InnerHtml;

                                    //Removendo informações para não serem lidas pelo Flutter.
                                    registroPaciente.PacNumero = null;
                                    // The same eight fields as in the OldData branch are cleared,
                                    // so both branches return the same shape.
                                    registroPaciente.PreNumero = null;
                                    registroPaciente.OpcNumero = null;
                                    registroPaciente.MedicoCpf = null;
                                    registroPaciente.PacNome = null;
                                    registroPaciente.PreEvolucao = null;
                                    registroPaciente.MedicoCodigo = null;
                                    registroPaciente.MedicoNome = null;
                                }

                                // Both branches run the same lookup of the source row and differ
                                // only in which table names set TipoSOS. Here only exactly
                                // "DMEDSOS" sets it; in the else branch any name starting with
                                // "DMED" does. Since "DMEDSOS" is in the list, it never reaches
                                // the else branch.
                                if (listaTabSos.Contains(observacao?.ObsTabela))
                                {
                                    using (SmartDbServiceContext _smartDbServiceContextTask2 = _dbFactory.GetDatabaseFromStore<SmartDbServiceContext>(UTIL.BancoDadoUtilitario.LocalBancoEnum.service))
                                    {
                                        var obsTabela = observacao?.ObsTabela;
                                        // The set is chosen by the entity type GetTypeDynamic
                                        // returns for ObsTabela, and the filter is a text
                                        // predicate of the form table.key = ObsRegistro. For
                                        // example, table DMEDSOS, key column K and ObsRegistro 42
                                        // give "DMEDSOS.K = 42".
                                        dynamic registroSOS = _smartDbServiceContextTask2.Set(GetTypeDynamic(observacao?.ObsTabela)).Where(observacao?.ObsTabela + "." + _smartDbServiceContextTask2.RetornaCampoTabelaPK(observacao?.ObsTabela) + " = " + observacao?.ObsRegistro).FirstOrDefault();

                                        // The one-element array makes All true only when obsTabela
                                        // equals "DMEDSOS", so this is the same test as that
                                        // comparison.
                                        if (new bool[] { obsTabela == "DMEDSOS" }.All(item => item))
                                        {
                                            var registroSOSDinamico = new { DMEDSOS = registroSOS };
                                            // ProdSosUsoEspecial "S" gives "Uso Especial", and any
                                            // other value, null included, gives "Uso Emergencial".
                                            // If no source row was found, this member access on
                                            // null fails at run time and the catch drops the note.
                                            registroPaciente.TipoSOS = registroSOSDinamico.DMEDSOS.ProdSosUsoEspecial == "S" ? "Uso Especial" : "Uso Emergencial";
                                        }
                                    }
                                }
                                else
                                {
                                    using (SmartDbServiceContext _smartDbServiceContextTask3 = _dbFactory.GetDatabaseFromStore<SmartDbServiceContext>(UTIL.BancoDadoUtilitario.LocalBancoEnum.service))
                                    {
                                        var obsTabela = observacao?.ObsTabela;
                                        dynamic registrocOMUM = _smartDbServiceContextTask3.Set(GetTypeDynamic(observacao?.ObsTabela)).Where(observacao?.ObsTabela + "." + _smartDbServiceContextTask3.RetornaCampoTabelaPK(observacao?.ObsTabela) + " = " + observacao?.ObsRegistro).FirstOrDefault();

                                        // This is a prefix match, so any table whose name starts
                                        // with DMED and is outside the SOS list gets TipoSOS by
                                        // the same ProdSosUsoEspecial rule; other tables keep an
                                        // empty TipoSOS.
                                        if (obsTabela.StartsWith("DMED"))
                                        {
                                            var registroSOSDinamico = new { DMED = registrocOMUM };
                                            registroPaciente.TipoSOS = registroSOSDinamico.DMED.ProdSosUsoEspecial == "S" ? "Uso Especial" : "Uso Emergencial";
                                        }
                                    }
                                }

                                // Reached only when every step above succeeded for this note.
                                tasks.Add(registroPaciente);
                            }
                        }

                    }
                    catch (Exception e)
                    {
                        // The exception is only held in a local variable and is not rethrown, so
                        // the caller cannot tell how many notes were skipped.
                        var t = e;
                    }
                }

                // Ascending order puts the oldest selected note first. LINQ OrderBy is stable, so
                // notes with equal ObsData keep the regular-then-SOS order set by AddRange.
                return tasks.OrderBy(x => x.ObsData).ToList();
            }
        }

    }
}
