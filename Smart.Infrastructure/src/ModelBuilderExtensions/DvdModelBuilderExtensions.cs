/*
 * Maps the Dvd entity onto the dvd table for Entity Framework Core, setting column names, a
 * composite key, column types and lengths and one default value, and registers the CTH_LOG_SEQ
 * sequence on the model. Both ConfigureDvd overloads only forward to Configure, and the
 * parameterless one passes "image" as tipoBinario.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class DvdModelBuilderExtensions
{
    public static void ConfigureDvd(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureDvd(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Configuração padrão da tabela DVD
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Dvd>(entity =>
        {
            // Rows are identified by DvdBulMed together with DvdCod, so one DvdCod value may
            // repeat under different DvdBulMed values; the key constraint is named dvd_pk.
            entity.HasKey(e => new { e.DvdBulMed, e.DvdCod })
                .HasName("dvd_pk");
            // These five properties get only a column name, so their types and lengths follow EF
            // Core conventions for the CLR property types.
            entity.Property(e => e.DvdPscApres).HasColumnName("DVD_PSC_APRES");
            entity.Property(e => e.DvdViaL).HasColumnName("DVD_VIA_L");
            entity.Property(e => e.DvdViaEnt).HasColumnName("DVD_VIA_ENT");
            entity.Property(e => e.DvdDosLib).HasColumnName("DVD_DOS_LIB");
            entity.Property(e => e.DvdSitCod).HasColumnName("DVD_SIT_COD");

            entity.ToTable("dvd");

            entity.Property(e => e.DvdBulMed)
                .HasColumnName("dvd_bul_med")
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength();

            // numeric(4, 0) holds whole numbers of at most four digits, from -9999 to 9999.
            entity.Property(e => e.DvdCod)
                .HasColumnName("dvd_cod")
                .HasColumnType("numeric(4, 0)");

            entity.Property(e => e.DvdBunCod)
                .HasColumnName("dvd_bun_cod")
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength();

            entity.Property(e => e.DvdBviCod)
                .HasColumnName("dvd_bvi_cod")
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength();

            // numeric(20, 10) keeps ten digits after the decimal point, which leaves ten before
            // it.
            entity.Property(e => e.DvdDoseMaxima)
                .HasColumnName("dvd_dose_maxima")
                .HasColumnType("numeric(20, 10)");

            entity.Property(e => e.DvdDoseMinima)
                .HasColumnName("dvd_dose_minima")
                .HasColumnType("numeric(20, 10)");

            entity.Property(e => e.DvdFormulaDose)
                .HasColumnName("dvd_formula_dose")
                .HasColumnType<string>("text");

            // When an insert leaves this property at its CLR default, EF Core omits the column and
            // the database stores N.
            entity.Property(e => e.DvdIndDil)
                .HasColumnName("dvd_ind_dil")
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N");

            entity.Property(e => e.DvdMatFatorConv)
                .HasColumnName("dvd_mat_fator_conv")
                .HasColumnType("numeric(14, 4)");

            entity.Property(e => e.DvdObs)
                .HasColumnName("dvd_obs")
                .HasMaxLength(255)
                .IsUnicode(false)
                .IsFixedLength();
        });

        // The sequence belongs to the model as a whole and is not bound to any Dvd column.
        modelBuilder.HasSequence("CTH_LOG_SEQ");
    }
}
