/*
 * Maps the Vdf entity to table "vdf", with vdf_pac_reg as a key the database never generates and
 * vdf_txt as a text column. Both ConfigureVdf overloads forward to Configure, the first passing
 * "image". The Vdf mapping is registered from inside the Atr entity builder, which also adds Atr
 * to the model.
 */
namespace Smart.Database.ModelBuilderExtensions;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;
using Smart.Database.Models;

public static class VdfModelBuilderExtensions
{
    public static void ConfigureVdf(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureVdf(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Atr>(entity =>
        {
            modelBuilder.Entity<Vdf>(vdf =>
            {
                vdf.HasKey(e => e.VdfPacReg)
                    .HasName("vdf_pk");

                vdf.ToTable("vdf");

                vdf.Property(e => e.VdfPacReg)
                    .ValueGeneratedNever()
                    .HasColumnName("vdf_pac_reg");

                vdf.Property(e => e.VdfTxt)
                    .HasColumnType("text")
                    .HasColumnName("vdf_txt");
            });
        });
    }
}
