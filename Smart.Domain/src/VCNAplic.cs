/*
 * Holds one mutable record. From VcnAData onward several string members have neither ? nor an
 * initialiser, so they are null on a new object even though their type says non-nullable.
 */
using System;

namespace Smart.Domain.Entities;

public partial class VcnAplic
{
    /// <summary>
    /// VcnAId, VcnAVcnVId, VcnAVcnDId and VcnAPacReg are plain ints that default to 0 until set.
    /// </summary>
    public int VcnAId { get; set; }

    public int VcnAVcnVId { get; set; }

    public int VcnAVcnDId { get; set; }

    public DateTime VcnADthrAplic { get; set; }

    public string? VcnAObs { get; set; }

    public string? VcnAUsrLoginReg { get; set; }

    public DateTime VcnADthrReg { get; set; }

    public string? VcnADelLogica { get; set; }

    public string? VcnALote { get; set; }

    public int VcnAPacReg { get; set; }

    public string VcnASituacaoVac { get; set; } = null!;
    /// <summary>
    /// VcnAData is a DateTime? separate from the non-nullable VcnADthrAplic and VcnADthrReg, and
    /// nothing here keeps them in step.
    /// </summary>
    public DateTime? VcnAData { get; set; }
    public int? VcnALoteNum { get; set; }
    public int? VcnADosagemQtd { get; set; }
    public int? VcnAAplAgenNum { get; set; }
    public int? VcnASeq { get; set; }
    public string VcnASeqDosagem { get; set; }
    public int? VcnAVcnBulaSeq { get; set; }
    public string VcnANomeCom { get; set; }
    public string VcnAPAtiTextoLivreAplic { get; set; }
    public string VcnAPAtiTextoLivre { get; set; }
    public string VcnAVcnPesInicio { get; set; }
    public string VcnAVcnPesFim { get; set; }
    /// <summary>
    /// The three Vcnref numbers and VcnaPesNum are int? and are not related to VcnrefUnidMedida by
    /// any check.
    /// </summary>
    public int? VcnrefInicialNum { get; set; }
    public int? VcnrefFinalNum { get; set; }
    public int? VcnrefPesqNum { get; set; }
    public int? VcnaPesNum { get; set; }
    public string VcnrefUnidMedida { get; set; }
    public string VcnInSys { get; set; }
    public string VcnNxt { get; set; }
    public string VcnAGrupo { get; set; }
}
