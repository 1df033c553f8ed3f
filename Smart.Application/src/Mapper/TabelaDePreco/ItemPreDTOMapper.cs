/*
 * Converts price-table items between the Pre entity and DTOItemTabelaDePreco in both directions.
 * ToDto copies the entity's listed properties onto a new DTO with no changes. ToEntity builds a
 * new entity from a DTO, but takes the three key values from its own arguments and fills defaults
 * for two required strings. ApplyDto patches an existing entity in place and never touches the key
 * properties, so callers can use it for partial updates. All three methods are static and share no
 * state, so they can be called in any order.
 */
using System;
using Smart.Application.DTO.TabelaDePreco;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.TabelaDePreco
{
    /// <summary>
    /// Static helper with no fields, so the same mapping code is reused without any instance state.
    /// </summary>
    public static class ItemPreDTOMapper
    {
        /// <summary>
        /// Builds a DTO by copying each listed property one to one, with no trimming or defaulting,
        /// so nulls and blank strings in the entity reach the DTO as they are.
        /// </summary>
        public static DTOItemTabelaDePreco ToDto(Pre pre)
        {
            // A null entity is rejected at once rather than producing a DTO full of defaults.
            if (pre is null) throw new ArgumentNullException(nameof(pre));

            return new DTOItemTabelaDePreco
            {
                PreTabCod = pre.PreTabCod,

                PreSmkTipo = pre.PreSmkTipo,
                PreSmkCod = pre.PreSmkCod,

                PreUmoSigla = pre.PreUmoSigla,

                PreAux = pre.PreAux,
                PrePorte = pre.PrePorte,

                PreUrgP1 = pre.PreUrgP1,

                PreVlrP2 = pre.PreVlrP2,
                PreUrgP2 = pre.PreUrgP2,

                PreVlrP3 = pre.PreVlrP3,
                PreUrgP3 = pre.PreUrgP3,

                PreVlrP4 = pre.PreVlrP4,
                PreUrgP4 = pre.PreUrgP4,

                PreRx = pre.PreRx,
                PreCnvDescr = pre.PreCnvDescr,
                PreCcv = pre.PreCcv,
                PreUltAjuste = pre.PreUltAjuste,

                PreTipoPrecoZero = pre.PreTipoPrecoZero,
                PreFilmeSeparado = pre.PreFilmeSeparado,

                PreVlrP5 = pre.PreVlrP5,
                PreUrgP5 = pre.PreUrgP5,

                PreVlHon1 = pre.PreVlHon1,
                PreVlHon2 = pre.PreVlHon2,
                PreVlHon3 = pre.PreVlHon3,
                PreVlHon4 = pre.PreVlHon4,
                PreVlHon5 = pre.PreVlHon5,

                PreVlCo1 = pre.PreVlCo1,
                PreVlCo2 = pre.PreVlCo2,
                PreVlCo3 = pre.PreVlCo3,
                PreVlCo4 = pre.PreVlCo4,
                PreVlCo5 = pre.PreVlCo5,

                PreCoSeparado = pre.PreCoSeparado,

                PreIndExportZero = pre.PreIndExportZero,

                PreCcvP1 = pre.PreCcvP1,
                PreCcvP2 = pre.PreCcvP2,
                PreCcvP3 = pre.PreCcvP3,
                PreCcvP4 = pre.PreCcvP4,
                PreCcvP5 = pre.PreCcvP5,

                PreVlCopartic1 = pre.PreVlCopartic1,
                PreVlCopartic2 = pre.PreVlCopartic2,
                PreVlCopartic3 = pre.PreVlCopartic3,
                PreVlCopartic4 = pre.PreVlCopartic4,
                PreVlCopartic5 = pre.PreVlCopartic5,

                PreOrigemPrecoMat = pre.PreOrigemPrecoMat,

                PreSmkTipoUrg = pre.PreSmkTipoUrg,
                PreSmkCodUrg = pre.PreSmkCodUrg,

                PreCcvUrg = pre.PreCcvUrg,
                PreUrgExtraFds = pre.PreUrgExtraFds,

                PreFatorBrasindice = pre.PreFatorBrasindice,
                PreContaFatorConv = pre.PreContaFatorConv,

                PreVlrTeste = pre.PreVlrTeste,
                PreVlrP1 = pre.PreVlrP1,

                PreFatorMultTabmat = pre.PreFatorMultTabmat,

                PrePercReducP1 = pre.PrePercReducP1,
                PrePercReducP2 = pre.PrePercReducP2,
                PrePercReducP3 = pre.PrePercReducP3,
                PrePercReducP4 = pre.PrePercReducP4,
                PrePercReducP5 = pre.PrePercReducP5,

                PreCcvBkTuss = pre.PreCcvBkTuss,
                PreCcvDescrBkTuss = pre.PreCcvDescrBkTuss,

                PreVlrP6 = pre.PreVlrP6,
                PreUrgP6 = pre.PreUrgP6,
                PreVlHon6 = pre.PreVlHon6,
                PreVlCo6 = pre.PreVlCo6,

                PreCcvP6 = pre.PreCcvP6,
                PreVlCopartic6 = pre.PreVlCopartic6,
                PrePercReducP6 = pre.PrePercReducP6,

                PreUcoUmoSigla = pre.PreUcoUmoSigla,
                PreNumTiss = pre.PreNumTiss,
                PreUnmCod = pre.PreUnmCod,
                PreBrasPrecoBase = pre.PreBrasPrecoBase,
                PreIndSmkUrgSub = pre.PreIndSmkUrgSub,

                PreLimiteDesconto = pre.PreLimiteDesconto,
                PreLimiteDescontoTipo = pre.PreLimiteDescontoTipo,

                PreCodDespesaTiss = pre.PreCodDespesaTiss,
                PreCodOperCoper = pre.PreCodOperCoper,
                PreTipoCobr = pre.PreTipoCobr,

                PreValorSh = pre.PreValorSh,
                PreValorSp = pre.PreValorSp,
                PreValorSadt = pre.PreValorSadt,
                PreValorSanest = pre.PreValorSanest,

                PreRecateg = pre.PreRecateg,

                PreCcvAut = pre.PreCcvAut,

                PreVlrP7 = pre.PreVlrP7,
                PreVlrP8 = pre.PreVlrP8,
                PreVlrP9 = pre.PreVlrP9,
                PreVlrP10 = pre.PreVlrP10
            };
        }

        /// <summary>
        /// Creates a new entity for insertion. PreTabCod, PreSmkTipo and PreSmkCod come from the
        /// three string arguments, and the DTO's own values for those keys are ignored. Only
        /// PreUmoSigla and PreCoSeparado are trimmed and defaulted. For example, "  CX " becomes
        /// "CX", while null or "   " becomes "UN". Every other string is copied verbatim.
        /// </summary>
        public static Pre ToEntity(
            DTOItemTabelaDePreco dto,
            string preTabCod,
            string smkTipo,
            string smkCod)
        {
            // Only the DTO is null-checked. The three key arguments are assigned as given, so a
            // null key passes straight into the entity.
            if (dto is null) throw new ArgumentNullException(nameof(dto));

            // Initializer copies the remaining DTO fields directly, including nullable values,
            // which stay null on the new entity when the DTO leaves them unset.
            var entity = new Pre
            {
                PreTabCod = preTabCod,
                PreSmkTipo = smkTipo,
                PreSmkCod = smkCod,

                PreUmoSigla = string.IsNullOrWhiteSpace(dto.PreUmoSigla) ? "UN" : dto.PreUmoSigla.Trim(),
                PreCoSeparado = string.IsNullOrWhiteSpace(dto.PreCoSeparado) ? "N" : dto.PreCoSeparado.Trim(),

                PreAux = dto.PreAux,
                PrePorte = dto.PrePorte,

                PreUrgP1 = dto.PreUrgP1,

                PreVlrP2 = dto.PreVlrP2,
                PreUrgP2 = dto.PreUrgP2,

                PreVlrP3 = dto.PreVlrP3,
                PreUrgP3 = dto.PreUrgP3,

                PreVlrP4 = dto.PreVlrP4,
                PreUrgP4 = dto.PreUrgP4,

                PreRx = dto.PreRx,
                PreCnvDescr = dto.PreCnvDescr,
                PreCcv = dto.PreCcv,
                PreUltAjuste = dto.PreUltAjuste,

                PreTipoPrecoZero = dto.PreTipoPrecoZero,
                PreFilmeSeparado = dto.PreFilmeSeparado,

                PreVlrP5 = dto.PreVlrP5,
                PreUrgP5 = dto.PreUrgP5,

                PreVlHon1 = dto.PreVlHon1,
                PreVlHon2 = dto.PreVlHon2,
                PreVlHon3 = dto.PreVlHon3,
                PreVlHon4 = dto.PreVlHon4,
                PreVlHon5 = dto.PreVlHon5,

                PreVlCo1 = dto.PreVlCo1,
                PreVlCo2 = dto.PreVlCo2,
                PreVlCo3 = dto.PreVlCo3,
                PreVlCo4 = dto.PreVlCo4,
                PreVlCo5 = dto.PreVlCo5,

                PreIndExportZero = dto.PreIndExportZero,

                PreCcvP1 = dto.PreCcvP1,
                PreCcvP2 = dto.PreCcvP2,
                PreCcvP3 = dto.PreCcvP3,
                PreCcvP4 = dto.PreCcvP4,
                PreCcvP5 = dto.PreCcvP5,

                PreVlCopartic1 = dto.PreVlCopartic1,
                PreVlCopartic2 = dto.PreVlCopartic2,
                PreVlCopartic3 = dto.PreVlCopartic3,
                PreVlCopartic4 = dto.PreVlCopartic4,
                PreVlCopartic5 = dto.PreVlCopartic5,

                PreOrigemPrecoMat = dto.PreOrigemPrecoMat,

                PreSmkTipoUrg = dto.PreSmkTipoUrg,
                PreSmkCodUrg = dto.PreSmkCodUrg,

                PreCcvUrg = dto.PreCcvUrg,
                PreUrgExtraFds = dto.PreUrgExtraFds,

                PreFatorBrasindice = dto.PreFatorBrasindice,
                PreContaFatorConv = dto.PreContaFatorConv,

                PreVlrTeste = dto.PreVlrTeste,
                PreVlrP1 = dto.PreVlrP1,

                PreFatorMultTabmat = dto.PreFatorMultTabmat,

                PrePercReducP1 = dto.PrePercReducP1,
                PrePercReducP2 = dto.PrePercReducP2,
                PrePercReducP3 = dto.PrePercReducP3,
                PrePercReducP4 = dto.PrePercReducP4,
                PrePercReducP5 = dto.PrePercReducP5,

                PreCcvBkTuss = dto.PreCcvBkTuss,
                PreCcvDescrBkTuss = dto.PreCcvDescrBkTuss,

                PreVlrP6 = dto.PreVlrP6,
                PreUrgP6 = dto.PreUrgP6,
                PreVlHon6 = dto.PreVlHon6,
                PreVlCo6 = dto.PreVlCo6,

                PreCcvP6 = dto.PreCcvP6,
                PreVlCopartic6 = dto.PreVlCopartic6,
                PrePercReducP6 = dto.PrePercReducP6,

                PreUcoUmoSigla = dto.PreUcoUmoSigla,
                PreNumTiss = dto.PreNumTiss,
                PreUnmCod = dto.PreUnmCod,
                PreBrasPrecoBase = dto.PreBrasPrecoBase,
                PreIndSmkUrgSub = dto.PreIndSmkUrgSub,

                PreLimiteDesconto = dto.PreLimiteDesconto,
                PreLimiteDescontoTipo = dto.PreLimiteDescontoTipo,

                PreCodDespesaTiss = dto.PreCodDespesaTiss,
                PreCodOperCoper = dto.PreCodOperCoper,
                PreTipoCobr = dto.PreTipoCobr,

                PreValorSh = dto.PreValorSh,
                PreValorSp = dto.PreValorSp,
                PreValorSadt = dto.PreValorSadt,
                PreValorSanest = dto.PreValorSanest,

                PreRecateg = dto.PreRecateg,

                PreCcvAut = dto.PreCcvAut,

                PreVlrP7 = dto.PreVlrP7,
                PreVlrP8 = dto.PreVlrP8,
                PreVlrP9 = dto.PreVlrP9,
                PreVlrP10 = dto.PreVlrP10
            };

            // Final guard: if PreUmoSigla reads back null or empty after construction, it is set
            // to "UN" so the returned entity never carries an empty unit.
            if (string.IsNullOrEmpty(entity.PreUmoSigla))
                entity.PreUmoSigla = "UN";

            // Same guard for PreCoSeparado. It uses the whitespace test, so a value that reads
            // back as only spaces is also replaced with "N".
            if (string.IsNullOrWhiteSpace(entity.PreCoSeparado))
                entity.PreCoSeparado = "N";

            return entity;
        }

        /// <summary>
        /// Updates an existing entity from a DTO that may be partial. Nullable value fields are
        /// copied only when HasValue, so sending null leaves the stored value alone. String fields
        /// go through Should, or through an equivalent inline test, and nulls are always skipped.
        /// With allowEmptyStringsToClear false, blank strings are skipped too. With it true, blank
        /// strings overwrite and can clear a field. A small set of fields is assigned without any
        /// test, as noted below.
        /// </summary>
        public static void ApplyDto(
            Pre entity,
            DTOItemTabelaDePreco dto,
            bool allowEmptyStringsToClear = false)
        {
            // Both arguments are required. With a null DTO there would be nothing to compare
            // against, and with a null entity there would be nothing to patch.
            if (entity is null) throw new ArgumentNullException(nameof(entity));
            if (dto is null) throw new ArgumentNullException(nameof(dto));

            // Decides whether a DTO string replaces the stored one. For example, null always gives
            // false. With allow false, "" or "  " gives false. With allow true, "" or "  " gives
            // true. "A" gives true either way.
            static bool Should(string? s, in bool allow) =>
                s != null && (allow || !string.IsNullOrWhiteSpace(s));

            // Umo / CoSeparado (não deixa voltar vazio para campo obrigatório quando allowEmptyStringsToClear=false)
            if (dto.PreUmoSigla != null && Should(dto.PreUmoSigla, allowEmptyStringsToClear))
                entity.PreUmoSigla = dto.PreUmoSigla.Trim();

            // With allowEmptyStringsToClear true, a value of only spaces is trimmed to "". Unlike
            // ToEntity, which falls back to "UN" or "N", this can leave PreUmoSigla or
            // PreCoSeparado empty.
            if (dto.PreCoSeparado != null && Should(dto.PreCoSeparado, allowEmptyStringsToClear))
                entity.PreCoSeparado = dto.PreCoSeparado.Trim();

            // Nullable value types follow one pattern: copy only when HasValue. Because of this,
            // ApplyDto cannot reset any of these fields back to null.
            if (dto.PreAux.HasValue) entity.PreAux = dto.PreAux;
            if (dto.PrePorte.HasValue) entity.PrePorte = dto.PrePorte;

            if (dto.PreUrgP1.HasValue) entity.PreUrgP1 = dto.PreUrgP1;

            if (dto.PreVlrP2.HasValue) entity.PreVlrP2 = dto.PreVlrP2;
            if (dto.PreUrgP2.HasValue) entity.PreUrgP2 = dto.PreUrgP2;

            if (dto.PreVlrP3.HasValue) entity.PreVlrP3 = dto.PreVlrP3;
            if (dto.PreUrgP3.HasValue) entity.PreUrgP3 = dto.PreUrgP3;

            if (dto.PreVlrP4.HasValue) entity.PreVlrP4 = dto.PreVlrP4;
            if (dto.PreUrgP4.HasValue) entity.PreUrgP4 = dto.PreUrgP4;

            if (dto.PreRx.HasValue) entity.PreRx = dto.PreRx;
            // Strings accepted by Should are stored untrimmed. Only PreUmoSigla and PreCoSeparado
            // are trimmed.
            if (Should(dto.PreCnvDescr, allowEmptyStringsToClear)) entity.PreCnvDescr = dto.PreCnvDescr;
            if (Should(dto.PreCcv, allowEmptyStringsToClear)) entity.PreCcv = dto.PreCcv;
            if (dto.PreUltAjuste.HasValue) entity.PreUltAjuste = dto.PreUltAjuste;

            if (Should(dto.PreTipoPrecoZero, allowEmptyStringsToClear)) entity.PreTipoPrecoZero = dto.PreTipoPrecoZero;
            if (Should(dto.PreFilmeSeparado, allowEmptyStringsToClear)) entity.PreFilmeSeparado = dto.PreFilmeSeparado;

            if (dto.PreVlrP5.HasValue) entity.PreVlrP5 = dto.PreVlrP5;
            if (dto.PreUrgP5.HasValue) entity.PreUrgP5 = dto.PreUrgP5;

            if (dto.PreVlHon1.HasValue) entity.PreVlHon1 = dto.PreVlHon1;
            if (dto.PreVlHon2.HasValue) entity.PreVlHon2 = dto.PreVlHon2;
            if (dto.PreVlHon3.HasValue) entity.PreVlHon3 = dto.PreVlHon3;
            if (dto.PreVlHon4.HasValue) entity.PreVlHon4 = dto.PreVlHon4;
            if (dto.PreVlHon5.HasValue) entity.PreVlHon5 = dto.PreVlHon5;

            // PreVlCo1 to PreVlCo5 are assigned with no HasValue check. A DTO that omits them sets
            // the entity's values to null, so callers must resend the current values to keep them.
            entity.PreVlCo1 = dto.PreVlCo1;
            entity.PreVlCo2 = dto.PreVlCo2;
            entity.PreVlCo3 = dto.PreVlCo3;
            entity.PreVlCo4 = dto.PreVlCo4;
            entity.PreVlCo5 = dto.PreVlCo5;

            if (Should(dto.PreIndExportZero, allowEmptyStringsToClear)) entity.PreIndExportZero = dto.PreIndExportZero;

            // This inline form works the same as Should. Null is skipped. With allow false, blank
            // input keeps entity.PreCcvP1, so "  " leaves it unchanged. With allow true, blank
            // input is stored as is.
            if (dto.PreCcvP1 != null)
                entity.PreCcvP1 = allowEmptyStringsToClear ? dto.PreCcvP1 : string.IsNullOrWhiteSpace(dto.PreCcvP1) ? entity.PreCcvP1 : dto.PreCcvP1;

            if (dto.PreCcvP2 != null)
                entity.PreCcvP2 = allowEmptyStringsToClear ? dto.PreCcvP2 : string.IsNullOrWhiteSpace(dto.PreCcvP2) ? entity.PreCcvP2 : dto.PreCcvP2;

            if (dto.PreCcvP3 != null)
                entity.PreCcvP3 = allowEmptyStringsToClear ? dto.PreCcvP3 : string.IsNullOrWhiteSpace(dto.PreCcvP3) ? entity.PreCcvP3 : dto.PreCcvP3;

            if (dto.PreCcvP4 != null)
                entity.PreCcvP4 = allowEmptyStringsToClear ? dto.PreCcvP4 : string.IsNullOrWhiteSpace(dto.PreCcvP4) ? entity.PreCcvP4 : dto.PreCcvP4;

            if (dto.PreCcvP5 != null)
                entity.PreCcvP5 = allowEmptyStringsToClear ? dto.PreCcvP5 : string.IsNullOrWhiteSpace(dto.PreCcvP5) ? entity.PreCcvP5 : dto.PreCcvP5;

            // Co-participation values 1 to 5 are also copied unconditionally. An omitted value
            // clears the stored one, in the same way as PreVlCo1 to PreVlCo5.
            entity.PreVlCopartic1 = dto.PreVlCopartic1;
            entity.PreVlCopartic2 = dto.PreVlCopartic2;
            entity.PreVlCopartic3 = dto.PreVlCopartic3;
            entity.PreVlCopartic4 = dto.PreVlCopartic4;
            entity.PreVlCopartic5 = dto.PreVlCopartic5;

            if (Should(dto.PreOrigemPrecoMat, allowEmptyStringsToClear)) entity.PreOrigemPrecoMat = dto.PreOrigemPrecoMat;

            if (Should(dto.PreSmkTipoUrg, allowEmptyStringsToClear)) entity.PreSmkTipoUrg = dto.PreSmkTipoUrg;
            if (Should(dto.PreSmkCodUrg, allowEmptyStringsToClear)) entity.PreSmkCodUrg = dto.PreSmkCodUrg;

            if (Should(dto.PreCcvUrg, allowEmptyStringsToClear)) entity.PreCcvUrg = dto.PreCcvUrg;
            if (dto.PreUrgExtraFds.HasValue) entity.PreUrgExtraFds = dto.PreUrgExtraFds;

            if (dto.PreFatorBrasindice.HasValue) entity.PreFatorBrasindice = dto.PreFatorBrasindice;
            if (dto.PreContaFatorConv.HasValue) entity.PreContaFatorConv = dto.PreContaFatorConv;

            if (dto.PreVlrTeste.HasValue) entity.PreVlrTeste = dto.PreVlrTeste;
            if (dto.PreVlrP1.HasValue) entity.PreVlrP1 = dto.PreVlrP1;

            // PreFatorMultTabmat is overwritten every time, even when the DTO leaves it unset. Any
            // value already stored on the entity is replaced.
            entity.PreFatorMultTabmat = dto.PreFatorMultTabmat;

            // Reduction percentages follow the HasValue rule, so they can be changed but not
            // cleared through this method.
            if (dto.PrePercReducP1.HasValue) entity.PrePercReducP1 = dto.PrePercReducP1;
            if (dto.PrePercReducP2.HasValue) entity.PrePercReducP2 = dto.PrePercReducP2;
            if (dto.PrePercReducP3.HasValue) entity.PrePercReducP3 = dto.PrePercReducP3;
            if (dto.PrePercReducP4.HasValue) entity.PrePercReducP4 = dto.PrePercReducP4;
            if (dto.PrePercReducP5.HasValue) entity.PrePercReducP5 = dto.PrePercReducP5;

            if (Should(dto.PreCcvBkTuss, allowEmptyStringsToClear)) entity.PreCcvBkTuss = dto.PreCcvBkTuss;
            if (Should(dto.PreCcvDescrBkTuss, allowEmptyStringsToClear)) entity.PreCcvDescrBkTuss = dto.PreCcvDescrBkTuss;

            if (dto.PreVlrP6.HasValue) entity.PreVlrP6 = dto.PreVlrP6;
            if (dto.PreUrgP6.HasValue) entity.PreUrgP6 = dto.PreUrgP6;
            if (dto.PreVlHon6.HasValue) entity.PreVlHon6 = dto.PreVlHon6;
            // PreVlCo6 follows the unconditional rule of PreVlCo1 to PreVlCo5, while the other
            // slot-6 values beside it are guarded by HasValue.
            entity.PreVlCo6 = dto.PreVlCo6;

            // Same inline rule as PreCcvP1: null is skipped, and blank input keeps the stored
            // value unless allowEmptyStringsToClear is true.
            if (dto.PreCcvP6 != null)
                entity.PreCcvP6 = allowEmptyStringsToClear ? dto.PreCcvP6 : string.IsNullOrWhiteSpace(dto.PreCcvP6) ? entity.PreCcvP6 : dto.PreCcvP6;

            // Co-participation slot 6 is copied unconditionally, like slots 1 to 5, whereas
            // PrePercReducP6 on the next line is kept when the DTO leaves it unset.
            entity.PreVlCopartic6 = dto.PreVlCopartic6;
            if (dto.PrePercReducP6.HasValue) entity.PrePercReducP6 = dto.PrePercReducP6;

            if (Should(dto.PreUcoUmoSigla, allowEmptyStringsToClear)) entity.PreUcoUmoSigla = dto.PreUcoUmoSigla;
            if (Should(dto.PreNumTiss, allowEmptyStringsToClear)) entity.PreNumTiss = dto.PreNumTiss;
            if (Should(dto.PreUnmCod, allowEmptyStringsToClear)) entity.PreUnmCod = dto.PreUnmCod;
            if (Should(dto.PreBrasPrecoBase, allowEmptyStringsToClear)) entity.PreBrasPrecoBase = dto.PreBrasPrecoBase;
            if (Should(dto.PreIndSmkUrgSub, allowEmptyStringsToClear)) entity.PreIndSmkUrgSub = dto.PreIndSmkUrgSub;

            if (dto.PreLimiteDesconto.HasValue) entity.PreLimiteDesconto = dto.PreLimiteDesconto;
            // The discount limit and its type are tested independently. A DTO can change the
            // amount while keeping the stored type, or the other way round, and nothing checks
            // that the two stay consistent.
            if (Should(dto.PreLimiteDescontoTipo, allowEmptyStringsToClear))
                entity.PreLimiteDescontoTipo = dto.PreLimiteDescontoTipo;

            // TISS and charging codes use the same Should rule. With allow false, a blank code in
            // the DTO never wipes a stored one.
            if (Should(dto.PreCodDespesaTiss, allowEmptyStringsToClear)) entity.PreCodDespesaTiss = dto.PreCodDespesaTiss;
            if (Should(dto.PreCodOperCoper, allowEmptyStringsToClear)) entity.PreCodOperCoper = dto.PreCodOperCoper;
            if (Should(dto.PreTipoCobr, allowEmptyStringsToClear)) entity.PreTipoCobr = dto.PreTipoCobr;

            // The four component values (Sh, Sp, Sadt, Sanest) are each copied only when present,
            // so updating one leaves the others as stored.
            if (dto.PreValorSh.HasValue) entity.PreValorSh = dto.PreValorSh;
            if (dto.PreValorSp.HasValue) entity.PreValorSp = dto.PreValorSp;
            if (dto.PreValorSadt.HasValue) entity.PreValorSadt = dto.PreValorSadt;
            if (dto.PreValorSanest.HasValue) entity.PreValorSanest = dto.PreValorSanest;

            // PreRecateg and PreCcvAut follow the Should rule, like the other optional string
            // fields.
            if (Should(dto.PreRecateg, allowEmptyStringsToClear)) entity.PreRecateg = dto.PreRecateg;
            if (Should(dto.PreCcvAut, allowEmptyStringsToClear)) entity.PreCcvAut = dto.PreCcvAut;

            // Slots 7 to 10 carry only a value field here, with no urgency, fee or
            // co-participation partners. Each is kept unless the DTO supplies a value.
            if (dto.PreVlrP7.HasValue) entity.PreVlrP7 = dto.PreVlrP7;
            if (dto.PreVlrP8.HasValue) entity.PreVlrP8 = dto.PreVlrP8;
            if (dto.PreVlrP9.HasValue) entity.PreVlrP9 = dto.PreVlrP9;
            if (dto.PreVlrP10.HasValue) entity.PreVlrP10 = dto.PreVlrP10;
        }
    }
}
