/*
 * Maps the Tab entity onto the tab table. ConfigureTab with no argument passes "image" to
 * Configure, and the overload taking tipoBinario passes its argument through. Configure keys rows
 * by a three-character code and maps single-character flag columns, fixed-width name fields, two
 * small decimal markups and a free-text note. Here HasColumnName comes last in most chains, which
 * changes nothing, since each call sets one facet of the property.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class TabModelBuilderExtensions
    {
        public static void ConfigureTab(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureTab(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Tab>(entity =>
            {
                // The three-character code is the sole key, so each code names one row, and the
                // constraint is created as pk_tab.
                entity.HasKey(e => e.TabCod)
                    .HasName("pk_tab");

                entity.ToTable("tab");

                entity.Property(e => e.TabCod)
                    .HasColumnName("tab_cod")
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .IsUnicode(false);

                // Flag columns like this one are char(1)-style fields that hold a single letter
                // each; of these, only tab_ind_base gets a database default.
                entity.Property(e => e.TabDelLogica)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("tab_del_logica");

                entity.Property(e => e.TabGccCod)
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("tab_gcc_cod");

                // When TabIndBase is still null on insert, EF omits it and the database supplies
                // "N"; an explicit value, including another letter, is written unchanged.
                entity.Property(e => e.TabIndBase)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("N")
                    .HasColumnName("tab_ind_base");

                entity.Property(e => e.TabIndPadraoPreco)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("tab_ind_padrao_preco");

                entity.Property(e => e.TabIndRefCompras)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("tab_ind_ref_compras");

                // decimal(3, 2) keeps one digit before the point and two after, so values run from
                // -9.99 to 9.99: a markup of 1.35 fits, while 10.00 overflows the column.
                entity.Property(e => e.TabMarkUpMatEsp)
                    .HasColumnType("decimal(3, 2)")
                    .HasColumnName("tab_mark_up_mat_esp");

                entity.Property(e => e.TabMarkUpMatGer)
                    .HasColumnType("decimal(3, 2)")
                    .HasColumnName("tab_mark_up_mat_ger");

                entity.Property(e => e.TabMedOcup)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("tab_med_ocup");

                // Fixed width of 15, so a name such as "Base" is stored followed by eleven padding
                // spaces.
                entity.Property(e => e.TabNome)
                    .IsFixedLength()
                    .HasMaxLength(15)
                    .IsUnicode(false)
                    .HasColumnName("tab_nome");

                // Unlike the other text columns here, tab_obs is variable length and holds up to
                // 255 characters without padding.
                entity.Property(e => e.TabObs)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("tab_obs");

                entity.Property(e => e.TabPadrao)
                    .IsFixedLength()
                    .HasMaxLength(15)
                    .IsUnicode(false)
                    .HasColumnName("tab_padrao");

                entity.Property(e => e.TabSvmm)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("tab_svmm");

                // Only the column name is set, so the store type comes from the CLR type of
                // TabTmeCod by convention.
                entity.Property(e => e.TabTmeCod).HasColumnName("tab_tme_cod");
            });
        }
    }
}
