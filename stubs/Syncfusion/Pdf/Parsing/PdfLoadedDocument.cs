// Stands in for Syncfusion.Pdf.Parsing.PdfLoadedDocument (Syncfusion PDF library): an existing PDF read with PdfSharpCore (pages, form fields) and PdfPig (text), saved with the signatures added to it.
using System.Collections;
using PdfSharpCore.Pdf.IO;
using Syncfusion.Pdf.Security;

namespace Syncfusion.Pdf.Parsing
{
    public class PdfLoadedDocument : IDisposable
    {
        private PdfSharpCore.Pdf.PdfDocument _paraImportar;
        private UglyToad.PdfPig.PdfDocument _texto;
        private PdfLoadedForm _form;

        /// <summary>
        /// The stream is only copied here. The bytes are first parsed when Pages, Form or page text
        /// are used, so a damaged file fails there rather than in the constructor. Syncfusion
        /// parses the file when the document is constructed and throws there.
        /// </summary>
        public PdfLoadedDocument(Stream file)
        {
            using MemoryStream memoria = new();
            file.CopyTo(memoria);
            Bytes = memoria.ToArray();
            Pages = new PdfLoadedPageCollection(this);
        }

        public PdfLoadedDocument(byte[] file)
        {
            Bytes = file;
            Pages = new PdfLoadedPageCollection(this);
        }

        /// <summary>O arquivo como foi lido.</summary>
        internal byte[] Bytes { get; private set; }

        /// <summary>O documento lido pelo PdfSharpCore no modo em que as páginas podem ser copiadas para outro.</summary>
        internal PdfSharpCore.Pdf.PdfDocument ParaImportar =>
            _paraImportar ??= PdfReader.Open(new MemoryStream(Bytes), PdfDocumentOpenMode.Import);

        internal UglyToad.PdfPig.PdfDocument ParaTexto => _texto ??= UglyToad.PdfPig.PdfDocument.Open(Bytes);

        /// <summary>Assinaturas que entram no arquivo ao salvar.</summary>
        internal List<PdfSignature> AssinaturasPendentes { get; } = new();

        public PdfLoadedPageCollection Pages { get; }

        public PdfLoadedForm Form => _form ??= new PdfLoadedForm(this);

        /// <summary>Grava o documento; cada assinatura pendente é acrescentada como atualização incremental.</summary>
        public void Save(Stream stream)
        {
            byte[] bytes = Bytes;
            foreach (PdfSignature assinatura in AssinaturasPendentes)
            {
                bytes = AssinadorPdf.Assinar(bytes, assinatura);
            }
            AssinaturasPendentes.Clear();
            stream.Write(bytes, 0, bytes.Length);
        }

        public void Close(bool completely)
        {
            Dispose();
        }

        public void Close()
        {
            Dispose();
        }

        public void Dispose()
        {
            _paraImportar?.Dispose();
            _paraImportar = null;
            _texto?.Dispose();
            _texto = null;
        }
    }

    public class PdfLoadedPageCollection : IEnumerable<PdfPageBase>
    {
        private readonly PdfLoadedDocument _documento;
        private List<PdfPageBase> _paginas;

        internal PdfLoadedPageCollection(PdfLoadedDocument documento) { _documento = documento; }

        private List<PdfPageBase> Paginas => _paginas ??= Enumerable.Range(0, _documento.ParaImportar.PageCount)
            .Select(i => (PdfPageBase)new PdfLoadedPage(_documento, i)).ToList();

        public int Count => Paginas.Count;

        public PdfPageBase this[int index] => Paginas[index];

        public IEnumerator<PdfPageBase> GetEnumerator() => Paginas.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Campos do formulário (AcroForm) do documento.</summary>
    public class PdfLoadedForm
    {
        internal PdfLoadedForm(PdfLoadedDocument documento)
        {
            Fields = new PdfLoadedFormFieldCollection(documento);
        }

        public PdfLoadedFormFieldCollection Fields { get; }
    }

