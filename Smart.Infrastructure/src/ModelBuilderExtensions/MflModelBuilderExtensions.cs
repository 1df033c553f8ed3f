/*
 * Maps the Mfl message entity to table MFL for Entity Framework Core. Two ConfigureMfl overloads
 * lead into Configure: the parameterless one supplies "image" as the binary type name, and the
 * other passes the caller's value through. Configure sets a composite key of timestamp and sender,
 * four named indexes, column types and lengths, and a foreign key from the call-origin code to a
 * related entity's Mfls collection.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class MflModelBuilderExtensions
{
    /// <summary>
    /// Configura o modelo de entidade Mfl (mensagem).
    /// </summary>
    public static void ConfigureMfl(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// This is the same entry point as the parameterless overload, except that the caller chooses
    /// the binary type name instead of "image".
    /// </summary>
    public static void ConfigureMfl(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Configure is public and is an extension method itself, so it can be called directly, and
    /// both ConfigureMfl overloads only delegate to it.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Mfl>(entity =>
        {
            // A message is identified by its datetime plus its sender, so one sender cannot have
            // two rows with the same MflDthr value.
            entity.HasKey(e => new { e.MflDthr, e.MflUsrRemetente })
                .HasName("mfl_pk");

            entity.ToTable("MFL");

            // Column order matters here: this index serves lookups that start with MflPacReg and
            // then narrow by MflFlePsvCod, MflFleDthrCheg and MflFleStrCod.
            entity.HasIndex(e => new { e.MflPacReg, e.MflFlePsvCod, e.MflFleDthrCheg, e.MflFleStrCod }, "mfl_pac_idx");
            entity.HasIndex(e => new { e.MflStatus, e.MflDestino, e.MflUsrDestino }, "mfl_stat_idx");
            entity.HasIndex(e => e.MflStrDestino, "mfl_str_idx");
            entity.HasIndex(e => e.MflUsrDestino, "mfl_usr_idx");

            entity.Property(e => e.MflDthr)
                .HasColumnType("datetime")
                .HasColumnName("MFL_DTHR");
            entity.Property(e => e.MflUsrRemetente)
                .IsFixedLength()
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("MFL_USR_REMETENTE");
            entity.Property(e => e.MflDestino)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("MFL_DESTINO");
            entity.Property(e => e.MflFleDthrCheg)
                .HasColumnType("datetime")
                .HasColumnName("MFL_FLE_DTHR_CHEG");
            entity.Property(e => e.MflFlePsvCod)
                .HasColumnName("MFL_FLE_PSV_COD");
            entity.Property(e => e.MflFleStrCod)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("MFL_FLE_STR_COD");
            entity.Property(e => e.MflGrSesId)
                .HasColumnName("MFL_GR_SES_ID");
            entity.Property(e => e.MflIndUrg)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("MFL_IND_URG");
            entity.Property(e => e.MflLocOrigemChamada)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("MFL_LOC_ORIGEM_CHAMADA");
            // numeric(8, 0) stores whole numbers of up to eight digits, so 99999999 is the largest
            // value it holds.
            entity.Property(e => e.MflPacReg)
                .HasColumnType("numeric(8, 0)")
                .HasColumnName("MFL_PAC_REG");
            entity.Property(e => e.MflStatus)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("MFL_STATUS");
            entity.Property(e => e.MflStrDestino)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("MFL_STR_DESTINO");
            entity.Property(e => e.MflTexto)
                .HasColumnType("text")
                .HasColumnName("MFL_TEXTO");
            entity.Property(e => e.MflUsrDestino)
                .IsFixedLength()
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("MFL_USR_DESTINO");
            entity.Property(e => e.MflUsrLeitura)
                .IsFixedLength()
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("MFL_USR_LEITURA");

            // MflLocOrigemChamada, a fixed three-character code, is the foreign key under
            // constraint mfl_loc_fk. Each Mfl points to at most one navigation target, and that
            // target lists its messages in Mfls.
            entity.HasOne(d => d.MflLocOrigemChamadaNavigation)
                .WithMany(p => p.Mfls)
                .HasForeignKey(d => d.MflLocOrigemChamada)
                .HasConstraintName("mfl_loc_fk");
        });
    }
}
