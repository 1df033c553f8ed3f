/*
 * Maps the Esp entity onto the ESP table while Entity Framework Core builds its model. Both
 * ConfigureEsp overloads forward to Configure, and the overload without arguments supplies "image"
 * as the binary type. Configure sets the table, the primary key, each column's name, length and
 * encoding, two database defaults, and a relationship from ESP back to itself.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Database.Models;


namespace Smart.Database.ModelBuilderExtensions;
/// <summary>
/// Extensão para Model espApi - API de Especialidades
/// </summary>
public static class EspModelBuilderExtensions
{

    #region ModelCreating     

    /// <summary>
    /// Chamar aqui na onModelCreating no DbContext para ativar extensions
    /// </summary>
    /// <param name="modelBuilder"></param>
    public static void ConfigureEsp(this ModelBuilder modelBuilder)
    {
        // The static call form binds to this class's Configure. The extension form
        // modelBuilder.Configure(...) would be ambiguous, because other classes in this namespace
        // declare the same signature.
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Chamar aqui na onModelCreating no DbContext para ativar extensions
    /// </summary>
    /// <param name="modelBuilder"></param>
    /// <param name="tipoBinario"></param>
    public static void ConfigureEsp(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }


    /// <summary>
    /// Fluent API para Models - API de Especialidade (Esp)
    /// </summary>
    /// <param name="modelBuilder"></param>
    /// <param name="tipoBinario">Para o tipo da coluna binária: image, blob ou longblob</param>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Esp>(entity =>
        {
            // The key is the single column EspCod. "pk_esp" names the key constraint, which
            // matters when migrations create it or when it must match an existing constraint.
            entity.HasKey(e => e.EspCod)
                .HasName("pk_esp");

            entity.ToTable("ESP");

            // IsFixedLength with IsUnicode(false) and length 3 gives a non-Unicode char(3) column.
            // The database pads shorter values, so a code such as "12" can come back as "12 ".
            entity.Property(e => e.EspCod)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("ESP_COD");

            entity.Property(e => e.EspAmb)
                .IsFixedLength()
                .HasMaxLength(8)
                .IsUnicode(false)
                .HasColumnName("ESP_AMB");

            entity.Property(e => e.EspCbo2002)
                .IsFixedLength()
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("ESP_CBO_2002");

            entity.Property(e => e.EspCboNovo)
                .IsFixedLength()
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("ESP_CBO_NOVO");

            entity.Property(e => e.EspCboS)
                .IsFixedLength()
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("ESP_CBO_S");

            entity.Property(e => e.EspCboTiss3)
                .IsFixedLength()
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("ESP_CBO_TISS_3");

            entity.Property(e => e.EspCboTiss302)
                .IsFixedLength()
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("ESP_CBO_TISS_302");

            // Without IsFixedLength, this is a variable-length non-Unicode column of up to 100
            // characters, with no padding.
            entity.Property(e => e.EspCodExterno)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("ESP_COD_EXTERNO");

            entity.Property(e => e.EspCtfMarcWeb)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("ESP_CTF_MARC_WEB");

            // HasDefaultValue("N") creates a database default. When an inserted entity leaves
            // EspDelLogica null, EF Core omits the column from the INSERT and the database stores
            // "N".
            entity.Property(e => e.EspDelLogica)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasDefaultValue("N")
                .HasColumnName("ESP_DEL_LOGICA");

            entity.Property(e => e.EspEspCod)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("ESP_ESP_COD");

            // Unlike its neighbours, this column name is lowercase, and it is used exactly as
            // written. On providers with case-sensitive identifiers it must match the stored
            // column's case. The "N" default works as it does for EspDelLogica.
            entity.Property(e => e.EspIndApiAgenda)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasDefaultValue("N")
                .HasColumnName("esp_ind_api_agenda");

            entity.Property(e => e.EspIndAtende)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("ESP_IND_ATENDE");

            entity.Property(e => e.EspNome)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("ESP_NOME");

            // No length or store type is set, so the column follows the provider's default mapping
            // for the property's CLR type.
            entity.Property(e => e.EspPsvFilaCr).HasColumnName("ESP_PSV_FILA_CR");

            entity.Property(e => e.EspSmkCodCr)
                .IsFixedLength()
                .HasMaxLength(8)
                .IsUnicode(false)
                .HasColumnName("ESP_SMK_COD_CR");

            entity.Property(e => e.EspSmkTipoCr)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("ESP_SMK_TIPO_CR");

            entity.Property(e => e.EspStrCod)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("ESP_STR_COD");

            entity.Property(e => e.EspSus)
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("ESP_SUS");

            // Each Esp row can point to another Esp row through EspEspCod, and
            // InverseEspEspCodNavigation holds the rows that point at a given row. No principal
            // key is named, so EspEspCod references the primary key EspCod, and both are char(3).
            // A non-null EspEspCod must match an existing EspCod under esp_esp_fk.
            entity.HasOne(d => d.EspEspCodNavigation)
                .WithMany(p => p.InverseEspEspCodNavigation)
                .HasForeignKey(d => d.EspEspCod)
                .HasConstraintName("esp_esp_fk");
        });


    }

    #endregion
}
