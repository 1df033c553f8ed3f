/*
 * Maps the Pat entity onto the PAT table for EF Core, setting its primary key, column names,
 * lengths, fixed or variable width, and two database defaults. Both ConfigurePat overloads forward
 * to Configure, which makes a single modelBuilder.Entity<Pat> call. The order of the property
 * calls inside the lambda does not change the resulting model. Properties given only HasColumnName
 * keep the column type EF picks by convention for their CLR type.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class PatModelBuilderExtensions
    {
        public static void ConfigurePat(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, tipoBinario: "image");
        }

        public static void ConfigurePat(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Pat>(entity =>
            {
                // This is a single-column key on PatCod, which is configured below as char(3). Key
                // values therefore follow SQL Server char comparison, where trailing padding is
                // ignored.
                entity.HasKey(e => e.PatCod).HasName("pk_pat");
                entity.Property(e => e.PatDescri).HasColumnName("PAT_DESCRI");

                entity.ToTable("PAT");

                entity.Property(e => e.PatCod)
                    .HasMaxLength(3)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("PAT_COD");
                entity.Property(e => e.IdxFarm1).HasColumnName("idx_farm1");
                entity.Property(e => e.IdxFarm2).HasColumnName("idx_farm2");
                entity.Property(e => e.IdxTipo)
                    .HasMaxLength(3)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("idx_tipo");
                entity.Property(e => e.ImdAcaoRisco)
                    .HasMaxLength(1)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("IMD_ACAO_RISCO");
                entity.Property(e => e.PatAcao)
                    .HasMaxLength(1)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("pat_acao");
                entity.Property(e => e.PatClassificacao)
                    .HasMaxLength(3)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("pat_classificacao");
                // Text columns marked IsFixedLength map to char(n) and are padded with spaces by
                // the database. A PatCodAparelho of "X1" comes back as "X1" followed by 18 spaces,
                // so in-memory comparisons see that padding.
                entity.Property(e => e.PatCodAparelho)
                    .HasMaxLength(20)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("PAT_COD_APARELHO");
                // Without IsFixedLength this maps to varchar(10), so values keep their own length
                // and are not padded. EF does not check the length when saving; the database
                // enforces the 10-character limit.
                entity.Property(e => e.PatCodMv)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("pat_cod_mv");
                entity.Property(e => e.PatCodSus)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("pat_cod_sus");
                entity.Property(e => e.PatDcb).HasColumnName("pat_dcb");
                // With HasDefaultValue, EF leaves this column out of the INSERT when the property
                // holds its CLR default (null), so the database fills in "N". An explicit non-null
                // value is sent as is, and a deliberate null cannot be inserted this way.
                entity.Property(e => e.PatDelLogica)
                    .HasMaxLength(1)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasDefaultValue("N")
                    .HasColumnName("PAT_DEL_LOGICA");
                entity.Property(e => e.PatDscCod).HasColumnName("PAT_DSC_COD");
                entity.Property(e => e.PatDscCodMult).HasColumnName("PAT_DSC_COD_MULT");
                // A 255-character fixed-width column is padded to full width, so even a short
                // history text is stored and read back as 255 characters.
                entity.Property(e => e.PatHistorico)
                    .HasMaxLength(255)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("pat_historico");
                entity.Property(e => e.PatIndAntib)
                    .HasMaxLength(1)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("PAT_IND_ANTIB");
                entity.Property(e => e.PatIndDisp)
                    .HasMaxLength(1)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("PAT_IND_DISP");
                // The same default rule as PatDelLogica applies here: new rows get "N" unless the
                // property is set before saving.
                entity.Property(e => e.PatIndRestrito)
                    .HasMaxLength(1)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasDefaultValue("N")
                    .HasColumnName("PAT_IND_RESTRITO");
                entity.Property(e => e.PatIndVerao)
                    .HasMaxLength(1)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("pat_ind_verao");
                // Unlike the fixed-width 255 columns around it, this is varchar(255), so clinical
                // text is returned without trailing padding.
                entity.Property(e => e.PatMsClinical)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("pat_ms_clinical");
                entity.Property(e => e.PatNome)
                    .HasMaxLength(40)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("PAT_NOME");
                entity.Property(e => e.PatNomeEstendido)
                    .HasMaxLength(255)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("pat_nome_estendido");
                entity.Property(e => e.PatNumCas).HasColumnName("pat_num_cas");
                entity.Property(e => e.PatUtc)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("pat_utc");
            });
        }
    }
}