    public class PdfLoadedFormFieldCollection : IEnumerable<PdfLoadedField>
    {
        private readonly PdfLoadedDocument _documento;
        private List<PdfLoadedField> _campos;

        internal PdfLoadedFormFieldCollection(PdfLoadedDocument documento) { _documento = documento; }

        private List<PdfLoadedField> Campos => _campos ??= LerCampos();

        private List<PdfLoadedField> LerCampos()
        {
            List<PdfLoadedField> campos = new();
            PdfSharpCore.Pdf.PdfDictionary formulario = _documento.ParaImportar.Internals.Catalog.Elements.GetDictionary("/AcroForm");
            PdfSharpCore.Pdf.PdfArray lista = formulario?.Elements.GetArray("/Fields");
            if (lista != null)
            {
                for (int i = 0; i < lista.Elements.Count; i++)
                {
                    Coletar(lista.Elements.GetDictionary(i), "", null, campos);
                }
            }
            return campos;
        }

        private void Coletar(PdfSharpCore.Pdf.PdfDictionary campo, string prefixo, string tipoHerdado, List<PdfLoadedField> campos)
        {
            if (campo == null)
            {
                return;
            }

            string parte = campo.Elements.GetString("/T");
            string nome = string.IsNullOrEmpty(prefixo) ? parte : string.IsNullOrEmpty(parte) ? prefixo : prefixo + "." + parte;
            string tipo = campo.Elements.GetName("/FT");
            if (string.IsNullOrEmpty(tipo))
            {
                tipo = tipoHerdado;
            }

            PdfSharpCore.Pdf.PdfArray filhos = campo.Elements.GetArray("/Kids");
            bool temFilhosCampo = false;
            if (filhos != null)
            {
                for (int i = 0; i < filhos.Elements.Count; i++)
                {
                    PdfSharpCore.Pdf.PdfDictionary filho = filhos.Elements.GetDictionary(i);
                    if (filho != null && filho.Elements.ContainsKey("/T"))
                    {
                        temFilhosCampo = true;
                        Coletar(filho, nome, tipo, campos);
                    }
                }
            }

            if (!temFilhosCampo)
            {
                // Only signature fields get their own type. Text boxes, check boxes, lists and
                // buttons all become a plain PdfLoadedField carrying just a name, unlike
                // Syncfusion, which returns typed loaded field classes for them.
                campos.Add(tipo == "/Sig"
                    ? new PdfLoadedSignatureField(_documento, nome, campo.Elements.GetDictionary("/V"))
                    : new PdfLoadedField(nome));
            }
        }

        public IEnumerator<PdfLoadedField> GetEnumerator() => Campos.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class PdfLoadedField
    {
        internal PdfLoadedField(string name) { Name = name; }

        public string Name { get; }
    }

    /// <summary>Campo de assinatura; a validação confere a assinatura que o arquivo guarda.</summary>
    public class PdfLoadedSignatureField : PdfLoadedField
    {
        private readonly PdfLoadedDocument _documento;
        private readonly PdfSharpCore.Pdf.PdfDictionary _assinatura;

        internal PdfLoadedSignatureField(PdfLoadedDocument documento, string name, PdfSharpCore.Pdf.PdfDictionary assinatura) : base(name)
        {
            _documento = documento;
            _assinatura = assinatura;
        }

        public PdfSignatureValidationResult ValidateSignature()
        {
            if (_assinatura == null)
            {
                throw new InvalidOperationException($"O campo '{Name}' não está assinado.");
            }

            PdfSharpCore.Pdf.PdfArray faixa = _assinatura.Elements.GetArray("/ByteRange");
            if (faixa == null || faixa.Elements.Count != 4)
            {
                throw new InvalidOperationException($"A assinatura '{Name}' não traz o intervalo assinado (ByteRange).");
            }

            long[] intervalo = Enumerable.Range(0, 4).Select(i => (long)faixa.Elements.GetInteger(i)).ToArray();
            return AssinadorPdf.Validar(_documento.Bytes, intervalo, _assinatura.Elements.GetString("/M"));
        }
    }
}
