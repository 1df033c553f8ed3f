/*
 * Maps the Exm entity onto the EXM table for Entity Framework Core. Both ConfigureExm overloads
 * forward to Configure, which sets the primary key, the table name and, for each listed property,
 * its column name, type, length, fixedness and non-Unicode storage. Nothing is read or written
 * here. The settings only take effect when a ModelBuilder holding them builds the model, so these
 * calls must run during model configuration, before any query touches Exm.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class ExmModelBuilderExtensions
    {
        /// <summary>
        /// The parameterless form supplies "image" as tipoBinario and forwards it to Configure.
        /// Callers get the same result as ConfigureExm(modelBuilder, "image").
        /// </summary>
        public static void ConfigureExm(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        /// <summary>
        /// Passes the caller's tipoBinario to Configure unchanged. A null or empty string is not
        /// checked here.
        /// </summary>
        public static void ConfigureExm(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        /// <summary>
        /// Also declared as an extension, so modelBuilder.Configure(...) works directly. Every
        /// ConfigureExm call ends here, and all of the Exm mapping lives in this single Entity
        /// lambda.
        /// </summary>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario) =>
            modelBuilder.Entity<Exm>(entity =>
            {
                // ExmCod is the only key column. HasName fixes the constraint name as exm_pk,
                // which migrations use when they create or compare the key.
                entity.HasKey(e => e.ExmCod).HasName("exm_pk");

                entity.ToTable("EXM");

                // numeric(6, 0) holds whole numbers of up to six digits, so the largest key is
                // 999999. Any larger value does not fit the column.
                entity.Property(e => e.ExmCod)
                    .HasColumnType("numeric(6, 0)")
                    .HasColumnName("EXM_COD");
                entity.Property(e => e.ExmAbrev)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("EXM_ABREV");
                // IsFixedLength combined with IsUnicode(false) gives a char(n) column. The
                // database pads shorter values with spaces, so "AB" stored here in char(5) reads
                // back as "AB   ". Code that compares these strings must allow for the trailing
                // blanks.
                entity.Property(e => e.ExmAmoCod)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("EXM_AMO_COD");
                // No type or length is given, so the column type follows the property's CLR type
                // by convention.
                entity.Property(e => e.ExmCexExmCodRef).HasColumnName("EXM_CEX_EXM_COD_REF");
                entity.Property(e => e.ExmCodAmb)
                    .HasMaxLength(12)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("EXM_COD_AMB");
                // Column names keep the exact casing written here, which mixes lower case like
                // this one with upper case elsewhere. EF emits them as given, so changing the case
                // changes the identifier it uses.
                entity.Property(e => e.ExmCodSbgrp)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("exm_cod_sbgrp");
                entity.Property(e => e.ExmCodSus)
                    .HasMaxLength(15)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("EXM_COD_SUS");
                // Without IsFixedLength this becomes varchar(255). Values are stored at their own
                // length with no padding, and anything over 255 characters does not fit.
                entity.Property(e => e.ExmDescExtendida)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("EXM_DESC_EXTENDIDA");
                entity.Property(e => e.ExmDuplicidadeAcao)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("exm_duplicidade_acao");
                entity.Property(e => e.ExmEdlCod)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("exm_edl_cod");
                // A fixed length of 1 stores exactly one character. Many of the flag-like
                // properties below share this char(1) shape.
                entity.Property(e => e.ExmEscopo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("EXM_ESCOPO");
                entity.Property(e => e.ExmExgCod)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("EXM_EXG_COD");
                entity.Property(e => e.ExmIdadeAcao)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("exm_idade_acao");
                entity.Property(e => e.ExmImpIndividual)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("EXM_IMP_INDIVIDUAL");
                entity.Property(e => e.ExmIndCex)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("EXM_IND_CEX");
                entity.Property(e => e.ExmIndCirurgia)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("EXM_IND_CIRURGIA");
                entity.Property(e => e.ExmIndCmpNoPedido)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("EXM_IND_CMP_NO_PEDIDO");
                entity.Property(e => e.ExmIndObsPex)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("EXM_IND_OBS_PEX");
                entity.Property(e => e.ExmIndPepResumo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("EXM_IND_PEP_RESUMO");
                entity.Property(e => e.ExmIndQtde)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("EXM_IND_QTDE");
                entity.Property(e => e.ExmIntervaloDias).HasColumnName("exm_intervalo_dias");
                entity.Property(e => e.ExmMsgDestino)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("EXM_MSG_DESTINO");
                entity.Property(e => e.ExmMsgGrpDestino)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("EXM_MSG_GRP_DESTINO");
                // ExmNome is char(70), so every name comes back padded to 70 characters. Trim it
                // before display or comparison.
                entity.Property(e => e.ExmNome)
                    .HasMaxLength(70)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("EXM_NOME");
                entity.Property(e => e.ExmObs)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("EXM_OBS");
                // A text column with no HasMaxLength, so the model sets no length limit, unlike
                // the 255-character ExmObs above.
                entity.Property(e => e.ExmObsJustif)
                    .HasColumnType("text")
                    .HasColumnName("EXM_OBS_JUSTIF");
                // numeric(2, 0) allows whole numbers from -99 to 99 only.
                entity.Property(e => e.ExmOrdem)
                    .HasColumnType("numeric(2, 0)")
                    .HasColumnName("EXM_ORDEM");
                entity.Property(e => e.ExmOrdemProcedSus)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("exm_ordem_proced_sus");
                // numeric(3, 0) allows whole numbers from -999 to 999.
                entity.Property(e => e.ExmPag)
                    .HasColumnType("numeric(3, 0)")
                    .HasColumnName("EXM_PAG");
                entity.Property(e => e.ExmPedInterno)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("EXM_PED_INTERNO");
                // This property and the next three set only their column names; their type and
                // nullability come from the CLR properties by convention.
                entity.Property(e => e.ExmPsvCodFila).HasColumnName("EXM_PSV_COD_FILA");
                entity.Property(e => e.ExmQtdeDef).HasColumnName("EXM_QTDE_DEF");
                entity.Property(e => e.ExmRestricaoIdadeMax).HasColumnName("exm_restricao_idade_max");
                entity.Property(e => e.ExmRestricaoIdadeMin).HasColumnName("exm_restricao_idade_min");
                // Same char(1) shape as the flags above. The stored character is padded and
                // compared exactly as written, with no case folding by the model.
                entity.Property(e => e.ExmRestricaoSexo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("exm_restricao_sexo");
                entity.Property(e => e.ExmRot)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("EXM_ROT");
                entity.Property(e => e.ExmRotina)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("EXM_ROTINA");
                entity.Property(e => e.ExmSexoAcao)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("exm_sexo_acao");
                entity.Property(e => e.ExmSmkCod)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("EXM_SMK_COD");
                entity.Property(e => e.ExmSmkTipo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("EXM_SMK_TIPO");
                entity.Property(e => e.ExmStatus)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("exm_status");
                // This is the last property listed. Any other Exm property is still mapped by EF
                // Core convention, using its property name as the column name, which differs from
                // the names set in this lambda.
                entity.Property(e => e.ExmTipo)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("EXM_TIPO");
            });
    }
}
