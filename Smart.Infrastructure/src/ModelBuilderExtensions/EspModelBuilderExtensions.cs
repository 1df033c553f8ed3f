/*
 * Maps the Esp entity onto the ESP table for Entity Framework Core. The mapping has a
 * single-column key, fixed-length non-Unicode text columns with explicit names, two database-side
 * defaults and a self-referencing link from EspEspCod back to another Esp row. Both ConfigureEsp
 * overloads end in Configure, and the parameterless one passes "image" as tipoBinario. Calling
 * either overload, or Configure directly, registers the same mapping on the model builder, and
 * this must happen while the model is being built.
 */
using Microsoft.EntityFrameworkCore;

using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class EspModelBuilderExtensions
{
    public static void ConfigureEsp(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void ConfigureEsp(this ModelBuilder modelBuilder, string tipoBinario) => Configure(modelBuilder, tipoBinario);

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Esp>(entity =>
        {
            // The key constraint is named pk_esp. EspCod is a fixed-length three-character column,
            // so a code such as "7" is stored padded to three characters and may read back with
            // trailing spaces.
            entity.HasKey(e => e.EspCod).HasName("pk_esp");

            entity.ToTable("ESP");

            entity.Property(e => e.EspCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ESP_COD");
            entity.Property(e => e.EspAmb)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ESP_AMB");
            entity.Property(e => e.EspCbo2002)
                .HasMaxLength(15)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ESP_CBO_2002");
            entity.Property(e => e.EspCboNovo)
                .HasMaxLength(15)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ESP_CBO_NOVO");
            entity.Property(e => e.EspCboS)
                .HasMaxLength(15)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ESP_CBO_S");
            entity.Property(e => e.EspCboTiss3)
                .HasMaxLength(15)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ESP_CBO_TISS_3");
            entity.Property(e => e.EspCboTiss302)
                .HasMaxLength(15)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ESP_CBO_TISS_302");
            // This column has no IsFixedLength, so it maps to variable-length text of up to 100
            // characters and its values are kept without padding.
            entity.Property(e => e.EspCodExterno)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("ESP_COD_EXTERNO");
            entity.Property(e => e.EspCtfMarcWeb)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ESP_CTF_MARC_WEB");
            entity.Property(e => e.EspDaai)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("ESP_DAAI");
            // When an Esp is inserted with this property null, EF Core omits the column and the
            // database stores its default "N". The same holds for EspIndApiAgenda below.
            entity.Property(e => e.EspDelLogica)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("ESP_DEL_LOGICA");
            entity.Property(e => e.EspEspCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ESP_ESP_COD");
            // The column name is lowercase, unlike the other ESP columns, and EF Core uses it
            // exactly as written.
            entity.Property(e => e.EspIndApiAgenda)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("esp_ind_api_agenda");
            entity.Property(e => e.EspIndAtende)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ESP_IND_ATENDE");
            entity.Property(e => e.EspNome)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("ESP_NOME");
            // Only the column name is set, so store type and length follow EF Core conventions for
            // the property's CLR type.
            entity.Property(e => e.EspPsvFilaCr).HasColumnName("ESP_PSV_FILA_CR");
            entity.Property(e => e.EspSmkCodCr)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ESP_SMK_COD_CR");
            entity.Property(e => e.EspSmkTipoCr)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ESP_SMK_TIPO_CR");
            entity.Property(e => e.EspStrCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ESP_STR_COD");
            entity.Property(e => e.EspSus)
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("ESP_SUS");

            // EspEspCod is the foreign key to EspCod in the same table, with constraint
            // esp_esp_fk. Each Esp can point to one parent Esp, and InverseEspEspCodNavigation
            // collects the rows that point to it. Both columns are fixed-length three-character
            // text.
            entity.HasOne(d => d.EspEspCodNavigation).WithMany(p => p.InverseEspEspCodNavigation)
                .HasForeignKey(d => d.EspEspCod)
                .HasConstraintName("esp_esp_fk");
        });
    }
}
