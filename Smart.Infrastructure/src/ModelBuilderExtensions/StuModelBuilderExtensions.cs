/*
 * Maps Stu, which pairs a three-character code with a user login, onto the STU table. The
 * ConfigureStu overloads route to Configure, which defines the composite key, a second index,
 * three fixed-width columns and one default value.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class StuModelBuilderExtensions
    {
        public static void ConfigureStu(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureStu(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Stu>(entity =>
            {
                // Key order is code then login, so each login can appear once per code, and the
                // constraint is named stu_pk.
                entity.HasKey(e => new { e.StuStrCod, e.StuUsrLogin })
                    .HasName("stu_pk");

                entity.ToTable("STU");

                // Same two columns in reverse order: a query filtering by login alone can seek on
                // this index, which the code-first key cannot serve.
                entity.HasIndex(e => new { e.StuUsrLogin, e.StuStrCod }, "stu_usr_idx");

                entity.Property(e => e.StuStrCod)
                    .HasColumnName("STU_STR_COD")
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .IsUnicode(false);

                // Fixed at ten characters, so a shorter login is stored with trailing spaces up to
                // that width.
                entity.Property(e => e.StuUsrLogin)
                    .HasColumnName("STU_USR_LOGIN")
                    .IsFixedLength()
                    .HasMaxLength(10)
                    .IsUnicode(false);

                // With HasDefaultValue, EF leaves StuDispensario out of the INSERT while it is
                // still null, and the database fills in "N"; any explicit value is written as
                // given.
                entity.Property(e => e.StuDispensario)
                    .HasColumnName("STU_DISPENSARIO")
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("N");
            });
        }
    }
}
