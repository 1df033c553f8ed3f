/*
 * Holds one record together with references to related entity types. Scalar members are
 * auto-properties without validation, and ImgImagem keeps whatever array it is given. The virtual
 * members let a derived type override their accessors. Each collection starts as an empty List, so
 * a new instance can be added to or enumerated without a null check. A setter can still replace a
 * collection. Nothing here links ImgCaxId to ImgCax or keeps any collection in step with the other
 * side.
 */
using System;
using System.Collections.Generic;

namespace Smart.Domain.Entities;

public class Img
{
    /// <summary>
    /// This is a decimal, the same type as ImgCapImgCod, ImgOsmImgCod, ImgPacImgCod and
    /// ImgPsvImgCod, so values pass between them without conversion.
    /// </summary>
    public decimal ImgCod { get; set; }

    public string ImgNome { get; set; }

    public string ImgPath { get; set; }

    /// <summary>
    /// An array is a reference type, so the auto-property stores the caller's array itself. Later
    /// changes to that array show through this property.
    /// </summary>
    public byte[] ImgImagem { get; set; }

    public int? ImgAltura { get; set; }

    public int? ImgLargura { get; set; }

    public DateTime? ImgDthrReg { get; set; }

    public string ImgUsrLoginReg { get; set; }

    public string ImgObs { get; set; }

    public string? ImgExtensao { get; set; }

    public int? ImgTamanho { get; set; }

    public string? ImgDelLogica { get; set; }

    public string? ImgUsrLoginAlter { get; set; }

    public DateTime? ImgDthrAlter { get; set; }

    public string? ImgIndPessoal { get; set; }

    public string ImgIndDestaque { get; set; }

    public DateTime? ImgDthrRef { get; set; }

    public string ImgMd5 { get; set; }

    public string ImgIndPath { get; set; }

    public int? ImgGrSesId { get; set; }

    public string? ImgGimCod { get; set; }

    public int? ImgCaxId { get; set; }

    public string ImgTermoRes { get; set; }

    public string ImgTipoDoc { get; set; }

    public string ImgTrmLgpd { get; set; }

    public DateTime? ImgDthrDocRef { get; set; }

    public string ImgAssinadoPor { get; set; }

    public string? ImgRespNome { get; set; }

    public string? ImgRespCpf { get; set; }

    public int? ImgRespGrauParente { get; set; }

    public string ImgRespCns { get; set; }

    public string ImgMsgStatus { get; set; }

    public string ImgStatusDoc { get; set; }

    public string? ImgSmkTipo { get; set; }

    public string? ImgSmkCod { get; set; }

    public string ImgProtocoloDoc { get; set; }

    public string ImgUrlMidiaRetaguarda { get; set; }

    /// <summary>
    /// This is a non-nullable Cax although ImgCaxId is an int?. On a new instance it is null until
    /// assigned.
    /// </summary>
    public virtual Cax ImgCax { get; set; }

    public virtual ICollection<Cnv> Cnvs { get; set; } = new List<Cnv>();

    public virtual ICollection<ImgRcl> ImgRcls { get; set; } = new List<ImgRcl>();

    public virtual Usr? ImgUsrLoginRegNavigation { get; set; }

    public virtual ICollection<Pac> Pacs { get; set; } = new List<Pac>();

    /// <summary>
    /// These are two separate Psv collections. Adding an item to one does not add it to the other.
    /// </summary>
    public virtual ICollection<Psv> PsvPsvImgCodAssinatNavigations { get; set; } = new List<Psv>();

    public virtual ICollection<Psv> PsvPsvImgCodFotoNavigations { get; set; } = new List<Psv>();

    public virtual ICollection<Str> Strs { get; set; } = new List<Str>();

    public virtual ICollection<Usr> Usrs { get; set; } = new List<Usr>();
}
