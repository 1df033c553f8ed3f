/*
 * Holds one record with an embedded byte array and four navigation references, and stores every
 * scalar value as given. Unlike Img, both the Cax reference and its int id here are nullable.
 */
using System;

namespace Smart.Domain.Entities;

public class ImgRcl
{
    public int ImgRclInd { get; set; }

    public int ImgRclRclPac { get; set; }

    public string ImgRclRclTpcod { get; set; }

    public string ImgRclRclCod { get; set; }

    public DateTime ImgRclRclDthr { get; set; }

    public DateTime ImgRclDthrReg { get; set; }

    public string ImgRclObs1 { get; set; }

    public string? ImgRclObs2 { get; set; }

    /// <summary>
    /// The auto-property stores the array reference passed in, not a copy, so later writes to that
    /// array are visible here.
    /// </summary>
    public byte[] ImgRclImg { get; set; }

    public string? ImgRclExtensao { get; set; }

    public int? ImgRclTamanho { get; set; }

    public string ImgRclLoginUsrReg { get; set; }

    public int? ImgRclAltura { get; set; }

    public int? ImgRclLargura { get; set; }

    public string ImgRclImpressao { get; set; }

    public int? ImgRclId { get; set; }

    public string? ImgRclPath { get; set; }

    public int? ImgRclCaxId { get; set; }

    public string? ImgRclGimCod { get; set; }

    public string? ImgRclLaudoImportacao { get; set; }

    /// <summary>
    /// This is a decimal?, Img.ImgCod's type made nullable, and it sits beside the nullable Img
    /// navigation below. Nothing here keeps the two in agreement.
    /// </summary>
    public decimal? ImgRclImgDesktop { get; set; }

    public string? ImgRclLaudoImportacaonh { get; set; }

    public virtual Cax? ImgRclCax { get; set; }

    public virtual Img? ImgRclImgDesktopNavigation { get; set; }

    /// <summary>
    /// This is a non-nullable Usr, while Img uses Usr? for its login navigation. It is still null
    /// until assigned.
    /// </summary>
    public virtual Usr ImgRclLoginUsrRegNavigation { get; set; }

    public virtual Rcl Rcl { get; set; }
}
