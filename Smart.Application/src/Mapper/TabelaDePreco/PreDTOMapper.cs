/*
 * Translates price rows between the Pre entity and DTOPrecoConvenio in three ways: ToDtoAlteracao
 * copies every entity field out, ToEntity builds a new entity for an insert using keys passed by
 * the caller, and ApplyDto merges a partial DTO onto an entity that is already loaded. The DTO's
 * key fields are filled by ToDtoAlteracao but never read by ToEntity or ApplyDto, so the DTO
 * cannot move a row to another table or item. The three methods treat missing values differently:
 * ToEntity fills defaults or throws, while ApplyDto leaves the stored value untouched.
 */
using Smart.Application.DTO.TabelaDePreco;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.TabelaDePreco;

public static class PreDTOMapper
{
    /// <summary>
    /// Copies each mapped field one to one, with no defaults or conversion, so whatever the entity
    /// holds, null included, reaches the DTO unchanged. The only renamed pairs are PreSmkTipo to
    /// SmkTipo and PreSmkCod to SmkCod.
    /// </summary>
    public static DTOPrecoConvenio ToDtoAlteracao(Pre entity)
    {
        // A null entity is an error here rather than a null result, so callers must have the row
        // in hand before mapping.
        if (entity is null) throw new ArgumentNullException(nameof(entity));

        // A field added to both Pre and DTOPrecoConvenio must be listed here, in ToEntity and in
        // ApplyDto, or it is dropped on that path.
        return new DTOPrecoConvenio
        {
            PreTabCod = entity.PreTabCod,
            SmkTipo = entity.PreSmkTipo,
            SmkCod = entity.PreSmkCod,

            PreVlrP1 = entity.PreVlrP1,
            PreVlrP2 = entity.PreVlrP2,
            PreVlrP3 = entity.PreVlrP3,
            PreVlrP4 = entity.PreVlrP4,
            PreVlrP5 = entity.PreVlrP5,
            PreVlrP6 = entity.PreVlrP6,
            PreVlrP7 = entity.PreVlrP7,
            PreVlrP8 = entity.PreVlrP8,
            PreVlrP9 = entity.PreVlrP9,
            PreVlrP10 = entity.PreVlrP10,

            PreUrgP1 = entity.PreUrgP1,
            PreUrgP2 = entity.PreUrgP2,
            PreUrgP3 = entity.PreUrgP3,
            PreUrgP4 = entity.PreUrgP4,
            PreUrgP5 = entity.PreUrgP5,
            PreUrgP6 = entity.PreUrgP6,
            PreUrgExtraFds = entity.PreUrgExtraFds,

            PreVlHon1 = entity.PreVlHon1,
            PreVlHon2 = entity.PreVlHon2,
            PreVlHon3 = entity.PreVlHon3,
            PreVlHon4 = entity.PreVlHon4,
            PreVlHon5 = entity.PreVlHon5,
            PreVlHon6 = entity.PreVlHon6,

            PreVlCo1 = entity.PreVlCo1,
            PreVlCo2 = entity.PreVlCo2,
            PreVlCo3 = entity.PreVlCo3,
            PreVlCo4 = entity.PreVlCo4,
            PreVlCo5 = entity.PreVlCo5,
            PreVlCo6 = entity.PreVlCo6,

            PreVlCopartic1 = entity.PreVlCopartic1,
            PreVlCopartic2 = entity.PreVlCopartic2,
            PreVlCopartic3 = entity.PreVlCopartic3,
            PreVlCopartic4 = entity.PreVlCopartic4,
            PreVlCopartic5 = entity.PreVlCopartic5,
            PreVlCopartic6 = entity.PreVlCopartic6,

            PrePercReducP1 = entity.PrePercReducP1,
            PrePercReducP2 = entity.PrePercReducP2,
            PrePercReducP3 = entity.PrePercReducP3,
            PrePercReducP4 = entity.PrePercReducP4,
            PrePercReducP5 = entity.PrePercReducP5,
            PrePercReducP6 = entity.PrePercReducP6,

            PreValorSh = entity.PreValorSh,
            PreValorSp = entity.PreValorSp,
            PreValorSadt = entity.PreValorSadt,
            PreValorSanest = entity.PreValorSanest,
            PreLimiteDesconto = entity.PreLimiteDesconto,
            PreFatorBrasindice = entity.PreFatorBrasindice,
            PreContaFatorConv = entity.PreContaFatorConv,

            PreCcv = entity.PreCcv,
            PreCcvP1 = entity.PreCcvP1,
            PreCcvP2 = entity.PreCcvP2,
            PreCcvP3 = entity.PreCcvP3,
            PreCcvP4 = entity.PreCcvP4,
            PreCcvP5 = entity.PreCcvP5,
            PreCcvP6 = entity.PreCcvP6,
            PreCcvUrg = entity.PreCcvUrg,

            PreCnvDescr = entity.PreCnvDescr,
            PreNumTiss = entity.PreNumTiss,
            PreCodDespesaTiss = entity.PreCodDespesaTiss,
            PreCodOperCoper = entity.PreCodOperCoper,
            PreRecateg = entity.PreRecateg,
            PreTipoPrecoZero = entity.PreTipoPrecoZero,
            PreFilmeSeparado = entity.PreFilmeSeparado,
            PreCoSeparado = entity.PreCoSeparado,
            PreIndExportZero = entity.PreIndExportZero,
            PreUmoSigla = entity.PreUmoSigla,
            PreLimiteDescontoTipo = entity.PreLimiteDescontoTipo,
            PreOrigemPrecoMat = entity.PreOrigemPrecoMat,
            PreTipoCobr = entity.PreTipoCobr,

            PreSmkTipoUrg = entity.PreSmkTipoUrg,
            PreSmkCodUrg = entity.PreSmkCodUrg,
            PreIndSmkUrgSub = entity.PreIndSmkUrgSub
        };
    }

