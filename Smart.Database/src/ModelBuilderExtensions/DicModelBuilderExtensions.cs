/*
 * Maps the Dic entity onto table dic with a six-column composite primary key and fixed-length,
 * non-Unicode character columns. Both ConfigureDic overloads go through Configure, which has to
 * run on the ModelBuilder before the model is finalised.
 */
using Microsoft.EntityFrameworkCore;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class DicModelBuilderExtensions
    {
        /// <summary>
        /// Passes "image" as the binary type name, so it configures the same mapping as calling the
        /// two-argument overload with that value.
        /// </summary>
        public static void ConfigureDic(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }
        public static void ConfigureDic(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Database.Models.Dic>(entity =>
            {
                // A row is identified only by all six values together, so two rows may share any
                // five of them. The constraint is named pk_dic in any generated schema.
                entity.HasKey(e => new { e.DicTpsmk, e.DicSmk, e.DicDsc, e.DicN1, e.DicN2, e.DicN3 })
                    .HasName("pk_dic");

                entity.ToTable("dic");

                entity.Property(e => e.DicTpsmk)
                    .HasColumnName("dic_tpsmk")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                // A fixed-length, non-Unicode column of length 8 pads shorter values. For example,
                // "AB" is stored and read back as "AB" followed by six spaces, so C# comparisons
                // must allow for the trailing blanks.
                entity.Property(e => e.DicSmk)
                                .HasColumnName("dic_smk")
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.DicDsc)
                    .HasColumnName("dic_dsc");

                entity.Property(e => e.DicN1).HasColumnName("dic_n1");

                entity.Property(e => e.DicN2).HasColumnName("dic_n2");

                entity.Property(e => e.DicN3).HasColumnName("dic_n3");

                entity.Property(e => e.DicIncl)
                    .HasColumnName("dic_incl")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.DicSigla)
                    .HasColumnName("dic_sigla")
                    .HasMaxLength(2)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.DicTipo)
                    .HasColumnName("dic_tipo")
                    .HasMaxLength(2)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.DicTree)
                    .HasColumnName("dic_tree")
                    .HasMaxLength(9)
                    .IsUnicode(false)
                    .IsFixedLength();

                // This column keeps a dsc_ prefix, unlike the dic_ columns, and the string must
                // match the existing column name.
                entity.Property(e => e.DscStrCod)
                    .HasColumnName("dsc_str_cod")
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength();
            });
        }
    }
}
