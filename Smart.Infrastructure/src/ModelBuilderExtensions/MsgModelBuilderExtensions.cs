/*
 * Configures the Msg entity on the MSG table with the single key MsgId, four named indexes, and
 * exact column names, sizes and SQL Server column types. Both ConfigureMsg overloads forward to
 * Configure, and the parameterless one passes "image" as tipoBinario.
 */
using Microsoft.EntityFrameworkCore;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class MsgModelBuilderExtensions {
    public static void ConfigureMsg(this ModelBuilder modelBuilder) {
        Configure(modelBuilder, "image");
    }
    public static void ConfigureMsg(this ModelBuilder modelBuilder, string tipoBinario) {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario) {
        modelBuilder.Entity<Domain.Entities.Msg>(entity => {
            // IsClustered(false) makes msg_pk a nonclustered primary key on SQL Server, so the
            // table's rows are not physically ordered by MsgId.
            entity.HasKey(e => e.MsgId)
                .IsClustered(false)
                .HasName("msg_pk");

            entity.ToTable("MSG");

            // Migrations create these indexes under the given names. They speed up filtering on
            // MsgDestinatario, MsgDthr, MsgRemetente and MsgRlsCod but do not change query
            // results.
            entity.HasIndex(e => e.MsgDestinatario, "msg_dest_idx");

            entity.HasIndex(e => e.MsgDthr, "msg_dthr_idx");

            entity.HasIndex(e => e.MsgRemetente, "msg_remetente_idx");

            entity.HasIndex(e => e.MsgRlsCod, "msg_rls_idx");

            // ValueGeneratedNever means the database does not generate MsgId, so each new Msg must
            // be given a unique id before SaveChanges. A duplicate fails either in the change
            // tracker or on the primary key.
            entity.Property(e => e.MsgId)
                .ValueGeneratedNever()
                .HasColumnName("MSG_ID");
            entity.Property(e => e.MsgAssunto)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("MSG_ASSUNTO");
            entity.Property(e => e.MsgConfirmar)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("MSG_CONFIRMAR");
            entity.Property(e => e.MsgDadosEspecial)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("MSG_DADOS_ESPECIAL");
            entity.Property(e => e.MsgDestinatario)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("MSG_DESTINATARIO");
            // SQL Server datetime rounds to about 3 milliseconds and starts at the year 1753. A
            // DateTime with finer ticks comes back changed, and an earlier date is rejected.
            entity.Property(e => e.MsgDthr)
                .HasColumnType("datetime")
                .HasColumnName("MSG_DTHR");
            entity.Property(e => e.MsgDthrAgenda)
                .HasColumnType("datetime")
                .HasColumnName("MSG_DTHR_AGENDA");
            entity.Property(e => e.MsgEntregaAoGrupo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("MSG_ENTREGA_AO_GRUPO");
            entity.Property(e => e.MsgFdlId).HasColumnName("MSG_FDL_ID");
            entity.Property(e => e.MsgListaDestino)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("MSG_LISTA_DESTINO");
            entity.Property(e => e.MsgMsgIdReply).HasColumnName("MSG_MSG_ID_REPLY");
            entity.Property(e => e.MsgPrioridade)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("MSG_PRIORIDADE");
            entity.Property(e => e.MsgRemetente)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("MSG_REMETENTE");
            entity.Property(e => e.MsgRlsCod).HasColumnName("MSG_RLS_COD");
            entity.Property(e => e.MsgStatus)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("MSG_STATUS");
            // text is the legacy unbounded non-Unicode SQL Server type, so unlike the other string
            // columns MsgTexto has no length limit here.
            entity.Property(e => e.MsgTexto)
                .HasColumnType("text")
                .HasColumnName("MSG_TEXTO");
            entity.Property(e => e.MsgTipoEspecial)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("MSG_TIPO_ESPECIAL");
        });
    }
}
