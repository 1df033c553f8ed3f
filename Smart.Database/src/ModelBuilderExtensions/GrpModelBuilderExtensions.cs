/*
 * Maps the Grp entity onto the GRP table for Entity Framework Core, with a three-character
 * fixed-length key and fixed-length text columns. One of those columns carries a database default.
 * Both ConfigureGrp overloads end in Configure, the parameterless one passing "image" as
 * tipoBinario.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class GrpModelBuilderExtensions
    {
        public static void ConfigureGrp(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureGrp(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Grp>(entity =>
            {
                // GrpCod alone is the key, with its constraint named pk_grp.
                entity.HasKey(e => e.GrpCod)
                    .HasName("pk_grp");

                entity.ToTable("GRP");

                entity.Property(e => e.GrpCod)
                    .HasColumnName("GRP_COD")
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength();

                // HasDefaultValue("N") makes "N" the column's database default. When the property
                // is null, the string default, on insert, EF leaves the column out so the row gets
                // "N". Any other value, including an empty string, is sent as is.
                entity.Property(e => e.GrpDelLogica)
                    .HasColumnName("GRP_DEL_LOGICA")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("N");

                // A fixed length of 12 pads shorter descriptions with trailing spaces, so "Admin"
                // is read back as "Admin" followed by seven spaces.
                entity.Property(e => e.GrpDescr)
                    .HasColumnName("GRP_DESCR")
                    .HasMaxLength(12)
                    .IsUnicode(false)
                    .IsFixedLength();

                // This is a one-character fixed-length column. Its name is mapped in lowercase
                // exactly as written, and grp_ind_dig below does the same.
                entity.Property(e => e.GrpIndAdm)
                    .HasColumnName("grp_ind_adm")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.GrpIndDig)
                    .HasColumnName("grp_ind_dig")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();
            });
        }
    }
}
