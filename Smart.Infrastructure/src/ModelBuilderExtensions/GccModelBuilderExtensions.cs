/*
 * Maps the Gcc entity to the gcc table, which has a database trigger. It also declares a unique,
 * fill-factored index on gcc_str_cod, and sets lengths, character storage and defaults for the
 * remaining columns. ConfigureGcc forwards to Configure, and the parameterless overload supplies
 * "image" as tipoBinario. Calling Configure in extension form is ambiguous, because sibling
 * classes in the same namespace share its signature. The entity lambda runs once while the model
 * is built. Property, key, table and index calls inside it are collected into one model, so their
 * order within the lambda does not change the result.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class GccModelBuilderExtensions
{
    public static void ConfigureGcc(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }
    public static void ConfigureGcc(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Gcc>(entity =>
        {
            // gcc_pk names the primary key constraint on the three-character gcc_cod column
            // configured below.
            entity.HasKey(e => e.GccCod).HasName("gcc_pk");
            // These properties have unusual casing (GCp) and map to GCP_ columns. They are set up
            // before ToTable, which works because EF applies the whole lambda before the model is
            // used.
            entity.Property(e => e.GCpSmkCodigoOdo).HasColumnName("GCP_SMK_CODIGO_ODO");
            entity.Property(e => e.GccAgeHml).HasColumnName("GCC_AGE_HML");
            entity.Property(e => e.GCpCnv).HasColumnName("GCP_CNV");
            entity.Property(e => e.GccPac).HasColumnName("GCC_PAC");

            // HasTrigger tells EF Core's SQL Server provider that tg_new_loc exists. SaveChanges
            // then avoids the plain OUTPUT-clause form of INSERT and UPDATE, which SQL Server
            // refuses on tables with triggers.
            entity.ToTable("gcc", tb => tb.HasTrigger("tg_new_loc"));

            // A unique index allows at most one row per gcc_str_cod value, so a second insert with
            // the same code fails in the database. Fill factor 80 leaves about 20% of each index
            // page free for later inserts.
            entity.HasIndex(e => e.GccStrCod, "gcc_str_idx")
                .IsUnique()
                .HasFillFactor(80);

            // The key is char(3). A code such as "1" is padded to "1" plus two spaces, and SQL
            // Server compares trailing-space-padded values as equal.
            entity.Property(e => e.GccCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("gcc_cod");
            entity.Property(e => e.GccAgdPleres)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("gcc_agd_pleres");
            // This has a default but no IsFixedLength, so it is varchar(1). A new Gcc saved with
            // GccApiAgenda null is stored as "S", because EF omits CLR-default values and lets the
            // database default apply.
            entity.Property(e => e.GccApiAgenda)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasDefaultValue("S")
                .HasColumnName("gcc_api_agenda");
            entity.Property(e => e.GccBoaconsultaId)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("gcc_boaconsulta_id");
            entity.Property(e => e.GccBoaconsultaIndAtivo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("gcc_boaconsulta_ind_ativo");
            // The ccr columns share one shape: five fixed non-Unicode characters, so "12" is
            // stored as "12" plus three spaces.
            entity.Property(e => e.GccCcrBanco)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("gcc_ccr_banco");
            entity.Property(e => e.GccCcrBoleto)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("gcc_ccr_boleto");
            entity.Property(e => e.GccCcrColig)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("gcc_ccr_colig");
            entity.Property(e => e.GccCcrColigMatriz)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("gcc_ccr_colig_matriz");
            entity.Property(e => e.GccCnvPrt)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("gcc_cnv_prt");
            entity.Property(e => e.GccCodGrupo)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("gcc_cod_grupo");
            // This column's type comes from the property's CLR type, because only its name is
            // configured.
            entity.Property(e => e.GccCodTotvs).HasColumnName("gcc_cod_totvs");
            entity.Property(e => e.GccContabFilial)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("gcc_contab_filial");
            entity.Property(e => e.GccDefault)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("gcc_default");
            entity.Property(e => e.GccDelLogica)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("gcc_del_logica");
            entity.Property(e => e.GccDescr)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("gcc_descr");
            entity.Property(e => e.GccDiaVencIss).HasColumnName("gcc_dia_venc_iss");
            // datetime columns round to about 1/300 of a second and accept no dates before 1753.
            entity.Property(e => e.GccDthrAlter)
                .HasColumnType("datetime")
                .HasColumnName("gcc_dthr_alter");
            entity.Property(e => e.GccDthrEnvioBoaconsulta)
                .HasColumnType("datetime")
                .HasColumnName("gcc_dthr_envio_boaconsulta");
            // Leaving GccIndBoaConsultaWl null on insert yields "N" from the database default.
            entity.Property(e => e.GccIndBoaConsultaWl)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("gcc_ind_boa_consulta_wl");
            entity.Property(e => e.GccIndBoaconsulta)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("gcc_ind_boaconsulta");
            // GccIndContab follows the same rule. A null value on insert is stored as "S", and
            // null cannot be written through EF on insert.
            entity.Property(e => e.GccIndContab)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("S")
                .HasColumnName("gcc_ind_contab");
            entity.Property(e => e.GccNatJId).HasColumnName("gcc_nat_j_id");
            entity.Property(e => e.GccPcaCod).HasColumnName("gcc_pca_cod");
            entity.Property(e => e.GccSerieNfF)
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("gcc_serie_nf_f");
            entity.Property(e => e.GccSerieNfJ)
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("gcc_serie_nf_j");
            // This column backs the unique gcc_str_idx index declared above. Its values must be
            // distinct across the table, and padding to three characters happens before the
            // uniqueness check.
            entity.Property(e => e.GccStrCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("gcc_str_cod");
        });
    }
}