    /// <summary>
    /// The key comes only from preTabCod, smkTipo and smkCod, so the DTO's own PreTabCod, SmkTipo
    /// and SmkCod are ignored even when set; these three parameters are copied without any check.
    /// </summary>
    public static Pre ToEntity(DTOPrecoConvenio dto, string preTabCod, string smkTipo, string smkCod)
    {
        if (dto is null) throw new ArgumentNullException(nameof(dto));

        // PreUmoSigla is the one field the insert refuses to default: null throws
        // ArgumentException naming PreUmoSigla before any entity is built. Only null fails here;
        // an empty or blank string passes through, whereas ApplyDto skips blank values for this
        // field.
        var preUmoSigla = dto.PreUmoSigla
            ?? throw new ArgumentException("PreUmoSigla é obrigatório para criação.", nameof(dto.PreUmoSigla));

        // An absent PreCoSeparado becomes "N" on the new row, while an empty string is kept as
        // given.
        var preCoSeparado = dto.PreCoSeparado ?? "N";

        // In the co and copartic value groups below, null becomes 0m, e.g. PreVlCo3 = null is
        // stored as 0. Every other value field is copied as is, null included.
        return new Pre
        {
            PreTabCod = preTabCod,
            PreSmkTipo = smkTipo,
            PreSmkCod = smkCod,

            PreUmoSigla = preUmoSigla,
            PreCoSeparado = preCoSeparado,

            PreVlrP1 = dto.PreVlrP1,
            PreVlrP2 = dto.PreVlrP2,
            PreVlrP3 = dto.PreVlrP3,
            PreVlrP4 = dto.PreVlrP4,
            PreVlrP5 = dto.PreVlrP5,
            PreVlrP6 = dto.PreVlrP6,
            PreVlrP7 = dto.PreVlrP7,
            PreVlrP8 = dto.PreVlrP8,
            PreVlrP9 = dto.PreVlrP9,
            PreVlrP10 = dto.PreVlrP10,

            PreUrgP1 = dto.PreUrgP1,
            PreUrgP2 = dto.PreUrgP2,
            PreUrgP3 = dto.PreUrgP3,
            PreUrgP4 = dto.PreUrgP4,
            PreUrgP5 = dto.PreUrgP5,
            PreUrgP6 = dto.PreUrgP6,
            PreUrgExtraFds = dto.PreUrgExtraFds,

            PreVlHon1 = dto.PreVlHon1,
            PreVlHon2 = dto.PreVlHon2,
            PreVlHon3 = dto.PreVlHon3,
            PreVlHon4 = dto.PreVlHon4,
            PreVlHon5 = dto.PreVlHon5,
            PreVlHon6 = dto.PreVlHon6,

            PreVlCo1 = dto.PreVlCo1 ?? 0m,
            PreVlCo2 = dto.PreVlCo2 ?? 0m,
            PreVlCo3 = dto.PreVlCo3 ?? 0m,
            PreVlCo4 = dto.PreVlCo4 ?? 0m,
            PreVlCo5 = dto.PreVlCo5 ?? 0m,
            PreVlCo6 = dto.PreVlCo6 ?? 0m,

            PreVlCopartic1 = dto.PreVlCopartic1 ?? 0m,
            PreVlCopartic2 = dto.PreVlCopartic2 ?? 0m,
            PreVlCopartic3 = dto.PreVlCopartic3 ?? 0m,
            PreVlCopartic4 = dto.PreVlCopartic4 ?? 0m,
            PreVlCopartic5 = dto.PreVlCopartic5 ?? 0m,
            PreVlCopartic6 = dto.PreVlCopartic6 ?? 0m,

            PrePercReducP1 = dto.PrePercReducP1,
            PrePercReducP2 = dto.PrePercReducP2,
            PrePercReducP3 = dto.PrePercReducP3,
            PrePercReducP4 = dto.PrePercReducP4,
            PrePercReducP5 = dto.PrePercReducP5,
            PrePercReducP6 = dto.PrePercReducP6,

            PreValorSh = dto.PreValorSh,
            PreValorSp = dto.PreValorSp,
            PreValorSadt = dto.PreValorSadt,
            PreValorSanest = dto.PreValorSanest,
            PreLimiteDesconto = dto.PreLimiteDesconto,
            PreFatorBrasindice = dto.PreFatorBrasindice,
            PreContaFatorConv = dto.PreContaFatorConv,

            PreCcv = dto.PreCcv,
            PreCcvP1 = dto.PreCcvP1,
            PreCcvP2 = dto.PreCcvP2,
            PreCcvP3 = dto.PreCcvP3,
            PreCcvP4 = dto.PreCcvP4,
            PreCcvP5 = dto.PreCcvP5,
            PreCcvP6 = dto.PreCcvP6,
            PreCcvUrg = dto.PreCcvUrg,

            PreCnvDescr = dto.PreCnvDescr,
            PreNumTiss = dto.PreNumTiss,
            PreCodDespesaTiss = dto.PreCodDespesaTiss,
            PreCodOperCoper = dto.PreCodOperCoper,
            PreRecateg = dto.PreRecateg,
            PreTipoPrecoZero = dto.PreTipoPrecoZero,
            PreFilmeSeparado = dto.PreFilmeSeparado,

            PreIndExportZero = dto.PreIndExportZero,
            PreLimiteDescontoTipo = dto.PreLimiteDescontoTipo,
            PreOrigemPrecoMat = dto.PreOrigemPrecoMat,
            PreTipoCobr = dto.PreTipoCobr,

            PreSmkTipoUrg = dto.PreSmkTipoUrg,
            PreSmkCodUrg = dto.PreSmkCodUrg,
            PreIndSmkUrgSub = dto.PreIndSmkUrgSub
        };
    }

