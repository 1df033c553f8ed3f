/*
 * Maps the Gcc entity onto the gcc table with a three-character fixed key, a unique index on
 * GccStrCod and a declared trigger, plus many one-character flag columns, some with database
 * defaults. The ConfigureGcc overloads both lead to Configure, and the parameterless one passes
 * "image". Every column name here is written in lower case.
 */
namespace Smart.Database.ModelBuilderExtensions
{
    using Microsoft.EntityFrameworkCore;
    using Smart.Database.Models;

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
                // The primary-key constraint is named gcc_pk, and GccCod is the only key column.
                entity.HasKey(e => e.GccCod)
                    .HasName("gcc_pk");

                // Declaring tg_new_loc tells EF Core the table has a trigger, so on SQL Server it
                // saves without the plain OUTPUT clause, which SQL Server rejects on tables with
                // triggers. If this declaration is removed, saves that read back generated values
                // fail once the trigger exists.
                entity.ToTable("gcc", tb =>
                {
                    tb.HasTrigger("tg_new_loc");
                });

                // The unique index gcc_str_idx keeps two rows from sharing a gcc_str_cod value. A
                // fill factor of 80 leaves about 20% of each leaf page free when the index is
                // built or rebuilt, which gives later inserts room before pages split.
                entity.HasIndex(e => e.GccStrCod, "gcc_str_idx")
                    .IsUnique()
                    .HasFillFactor(80);

                // The key is char(3), so a code such as "A1" is stored and read back as "A1 " with
                // one trailing space.
                entity.Property(e => e.GccCod)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("gcc_cod")
                    .IsFixedLength();

                entity.Property(e => e.GccAgdDravivel)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("gcc_agd_dravivel")
                    .IsFixedLength();

                // Unlike the other flags, this column has no IsFixedLength, so it is varchar(1)
                // rather than char(1). A null value at insert becomes "S".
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
                    .HasColumnName("gcc_boaconsulta_ind_ativo")
                    .IsFixedLength();

                // The four gcc_ccr_ columns are all char(5) and are mapped independently, with no
                // relationship declared between them.
                entity.Property(e => e.GccCcrBanco)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .HasColumnName("gcc_ccr_banco")
                    .IsFixedLength();

                entity.Property(e => e.GccCcrBoleto)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .HasColumnName("gcc_ccr_boleto")
                    .IsFixedLength();

                entity.Property(e => e.GccCcrColig)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .HasColumnName("gcc_ccr_colig")
                    .IsFixedLength();

                entity.Property(e => e.GccCcrColigMatriz)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .HasColumnName("gcc_ccr_colig_matriz")
                    .IsFixedLength();

                entity.Property(e => e.GccCnvPrt)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("gcc_cnv_prt")
                    .IsFixedLength();

                entity.Property(e => e.GccCodGrupo)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("gcc_cod_grupo")
                    .IsFixedLength();

                // Like gcc_dia_venc_iss, gcc_nat_j_id and gcc_pca_cod, this column is given only a
                // name, and its type comes from the property's CLR type.
                entity.Property(e => e.GccCodTotvs).HasColumnName("gcc_cod_totvs");

                entity.Property(e => e.GccContabFilial)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("gcc_contab_filial");

                entity.Property(e => e.GccDefault)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("gcc_default")
                    .IsFixedLength();

                entity.Property(e => e.GccDelLogica)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("gcc_del_logica")
                    .IsFixedLength();

                entity.Property(e => e.GccDescr)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("gcc_descr");

                entity.Property(e => e.GccDiaVencIss).HasColumnName("gcc_dia_venc_iss");

                // Both datetime columns round times to steps of about 3.33 ms on SQL Server.
                entity.Property(e => e.GccDthrAlter)
                    .HasColumnName("gcc_dthr_alter")
                    .HasColumnType("datetime");

                entity.Property(e => e.GccDthrEnvioBoaconsulta)
                    .HasColumnName("gcc_dthr_envio_boaconsulta")
                    .HasColumnType("datetime");

                // The default "N" here, and "S" on gcc_ind_contab, applies only when the property
                // is null at insert. Any non-null value is written as given.
                entity.Property(e => e.GccIndBoaConsultaWl)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("N")
                    .HasColumnName("gcc_ind_boa_consulta_wl")
                    .IsFixedLength();

                entity.Property(e => e.GccIndBoaconsulta)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("gcc_ind_boaconsulta")
                    .IsFixedLength();

                entity.Property(e => e.GccIndContab)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("S")
                    .HasColumnName("gcc_ind_contab")
                    .IsFixedLength();

                entity.Property(e => e.GccNatJId).HasColumnName("gcc_nat_j_id");

                entity.Property(e => e.GccPcaCod).HasColumnName("gcc_pca_cod");

                // These two series columns are variable-width varchar(5), so shorter values come
                // back without padding, unlike the char columns.
                entity.Property(e => e.GccSerieNfF)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .HasColumnName("gcc_serie_nf_f");

                entity.Property(e => e.GccSerieNfJ)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .HasColumnName("gcc_serie_nf_j");

                // gcc_str_cod is char(3) and carries the unique index declared above. Values
                // differing only in trailing spaces, such as "AB" and "AB ", are both stored as
                // "AB " and therefore collide.
                entity.Property(e => e.GccStrCod)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("gcc_str_cod")
                    .IsFixedLength();
            });
        }
    }
}
