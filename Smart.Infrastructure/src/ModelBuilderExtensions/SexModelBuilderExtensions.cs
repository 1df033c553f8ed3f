/*
 * Maps the Sex entity onto the sex table, setting a three-part primary key, a second index, column
 * names and types, and database defaults for three flag columns. ConfigureSex, with or without
 * tipoBinario, hands over to Configure, which sets everything in one Entity<Sex> call. The shorter
 * overload passes "image".
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class SexModelBuilderExtensions
    {
        public static void ConfigureSex(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");

        }

        public static void ConfigureSex(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Sex>(entity =>
            {
                // The key order is SexUnidade, SexSmkTipo, SexSmkCod, and the three values
                // together must be unique. Because unidade leads the key, lookups by type and code
                // alone rely on sex_smk_idx below.
                entity.HasKey(e => new { e.SexUnidade, e.SexSmkTipo, e.SexSmkCod }).HasName("sex_pk");

                entity.ToTable("sex");

                // This is a non-unique index on the last two key columns. A given (SmkTipo,
                // SmkCod) pair may appear once per unidade.
                entity.HasIndex(e => new { e.SexSmkTipo, e.SexSmkCod }, "sex_smk_idx");

                entity.Property(e => e.SexUnidade)
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("sex_unidade");
                entity.Property(e => e.SexSmkTipo)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("sex_smk_tipo");
                entity.Property(e => e.SexSmkCod)
                    .IsFixedLength()
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .HasColumnName("sex_smk_cod");
                entity.Property(e => e.SexAtvCod)
                    .IsFixedLength()
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("sex_atv_cod");
                // This is a variable-length varchar(40), not padded like the fixed-length codes
                // around it.
                entity.Property(e => e.SexDicomStationAetitle)
                    .HasMaxLength(40)
                    .IsUnicode(false)
                    .HasColumnName("sex_dicom_station_aetitle");
                entity.Property(e => e.SexIndBloqVesperaFeriado)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("sex_ind_bloq_vespera_feriado");
                // HasDefaultValue makes the database supply "S". When SexIndRealiza is null on
                // insert, EF Core leaves the column out of the INSERT and the row gets "S", so a
                // null cannot be stored through an insert. sex_ind_terc and sex_ind_terc_via_ws
                // below work the same way with "N" and "S".
                entity.Property(e => e.SexIndRealiza)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("S")
                    .HasColumnName("sex_ind_realiza");
                entity.Property(e => e.SexIndTerc)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("N")
                    .HasColumnName("sex_ind_terc");
                entity.Property(e => e.SexIndTercViaWs)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("S")
                    .HasColumnName("sex_ind_terc_via_ws");
                // decimal(10, 2) holds up to eight digits before the point and two after. A value
                // such as 5.125 does not keep its third decimal place.
                entity.Property(e => e.SexIssAliq)
                    .HasColumnType("decimal(10, 2)")
                    .HasColumnName("sex_iss_aliq");
                entity.Property(e => e.SexPsvAuxDefault).HasColumnName("sex_psv_aux_default");
                entity.Property(e => e.SexPsvExeDefault).HasColumnName("sex_psv_exe_default");
                entity.Property(e => e.SexStrCod)
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("sex_str_cod");
                entity.Property(e => e.SexTercEmpCod).HasColumnName("sex_terc_emp_cod");
            });
        }
    }
}
