/*
 * Maps the Dsc entity to the DSC table. The mapping has a single-column key, fixed-length
 * character codes, two numeric columns with set precision and a text column, and it configures no
 * relationships. Both ConfigureDsc overloads forward to Configure, which holds all of the mapping.
 */
using Smart.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class DscModelBuilderExtensions
    {
        public static void ConfigureDsc(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }
        public static void ConfigureDsc(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Dsc>(entity =>
            {
                entity.HasKey(e => e.DscCod)
                    .HasName("pk_dsc");
                // DscNome gets only a column name, so its type and length follow the property type
                // and the provider's defaults.
                entity.Property(e => e.DscNome).HasColumnName("DSC_NOME");

                entity.ToTable("DSC");

                // ValueGeneratedNever means neither EF Core nor the database generates DSC_COD.
                // The caller must set it before saving, and a second row with an existing code is
                // rejected on the key.
                entity.Property(e => e.DscCod)
                    .ValueGeneratedNever()
                    .HasColumnName("DSC_COD");

                entity.Property(e => e.DscClasseInt)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("DSC_CLASSE_INT");

                // Fixed-length single character, so every row stores exactly one character and an
                // empty string comes back as a space.
                entity.Property(e => e.DscDelLogica)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("DSC_DEL_LOGICA");

                // The explicit datetime type keeps this column at that SQL type instead of the
                // provider's default type for date and time values.
                entity.Property(e => e.DscDthrUltAlter)
                    .HasColumnType("datetime")
                    .HasColumnName("DSC_DTHR_ULT_ALTER");

                entity.Property(e => e.DscIndVerao)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("dsc_ind_verao");

                entity.Property(e => e.DscLfFf)
                    .HasColumnName("DSC_LF_FF");

                // numeric(6, 0) stores whole numbers of up to six digits, from -999999 to 999999,
                // so a value such as 1234567 doesn't fit.
                entity.Property(e => e.DscOrigemCltCod)
                    .HasColumnType("numeric(6, 0)")
                    .HasColumnName("DSC_ORIGEM_CLT_COD");

                entity.Property(e => e.DscOrigemDscCod).HasColumnName("DSC_ORIGEM_DSC_COD");

                entity.Property(e => e.DscRot)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("DSC_ROT");

                // Fixed-length column of 15 characters, so a 5-character value comes back followed
                // by 10 spaces.
                entity.Property(e => e.DscSaudedCod)
                    .HasMaxLength(15)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("DSC_SAUDED_COD");

                // numeric(2, 0) allows at most two digits, so 99 is the largest value it can hold.
                entity.Property(e => e.DscSaudedTam)
                    .HasColumnType("numeric(2, 0)")
                    .HasColumnName("DSC_SAUDED_TAM");

                entity.Property(e => e.DscSigla)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("DSC_SIGLA");

                entity.Property(e => e.DscTipo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("DSC_TIPO");

                // Mapped to the text column type with no length set here, unlike the sized varchar
                // columns around it.
                entity.Property(e => e.DscTxt)
                    .HasColumnType("text")
                    .HasColumnName("DSC_TXT");

                // Fixed-length column of 10 characters, so shorter logins are padded with spaces,
                // and comparisons in code may need those spaces trimmed.
                entity.Property(e => e.DscUsrLoginAlter)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("dsc_usr_login_alter");

                // Unlike the other code columns, dsc_utc has variable length, so values up to 20
                // characters come back without padding.
                entity.Property(e => e.DscUtc)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("dsc_utc");

            });
        }
    }
}
