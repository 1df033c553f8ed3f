/*
 * Maps the Models.Pln entity to the pln table for EF Core, setting its composite key, a declared
 * trigger, and the column names, lengths and types. Both ConfigurePln overloads forward to
 * Configure, and the parameterless one passes the fixed value "image".
 */
using Microsoft.EntityFrameworkCore;

namespace Smart.Database.ModelBuilderExtensions;

public static class PlnModelBuilderExtensions
{
    public static void ConfigurePln(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
        
    }
    
    public static void ConfigurePln(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Models.Pln>(entity =>
        {
            // Rows are identified by the pair (PlnCnvCod, PlnCod), so the same PlnCod can repeat
            // under different PlnCnvCod values. pk_pln is the key constraint's name.
            entity.HasKey(e => new { e.PlnCnvCod, e.PlnCod }).HasName("pk_pln");

            entity.ToTable("pln", tb =>
            {
                // Declaring the trigger tells EF Core the table has one, so its save statements
                // stay valid when the trigger is present.
                tb.HasTrigger("tg_pln_atuliza_va");
            });

            // These are fixed-width non-Unicode columns of 3 characters, so a stored value such as
            // "A1" comes back padded with a space.
            entity.Property(e => e.PlnCnvCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("pln_cnv_cod");
            entity.Property(e => e.PlnCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("pln_cod");
            entity.Property(e => e.PlnCleCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("pln_cle_cod");
            entity.Property(e => e.PlnCodConv)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("pln_cod_conv");
            entity.Property(e => e.PlnCodExterno)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("pln_cod_externo");
            // numeric(14, 2) allows 12 digits before the decimal point and 2 after, up to
            // 999999999999.99.
            entity.Property(e => e.PlnLimiteVlrAmb)
                .HasColumnType("numeric(14, 2)")
                .HasColumnName("pln_limite_vlr_amb");
            entity.Property(e => e.PlnMatricIni)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("pln_matric_ini");
            entity.Property(e => e.PlnNome)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("pln_nome");
            entity.Property(e => e.PlnStatus)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("pln_status");
        });
    }
}
