/*
 * Maps the GrWeb entity onto table GR_WEB, keyed by the pair of server name and session id, with a
 * secondary index on the session reference column. As in the sibling classes, ConfigureGrWeb
 * forwards to Configure and defaults tipoBinario to "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class GrWebModelBuilderExtensions
    {
        public static void ConfigureGrWeb(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureGrWeb(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            // The composite key lists GrWebServerName before GrWebSessionId, which fixes the
            // column order of gr_web_pk. Rows are unique per server-and-session pair, so the same
            // session id may appear once for each server.
            modelBuilder.Entity<GrWeb>(entity =>
            {
                // --------------
                // CHAVE PRIMÁRIA
                // --------------
                entity.HasKey(e => new
                {
                    e.GrWebServerName,
                    e.GrWebSessionId
                })
                .HasName("gr_web_pk");

                // --------------
                // TABELA
                // --------------
                entity.ToTable("GR_WEB");

                // --------------
                // ÍNDICES
                // --------------
                entity.HasIndex(e => e.GrWebGrSesId, "idx_gr_web_gr_ses_id");

                // --------------
                // PROPRIEDADES
                // --------------
                entity.Property(e => e.GrWebServerName)
                      .HasMaxLength(50)
                      .IsUnicode(false)
                      .HasColumnName("GR_WEB_SERVER_NAME");

                // At 100 non-Unicode characters plus 50 for the server name, one key entry spans
                // up to 150 bytes of character data.
                entity.Property(e => e.GrWebSessionId)
                      .HasMaxLength(100)
                      .IsUnicode(false)
                      .HasColumnName("GR_WEB_SESSION_ID");

                entity.Property(e => e.GrWebDthrLastAction)
                      .HasColumnType("datetime")
                      .HasColumnName("GR_WEB_DTHR_LAST_ACTION");

                entity.Property(e => e.GrWebDthrReg)
                      .HasColumnType("datetime")
                      .HasColumnName("GR_WEB_DTHR_REG");

                // Only the column name is set, so the SQL type follows the CLR type by convention.
                // This is the column indexed by idx_gr_web_gr_ses_id.
                entity.Property(e => e.GrWebGrSesId)
                      .HasColumnName("GR_WEB_GR_SES_ID");

                entity.Property(e => e.GrWebRemoteAddr)
                      .HasMaxLength(15)
                      .IsUnicode(false)
                      .HasColumnName("GR_WEB_REMOTE_ADDR");

                // No type or length is given, so EF Core conventions for the CLR type decide the
                // column type.
                entity.Property(e => e.GrWebSessionTimeout)
                      .HasColumnName("GR_WEB_SESSION_TIMEOUT");

                // Maps to char(10). Logins shorter than ten characters are stored and read back
                // with trailing spaces.
                entity.Property(e => e.GrWebUsrLogin)
                      .IsFixedLength()
                      .HasMaxLength(10)
                      .IsUnicode(false)
                      .HasColumnName("GR_WEB_USR_LOGIN");

                entity.Property(e => e.GrWebW3wpPid)
                      .HasColumnName("GR_WEB_W3WP_PID");

            });
        }
    }
}
