/*
 * Maps CnvLib onto the "cnv_lib" table, where each row for a three-character code is identified by
 * its registration timestamp and also carries a limit timestamp, a note and a user login.
 * ConfigureCnvLib forwards to Configure, as the other extension classes do.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class CnvLibModelBuilderExtensions
{
    public static void ConfigureCnvLib(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureCnvLib(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<CnvLib>(entity =>
        {
            // The timestamp in the key lets one code have many rows, but two rows with the same
            // code and the same stored datetime conflict.
            entity.HasKey(e => new { e.CnvLibCnvCod, e.CnvLibDthrReg }).HasName("cnv_lib_pk");

            entity.ToTable("cnv_lib");

            entity.Property(e => e.CnvLibCnvCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("cnv_lib_cnv_cod");
            // SQL Server datetime rounds to increments of .000, .003 or .007 seconds, so two
            // DateTime values closer than that can store as the same key.
            entity.Property(e => e.CnvLibDthrReg)
                .HasColumnType("datetime")
                .HasColumnName("cnv_lib_dthr_reg");
            entity.Property(e => e.CnvLibDthrLimite)
                .HasColumnType("datetime")
                .HasColumnName("cnv_lib_dthr_limite");
            entity.Property(e => e.CnvLibObs)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("cnv_lib_obs");
            // Logins map to char(10) and come back space-padded to ten characters.
            entity.Property(e => e.CnvLibUsrLogin)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("cnv_lib_usr_login");
        });
    }
}
