/*
 * Maps the Ref entity onto the ref table using the same overload pattern as the RclRet mapping.
 * The difference is a seven-column composite key in place of a single key column.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class RefModelBuilderExtensions
    {
        public static void ConfigureRef(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureRef(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Domain.Entities.Ref>(entity =>
            {
                // Key column order follows the anonymous type, from ref_dsc first to ref_peso
                // last. Two rows count as the same only when all seven values match, so rows that
                // differ only in RefPeso or RefIdDias are distinct. None of the seven may be null.
                entity.HasKey(e => new { e.RefDsc, e.RefAtr, e.RefMetCod, e.RefSexo, e.RefId, e.RefIdDias, e.RefPeso });

                entity.ToTable("ref");

                entity.Property(e => e.RefDsc).HasColumnName("ref_dsc");
                entity.Property(e => e.RefAtr).HasColumnName("ref_atr");
                entity.Property(e => e.RefMetCod).HasColumnName("ref_met_cod");
                entity.Property(e => e.RefSexo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("ref_sexo");
                entity.Property(e => e.RefId).HasColumnName("ref_id");
                entity.Property(e => e.RefIdDias).HasColumnName("ref_id_dias");
                entity.Property(e => e.RefPeso).HasColumnName("ref_peso");
                entity.Property(e => e.RefMin).HasColumnName("ref_min");
                entity.Property(e => e.RefMax).HasColumnName("ref_max");
                // Fixes the store type to text instead of letting EF derive one from the
                // property's CLR type and length.
                entity.Property(e => e.RefTxt)
                    .HasColumnType("text")
                    .HasColumnName("ref_txt");
                entity.Property(e => e.RefCritMin).HasColumnName("ref_crit_min");
                entity.Property(e => e.RefCritMax).HasColumnName("ref_crit_max");
                entity.Property(e => e.RefIndPrematuro)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("ref_ind_prematuro");
            });
        }
    }
}
