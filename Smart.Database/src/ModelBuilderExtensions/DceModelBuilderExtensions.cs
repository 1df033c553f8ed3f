/*
 * Maps the Dce entity onto the dce table for Entity Framework Core, naming its primary key
 * constraint and fixing each column's name, length and non-Unicode storage. Both ConfigureDce
 * overloads end in the same Configure call, and the parameterless one passes "image". Run it while
 * the model is being built, before the model is finalized.
 */
using Microsoft.EntityFrameworkCore;
namespace Smart.Database.ModelBuilderExtensions;
public static class DceModelBuilderExtensions
{
    public static void ConfigureDce(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }
    public static void ConfigureDce(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }
    /// <summary>
    /// Every class in this namespace declares a Configure with this same signature, so calling
    /// modelBuilder.Configure(...) as an extension is ambiguous. Use ConfigureDce or
    /// DceModelBuilderExtensions.Configure instead.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Models.Dce>(entity =>
        {
            entity.HasKey(e => e.DceId).HasName("dce_pk");

            entity.ToTable("dce");

            // ValueGeneratedNever makes callers set DceId before inserting, because EF Core will
            // not expect the database to produce it.
            entity.Property(e => e.DceId)
                .ValueGeneratedNever()
                .HasColumnName("dce_id");
            entity.Property(e => e.DceFncCod)
                .IsFixedLength()
                .HasMaxLength(8)
                .IsUnicode(false)
                .HasColumnName("dce_fnc_cod");
            entity.Property(e => e.DceFormato)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("dce_formato");
            entity.Property(e => e.DceFuncao)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("dce_funcao");
            // The database applies the default 'N'. While DceIndTeste is still null at insert, EF
            // Core leaves the column out of the INSERT so the default fills it.
            entity.Property(e => e.DceIndTeste)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasDefaultValue("N")
                .HasColumnName("dce_ind_teste");
            entity.Property(e => e.DceNome)
                .HasMaxLength(40)
                .IsUnicode(false)
                .HasColumnName("dce_nome");
            entity.Property(e => e.DceObjeto)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("dce_objeto");
            entity.Property(e => e.DceObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("dce_obs");
            // With no maximum length, this non-Unicode column becomes varchar(max) on SQL Server.
            entity.Property(e => e.DceQuery)
                .IsUnicode(false)
                .HasColumnName("dce_query");
            entity.Property(e => e.DceTipo)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("dce_tipo");
            entity.Property(e => e.DceUsrLoginTeste)
                .IsFixedLength()
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("dce_usr_login_teste");
        });
    }
}