    /// <summary>
    /// Each field is written only when the DTO carries a value, so null always means keep the
    /// current value. A field cannot be cleared to null through this method, and the key fields
    /// PreTabCod, PreSmkTipo and PreSmkCod are never touched.
    /// </summary>
    public static void ApplyDto(Pre entity, DTOPrecoConvenio dto)
    {
        if (entity is null) throw new ArgumentNullException(nameof(entity));
        if (dto is null) throw new ArgumentNullException(nameof(dto));

        // The unit field also ignores empty or whitespace-only text, e.g. "  " keeps the stored
        // value. The fields below only test for null, so an empty string such as "" for
        // PreCoSeparado does overwrite.
        if (dto.PreUmoSigla is not null && !string.IsNullOrWhiteSpace(dto.PreUmoSigla))
            entity.PreUmoSigla = dto.PreUmoSigla;

        // Example: with entity.PreVlrP1 = 100 and dto.PreVlrP1 = null the entity keeps 100; with
        // dto.PreVlrP1 = 0 it becomes 0, since zero counts as a value, not as an absence.
        if (dto.PreVlrP1 is not null) entity.PreVlrP1 = dto.PreVlrP1;
        if (dto.PreVlrP2 is not null) entity.PreVlrP2 = dto.PreVlrP2;
        if (dto.PreVlrP3 is not null) entity.PreVlrP3 = dto.PreVlrP3;
        if (dto.PreVlrP4 is not null) entity.PreVlrP4 = dto.PreVlrP4;
        if (dto.PreVlrP5 is not null) entity.PreVlrP5 = dto.PreVlrP5;
        if (dto.PreVlrP6 is not null) entity.PreVlrP6 = dto.PreVlrP6;
        if (dto.PreVlrP7 is not null) entity.PreVlrP7 = dto.PreVlrP7;
        if (dto.PreVlrP8 is not null) entity.PreVlrP8 = dto.PreVlrP8;
        if (dto.PreVlrP9 is not null) entity.PreVlrP9 = dto.PreVlrP9;
        if (dto.PreVlrP10 is not null) entity.PreVlrP10 = dto.PreVlrP10;

        if (dto.PreUrgP1 is not null) entity.PreUrgP1 = dto.PreUrgP1;
        if (dto.PreUrgP2 is not null) entity.PreUrgP2 = dto.PreUrgP2;
        if (dto.PreUrgP3 is not null) entity.PreUrgP3 = dto.PreUrgP3;
        if (dto.PreUrgP4 is not null) entity.PreUrgP4 = dto.PreUrgP4;
        if (dto.PreUrgP5 is not null) entity.PreUrgP5 = dto.PreUrgP5;
        if (dto.PreUrgP6 is not null) entity.PreUrgP6 = dto.PreUrgP6;
        if (dto.PreUrgExtraFds is not null) entity.PreUrgExtraFds = dto.PreUrgExtraFds;

        if (dto.PreVlHon1 is not null) entity.PreVlHon1 = dto.PreVlHon1;
        if (dto.PreVlHon2 is not null) entity.PreVlHon2 = dto.PreVlHon2;
        if (dto.PreVlHon3 is not null) entity.PreVlHon3 = dto.PreVlHon3;
        if (dto.PreVlHon4 is not null) entity.PreVlHon4 = dto.PreVlHon4;
        if (dto.PreVlHon5 is not null) entity.PreVlHon5 = dto.PreVlHon5;
        if (dto.PreVlHon6 is not null) entity.PreVlHon6 = dto.PreVlHon6;

        // These groups assign the unwrapped decimal from .Value, in line with the 0m fallback in
        // ToEntity. Here a null keeps the stored amount instead of zeroing it.
        if (dto.PreVlCo1 is not null) entity.PreVlCo1 = dto.PreVlCo1.Value;
        if (dto.PreVlCo2 is not null) entity.PreVlCo2 = dto.PreVlCo2.Value;
        if (dto.PreVlCo3 is not null) entity.PreVlCo3 = dto.PreVlCo3.Value;
        if (dto.PreVlCo4 is not null) entity.PreVlCo4 = dto.PreVlCo4.Value;
        if (dto.PreVlCo5 is not null) entity.PreVlCo5 = dto.PreVlCo5.Value;
        if (dto.PreVlCo6 is not null) entity.PreVlCo6 = dto.PreVlCo6.Value;

        // Same rule as the co group: a null copartic value keeps what is stored, so sending null
        // cannot reset a saved amount to 0.
        if (dto.PreVlCopartic1 is not null) entity.PreVlCopartic1 = dto.PreVlCopartic1.Value;
        if (dto.PreVlCopartic2 is not null) entity.PreVlCopartic2 = dto.PreVlCopartic2.Value;
        if (dto.PreVlCopartic3 is not null) entity.PreVlCopartic3 = dto.PreVlCopartic3.Value;
        if (dto.PreVlCopartic4 is not null) entity.PreVlCopartic4 = dto.PreVlCopartic4.Value;
        if (dto.PreVlCopartic5 is not null) entity.PreVlCopartic5 = dto.PreVlCopartic5.Value;
        if (dto.PreVlCopartic6 is not null) entity.PreVlCopartic6 = dto.PreVlCopartic6.Value;

        if (dto.PrePercReducP1 is not null) entity.PrePercReducP1 = dto.PrePercReducP1;
        if (dto.PrePercReducP2 is not null) entity.PrePercReducP2 = dto.PrePercReducP2;
        if (dto.PrePercReducP3 is not null) entity.PrePercReducP3 = dto.PrePercReducP3;
        if (dto.PrePercReducP4 is not null) entity.PrePercReducP4 = dto.PrePercReducP4;
        if (dto.PrePercReducP5 is not null) entity.PrePercReducP5 = dto.PrePercReducP5;
        if (dto.PrePercReducP6 is not null) entity.PrePercReducP6 = dto.PrePercReducP6;

        if (dto.PreValorSh is not null) entity.PreValorSh = dto.PreValorSh;
        if (dto.PreValorSp is not null) entity.PreValorSp = dto.PreValorSp;
        if (dto.PreValorSadt is not null) entity.PreValorSadt = dto.PreValorSadt;
        if (dto.PreValorSanest is not null) entity.PreValorSanest = dto.PreValorSanest;
        if (dto.PreLimiteDesconto is not null) entity.PreLimiteDesconto = dto.PreLimiteDesconto;
        if (dto.PreFatorBrasindice is not null) entity.PreFatorBrasindice = dto.PreFatorBrasindice;
        if (dto.PreContaFatorConv is not null) entity.PreContaFatorConv = dto.PreContaFatorConv;

        if (dto.PreCcv is not null) entity.PreCcv = dto.PreCcv;
        if (dto.PreCcvP1 is not null) entity.PreCcvP1 = dto.PreCcvP1;
        if (dto.PreCcvP2 is not null) entity.PreCcvP2 = dto.PreCcvP2;
        if (dto.PreCcvP3 is not null) entity.PreCcvP3 = dto.PreCcvP3;
        if (dto.PreCcvP4 is not null) entity.PreCcvP4 = dto.PreCcvP4;
        if (dto.PreCcvP5 is not null) entity.PreCcvP5 = dto.PreCcvP5;
        if (dto.PreCcvP6 is not null) entity.PreCcvP6 = dto.PreCcvP6;
        if (dto.PreCcvUrg is not null) entity.PreCcvUrg = dto.PreCcvUrg;

        // These remaining fields use only the null test, so "" or whitespace replaces the stored
        // text.
        if (dto.PreCnvDescr is not null) entity.PreCnvDescr = dto.PreCnvDescr;
        if (dto.PreNumTiss is not null) entity.PreNumTiss = dto.PreNumTiss;
        if (dto.PreCodDespesaTiss is not null) entity.PreCodDespesaTiss = dto.PreCodDespesaTiss;
        if (dto.PreCodOperCoper is not null) entity.PreCodOperCoper = dto.PreCodOperCoper;
        if (dto.PreRecateg is not null) entity.PreRecateg = dto.PreRecateg;
        if (dto.PreTipoPrecoZero is not null) entity.PreTipoPrecoZero = dto.PreTipoPrecoZero;
        if (dto.PreFilmeSeparado is not null) entity.PreFilmeSeparado = dto.PreFilmeSeparado;
        // PreCoSeparado gets no "N" default here, unlike in ToEntity: null keeps the current
        // value.
        if (dto.PreCoSeparado is not null) entity.PreCoSeparado = dto.PreCoSeparado;
        if (dto.PreIndExportZero is not null) entity.PreIndExportZero = dto.PreIndExportZero;
        if (dto.PreLimiteDescontoTipo is not null) entity.PreLimiteDescontoTipo = dto.PreLimiteDescontoTipo;
        if (dto.PreOrigemPrecoMat is not null) entity.PreOrigemPrecoMat = dto.PreOrigemPrecoMat;
        if (dto.PreTipoCobr is not null) entity.PreTipoCobr = dto.PreTipoCobr;

        // Each of the three PreSmk…Urg fields is updated on its own; sending only one leaves the
        // other two as stored.
        if (dto.PreSmkTipoUrg is not null) entity.PreSmkTipoUrg = dto.PreSmkTipoUrg;
        if (dto.PreSmkCodUrg is not null) entity.PreSmkCodUrg = dto.PreSmkCodUrg;
        if (dto.PreIndSmkUrgSub is not null) entity.PreIndSmkUrgSub = dto.PreIndSmkUrgSub;
    }
}
