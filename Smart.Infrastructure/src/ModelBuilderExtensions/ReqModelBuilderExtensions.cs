/*
 * Maps the keyless Req entity to table REQ and names five columns explicitly. ConfigureReq calls
 * Configure with "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class ReqModelBuilderExtensions
{
    public static void ConfigureReq(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Req>(entity =>
        {
            // Because the entity is keyless, queries return untracked Req objects, and an instance
            // of this type cannot be added and saved through the context.
            entity.HasNoKey();
            entity.Property(e => e.ReqPac).HasColumnName("REQ_PAC");
            entity.Property(e => e.ReqDtCriacao).HasColumnName("REQ_DT_CRIACAO");
            entity.Property(e => e.ReqCid).HasColumnName("REQ_CID");
            entity.Property(e => e.ReqCod).HasColumnName("REQ_COD");
            entity.Property(e => e.ReqCriadoPor).HasColumnName("REQ_CRIADO_POR");

            entity.ToTable("REQ");
        });
    }
}
