using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;
/// <summary>
/// Extensão para Model pepApi - Item de Relatório da Prescrição (ETD)
/// </summary>
public static class EtdModelBuilderExtensions
{

    #region ModelCreating  

    /// <summary>
    /// Chamar aqui na onModelCreating no DbContext para ativar extensions
    /// </summary>
    /// <param name="modelBuilder"></param>
    public static void ConfigureEtd(this ModelBuilder modelBuilder)
    {
        // Passes "image", but Configure does not use tipoBinario, so the result is the same for
        // any value.
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Chamar aqui na onModelCreating no DbContext para ativar extensions
    /// </summary>
    /// <param name="modelBuilder"></param>
    /// <param name="tipoBinario"></param>
    public static void ConfigureEtd(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }


    /// <summary>
    /// Fluent API para Models - Item de Relatório da Prescrição (Etd)
    /// </summary>
    /// <param name="modelBuilder"></param>
    /// <param name="tipoBinario">Para o tipo da coluna binária: image, blob ou longblob</param>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Etd>(entity =>
        {
            // Composite key of four columns; every part is fixed-length text, so values are padded
            // to 1, 8, 1 and 8 characters when compared.
            entity.HasKey(e => new { e.EtdCidTip, e.EtdCidCod, e.EtdTipo, e.EtdCod })
                .HasName("etd_pk");

            entity.ToTable("ETD");

            entity.Property(e => e.EtdCidTip)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("ETD_CID_TIP");

            entity.Property(e => e.EtdCidCod)
                .IsFixedLength()
                .HasMaxLength(8)
                .IsUnicode(false)
                .HasColumnName("ETD_CID_COD");

            entity.Property(e => e.EtdTipo)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("ETD_TIPO");

            entity.Property(e => e.EtdCod)
                .IsFixedLength()
                .HasMaxLength(8)
                .IsUnicode(false)
                .HasColumnName("ETD_COD");

            // Variable-length text of up to 255 characters, not padded like the key columns.
            entity.Property(e => e.EtdCalc)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("ETD_CALC");

            entity.Property(e => e.EtdDescr)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("ETD_DESCR");
        });

    }

    #endregion

}
