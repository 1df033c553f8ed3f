/*
 * Maps the Cax entity onto the CAX table for Entity Framework Core. ConfigureCax, with or without
 * a tipoBinario argument, forwards to Configure, which registers the key, the table name and each
 * column's name and size on the ModelBuilder while the model is being built.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class CaxModelBuilderExtensions
{
    public static void ConfigureCax(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureCax(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Sibling classes declare a Configure extension with this same signature, so extension-call
    /// syntax is ambiguous when they are all in scope; call it through the class name or
    /// ConfigureCax.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Cax>(entity =>
        {
            entity.HasKey(e => e.CaxId)
                .HasName("cax_pk");

            entity.ToTable("CAX");

            // ValueGeneratedNever means neither EF Core nor the database supplies CAX_ID, so the
            // caller must set a unique id before inserting.
            entity.Property(e => e.CaxId).HasColumnName("CAX_ID").ValueGeneratedNever();
            entity.Property(e => e.CaxBdName).HasColumnName("CAX_BD_NAME").HasMaxLength(100).IsUnicode(false);
            entity.Property(e => e.CaxBdPwd).HasColumnName("CAX_BD_PWD").HasMaxLength(100).IsUnicode(false);
            entity.Property(e => e.CaxBdUsr).HasColumnName("CAX_BD_USR").HasMaxLength(100).IsUnicode(false);
            entity.Property(e => e.CaxDbms).HasColumnName("CAX_DBMS").HasMaxLength(100).IsUnicode(false);
            entity.Property(e => e.CaxDbparm).HasColumnName("CAX_DBPARM").HasMaxLength(255).IsUnicode(false);
            entity.Property(e => e.CaxDelLogica).HasColumnName("CAX_DEL_LOGICA").HasMaxLength(1).IsFixedLength().IsUnicode(false);
            entity.Property(e => e.CaxEmpCod).HasColumnName("cax_emp_cod");
            entity.Property(e => e.CaxObs).HasColumnName("CAX_OBS").HasMaxLength(255).IsUnicode(false);
            entity.Property(e => e.CaxServername).HasColumnName("CAX_SERVERNAME").HasMaxLength(100).IsUnicode(false);
            entity.Property(e => e.CaxTitulo).HasColumnName("CAX_TITULO").HasMaxLength(100).IsUnicode(false);
        });
    }
}
