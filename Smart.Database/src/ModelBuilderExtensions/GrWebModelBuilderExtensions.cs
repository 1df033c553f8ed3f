/*
 * Maps the GrWeb entity onto the GR_WEB table for EF Core. Both ConfigureGrWeb overloads forward
 * to Configure, and the parameterless one supplies "image". Configure registers the key, the index
 * and the column facets inside one modelBuilder.Entity call, so call it from OnModelCreating
 * before the model is built.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class GrWebModelBuilderExtensions
{
    public static void ConfigureGrWeb(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void ConfigureGrWeb(this ModelBuilder modelBuilder, string tipoBinario) => Configure(modelBuilder, tipoBinario);

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<GrWeb>(entity =>
        {
            // The key is composite, server name then session id, so one session id can appear once
            // per server name. The order here sets the column order of gr_web_pk.
            entity.HasKey(e => new { e.GrWebServerName, e.GrWebSessionId }).HasName("gr_web_pk");

            entity.ToTable("GR_WEB");

            // This index is non-unique, so lookups by GrWebGrSesId can seek on it instead of going
            // through the server/session key.
            entity.HasIndex(e => e.GrWebGrSesId, "idx_gr_web_gr_ses_id");

            entity.Property(e => e.GrWebServerName)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("GR_WEB_SERVER_NAME");
            entity.Property(e => e.GrWebSessionId)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("GR_WEB_SESSION_ID");
            entity.Property(e => e.GrWebDthrLastAction).HasColumnType("datetime").HasColumnName("GR_WEB_DTHR_LAST_ACTION");
            entity.Property(e => e.GrWebDthrReg).HasColumnType("datetime").HasColumnName("GR_WEB_DTHR_REG");
            entity.Property(e => e.GrWebGrSesId).HasColumnName("GR_WEB_GR_SES_ID");
            entity.Property(e => e.GrWebRemoteAddr)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("GR_WEB_REMOTE_ADDR");
            entity.Property(e => e.GrWebSessionTimeout).HasColumnName("GR_WEB_SESSION_TIMEOUT");
            // IsFixedLength with IsUnicode(false) maps to a padded char(10). A shorter login is
            // stored and read back with trailing spaces unless the caller trims it.
            entity.Property(e => e.GrWebUsrLogin)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("GR_WEB_USR_LOGIN");
            entity.Property(e => e.GrWebW3wpPid).HasColumnName("GR_WEB_W3WP_PID");
        });
    }
}
