/*
 * Maps the StrParm entity onto the STR_PARM table for Entity Framework Core. Both ConfigureStrParm
 * overloads funnel into Configure, with the parameterless one passing "image". Configure then
 * registers the composite key, the table name and four non-Unicode string columns on the shared
 * ModelBuilder.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class StrParmModelBuilderExtensions
    {
        public static void ConfigureStrParm(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureStrParm(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<StrParm>(entity =>
            {
                // Key column order follows the anonymous type, so the store key is (str_p_str_cod,
                // str_p_id), and two rows may share a code as long as their ids differ.
                entity.HasKey(e => new { e.StrPStrCod, e.StrPId })
                    .HasName("str_parm_pk");

                entity.ToTable("STR_PARM");

                // Fixed length, max 3 and no Unicode give a three-character char column, so a
                // two-letter code such as "AB" is stored padded with one trailing space.
                entity.Property(e => e.StrPStrCod)
                    .HasColumnName("str_p_str_cod")
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .IsUnicode(false);

                entity.Property(e => e.StrPId)
                    .HasColumnName("str_p_id")
                    .HasMaxLength(100)
                    .IsUnicode(false);

                // Description and value are variable length, so text up to 255 characters is kept
                // without padding.
                entity.Property(e => e.StrPDescr)
                    .HasColumnName("str_p_descr")
                    .HasMaxLength(255)
                    .IsUnicode(false);

                entity.Property(e => e.StrPValor)
                    .HasColumnName("str_p_valor")
                    .HasMaxLength(255)
                    .IsUnicode(false);
            });
        }
    }
}
