/*
 * Maps the Cab entity onto the cab table for Entity Framework Core, keyed by four columns together
 * under the name cab_pk. ConfigureCab() forwards "image" and ConfigureCab(string) forwards its
 * argument to Configure, which registers the mapping. Each key part is a fixed-width non-Unicode
 * column, so values shorter than the width are stored space-padded.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class CabModelBuilderExtensions
{
    public static void ConfigureCab(this ModelBuilder modelBuilder){
        Configure(modelBuilder, "image");
    }
    public static void ConfigureCab(this ModelBuilder modelBuilder, string tipoBinario){
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Cab>(entity =>
        {
            // A row is identified by CabTipo, CabStrCod, CabNome and CabBanda together. Two rows
            // may share any three of these as long as the fourth differs. The member order of the
            // anonymous type sets the key's column order.
            entity.HasKey(e => new { e.CabTipo, e.CabStrCod, e.CabNome, e.CabBanda }).HasName("cab_pk");

            entity.ToTable("cab");

            entity.Property(e => e.CabTipo)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("cab_tipo");
            entity.Property(e => e.CabStrCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("cab_str_cod");
            entity.Property(e => e.CabNome)
                .HasMaxLength(25)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("cab_nome");
            entity.Property(e => e.CabBanda)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("cab_banda");
            // No column type is given here, so the provider's default type for the property's CLR
            // type applies.
            entity.Property(e => e.CabDthrUltAlter)
                .HasColumnName("cab_dthr_ult_alter");
            entity.Property(e => e.CabId).HasColumnName("cab_id");
            entity.Property(e => e.CabPplId).HasColumnName("cab_ppl_id");
            // No maximum length is set, so this maps to the provider's unbounded non-Unicode text
            // type, such as varchar(max) on SQL Server.
            entity.Property(e => e.CabTexto)
                .IsUnicode(false)
                .HasColumnName("cab_texto");
            entity.Property(e => e.CabUsrLogin)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("cab_usr_login");
        });
    }
}
