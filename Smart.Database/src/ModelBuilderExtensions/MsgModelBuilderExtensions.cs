/*
 * Maps the Msg entity onto the MSG table with the EF Core fluent API: a non-clustered primary key,
 * four named single-column indexes, and the column name, length and SQL type of each property.
 * Both ConfigureMsg overloads forward to Configure, the parameterless one passing "image". All
 * mapping happens inside the one Entity<Msg> callback.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class MsgModelBuilderExtensions
{
    public static void ConfigureMsg(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureMsg(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// The overloads call this in static form, so they bind to this class's own method. The sibling
    /// classes in this namespace declare a Configure with the same extension signature, so writing
    /// modelBuilder.Configure(...) with this namespace imported is ambiguous.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Msg>(entity =>
        {
            // IsClustered(false) comes from the SQL Server provider and makes msg_pk a
            // nonclustered primary key.
            entity.HasKey(e => e.MsgId).IsClustered(false).HasName("msg_pk");

            entity.ToTable("MSG");

            entity.HasIndex(e => e.MsgDestinatario, "msg_dest_idx");

            entity.HasIndex(e => e.MsgDthr, "msg_dthr_idx");

            entity.HasIndex(e => e.MsgRemetente, "msg_remetente_idx");

            entity.HasIndex(e => e.MsgRlsCod, "msg_rls_idx");

            // ValueGeneratedNever makes EF send whatever MsgId the code has set and expect no
            // generated value, so each new message needs a unique id before SaveChanges.
            entity.Property(e => e.MsgId).ValueGeneratedNever().HasColumnName("MSG_ID");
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
            // SQL Server datetime rounds to increments of about 1/300 of a second, so a time
            // written as 12:00:00.001 reads back as 12:00:00.000.
            entity.Property(e => e.MsgDthr).HasColumnType("datetime").HasColumnName("MSG_DTHR");
            entity.Property(e => e.MsgDthrAgenda).HasColumnType("datetime").HasColumnName("MSG_DTHR_AGENDA");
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
