/*
 * Maps the ClsPac entity onto the cls_pac table for Entity Framework Core, keyed by the single
 * column cls_p_pac_reg. The mapping covers four three-character fixed-length codes and two columns
 * with uppercase names. Both ConfigureClsPac overloads forward to Configure, and the parameterless
 * overload passes "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
	public static class ClsPacModelBuilderExtensions
	{
		public static void ConfigureClsPac(this ModelBuilder modelBuilder)
		{
			Configure(modelBuilder, "image");
		}
		public static void ConfigureClsPac(this ModelBuilder modelBuilder, string tipoBinario)
		{
			Configure(modelBuilder, tipoBinario);
		}

		public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
		{

            modelBuilder.Entity<ClsPac>(entity =>
            {
                entity.HasKey(e => e.ClsPPacReg)
                    .HasName("cls_pac_pk");
                // These two mappings sit before ToTable. Order inside the builder lambda does not
                // matter, because each call only records configuration on the same entity.
                entity.Property(e => e.ClspNumRg).HasColumnName("CLSP_NUM_RG");
                entity.Property(e => e.ClspNumCpf).HasColumnName("CLSP_NUM_CPF");

                entity.ToTable("cls_pac");

                // ValueGeneratedNever makes the application supply the key on insert. Without it,
                // EF Core would treat a numeric single-column key as generated by the database.
                entity.Property(e => e.ClsPPacReg)
                    .HasColumnName("cls_p_pac_reg")
                    .ValueGeneratedNever();

                entity.Property(e => e.ClsPCatCod)
                    .HasColumnName("cls_p_cat_cod")
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.ClsPClsCod)
                    .HasColumnName("cls_p_cls_cod")
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.ClsPTpCod)
                    .HasColumnName("cls_p_tp_cod")
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.ClsPTpGrupo)
                    .HasColumnName("cls_p_tp_grupo")
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength();
            });
		}


	}
}
