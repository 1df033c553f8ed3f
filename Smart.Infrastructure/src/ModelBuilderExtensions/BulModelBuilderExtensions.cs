/*
 * Maps the Bul entity to the bul table for Entity Framework Core. It sets the primary key, the
 * name, length, Unicode, fixed-length, precision and default of each mapped column, and five
 * foreign-key relationships. Both ConfigureBul overloads forward to Configure, which does all of
 * the work inside a single modelBuilder.Entity<Bul> call. The parameterless overload supplies
 * "image" as tipoBinario. It must run while the model is being built, because Entity Framework
 * Core freezes the model once building ends.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class BulModelBuilderExtensions
{
    /// <summary>
    /// Passes "image" as tipoBinario; callers that need a different value use the overload below.
    /// </summary>
    public static void ConfigureBul(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Same as the parameterless overload, except the caller chooses tipoBinario, which is passed
    /// on unchanged.
    /// </summary>
    public static void ConfigureBul(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Public extension in its own right, so it can also be called directly as
    /// modelBuilder.Configure(...). Entity&lt;Bul&gt; returns the existing builder for Bul, so
    /// calling this twice refines the same entity rather than adding a second one.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Bul>(entity =>
        {
            // The anonymous type has one member, so the key is just BulMed. HasName only names the
            // constraint pk_bul, which migrations use when they create or drop it.
            entity.HasKey(e => new { e.BulMed}).HasName("pk_bul");
            // These seven properties get only an upper-case column name; their store type, length
            // and nullability come from their CLR types and conventions.
            entity.Property(e => e.BulConc).HasColumnName("BUL_CONC");
            entity.Property(e => e.BulUnconc).HasColumnName("BUL_UNCONC");
            entity.Property(e => e.BulVadm).HasColumnName("BUL_VADM");
            entity.Property(e => e.BulUsoHosp).HasColumnName("BUL_USO_HOSP");
            entity.Property(e => e.BulSilNumero).HasColumnName("BUL_SIL_NUMERO");
            entity.Property(e => e.BulCod).HasColumnName("BUL_COD");
            entity.Property(e => e.BulNomGen).HasColumnName("BUL_NOM_GEN");

            // Its position among the Property calls does not matter, because the builder collects
            // configuration and the model is finalized only after all of it has been applied.
            entity.ToTable("bul");

            // The key is a fixed 8-character non-Unicode column. Char-type columns pad shorter
            // values with spaces, so key values read back may carry trailing spaces.
            entity.Property(e => e.BulMed)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bul_med");
            // Without IsFixedLength this is a variable-length column of up to 20 characters.
            entity.Property(e => e.BulAbrev)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("bul_abrev");
            // A one-character fixed column; the same shape recurs for each of the Ind flags below.
            entity.Property(e => e.BulApmTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bul_apm_tipo");
            entity.Property(e => e.BulApr)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bul_apr");
            entity.Property(e => e.BulAssocDilMed)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bul_assoc_dil_med");
            // It has the same shape as bul_med (8 fixed non-Unicode characters) and serves as the
            // foreign key of the bul_bul_fk relationship at the end.
            entity.Property(e => e.BulBulMedDil)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bul_bul_med_dil");
            // HasDefaultValue makes the database supply "S" on insert. Entity Framework Core
            // leaves the column out of the INSERT while the property still holds its CLR default
            // (null for a string), so a new Bul saved with BulCcihMonitor null is stored as "S".
            entity.Property(e => e.BulCcihMonitor)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("S")
                .HasColumnName("bul_ccih_monitor");
            entity.Property(e => e.BulCcihPreAut)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bul_ccih_pre_aut");
            // decimal(10, 4) allows 6 integer and 4 fractional digits, so the largest storable
            // value is 999999.9999.
            entity.Property(e => e.BulConcent)
                .HasColumnType("decimal(10, 4)")
                .HasColumnName("bul_concent");
            entity.Property(e => e.BulCor)
                .HasColumnName("bul_cor");
            // Scale 0 means whole numbers only, up to 99999999.
            entity.Property(e => e.BulDilQt)
                .HasColumnType("decimal(8, 0)")
                .HasColumnName("bul_dil_qt");
            entity.Property(e => e.BulDose)
                .HasMaxLength(6)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bul_dose");
            entity.Property(e => e.BulDrogaSusBh)
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("bul_droga_sus_bh");
            entity.Property(e => e.BulEpoInd)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bul_epo_ind");
            entity.Property(e => e.BulFarm1)
                .HasColumnName("bul_farm1");
            entity.Property(e => e.BulFarm2)
                .HasColumnName("bul_farm2");
            entity.Property(e => e.BulGpi)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("bul_gpi");
            entity.Property(e => e.BulGraficoTempo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bul_grafico_tempo");
            entity.Property(e => e.BulIdadeMax)
                .HasColumnName("bul_idade_max");
            entity.Property(e => e.BulIdadeMin)
                .HasColumnName("bul_idade_min");
            entity.Property(e => e.BulIdx)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bul_idx");
            entity.Property(e => e.BulIndAppChkDireto)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bul_ind_app_chk_direto");
            entity.Property(e => e.BulIndAppInfoDose)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bul_ind_app_info_dose");
            entity.Property(e => e.BulIndAutoriz)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bul_ind_autoriz");
            entity.Property(e => e.BulIndDiluente)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bul_ind_diluente");
            // Uses the same default mechanism as bul_ccih_monitor but with "N", so leaving
            // BulIndDpCheck null on insert stores "N".
            entity.Property(e => e.BulIndDpCheck)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("bul_ind_dp_check");
            entity.Property(e => e.BulIndGenerico)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bul_ind_generico");
            entity.Property(e => e.BulIndInstPsc)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bul_ind_inst_psc");
            entity.Property(e => e.BulIndLasa)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bul_ind_lasa");
            // Another "N" default; as with the others, it applies only when the property is left
            // at null when the row is added.
            entity.Property(e => e.BulIndMav)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("bul_ind_mav");
            entity.Property(e => e.BulIndPadronizado)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bul_ind_padronizado");
            entity.Property(e => e.BulIndVerao)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bul_ind_verao");
            entity.Property(e => e.BulInstPsc)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("bul_inst_psc");
            entity.Property(e => e.BulMatCod)
                .HasColumnName("bul_mat_cod");
            // decimal(14, 4) holds up to 10 integer and 4 fractional digits, for example
            // 1234567890.1234.
            entity.Property(e => e.BulMatFatorConv)
                .HasColumnType("decimal(14, 4)")
                .HasColumnName("bul_mat_fator_conv");
            entity.Property(e => e.BulModo)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bul_modo");
            // This is the fourth column with a database default. Setting the same value through a
            // C# property initializer would instead send it explicitly in every INSERT.
            entity.Property(e => e.BulNaoExgPsc)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("bul_nao_exg_psc");
            entity.Property(e => e.BulNome)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("bul_nome");
            entity.Property(e => e.BulObmCod)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("bul_obm_cod");
            entity.Property(e => e.BulObmNome)
                .HasMaxLength(500)
                .IsUnicode(false)
                .HasColumnName("bul_obm_nome");
            entity.Property(e => e.BulObmVersao)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("bul_obm_versao");
            // With no max length set, the column maps to the provider's unbounded non-Unicode text
            // type; the same holds for bul_txt below.
            entity.Property(e => e.BulObs)
                .IsUnicode(false)
                .HasColumnName("bul_obs");
            entity.Property(e => e.BulOrdem)
                .HasColumnName("bul_ordem");
            // decimal(6, 0) holds whole numbers up to 999999.
            entity.Property(e => e.BulQstCod)
                .HasColumnType("decimal(6, 0)")
                .HasColumnName("bul_qst_cod");
            entity.Property(e => e.BulQt)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bul_qt");
            entity.Property(e => e.BulRestCcih)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bul_rest_ccih");
            // decimal(4, 0) holds whole numbers up to 9999.
            entity.Property(e => e.BulRestDias)
                .HasColumnType("decimal(4, 0)")
                .HasColumnName("bul_rest_dias");
            entity.Property(e => e.BulRestDoses)
                .HasColumnType("decimal(8, 0)")
                .HasColumnName("bul_rest_doses");
            entity.Property(e => e.BulRestDosesDia)
                .HasColumnName("bul_rest_doses_dia");
            entity.Property(e => e.BulRotulo)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("bul_rotulo");
            entity.Property(e => e.BulSmeInd)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bul_sme_ind");
            entity.Property(e => e.BulSmeSus)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bul_sme_sus");
            entity.Property(e => e.BulSmkCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bul_smk_cod");
            // Variable-length up to 15 characters, unlike the fixed-length smk columns on either
            // side of it.
            entity.Property(e => e.BulSmkSusCodUnico)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("bul_smk_sus_cod_unico");
            entity.Property(e => e.BulSmkTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bul_smk_tipo");
            entity.Property(e => e.BulStatus)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bul_status");
            entity.Property(e => e.BulTxt)
                .IsUnicode(false)
                .HasColumnName("bul_txt");
            entity.Property(e => e.BulUnid)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bul_unid");
            entity.Property(e => e.BulUso)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bul_uso");
            entity.Property(e => e.BulUtc)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("bul_utc");
            entity.Property(e => e.BulVia)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bul_via");

            // BulApr here and BulUnid below each form a separate relationship, with their own
            // inverse collection and constraint name. Pairing each HasOne with its own WithMany
            // keeps Entity Framework Core from treating them as one relationship.
            entity.HasOne(d => d.BulAprNavigation).WithMany(p => p.BulBulAprNavigations)
                .HasForeignKey(d => d.BulApr)
                .HasConstraintName("bul_bun_fk2");

            // No HasPrincipalKey is given, so this relationship, like the others, targets the
            // principal's primary key. Its foreign key BulBulMedDil has the same 8-character fixed
            // shape as bul_med.
            entity.HasOne(d => d.BulBulMedDilNavigation).WithMany(p => p.InverseBulBulMedDilNavigation)
                .HasForeignKey(d => d.BulBulMedDil)
                .HasConstraintName("bul_bul_fk");

            entity.HasOne(d => d.BulUn).WithMany(p => p.BulBulUns)
                .HasForeignKey(d => d.BulUnid)
                .HasConstraintName("bul_bun_fk1");

            // HasConstraintName only names the foreign-key constraint in the database; the column
            // used is always the one passed to HasForeignKey.
            entity.HasOne(d => d.BulUsoNavigation).WithMany(p => p.Buls)
                .HasForeignKey(d => d.BulUso)
                .HasConstraintName("bul_bus_fk");

            // BulVia, like BulUso, is a fixed 5-character column, so only principal key values of
            // up to 5 characters can be referenced.
            entity.HasOne(d => d.BulViaNavigation).WithMany(p => p.Buls)
                .HasForeignKey(d => d.BulVia)
                .HasConstraintName("bul_bvi_fk");
        });
    }
}
