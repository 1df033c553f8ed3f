/*
 * Describes a form for one smkTipo/smkCod pair with a title, CSS and a list of DatawindowField
 * entries. Each field can carry options, a layout for each option, a DTOAtributosDescritor and a
 * palette of DTOMarcadorLga markers. DatawindowFieldComparer counts two fields as equal when Name,
 * Type and Style match and ignores the rest.
 */
using Smart.Application.DTO.Descritor;
using System.Collections.Generic;

namespace Smart.Application.DTO.WebDatawindow
{
    public class DTOMarcadorLga
    {
        public int LgaNum { get; set; }
        public string LgaTipo { get; set; }
        public decimal LgaCor { get; set; }
        public string LgaTitulo { get; set; }
        public decimal? LgaTamanho { get; set; }
        public decimal? LgaImgCod { get; set; }
        public string LgaImgBase64 { get; set; }
    }


    public class DTOWebDw
    {
        public string? smkTipo { get; set; }
        public string? smkCod { get; set; }
        public string? smkIndSigiloso { get; set; }
        /// <summary>
        /// null! only quiets warnings; formularioTitulo, css and fields start as null, so fields
        /// must be assigned before it is enumerated.
        /// </summary>
        public string? formularioTitulo { get; set; } = null!;
        public string? css { get; set; } = null!;
        public List<DatawindowField> fields { get; set; } = null!;

    }

    public class DatawindowField
    {
        public string? Type { get; set; }
        public string? Name { get; set; }
        public string? Style { get; set; }
        public string? Rows { get; set; }
        public string? ImgBase64 { get; set; }
        public List<string>? Options { get; set; }
        public List<DatawindowOpcaoLayout>? OptionsLayout { get; set; }
        public string? Class { get; set; }
        public DTOAtributosDescritor? atrSmk { get; set; }
        public List<DTOMarcadorLga>? Paleta { get; set; }
        public string? CamadaAtual { get; set; }
    }

    public class DatawindowOpcaoLayout
    {
        public string Value { get; set; }
        public string? Style { get; set; }
        public string? Class { get; set; }
        public string? LabelText { get; set; }
        public string? LabelStyle { get; set; }
        public string? LabelClass { get; set; }
    }

    public class DatawindowFieldComparer : IEqualityComparer<DatawindowField>
    {
        /// <summary>
        /// Returns false when either argument is null, even both. Example: two fields named "x" of
        /// Type "text" with null Style are equal even if their Options differ, so LINQ Distinct
        /// keeps only the first.
        /// </summary>
        public bool Equals(DatawindowField x, DatawindowField y)
        {
            if (x == null || y == null) return false;
            return x.Name == y.Name && x.Type == y.Type && x.Style == y.Style;
        }

        /// <summary>
        /// Hashes the same three members that Equals compares, so equal fields hash alike; obj is
        /// dereferenced, so it must not be null.
        /// </summary>
        public int GetHashCode(DatawindowField obj)
        {
            return HashCode.Combine(obj.Name, obj.Type, obj.Style);
        }
    }
}
